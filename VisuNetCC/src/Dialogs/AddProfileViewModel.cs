/*
 * Offers the profile types a device can add, limited to the types its license allows. The
 * constructor reads the device's offline data from the database and keeps only the types
 * LicenseChecker accepts. It wraps each one to get a localized name, sorts by that name and
 * preselects the first.
 */
namespace VisuNetCC.Dialogs
{
    using DevExpress.Mvvm;
    using DevExpress.Mvvm.DataAnnotations;

    using Microsoft.EntityFrameworkCore;

    using Resources;

    using System.Collections.Generic;
    using System.Linq;

    using VisuNetCC.Db.Interfaces;
    using VisuNetCC.Db.Models;
    using VisuNetCC.Infrastructure;
    using VisuNetCC.ProfileDialogs.Services;

    using VisuNetServiceContracts;

    /// <summary>
    /// The constructor is protected, so instances are created through DevExpress's POCO
    /// ViewModelSource.
    /// </summary>
    [POCOViewModel]
    public class AddProfileViewModel : ViewModelBase
    {
        private readonly LicenseChecker licenseChecker;

        private readonly IDbProvider dbProvider;

        protected AddProfileViewModel(int deviceId)
        {
            this.licenseChecker = IoC.Instance.Get<LicenseChecker>();
            this.dbProvider = IoC.Instance.Get<IDbProvider>();
            this.SetAvailableProfiles(deviceId);

            // AvailableProfiles stays null when the device has no profile type data. In that case,
            // and with an empty list, SelectedProfile stays null.
            if (this.AvailableProfiles?.Count > 0)
            {
                this.SelectedProfile = this.AvailableProfiles[0];
            }
        }

        public List<LocalizedProfileTypeInformation> AvailableProfiles { get; private set; }

        public LocalizedProfileTypeInformation SelectedProfile { get; set; }

        private void SetAvailableProfiles(int deviceId)
        {
            List<ProfileTypeInformation> availableProfileTypes = new List<ProfileTypeInformation>();

            using (var db = this.dbProvider.GetDb())
            {
                // First throws when no device has deviceId. OfflineData is loaded together with
                // the device so that its profile types can be read.
                var deviceModel = db.Devices.Include(x => x.OfflineData).First(x => x.Id == deviceId);
                availableProfileTypes = deviceModel?.OfflineData?.OfflineData?.AvailableProfileTypes2;
            }

            var filteredProfileTypes = new List<LocalizedProfileTypeInformation>();
            if (availableProfileTypes == null)
            {
                return;
            }

            foreach (ProfileTypeInformation availableProfile in availableProfileTypes)
            {
                // A type is kept only if LicenseChecker confirms a license for it on this device.
                if (this.licenseChecker.RmHasLicenseForProfileType(availableProfile, deviceId))
                {
                    filteredProfileTypes.Add(new LocalizedProfileTypeInformation(availableProfile));
                }
            }

            this.AvailableProfiles = filteredProfileTypes
                .OrderBy(profile => profile.LocalizedName)
                .ToList();
        }

        public class LocalizedProfileTypeInformation
        {
            public ProfileTypeInformation Source { get; private set; }

            public LocalizedProfileTypeInformation(ProfileTypeInformation source)
            {
                this.Source = source;
            }

            public string LocalizedName
            {
                get
                {
                    // Dots become underscores to form the resource key, and the key itself is
                    // shown when no translation exists. Example: type "A.B" looks up "A_B".
                    string key = this.Source.Type.Replace('.', '_');

                    return ProfileTypes.ResourceManager.GetString(key) ?? key;
                }
            }
        }
    }
}
