/*
 * Copies the profile data behind the selected profile items to the Windows clipboard under a
 * custom format name, after the same two license checks the other device commands use. The
 * profiles are deep-copied through a data contract copier and then serialized to an array, so the
 * clipboard holds an independent snapshot rather than references to live objects.
 */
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
    public class CopyProfileCommand
    {
        private readonly LicenseChecker licenseChecker;
        private readonly IDbProvider dbProvider;

        public CopyProfileCommand(LicenseChecker licenseChecker, IDbProvider dbProvider)
        {
            this.licenseChecker = licenseChecker;
            this.dbProvider = dbProvider;
        }

        public void Execute(int deviceId, List<ProfileItem> profiles)
        {
            if (!licenseChecker.RmHasCCLicense(deviceId))
            {
                IoC.Instance.Get<InvalidLicenseDialog>().Show();
                return;
            }
            if (licenseChecker.RMHasDuplicatedLicense(deviceId))
            {
                IoC.Instance.Get<DuplicatedLicenseKeyDialog>().Show();
                return;
            }
            // Each ProfileItem's ReferencedProfile is taken in input order; those objects are what
            // gets copied.
            var referencedProfiles = profiles.Select(x => x.ReferencedProfile).ToList();
            List<ProfileInformation> profilesToCopy = DataContractCopier.GetDeepCopy(referencedProfiles);

            try
            {
                foreach (var pi in profilesToCopy)
                {
                    Log.Debug(this, $"Adding profile {pi.Name} from {deviceId} to the clipboard");
                }

                // Clearing first removes any formats already on the clipboard, so a later paste
                // sees only this data. Clipboard access or serialization can throw, and any
                // exception is only logged, leaving nothing copied.
                Clipboard.Clear();
                Clipboard.SetData("VISUNET_CC_PROFILE_CLIPBOARD_FORMAT", profilesToCopy.SerializeToArray());
            }
            catch (System.Exception e)
            {
                Log.Error(this, "Could not copy profile", e);
            }
        }

    }
}
