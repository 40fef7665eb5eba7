using DevExpress.Mvvm;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using VisuNetCC.Db.Interfaces;
using VisuNetCC.Dialogs.ErrorDialogs;
using VisuNetCC.Infrastructure;
using VisuNetCC.Models.Helpers;
using VisuNetCC.ProfileDialogs.Services;
using VisuNetCC.Views.RMDevices.DataTypes;
using VisuNetServiceContracts;

namespace VisuNetCC.Commands.RMDevice
{
    /// <summary>
    /// Represents the Command to copy profiles to the clipboard.
    /// </summary>
    public class CopyProfileCommand
    {
        #region Fields

        private readonly LicenseChecker licenseChecker;
        private readonly IDbProvider dbProvider;

        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="CopyProfileCommand"/> class.
        /// </summary>
        /// <param name="licenseChecker">Dependency injected <see cref="LicenseChecker"/>.</param>
        /// <param name="dbProvider">Dependency injected <see cref="IDbProvider"/> interface.</param>
        public CopyProfileCommand(LicenseChecker licenseChecker, IDbProvider dbProvider)
        {
            this.licenseChecker = licenseChecker;
            this.dbProvider = dbProvider;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Execute the command.
        /// </summary>
        /// <param name="deviceId">ID of the device in the database.</param>
        /// <param name="profiles">List of profiles that should be copied.</param>
        public void Execute(int deviceId, List<ProfileItem> profiles)
        {
            // The licence checks come before any clipboard access, so an unlicensed or duplicated
            // station leaves the clipboard untouched.
            if (!this.licenseChecker.RmHasCCLicense(deviceId))
            {
                IoC.Instance.Get<InvalidLicenseDialog>().Show();
                return;
            }
            else if (this.licenseChecker.RMHasDuplicatedLicense(deviceId))
            {
                IoC.Instance.Get<DuplicatedLicenseKeyDialog>().Show();
                return;
            }

            // GetDeepCopy is applied to the referenced profiles, and the copy is what gets
            // serialized.
            var clonedProfile =
                DataContractCopier.GetDeepCopy(profiles.Select(x => x.ReferencedProfile).ToList());
            try
            {
                foreach (ProfileInformation profile in clonedProfile)
                {
                    // This loop only logs. An empty list still clears the clipboard and stores an
                    // empty serialized list.
                    Log.Debug(this, $"Adding profile {profile.Name} from {deviceId} to the clipboard");
                }

                Clipboard.Clear();
                // Readers must ask for this exact format name to get the serialized array back.
                Clipboard.SetData("VISUNET_CC_PROFILE_CLIPBOARD_FORMAT",
                    clonedProfile.SerializeToArray());
            }
            catch (System.Exception e)
            {
                Log.Error(this, "Could not copy profile", e);
            }
        }

        #endregion
    }
}
