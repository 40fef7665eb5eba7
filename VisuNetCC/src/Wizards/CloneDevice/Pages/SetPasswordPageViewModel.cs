/*
 * Lets the user set passwords on the cloned configurations built by the target selection page.
 * OnLoaded reads the golden master's service and shell versions to decide which password fields to
 * show, and lists the model's new-config devices. On Next, when the factory reset field is shown,
 * each valid entry is salted and hashed into that device's security settings. Next stays disabled
 * while any shown factory reset entry has an error.
 */
using DevExpress.Mvvm;
using RMShell.FactoryReset.Shared.Services;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using VisuNetCC.DataTypes.DeviceItems;
using VisuNetCC.Infrastructure;

namespace VisuNetCC.Wizards.CloneDevice.Pages
{
    public class SetPasswordPageViewModel : PageViewModelBase, ISupportWizardNextCommand, ISupportWizardBackCommand
    {
        /// <summary>
        /// Shared wizard model from the parent, set in OnLoaded; it is null before that, which
        /// disables both navigation buttons.
        /// </summary>
        private Model.CloneDeviceModel model;
        private bool showDesktopSharingPassword;
        private bool showFactoryResetPassword;
        private bool showAdminPassword;
        private bool showEngineerPassword;

        public ObservableCollection<CloneDeviceItem> Devices { get; } = new ObservableCollection<CloneDeviceItem>();

        public SetPasswordPageViewModel()
        {
            this.ShowBackButton = true;
            ShowNextButton = true;
            ShowCancelButton = true;
        }

        public bool ShowAdminPassword
        {
            get => showAdminPassword;
            set => this.SetProperty(ref showAdminPassword, value, nameof(ShowAdminPassword));
        }

        public bool ShowEngineerPassword
        {
            get => showEngineerPassword;
            
            set => this.SetProperty(ref showEngineerPassword, value, nameof(ShowEngineerPassword));
        }

        public bool ShowDesktopSharingPassword
        {
            get => showDesktopSharingPassword;
            set => this.SetProperty(ref showDesktopSharingPassword, value, nameof(ShowDesktopSharingPassword));
        }

        public bool ShowFactoryResetPassword
        {
            get => showFactoryResetPassword;
            set => this.SetProperty(ref showFactoryResetPassword, value, nameof(ShowFactoryResetPassword));
        }

        public override void OnLoaded()
        {
            model = ((CloneDeviceWizardViewModel)this.Parent).CloneDeviceModel;
            // Field visibility depends only on the golden master's versions, so every target gets
            // the same fields.
            var versionTester = new Models.VersionCapabilityTester(model.GoldenMaster.CloneCopyDevice.OfflineData.LastServiceVersion, model.GoldenMaster.CloneCopyDevice.OfflineData.LastShellVersion);
            ShowDesktopSharingPassword = versionTester.SupportDesktopSharingPasswordSetting();
            ShowFactoryResetPassword = versionTester.SupportsFactoryResetPassword();
            // Admin and engineer passwords are shown only when the version tester reports no
            // Windows authentication support.
            ShowAdminPassword = !versionTester.SupportsWindowsAuthenticationMechanism();
            ShowEngineerPassword = !versionTester.SupportsWindowsAuthenticationMechanism();

            // Devices holds the same objects as model.SelectedDevicesForCloningNewConfig, so
            // passwords written here end up in the model's new configurations.
            Devices.Clear();
            model.SelectedDevicesForCloningNewConfig.ForEach((x) => Devices.Add(x));
        }

        private void SetFactoryResetPassword()
        {
            foreach(var device in Devices)
            {
                // Devices whose entry still equals the literal "(XXXXXXXX)" or that report an
                // error keep their current security settings.
                if (device.FactoryResetPassword != "(XXXXXXXX)"
                    && !device.FactoryResetPasswordHasError)
                {
                    // Each device gets its own fresh salt, so equal passwords on two devices
                    // produce different stored hashes.
                    string newSalt = FactoryResetPasswordService.GenerateSalt();
                    string newHashedPassword = FactoryResetPasswordService.HashPassword(device.FactoryResetPassword, newSalt);

                    // If any object on the path to SecuritySettings is missing, nothing is written
                    // for this device and an error is logged instead.
                    if (device?.CloneCopyDevice != null && device.CloneCopyDevice.OfflineData != null && device.CloneCopyDevice.OfflineData.OfflineData != null && device.CloneCopyDevice.OfflineData.OfflineData.SecuritySettings != null)
                    {
                        device.CloneCopyDevice.OfflineData.OfflineData.SecuritySettings.FactoryResetSalt = newSalt;
                        device.CloneCopyDevice.OfflineData.OfflineData.SecuritySettings.FactoryResetPassword = newHashedPassword;
                    }
                    else
                    {
                        Log.Error(this, "Could not set the factory reset password. Device Property was null.", null);
                    }
                }
            } 
        }

        public override void OnInternalNext(object sender, System.EventArgs eventArgs)
        {
            // Hashing runs only when the golden master's version supports the factory reset
            // password.
            if(ShowFactoryResetPassword)
            {
                SetFactoryResetPassword();
            }
        }

        public bool CanGoForward
        {
            get
            {
                if(model == null)
                {
                    return false;
                }

                if(ShowFactoryResetPassword)
                {
                    // Entry errors block Next only while the factory reset field is shown.
                    if (Devices.Any(x => x.FactoryResetPasswordHasError))
                    {
                        return false;
                    }
                }
                
                return true;
            }
        }

        public void OnGoForward(CancelEventArgs e)
        {
        }

        public bool CanGoBack
        {
            get
            {
                return model != null;
            }
        }

        public void OnGoBack(CancelEventArgs e)
        {
        }
    }
}
