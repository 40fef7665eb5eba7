/*
 * Lets the user rename a device through a dialog and stores the new name in the database. Execute
 * reads the current name and shows RenameRmDialogView prefilled with it. It writes the name and
 * sends a DbDeviceChangedMessage only when the dialog returned a name different from the old one.
 */
using System;
using System.Linq;
using DevExpress.Mvvm;
using VisuNetCC.Db.Interfaces;
using VisuNetCC.Db.Models;
using VisuNetCC.Dialogs;
using VisuNetCC.Infrastructure;
using VisuNetCC.Properties;
using VisuNetCC.Db.Messages;
using VisuNetCC.Infrastructure.DataTypes;
using Microsoft.EntityFrameworkCore;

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
            string oldName = string.Empty;
            string newName = string.Empty;

            using (Db.Db db = dbProvider.GetDb())
            {
                oldName = db.Devices.First(x => x.Id == deviceId).Name;
            }
            // newName starts equal to oldName, so a cancelled or closed dialog leaves the two
            // equal and skips the update.
            newName = DataContractCopier.GetDeepCopy(oldName);

            var vm = new RenameRmDialogViewModel()
            {
                NewDeviceName = oldName
            };

            // The OK button stays disabled while the name is empty or whitespace. Only its
            // execution copies the edited name into newName.
            var okCommand = new UICommand()
            {
                Id = MessageResult.OK,
                Caption = Strings.DialogButton_Okay,
                Command = new DelegateCommand(() => { newName = vm.NewDeviceName; }, () => !string.IsNullOrWhiteSpace(vm.NewDeviceName)),
                IsDefault = true
            };

            var cancelCommand = new UICommand
            {
                Id = MessageResult.Cancel,
                Caption = Strings.DialogButton_Cancel,
                IsCancel = true
            };

            dialogService.ShowDialog(new[] { okCommand, cancelCommand }, Strings.RenameDeviceDialogTitle, "RenameRmDialogView", vm);

            // string.Equals compares ordinally, so a change of letter case alone counts as a
            // rename and is saved.
            if (!string.Equals(oldName, newName)) //if there was a change
            {
                using (Db.Db db = dbProvider.GetDb())
                {
                    var rmInfo = db.Devices.First(x => x.Id == deviceId);
                    rmInfo.Name = newName;
                    db.Devices.Update(rmInfo);
                    db.SaveChanges();
                }

                messenger.Send(new DbDeviceChangedMessage(deviceId, DeviceChangeType.Changed, false));
            }
        }
    }
}
