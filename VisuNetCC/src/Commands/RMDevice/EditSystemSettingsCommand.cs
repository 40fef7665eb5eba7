/*
 * Opens the device system settings dialog, choosing the Shell 6 or Shell 5 variant from the shell
 * version stored in the device's offline data. Execute reads that version and builds the matching
 * settings view model. It then creates OK and Cancel buttons, shows the dialog titled with the
 * device's host and port, and saves the settings only when OK comes back. The view model and
 * buttons live in fields that each Execute call replaces. Executed fires after every run, whether
 * or not anything was saved.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;

using DevExpress.Mvvm;

using Microsoft.EntityFrameworkCore;

using VisuNetCC.Db;
using VisuNetCC.Db.Interfaces;
using VisuNetCC.Db.Models;
using VisuNetCC.Infrastructure;
using VisuNetCC.Properties;
using VisuNetCC.Views.SettingsDialogs;
using VisuNetCC.Views.SettingsDialogs.Shell5;
using VisuNetCC.Views.SettingsDialogs.Shell6;

namespace VisuNetCC.Commands.RMDevice
{
    public class EditSystemSettingsCommand : IDelegateCommand
    {
        private readonly int deviceId;
        private readonly IDialogService dialogService;
        private readonly IDbProvider dbProvider;
        /// <summary>
        /// Set by MakeViewModel on each Execute; the OK button's can-execute and the save step both
        /// read it.
        /// </summary>
        private DeviceSystemSettingsBase deviceSystemSettings;
        private UICommand okButton;
        private UICommand cancelButton;

        /// <summary>
        /// Supplied by the owner; CanExecute ignores its parameter and returns this function's
        /// result, and RaiseCanExecuteChanged lets the owner announce a change.
        /// </summary>
        private readonly Func<bool> canExecuteMethod;

        public event EventHandler CanExecuteChanged;

        public event Action Executed;

        public EditSystemSettingsCommand(int deviceId, Func<bool> canExecuteMethod)
        {
            this.deviceId = deviceId;
            this.dialogService = IoC.Instance.Get<IDialogService>();
            this.dbProvider = IoC.Instance.Get<IDbProvider>();
            this.canExecuteMethod = canExecuteMethod;
        }

        public void RaiseCanExecuteChanged()
        {
            this.CanExecuteChanged?.Invoke(this, EventArgs.Empty);
        }

        public bool CanExecute(object parameter)
        {
            return this.canExecuteMethod();
        }

        public void Execute(object parameter)
        {
            bool isShell6 = false;

            using (var db = dbProvider.GetDb())
            {
                var device = db
                    .Devices
                    .Include(x => x.OfflineData)
                    .First(x => x.Id == deviceId);

                // A version that does not parse leaves isShell6 false, so the Shell 5 dialog is
                // used. Example: "6.1.2" gives 6.1.2 ≥ 6.0.0 and selects Shell 6, while "5.9"
                // selects Shell 5.
                if (Version.TryParse(device.OfflineData.LastShellVersion, out Version shellVersion))
                {
                    isShell6 = shellVersion >= new Version(6, 0, 0);
                }
            }

            this.MakeViewModel(isShell6);
            this.MakeButtons();
            UICommand dialogResult = this.ShowDialogAndGetResult(isShell6);

            Log.Debug(this, $"The user pressed {dialogResult}.");

            // SaveData runs only when the result is the very okButton instance; any other result,
            // including null, skips it.
            if (dialogResult == this.okButton)
            {
                this.deviceSystemSettings.SaveData();
            }

            this.Executed?.Invoke();
        }

        private void MakeViewModel(bool isShell6)
        {
            if (isShell6)
            {
                this.deviceSystemSettings = DeviceSystemSettingsViewModel6.Create(deviceId, dialogService);
            }
            else
            {
                this.deviceSystemSettings = DeviceSystemSettingsViewModel5.Create(deviceId, dialogService);
            }
        }

        private void MakeButtons()
        {
            // The OK button's can-execute reads IsError through this, so it follows the current
            // view model while the dialog is open.
            this.okButton = new UICommand
            {
                Caption = Strings.DialogButton_Okay,
                IsDefault = true,
                Command = new DelegateCommand<CancelEventArgs>(
                    (x) => { },
                    (x) => !this.deviceSystemSettings.IsError,
                    true),
                IsCancel = false,
                Id = MessageResult.OK,
            };
            this.cancelButton = new UICommand
            {
                Caption = Strings.DialogButton_Cancel,
                IsDefault = false,
                Command = new DelegateCommand<CancelEventArgs>(
                    (x) => { },
                    (x) => true,
                    true),
                IsCancel = true,
                Id = MessageResult.Cancel,
            };
        }

        private UICommand ShowDialogAndGetResult(bool isShell6)
        {
            string hostName = string.Empty;
            int port = 0;

            try
            {
                using (var db = dbProvider.GetDb())
                {
                    // Any failure here, including First finding no device with this id, is logged
                    // and rethrown as DbDeviceNotFoundException carrying the device id.
                    var device = db.Devices
                        .Include(x => x.OfflineData)
                        .First(x => x.Id == this.deviceId);

                    // Host and port are read only for the dialog title, for example "rm01:4000 -
                    // Edit Device Settings".
                    hostName = device?.HostName;
                    port = device.Port;
                }
            }
            catch (Exception ex)
            {
                Log.Error(this, "Could not find device in Db.", ex);
                throw new Db.Exceptions.DbDeviceNotFoundException("Could not find the device inside the db.", ex, deviceId);
            }

            // Each branch casts the field to its own view model type and names the matching view,
            // so the view model built in MakeViewModel must agree with the isShell6 value passed
            // here.
            if (isShell6)
            {
                return this.dialogService.ShowDialog(
                    dialogCommands: new List<UICommand>() { this.okButton, this.cancelButton },
                    title: $"{hostName}:{port} - Edit Device Settings",
                    viewModel: this.deviceSystemSettings as DeviceSystemSettingsViewModel6,
                    documentType: nameof(DeviceSystemSettingsDialog6));
            }
            else
            {
                return this.dialogService.ShowDialog(
                    dialogCommands: new List<UICommand>() { this.okButton, this.cancelButton },
                    title: $"{hostName}:{port} - Edit Device Settings",
                    viewModel: this.deviceSystemSettings as DeviceSystemSettingsViewModel5,
                    documentType: nameof(DeviceSystemSettingsDialog5));
            }
        }
    }
}
