/*
 * Shows a Backup or Clone choice, preselected from the parent wizard's current type, and copies it
 * to the parent and all its scripts when the user moves on. On each load it also reads every
 * selected device's Factory Reset and Shell versions from the database to set a compatibility flag
 * that the page exposes for binding. The database provider is resolved in OnLoaded, so the check
 * that uses it must run after that point.
 */
using DevExpress.Mvvm;
using System;
using System.Linq;
using VisuNetCC.Db;
using VisuNetCC.Db.Interfaces;
using VisuNetCC.Db.Models;
using VisuNetCC.Infrastructure;
using Microsoft.EntityFrameworkCore;
using RMShell.FactoryReset.Shared.Models.AutoRunScriptV2;

namespace VisuNetCC.Wizards.CaptureImage.Pages
{
    /// <summary>
    /// Page for choosing Backup or Clone. The choice is written to the parent wizard and every
    /// script on Next and on Back.
    /// </summary>
    public class SelectImageTypePageViewModel : PageViewModelBase, ISupportWizardNextCommand
    {
        /// <summary>
        /// Set only in OnLoaded, from the version check of the selected devices.
        /// </summary>
        private bool isWindowsPasswordCompatible;
        private IDbProvider dbProvider;

        #region Properties
        /// <summary>
        /// Both options start selected, so CanGoForward is false until OnLoaded clears one of them.
        /// </summary>
        private bool isBackupImageEnabled = true;
        private bool isCloneImageEnabled = true;

        public bool IsBackupImageEnabled
        {
            get => isBackupImageEnabled;
            set => SetProperty(ref isBackupImageEnabled, value);
        }

        public bool IsCloneImageEnabled
        {
            get => isCloneImageEnabled;
            set => SetProperty(ref isCloneImageEnabled, value);
        }
        public bool IsWindowsPasswordCompatible
        {
            get => isWindowsPasswordCompatible;
            set => SetProperty(ref isWindowsPasswordCompatible, value);
        }
        #endregion



        public SelectImageTypePageViewModel()
        {
            ShowBackButton = true;
            ShowNextButton = true;
            ShowCancelButton = true;
        }

        private void UpdateAutoRunScripts()
        {
            AutoRunTypeV2 autoRunType = AutoRunTypeV2.Unknown;
            // Backup wins whenever its flag is set; otherwise Clone. Unknown is never written.
            if (IsBackupImageEnabled)
            {
                autoRunType = AutoRunTypeV2.CaptureBackupImage;
            }
            else
            {
                autoRunType = AutoRunTypeV2.CaptureCloneImage;
            }

            ((IAutoRunScriptWizardViewModel)Parent).AutoRunType = autoRunType;

            
            // Each script gets the same type, so the whole batch captures one kind of image.
            foreach (var item in ((IAutoRunScriptWizardViewModel)Parent).AutoRunScripts)
            {
                item.AutoRunType = autoRunType;
            }
        }

        

        #region Overrides



        public override void OnLoaded()
        {
            // Resolved before CheckIfWindowsPasswordCompatible below, which needs it for its
            // queries.
            dbProvider = IoC.Instance.Get<IDbProvider>();

            // Any type other than Backup, including Unknown, preselects Clone.
            if (((IAutoRunScriptWizardViewModel)Parent).AutoRunType == AutoRunTypeV2.CaptureBackupImage)
            {
                IsBackupImageEnabled = true;
                IsCloneImageEnabled = false;
            }
            else
            {
                IsBackupImageEnabled = false;
                IsCloneImageEnabled = true;
            }

            // Recomputed on every load, with one database query per selected device.
            IsWindowsPasswordCompatible = CheckIfWindowsPasswordCompatible();
        }
        /// <summary>
        /// Stays true unless a device fails a version rule; the first failing device ends the loop.
        /// A device whose versions do not parse is skipped. An exception, for example First finding
        /// no matching device, is logged and leaves the result true, since any earlier failure
        /// would already have ended the loop.
        /// </summary>
        private bool CheckIfWindowsPasswordCompatible()
        {
            bool compatible = true;

            try
            {
                foreach (int currentDevice in Parent.SelectedDeviceIds)
                {
                    DeviceModel device;
                    // A short-lived context per device, disposed before its versions are checked.
                    using (Db.Db db = dbProvider.GetDb())
                    {
                        device = db.Devices.Include(x => x.OnlineData).First(x => x.Id == currentDevice);
                    }

                    if (!Version.TryParse(device.OnlineData.OnlineData.FactoryResetVersion, out Version factoryResetVersion))
                    {
                        Log.Error(this, $"Could not parse the Factory Reset Version of {device.Name}");
                        continue;
                    }

                    if (!Version.TryParse(device.OnlineData.OnlineData.ShellVersion, out Version shellVersion))
                    {
                        Log.Error(this, $"Could not parse the Shell Version of {device.Name}");
                        continue;
                    }

                    if (factoryResetVersion > new Version(6, 0, 0) && factoryResetVersion <=
                        new Version(6, 0, 0, 218))
                    {
                        compatible = false;
                        break;
                    }

                    if (shellVersion <= new Version(5, 3, 0, 928))
                    {
                        compatible = false;
                        break;
                    }


                }

            }
            catch (Exception e)
            {
                Log.Error(this, $"Error while checking the compatibility with the windows password.", e);
            }
            return compatible;

        }

        public override void OnInternalNext(object sender, EventArgs eventArgs)
        {
            UpdateAutoRunScripts();
        }

        public override void OnInternalBack(object sender, EventArgs eventArgs)
        {
            // Also written on Back, so the chosen type is already set when earlier pages read it.
            UpdateAutoRunScripts();
        }
        #endregion
        #region ISupportWizardNextCommand Implementation
        /// <summary>
        /// Exactly one of the two options must be selected.
        /// </summary>
        public bool CanGoForward => (IsBackupImageEnabled || IsCloneImageEnabled) 
            && !(IsBackupImageEnabled && IsCloneImageEnabled);

        /// <summary>
        /// No extra work happens on forward; the type is written in OnInternalNext.
        /// </summary>
        public void OnGoForward(System.ComponentModel.CancelEventArgs e)
        {
        }
        #endregion

    }
}
