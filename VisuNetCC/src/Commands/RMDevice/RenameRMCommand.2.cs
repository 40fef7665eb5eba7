/*
 * Lets the user rename a device. It reads the current name, shows a rename dialog seeded with that
 * name, and writes the new name to the database only if it differs. A device-changed message then
 * announces the change.
 */
using System;
using System.Linq;
using DevExpress.Mvvm;
using VisuNetCC.Db.Interfaces;
using VisuNetCC.Db.Messages;
using VisuNetCC.Db.Models;
using VisuNetCC.Dialogs;
using VisuNetCC.Infrastructure;
using VisuNetCC.Infrastructure.DataTypes;
using VisuNetCC.Properties;

namespace VisuNetCC.Commands.RMDevice
{
    public class RenameRmCommand
    {
        private readonly IDialogService dialogService;
        private readonly IDbProvider dbProvider;
        private readonly IMessenger messenger;

        public RenameRmCommand(IDialogService dialogService, IDbProvider dbProvider, IMessenger messenger)
        {
            this.dialogService = dialogService;
            this.dbProvider = dbProvider;
            this.messenger = messenger;
        }

        public void Execute(int deviceId)
        {
            var deviceName = string.Empty;
            var newName = string.Empty;

            using (var db = dbProvider.GetDb())
            {
                var device = db.Devices.First(x => x.Id == deviceId);
                deviceName = device.Name;
            }

            newName = DataContractCopier.GetDeepCopy(deviceName);
            var vm = new RenameRmDialogViewModel { NewDeviceName = deviceName };
            // Only the OK command copies the dialog's text into newName, and it is enabled only
            // while that text is not blank. Cancel or closing the dialog leaves newName as the
            // copy of the old name.
            var okCommand = new UICommand { Id = MessageResult.OK, Caption = Strings.DialogButton_Okay, Command = new DelegateCommand(() =>
            {
                newName = vm.NewDeviceName;
            }, () => !string.IsNullOrWhiteSpace(vm.NewDeviceName)), IsDefault = true };

            var cancelCommand = new UICommand { Id = MessageResult.Cancel, Caption = Strings.DialogButton_Cancel, IsCancel = true };
            dialogService.ShowDialog(new[] { okCommand, cancelCommand}, Strings.RenameDeviceDialogTitle, "RenameRmDialogView", vm);

            // string.Equals compares ordinally, so a case-only change such as "press1" to "Press1"
            // is still saved. An unchanged name or a cancel skips both the write and the message.
            if (!string.Equals(deviceName, newName))
            {
                using (var db = dbProvider.GetDb())
                {
                    var device = db.Devices.First(x => x.Id == deviceId);
                    device.Name = newName;
                    db.Devices.Update(device);
                    db.SaveChanges();
                }
                messenger.Send(new DbDeviceChangedMessage(deviceId, DeviceChangeType.Changed));
            }
        }
    }
}
