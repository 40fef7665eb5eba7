/*
 * Opens a dialog for editing a device's name, host name and port, writes the edited values to the
 * database when OK is executed, then sends a DbDeviceChangedMessage. Saving happens inside the OK
 * button's command, not after ShowDialog returns. For that reason the device id and view model are
 * kept in fields that the parameterless UpdateDeviceName and IsValid delegates read.
 */
namespace VisuNetCC.Commands.RMDevice
{
    using DevExpress.Mvvm;

    using Db;

    using Dialogs;

    using Infrastructure;

    using Db.Messages;
    using Db.Models;
    using Db.Interfaces;

    using Properties;

    using System.Windows;

    /// <summary>
    /// Updates the device name and hostname/port information of the given device.
    /// Sends a <see cref="DbDeviceChangedMessage"/>.
    /// </summary>
    internal class ChangeHostNameCommand
    {
        /// <summary>
        /// Instance of the <see cref="IDialogService"/>.
        /// </summary>
        private readonly IDialogService dialogService;
        /// <summary>
        /// Overwritten at the start of each Execute; the OK command of the currently open dialog
        /// reads these two fields.
        /// </summary>
        private int deviceId;
        private ChangeHostNameViewModel vm;

        private readonly IDbProvider dbProvider;
        private readonly IMessenger messenger;

        public ChangeHostNameCommand(IDialogService dialogService, IDbProvider dbProvider, IMessenger messenger)
        {
            this.dialogService = dialogService;
            this.dbProvider = dbProvider;
            this.messenger = messenger;
        }

        public void Execute(int deviceId)
        {
            this.deviceId = deviceId;
            DeviceModel device;
            using (Db db = this.dbProvider.GetDb())
            {
                device = db.Devices.Find(deviceId);
            }

            // The dialog starts with the device's current name, host name and port.
            this.vm = new ChangeHostNameViewModel(device.Name, device.HostName, device.Port);
            var okButton = new UICommand
            {
                Id = MessageResult.OK,
                Caption = Strings.DialogButton_Okay,
                Command = new DelegateCommand(this.UpdateDeviceName, this.IsValid),
                IsDefault = true
            };

            var cancelButton = new UICommand
            {
                Id = MessageResult.Cancel,
                Caption = Strings.DialogButton_Cancel,
                IsCancel = true
            };

            this.dialogService.ShowDialog(
                new[] { okButton, cancelButton },
                Strings.ChangeHostNameDialogTitle,
                "ChangeHostNameDialogView",
                this.vm);
        }

        private void UpdateDeviceName()
        {
            using (Db db = this.dbProvider.GetDb())
            {
                // The device is loaded again through a new context, because the instance read in
                // Execute belongs to a context that is already disposed.
                var device = db.Devices.Find(this.deviceId);
                device.Name = this.vm.NewDeviceName;
                device.HostName = this.vm.NewHostName;
                device.Port = (int)this.vm.NewPort;
                db.Devices.Update(device);
                db.SaveChanges();
            }

            this.messenger.Send(new DbDeviceChangedMessage(this.deviceId, DeviceChangeType.Changed));
        }

        /// <summary>
        /// OK stays disabled while the host name is empty or whitespace; name and port are not
        /// checked here.
        /// </summary>
        private bool IsValid()
        {
            return !string.IsNullOrWhiteSpace(this.vm.NewHostName);
        }
    }
}
