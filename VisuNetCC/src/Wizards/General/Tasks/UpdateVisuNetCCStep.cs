/*
 * Copies the offline data of a prepared working copy into the stored device record, then rescans
 * licenses and announces the device change. Only OfflineData values are written; other device
 * fields stay as they are in the database. Errors, including a device id missing from the list or
 * the database, are logged, reported through MessageCallback and returned as false.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.Threading.Tasks;
using DevExpress.Mvvm;
using Microsoft.EntityFrameworkCore;
using VisuNetCC.CommunicationServices;
using VisuNetCC.Db;
using VisuNetCC.Db.Interfaces;
using VisuNetCC.Db.Messages;
using VisuNetCC.Db.Models;
using VisuNetCC.Infrastructure;
using VisuNetCC.Infrastructure.Interfaces;
using VisuNetCC.Wizards.General.Steps;
using VisuNetRMShell4ServiceClient.Interfaces;
using VisuNetServiceContracts;


using VisuNetCC.Infrastructure.DataTypes;


namespace VisuNetCC.Wizards.General.Tasks
{
    public class UpdateVisuNetCCStep : ActionStep
    {
        private readonly List<DeviceModel> workingCopyDevices;

        #region implement abstract members

        public override string Title
        {
            get { return "Update VisuNet CC"; }
        }

        public override Action<string> MessageCallback { get; set; }

        /// <summary>
        /// The list must hold an entry for every device id the step will be run with.
        /// </summary>
        public UpdateVisuNetCCStep(List<DeviceModel> workingCopyDevices)
        {
            this.workingCopyDevices = workingCopyDevices;
        }

        protected override async Task<bool> OnExecute(IRMShell4MaintenanceServiceClient channel, InstanceContext context, int deviceId)
        {
            var messenger = IoC.Instance.Get<IMessenger>();
            var dbProvider = IoC.Instance.Get<IDbProvider>();
            var licenseService = IoC.Instance.Get<ILicenseService>();

            try
            {
                MessageCallback("Update VisuNet CC");

                var workingCopyDevice = workingCopyDevices.First(x => x.Id == deviceId);

                using (var db = dbProvider.GetDb())
                {
                    var firstDevice = db.Devices.Include(x => x.OfflineData).First(x => x.Id == deviceId);
                    // Copies the stored key onto the working copy, which changes the caller's
                    // object, so SetValues does not change the key of the tracked row.
                    workingCopyDevice.OfflineData.Id = firstDevice.OfflineData.Id;

                    db.Entry(firstDevice.OfflineData).CurrentValues.SetValues(workingCopyDevice.OfflineData);
                    
                    db.OfflineData.Update(firstDevice.OfflineData);
                    await db.SaveChangesAsync();
                }

                // Runs only after the save succeeded. If either call here throws, the step returns
                // false although the data is already stored.
                licenseService.ScanForNewLicensesOnDevice(deviceId);
                messenger.Send(new DbDeviceChangedMessage(deviceId, DeviceChangeType.Changed));

                return true;
            }
            catch (Exception ex)
            {
                Log.Error(this, $"Could not Update VisuNet CC. Device: {deviceId}", ex);
                MessageCallback($"Could not Update VisuNet CC. Device: {deviceId} Exception: {ex.Message}");

                return false;
            }
        }
        #endregion
    }

}
