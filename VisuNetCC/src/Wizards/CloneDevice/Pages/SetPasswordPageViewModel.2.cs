/*
 * Wizard page that collects passwords for the cloned devices. OnLoaded asks a
 * VersionCapabilityTester, built from the golden master's last service and shell versions, which
 * password fields to show, and it lists the new configs built on the previous page. On Next, and
 * only while the factory reset field is shown, each device's factory reset password is hashed with
 * a fresh salt and written into its security settings.
 */
using VisuNetCC.Models;
using VisuNetCC.Wizards.CloneDevice.Model;

namespace VisuNetCC.Wizards.CloneDevice.Pages;

using System.ComponentModel;
using System.Collections.ObjectModel;
using System;
using System.Linq;
using DataTypes.DeviceItems;
using DevExpress.Mvvm;
using Infrastructure;

public class SetPasswordPageViewModel : PageViewModelBase, ISupportWizardNextCommand, ISupportWizardBackCommand
{
    private CloneDeviceModel model;
    
    /// <summary>
    /// Holds the same item instances as the model's new-config list, so the values written here
    /// land in the configs that get cloned.
    /// </summary>
    public ObservableCollection<CloneDeviceItem> Devices { get; } =
        new ObservableCollection<CloneDeviceItem>();

    private bool showDesktopSharingPassword;
    private bool showFactoryResetPassword;
    private bool showAdminPassword;
    private bool showEngineerPassword;
    
    
    public SetPasswordPageViewModel()
    {
        this.ShowBackButton = true;
        this.ShowNextButton = true;
        this.ShowCancelButton = true;
    }

    public bool ShowAdminPassword
    {
        get => showAdminPassword;
        set => SetProperty(ref showAdminPassword, value);
    }

    public bool ShowEngineerPassword
    {
        get => showEngineerPassword;
        set => SetProperty(ref showEngineerPassword, value);
    }

    public bool ShowDesktopSharingPassword
    {
        get => showDesktopSharingPassword;
        set => SetProperty(ref showDesktopSharingPassword, value);
    }

    public bool ShowFactoryResetPassword
    {
        get => showFactoryResetPassword;
        set => SetProperty(ref showFactoryResetPassword, value);
    }

    public override void OnLoaded()
    {
        this.model = ((CloneDeviceWizardViewModel)this.Parent).CloneDeviceModel;

        VersionCapabilityTester tester = new VersionCapabilityTester(this.model.GoldenMaster.CloneCopyDevice.OfflineData.LastServiceVersion,
            this.model.GoldenMaster.CloneCopyDevice.OfflineData.LastShellVersion);

        this.ShowDesktopSharingPassword = tester.SupportDesktopSharingPasswordSetting();
        this.ShowFactoryResetPassword = tester.SupportsFactoryResetPassword();
        // The admin and engineer fields are hidden when the version supports the Windows
        // authentication mechanism.
        this.ShowAdminPassword = !tester.SupportsWindowsAuthenticationMechanism();
        this.ShowEngineerPassword = !tester.SupportsWindowsAuthenticationMechanism();
        
        // Cleared first so that reloading the page does not list the devices twice.
        this.Devices.Clear();
        this.model.SelectedDevicesForCloningNewConfig.ForEach(x =>
        {
            this.Devices.Add(x);
                       
        });
    }

    /// <summary>
    /// Skips a device whose password still equals the literal in the check, or whose input is
    /// flagged as an error. Otherwise a new salt is generated for each device, and the salt and the
    /// hash, not the entered text, go into its security settings.
    /// </summary>
    private void SetFactoryResetPassword()
    {
        foreach (var device in this.Devices)
        {
            if (device.FactoryResetPassword != "(XXXXXXXX)")
            {
                if (!device.FactoryResetPasswordHasError)
                {
                    string salt = RMShell.FactoryReset.Shared.Services.FactoryResetPasswordService.GenerateSalt();
                    string passwordHash = RMShell.FactoryReset.Shared.Services.FactoryResetPasswordService
                        .HashPassword(device.FactoryResetPassword, salt);
                    
                    //Should never happen.
                    if (device.CloneCopyDevice != null && device.CloneCopyDevice.OfflineData != null &&
                        device.CloneCopyDevice.OfflineData.OfflineData != null &&
                        device.CloneCopyDevice.OfflineData.OfflineData.SecuritySettings != null)
                    {
                        device.CloneCopyDevice.OfflineData.OfflineData.SecuritySettings.FactoryResetSalt = salt;
                        device.CloneCopyDevice.OfflineData.OfflineData.SecuritySettings.FactoryResetPassword = passwordHash;
                    
                    }
                    else
                    {
                        // A missing settings object only logs an error; that device is left
                        // unchanged and the loop continues.
                        Log.Error(this, "Could not set the factory reset password. Device Property was null.", null);
                    }
                    

                }
            }
        }
    }

    public override void OnInternalNext(object sender, EventArgs eventArgs)
    {
        if (this.ShowFactoryResetPassword)
        {
            SetFactoryResetPassword();
        }
    }

    /// <summary>
    /// Needs the model, and while the factory reset field is shown, no device may have a password
    /// error.
    /// </summary>
    public bool CanGoForward
    {
        get
        {
            if (this.model == null)
            {
                return false;
            }

            if (this.ShowFactoryResetPassword)
            {
                //If one of the devices has a factory reset password error the wizard can not continue.
                if (this.Devices.Any(x => x.FactoryResetPasswordHasError))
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
        get { return this.model != null; }
    }

    public void OnGoBack(CancelEventArgs e)
    {
    }
}
