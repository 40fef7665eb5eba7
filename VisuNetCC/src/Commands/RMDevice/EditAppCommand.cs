/*
 * Opens an app-specific edit dialog for an app on a device and, when the user confirms, saves the
 * app and marks the device's offline data dirty. A factory picks the dialog view type and builds
 * its view model from the app item, and the OK button stays disabled while the view model reports
 * invalid. After the view model saves, the device row is loaded in a new context, flagged and
 * written. A DbDeviceChangedMessage then announces the change.
 */
using System;
using System.Linq;

using DevExpress.Mvvm;

using Microsoft.EntityFrameworkCore;

using VisuNetCC.Db.Interfaces;
using VisuNetCC.Db.Messages;
using VisuNetCC.Db.Models;
using VisuNetCC.Dialogs.App;
using VisuNetCC.Dialogs.App.Common;
using VisuNetCC.Infrastructure;
using VisuNetCC.Infrastructure.DataTypes;
using VisuNetCC.Properties;
using VisuNetCC.Views.RMDevices.DataTypes;

namespace VisuNetCC.Commands.RMDevice
{
    public class EditAppCommand
    {
        private readonly IDialogService dialogService;
        private readonly IDbProvider dbProvider;
        private readonly IMessenger messenger;

        public EditAppCommand(IDialogService dialogService, IDbProvider dbProvider, IMessenger messenger)
        {
            this.dialogService = dialogService;
            this.dbProvider = dbProvider;
            this.messenger = messenger;
        }

        public void Execute(int deviceId, AppItem app)
        {
            if (app == null)
            {
                throw new ArgumentNullException(nameof(app), "App Item is null.");
            }

            // When the factory has no dialog for this kind of app, the command ends without
            // showing anything.
            var editAppDialogInfo = GetEditAppDialogInfo(app);
            if (editAppDialogInfo == null)
            {
                return;
            }

            var viewType = editAppDialogInfo.ViewType;
            var viewModel = GetViewModel(editAppDialogInfo, deviceId, app);

            // The OK command does nothing when run; its can-execute delegate reads
            // viewModel.IsValid, which enables or disables the button.
            UICommand okButton = new UICommand
            {
                Id = MessageResult.OK,
                Caption = Strings.DialogButton_Okay,
                IsDefault = true,
                Command = new DelegateCommand<System.ComponentModel.CancelEventArgs>(
                    (x) => { },
                    (x) => viewModel.IsValid),
                IsCancel = false,
            };

            UICommand cancelButton = new UICommand
            {
                Id = MessageResult.Cancel,
                Caption = Strings.DialogButton_Cancel,
                IsCancel = true,
            };

            UICommand dialogResult = dialogService.ShowDialog(
                new UICommand[] { okButton, cancelButton },
                Resources.EditApp.EditAppDialogTitle,
                viewType.FullName,
                viewModel);

            if (dialogResult == null)
            {
                Log.Error(this, "dialogResult is null.");
                return;
            }

            // Any result other than OK, such as Cancel, leaves the database untouched.
            if ((MessageResult)dialogResult.Id != MessageResult.OK)
            {
                Log.Debug(this, "Add app canceled.");
                return;
            }

            // Save runs before the device row is flagged, so the dirty flag is only written once
            // Save has returned without throwing.
            viewModel.Save();
            using (var db = dbProvider.GetDb())
            {
                var deviceModel = db.Devices
                    .Include(x => x.OfflineData)
                    .First(x => x.Id == deviceId);

                deviceModel.OfflineData.IsDirty = true;
                db.Devices.Update(deviceModel);
                db.OfflineData.Update(deviceModel.OfflineData);
                db.SaveChanges();
            }

            messenger.Send(new DbDeviceChangedMessage(deviceId, DeviceChangeType.Changed, false));
        }

        /// <summary>
        /// Both factory methods are overridable, so a subclass can supply its own view model or
        /// dialog info instead of the factory's.
        /// </summary>
        protected virtual EditAppBaseViewModel GetViewModel(EditAppDialogInfo editAppDialogInfo, int deviceId, AppItem app)
        {
            return editAppDialogInfo.CreateViewModel(app, deviceId);
        }

        protected virtual EditAppDialogInfo GetEditAppDialogInfo(AppItem app)
        {
            return AppEditDialogInfoFactory.GetDialogTypeAndViewModelForAppItem(app);
        }
    }
}
