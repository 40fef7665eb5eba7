/*
 * Bindable credential row tied to a device and device group. Each setter goes through SetProperty,
 * which raises PropertyChanged only when the value differs. Properties marked [Ignore] are left
 * out of CsvHelper reading and writing. Only DeviceName, DeviceGroupName and Password are CSV
 * columns here, plus whatever subclasses add.
 */
using CsvHelper.Configuration.Attributes;
using DevExpress.Mvvm;

namespace VisuNetCC.DataTypes.CredentialItems
{
    public class CredentialItem : BindableBase
    {
        public CredentialItem()
        {

        }

        private bool hasChanges;
        /// <summary>
        /// The change and invalid-password flags and both ids stay out of CSV, so rows read from a
        /// file leave them at false and zero.
        /// </summary>
        [Ignore]
        public bool HasChanges
        {
            get => hasChanges;
            set => SetProperty(ref hasChanges, value, nameof(HasChanges));
        }


        private bool hasInvalidPassword;
        [Ignore]
        public bool HasInvalidPassword
        {
            get => hasInvalidPassword;
            set => SetProperty(ref hasInvalidPassword, value, nameof(HasInvalidPassword));
        }


        private int deviceId;
        [Ignore]
        public int DeviceId
        {
            get => deviceId;
            set => SetProperty(ref deviceId, value, nameof(DeviceId));
        }

        private string deviceName;

        public string DeviceName
        {
            get => deviceName;
            set => SetProperty(ref deviceName, value, nameof(DeviceName));
        }


        private int deviceGroupId;
        [Ignore]
        public int DeviceGroupId
        {
            get => deviceGroupId;
            set => SetProperty(ref deviceGroupId, value, nameof(DeviceGroupId));
        }


        private string deviceGroupName;
        public string DeviceGroupName
        {
            get => deviceGroupName;
            set => SetProperty(ref deviceGroupName, value, nameof(DeviceGroupName));
        }

        private string password;
        public string Password
        {
            get => password;
            set => SetProperty(ref password, value, nameof(Password));
        }
    }
}
