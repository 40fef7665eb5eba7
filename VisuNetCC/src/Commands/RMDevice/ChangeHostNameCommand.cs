using DevExpress.Mvvm;

using VisuNetCC.Db;
using VisuNetCC.Db.Interfaces;
using VisuNetCC.Db.Messages;
using VisuNetCC.Dialogs;
using VisuNetCC.Infrastructure.DataTypes;
using VisuNetCC.Properties;

namespace VisuNetCC.Commands.RMDevice
{
    /// <summary>
    /// Represents the command to change the host name of a device.
    /// </summary>
    internal class ChangeHostNameCommand
    {
        #region Fields

        private readonly IDialogService dialogService;
        /// <summary>
        /// The device id and view model are kept in fields because UpdateDeviceName runs later from
        /// the dialog's OK button and takes no arguments. Each Execute call overwrites them.
        /// </summary>
        private int deviceId;
        private ChangeHostNameViewModel vm;
        private readonly IDbProvider dbProvider;
        private readonly IMessenger messenger;

        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="ChangeHostNameCommand"/> class.
        /// </summary>
        /// <param name="dialogService">Dependency injected <see cref="IDialogService"/> interface.</param>
        /// <param name="dbProvider">Dependency injected <see cref="IDbProvider"/> interface.</param>
        /// <param name="messenger">Dependency injected <see cref="IMessenger"/> interface.</param>
        public ChangeHostNameCommand(IDialogService dialogService, IDbProvider dbProvider, IMessenger messenger)
        {
            this.dialogService = dialogService;
            this.dbProvider = dbProvider;
            this.messenger = messenger;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Execute the command.
        /// Shows a dialog to enter a new host name.
        /// </summary>
        /// <param name="deviceId">ID of the device in the database.</param>
        public void Execute(int deviceId)
        {
            this.deviceId = deviceId;
            Db.Models.DeviceModel device;
            using (var db = this.dbProvider.GetDb())
            {
                device = db.Devices.Find(deviceId);
            }

            // The dialog is seeded with the stored name, host name and port, so it opens showing
            // the current values.
            this.vm = new ChangeHostNameViewModel(device.Name, device.HostName, device.Port);

            // IsValid is the CanExecute of the OK command, so the button stays disabled while the
            // host name is blank.
            var okCommand = new UICommand
            {
                Id = MessageResult.OK,
                Caption = Strings.DialogButton_Okay,
                Command = new DelegateCommand(UpdateDeviceName, IsValid),
                IsDefault = true
            };
            var cancelCommand = new UICommand
            {
                Id = MessageResult.Cancel,
                Caption = Strings.DialogButton_Cancel,
                IsCancel = true
            };

            var uiCommands = new[] { okCommand, cancelCommand };
            this.dialogService.ShowDialog(
                uiCommands,
                Strings.ChangeHostNameDialogTitle,
                "ChangeHostNameDialogView",
                viewModel: this.vm);
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Updates the device in the database and sends a <see cref="DbDeviceChangedMessage"/>.
        /// </summary>
        private void UpdateDeviceName()
        {
            using (var db = this.dbProvider.GetDb())
            {
                // The device is read again in a new context because the one used in Execute was
                // disposed before the dialog opened.
                var device = db.Devices.Find(this.deviceId);

                device.Name = this.vm.NewDeviceName;
                device.HostName = this.vm.NewHostName;
                device.Port = (int)this.vm.NewPort;
                db.Devices.Update(device);

                db.SaveChanges();
            }

            // The message is sent only after SaveChanges returns, so listeners that reload the
            // device see the saved values.
            this.messenger.Send(new DbDeviceChangedMessage(this.deviceId, DeviceChangeType.Changed));
        }

        /// <summary>
        /// Determines if the Entered values are valid.
        /// </summary>
        /// <returns>True if the entered values are valid.</returns>
        private bool IsValid()
        {
            // Only the host name is checked. The name and port are not validated here, and a host
            // name of only whitespace is rejected.
            return !string.IsNullOrWhiteSpace(this.vm.NewHostName);
        }
        #endregion
    }
}
