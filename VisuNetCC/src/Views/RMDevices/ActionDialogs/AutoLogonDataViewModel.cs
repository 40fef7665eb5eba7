/*
 * Holds the auto logon settings edited in a dialog, prefilled from a device's stored online data.
 * Create builds a DevExpress POCO proxy so the virtual properties raise change notifications. The
 * constructor opens a database context, loads the device together with its OnlineData, and copies
 * the enable flag, user name and domain when auto logon data is present. Password is not read from
 * the stored data and starts as null.
 */
using System.Linq;
using DevExpress.Mvvm;
using DevExpress.Mvvm.DataAnnotations;
using DevExpress.Mvvm.POCO;
using System.Linq.Expressions;
using VisuNetCC.Infrastructure;
using VisuNetCC.Db.Interfaces;
using Microsoft.EntityFrameworkCore;
using VisuNetCC.Db.Models;

namespace VisuNetCC.Views.RMDevices.ActionDialogs
{
    [POCOViewModel]
    public class AutoLogonDataViewModel : ViewModelBase
    {
        #region Init

        public static AutoLogonDataViewModel Create(int deviceId)
        {
            return ViewModelSource.Create(() => new AutoLogonDataViewModel(deviceId));
        }


        public AutoLogonDataViewModel(int deviceId)
        {
            using (var db = IoC.Instance.Get<IDbProvider>().GetDb())
            {
                // First throws InvalidOperationException when no device has this id, so callers
                // must pass an existing id.
                var deviceModel = db.Devices.Include(x => x.OnlineData).First(x => x.Id == deviceId);

                if (deviceModel?.OnlineData?.OnlineData?.AutoLogon != null)
                {
                    this.Enable = deviceModel.OnlineData.OnlineData.AutoLogon.IsEnabled;
                    this.Username = deviceModel.OnlineData.OnlineData.AutoLogon.Username;
                    this.Domain = deviceModel.OnlineData.OnlineData.AutoLogon.Domain;
                }
            }
        }
        #endregion

        #region Properties

        public virtual bool Enable { get; set; }

        public virtual string Username { get; set; }

        public virtual string Domain { get; set; }

        public virtual string Password { get; set; }

       #endregion

      }
}
