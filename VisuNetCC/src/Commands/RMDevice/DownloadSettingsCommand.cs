using System;
using System.Linq;
using DevExpress.Mvvm;
using Microsoft.EntityFrameworkCore;
using VisuNetCC.Db;
using VisuNetCC.Db.Exceptions;
using VisuNetCC.Db.Interfaces;
using VisuNetCC.Views.RMDevices.ActionDialogs;

namespace VisuNetCC.Commands.RMDevice
{
    /// <summary>
    /// Represents the command to download the settings from a device.
    /// </summary>
    public class DownloadSettingsCommand
    {
        #region Fields

        private readonly IDbProvider dbProvider;
        private readonly IMessageBoxService messageBoxService;
        private readonly IDialogService dialogService;

        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="DownloadSettingsCommand"/> class.
        /// </summary>
        /// <param name="dbProvider">Dependency injected <see cref="IDbProvider"/> interface.</param>
        /// <param name="messageBoxService">Dependency injected <see cref="IMessageBoxService"/> interface.</param>
        /// <param name="dialogService">Dependency injected <see cref="IDialogService"/> interface.</param>
        public DownloadSettingsCommand(IDbProvider dbProvider, IMessageBoxService messageBoxService, IDialogService dialogService)
        {
            this.dbProvider = dbProvider;
            this.messageBoxService = messageBoxService;
            this.dialogService = dialogService;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Execute the command.
        /// </summary>
        /// <param name="deviceId">ID of the device in the database.</param>
        public void Execute(int deviceId)
        {
            // The device's context is already disposed here, so only OfflineData, included in
            // GetDevice, is available. The confirmation below needs that data.
            var device = this.GetDevice(deviceId);
            var hostName = device.HostName;
            var port = device.Port;

            // If the user declines, no view model is created and no dialog is shown.
            if (this.DoConfirmOverwriteOfLocalSettings(device) == MessageResult.No)
            {
                return;
            }

            var vm = this.GetViewModel(deviceId);

            // The only button closes through the view model's CloseWindowCommand. There is no
            // cancel button.
            var okCommand = new UICommand
            {
                Caption = "OK",
                IsDefault = true,
                Command = vm.CloseWindowCommand,
                IsCancel = false,
            };

            var cmds = new[] { okCommand };
            this.dialogService.ShowDialog(
                cmds,
                $"{hostName}:{port} - Download Device Settings",
                "DownloadSettingsDialog",
                viewModel: vm);
        }

        /// <summary>
        /// This factory is protected virtual so that a derived class can supply another view model.
        /// </summary>
        protected virtual DownloadSettingsViewModel GetViewModel(int deviceId)
        {
            return DownloadSettingsViewModel.Create(deviceId);
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Gets the <see cref="Db.Models.DeviceModel"/> instance from the DB by the <paramref name="deviceId"/>.
        /// </summary>
        /// <param name="deviceId">ID of the device.</param>
        /// <returns>The <see cref="Db.Models.DeviceModel"/>.</returns>
        /// <exception cref="DbDeviceNotFoundException">If no <see cref="Db.Models.DeviceModel"/> is found in the DB.</exception>
        private Db.Models.DeviceModel GetDevice(int deviceId)
        {
            try
            {
                using (var db = this.dbProvider.GetDb())
                {
                    // OfflineData is included because the entity is used after this context is
                    // disposed.
                    return db.Devices
                        .Include(x => x.OfflineData)
                        .First(x => x.Id == deviceId);
                }
            }
            catch (InvalidOperationException e)
            {
                // Any InvalidOperationException from the query, including First finding no match,
                // is rethrown as DbDeviceNotFoundException with the device id.
                throw new DbDeviceNotFoundException("Could not find device in db.", e, deviceId);
            }
        }

        /// <summary>
        /// Show a message box that the local settings will be overwritten, if there are unsynchronized local changes.
        /// </summary>
        /// <param name="device">The device where the download of the settings is triggered.</param>
        /// <returns><see cref="MessageResult.No"/> if the action was cancelled by the user.</returns>
        private MessageResult DoConfirmOverwriteOfLocalSettings(Db.Models.DeviceModel device)
        {
            // The user is asked only when there are local changes and the device was synchronized
            // before. For example, IsDirty true with no LastSynchronizationTime returns Yes
            // without asking.
            if (!device.OfflineData.IsDirty || !device.OfflineData.LastSynchronizationTime.HasValue)
            {
                return MessageResult.Yes;
            }

            var confirmationResult = this.messageBoxService.ShowMessage(
                "Are you sure you want to download the device settings from " + device.HostName + "? Your local changes will be overwritten.",
                $"{device.HostName}:{device.Port} - Download Device Settings",
                MessageButton.YesNo,
                MessageIcon.Question,
                MessageResult.Yes);
            // Execute stops only on No, so any other answer lets the download go ahead.
            return confirmationResult;
        }

        #endregion
    }
}
