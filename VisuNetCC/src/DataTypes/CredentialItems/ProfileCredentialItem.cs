/*
 * Extends the user-name credential row with a profile identity. ProfileName and ProfileType take
 * part in CSV mapping, and each raises PropertyChanged on change.
 */
using CsvHelper.Configuration.Attributes;

namespace VisuNetCC.DataTypes.CredentialItems
{
    public class ProfileCredentialItem : UserNameCredentialItem
    {
        public ProfileCredentialItem()
        {
        }
        private string profileUuid;
        /// <summary>
        /// Marked [Ignore], so rows read back from a CSV file carry a null UUID until something
        /// sets it.
        /// </summary>
        [Ignore]
        public string ProfileUuid
        {
            get => profileUuid;
            set => SetProperty(ref profileUuid, value, nameof(ProfileUuid));
        }

        private string profileName;
        public string ProfileName
        {
            get => profileName;
            set => SetProperty(ref profileName, value, nameof(ProfileName));
        }

        private string profileType;
        public string ProfileType
        {
            get => profileType;
            set => SetProperty(ref profileType, value, nameof(ProfileType));
        }
    }
}
