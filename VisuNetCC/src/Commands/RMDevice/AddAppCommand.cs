/*
 * Adds an app to a device's stored offline data. The device's host and port are read first, only
 * to build the dialog title. The user then picks an app in a modal dialog. A template matched to
 * the device's last service version becomes the new app entry. The database is opened once before
 * and once after the dialog, so no context stays open while the user chooses. A device-changed
 * message is sent only after a successful save; every cancel or error path returns before it.
 */
using System;
using System.Linq;
using DevExpress.Mvvm;
using DevExpress.Mvvm.POCO;
using VisuNetCC.Db;
using VisuNetCC.Db.Interfaces;
using VisuNetCC.Db.Messages;
using VisuNetCC.Db.Models;
using VisuNetCC.Dialogs;
using VisuNetCC.Infrastructure;
using VisuNetCC.Infrastructure.DataTypes;
using VisuNetCC.Models.AppVersioning;
using VisuNetCC.Properties;
using VisuNetServiceContracts;
using Microsoft.EntityFrameworkCore;


namespace VisuNetCC.Commands.RMDevice
{
    public class AddAppCommand
    {
        private readonly IDialogService dialogService;
        private readonly IMessenger messenger;
        private readonly IDbProvider dbProvider;
        private readonly IAppTemplateProvider appTemplateProvider;


        public AddAppCommand(IDialogService dialogService, IMessenger messenger, IDbProvider dbProvider, IAppTemplateProvider appTemplateProvider)
        {
            this.dialogService = dialogService;
            this.messenger = messenger;
            this.dbProvider = dbProvider;
            this.appTemplateProvider = appTemplateProvider;
        }

        public void Execute(int deviceId)
        {
            string hostName = string.Empty;
            // Both values are overwritten from the device row. First throws if no device has this
            // id, so an unknown device ends the command before any dialog opens.
            var port = 8023;
            using (var db = dbProvider.GetDb()) {
                var device = db.Devices.First(x => x.Id == deviceId);
                hostName = device.HostName;
                port = device.Port;
            }

            var viewModel = GetViewModel(deviceId);

            string title = $"{hostName}:{port} - Create App";
            // The OK command does nothing itself. Its can-execute check keeps the button disabled
            // until an app is selected.
            UICommand createButton = new UICommand() {
                Caption = Strings.DialogButton_Okay,
                IsDefault = true,
                IsCancel = false,
                Command = new DelegateCommand<System.ComponentModel.CancelEventArgs>(_ => { }, _ => viewModel.SelectedApp != null),
                Id = MessageResult.OK
            };
            UICommand cancelButton = new UICommand() {
                Caption = Strings.DialogButton_Cancel,
                IsDefault = false,
                IsCancel = true,
                Id = MessageResult.Cancel
            };

            var result = dialogService.ShowDialog(new[] { createButton, cancelButton }, title, nameof(AddAppView), viewModel);

            // A null result from ShowDialog is logged as an error, not as a cancel.
            if (result == null) {
                Log.Error(this, "Result is null.");
                return;
            }

            if ((MessageResult)result.Id != MessageResult.OK) {
                Log.Debug(this, "Add app canceled.");
                return;
            }
            else if (viewModel?.SelectedApp?.Source == null) {
                Log.Error(this, "Selected app is null.");
                return;
            }


            using (var db = dbProvider.GetDb()) {
                var device = db.Devices.Include(x => x.OfflineData).First(x => x.Id == deviceId);
                // The stored version string must parse as System.Version, for example "4.2.1". If
                // it does not, nothing is added and only a log entry remains.
                if (!Version.TryParse(device.OfflineData.LastServiceVersion, out var version)) {
                    Log.Error(this, "Could not parse the service version of the offline data.");
                    return;
                }

                // The service version is first mapped to an assembly version. That version,
                // together with the selected app's type, chooses the template.
                var treeVersion = appTemplateProvider.GetAssemblyVersionByServiceVersion(version);
                var appInfo = appTemplateProvider.GetTemplate(treeVersion, viewModel.SelectedApp.Source.Type);

                // Concat plus ToList builds a new list with the template appended last. IsDirty
                // then flags the offline data as changed before both entities are saved.
                device.OfflineData.OfflineData.AppsInformation = device.OfflineData.OfflineData.AppsInformation.Concat(new AppInformation[] { appInfo }).ToList();
                device.OfflineData.IsDirty = true;
                db.Update(device);
                db.OfflineData.Update(device.OfflineData);
                db.SaveChanges();
            }

            messenger.Send(new DbDeviceChangedMessage(deviceId, DeviceChangeType.Changed, false));
        }


        /// <summary>
        /// This is virtual so a derived class can supply its own view model. By default it is
        /// created through ViewModelSource with the device id.
        /// </summary>
        protected virtual AddAppViewModel GetViewModel(int deviceId)
        {
            return ViewModelSource<AddAppViewModel>.Create(deviceId);
        }
    }
}
