/*
 * Starts a download of a device's settings while guarding unsynchronized local edits from being
 * overwritten by accident. The device is read in a short-lived context only for its host name,
 * port and offline-data state. The rest is left to the view model shown in DownloadSettingsDialog,
 * which is created from the device id.
 */
using System;
using System.Linq;
using DevExpress.Mvvm;
using Microsoft.EntityFrameworkCore;
using VisuNetCC.Db;
using VisuNetCC.Db.Exceptions;
using VisuNetCC.Db.Interfaces;
using VisuNetCC.Db.Models;
using VisuNetCC.Infrastructure;
using VisuNetCC.Views.RMDevices.ActionDialogs;

namespace VisuNetCC.Commands.RMDevice
{
    public class DownloadSettingsCommand
    {
        private readonly IDbProvider dbProvider;
        private readonly IMessageBoxService messageBoxService;
        private readonly IDialogService dialogService;

        public DownloadSettingsCommand(IDbProvider dbProvider, IMessageBoxService messageBoxService, IDialogService dialogService)
        {
            this.dbProvider = dbProvider;
            this.messageBoxService = messageBoxService;
            this.dialogService = dialogService;
        }

        public void Execute(int deviceId)
        {
            DeviceModel device;
            // First throws InvalidOperationException when no device has the id. That exception is
            // rethrown as DbDeviceNotFoundException carrying the id, so callers get a
            // database-specific error instead of a LINQ one.
            try
            {
                using (Db.Db dc = this.dbProvider.GetDb())
                {
                    device = dc.Devices
                                .Include(x => x.OfflineData)
                                .First(x => x.Id == deviceId);
                }
            }
            catch (InvalidOperationException e)
            {
                throw new DbDeviceNotFoundException("Could not find device in db.", e, deviceId);
            }

            var deviceName = device.HostName;
            var port = device.Port;

            // The prompt appears only when the offline data is dirty and has been synchronized at
            // least once; short-circuit evaluation skips ShowMessage otherwise. For example, dirty
            // data with a null LastSynchronizationTime downloads without asking. Only a No answer
            // cancels.
            if (device.OfflineData.IsDirty && device.OfflineData.LastSynchronizationTime != null &&
                this.messageBoxService.ShowMessage("Are you sure you want to download the device settings from " +
                                                   deviceName +
                                                   "? Your local changes will be overwritten.",
                    $"{deviceName}:{port} - Download Device Settings", MessageButton.YesNo,
                    MessageIcon.Question, MessageResult.Yes) == MessageResult.No)
            {
                return;
            }

            var viewModel = GetViewModel(deviceId);

            // The OK button runs the view model's CloseWindowCommand, so that command's CanExecute
            // controls when the dialog can close.
            var closeCommand = new UICommand()
            {
                Caption = "OK",
                IsDefault = true,
                Command = viewModel.CloseWindowCommand,
                IsCancel = false,
            };

            this.dialogService.ShowDialog(new[] { closeCommand }, $"{deviceName}:{port} - Download Device Settings", "DownloadSettingsDialog", viewModel);
        }

        /// <summary>
        /// Protected virtual so a subclass can supply another view model for the same device id.
        /// </summary>
        protected virtual DownloadSettingsViewModel GetViewModel(int deviceId)
        {
            return DownloadSettingsViewModel.Create(deviceId);
        }
    }
}
