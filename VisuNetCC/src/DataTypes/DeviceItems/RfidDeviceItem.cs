/*
 * Device row for RFID feature checks. It holds compatibility states and messages for the shell,
 * the licenses and the RFID reader. The derived IsCompatible is true only when all three states
 * pass. Each compatibility setter raises PropertyChanged for IsCompatible as well, so bound views
 * recompute it whenever an input changes.
 */
using VisuNetCC.Infrastructure.DataTypes;

namespace VisuNetCC.DataTypes.DeviceItems
{
    public class RfidDeviceItem : DeviceItem
    {
        private VersionCompatibility isShellCompatible = VersionCompatibility.Disabled;
        private VersionCompatibility isLicenseCompatible = VersionCompatibility.Disabled;
        /// <summary>
        /// Unlike the shell and license states, this has no initializer. It starts at the enum's
        /// default value rather than Disabled.
        /// </summary>
        private VersionCompatibility isRfidReaderCompatible;
        private string[] licenses;
        private string rfidReaderName;
        private string isShellCompatibleMessage;
        private string isRfidCompatibleMessage;
        private string isLicenseCompatibleMessage;

        public RfidDeviceItem(int deviceId)
            : base(deviceId)
        {
        }

        public VersionCompatibility IsShellCompatible
        {
            get => isShellCompatible; set
            {
                if (isShellCompatible != value)
                {
                    base.SetProperty(ref isShellCompatible, value, nameof(IsShellCompatible));
                    RaisePropertyChanged(nameof(IsCompatible));
                }
            }
        }

        public string IsShellCompatibleMessage
        {
            get => isShellCompatibleMessage; set
            {
                if (isShellCompatibleMessage != value)
                {
                    base.SetProperty(ref isShellCompatibleMessage, value, nameof(IsShellCompatibleMessage));
                }
            }
        }

        /// <summary>
        /// The != test compares array references. Assigning a new array with the same entries still
        /// notifies, while changing entries in place notifies nothing.
        /// </summary>
        public string[] Licenses
        {
            get => licenses; set
            {
                if (licenses != value)
                {
                    SetProperty(ref licenses, value, nameof(Licenses));
                }
            }
        }

        public VersionCompatibility IsLicenseCompatible
        {
            get => isLicenseCompatible; set
            {
                if (isLicenseCompatible != value)
                {
                    base.SetProperty(ref isLicenseCompatible, value, nameof(IsLicenseCompatible));
                    RaisePropertyChanged(nameof(IsCompatible));
                }
            }
        }

        public string IsLicenseCompatibleMessage
        {
            get => isLicenseCompatibleMessage; set
            {
                if (isLicenseCompatibleMessage != value)
                {
                    base.SetProperty(ref isLicenseCompatibleMessage, value, nameof(IsLicenseCompatibleMessage));
                }
            }
        }

        public VersionCompatibility IsRfidReaderCompatible
        {
            get => isRfidReaderCompatible;
            set
            {
                if (isRfidReaderCompatible != value)
                {
                    SetProperty(ref isRfidReaderCompatible, value, nameof(IsRfidReaderCompatible));
                    RaisePropertyChanged(nameof(IsCompatible));
                }
            }
        }

        /// <summary>
        /// No equality guard here, but SetProperty itself skips notification for an equal value.
        /// </summary>
        public string IsRfidReaderCompatibleMessage
        {
            get => isRfidCompatibleMessage; set
            {
                SetProperty(ref isRfidCompatibleMessage, value, nameof(IsRfidReaderCompatibleMessage));
            }
        }

        /// <summary>
        /// Besides its own notification, this setter raises PropertyChanged for
        /// IsRfidReaderCompatible and IsCompatible on every assignment, including an unchanged
        /// name.
        /// </summary>
        public string RfidReaderName
        {
            get => rfidReaderName; set
            {
                SetProperty(ref rfidReaderName, value, nameof(RfidReaderName));
                RaisePropertyChanged(nameof(IsRfidReaderCompatible));
                RaisePropertyChanged(nameof(IsCompatible));
            }
        }

        /// <summary>
        /// Shell and license each pass on CompatibleVersion or SuperiorVersion. The reader passes
        /// only on CompatibleVersion. For example, shell SuperiorVersion, license CompatibleVersion
        /// and reader SuperiorVersion give false.
        /// </summary>
        public bool IsCompatible
        {
            get
            {
                if (IsShellCompatible == VersionCompatibility.CompatibleVersion || IsShellCompatible == VersionCompatibility.SuperiorVersion)
                {
                    if (IsLicenseCompatible == VersionCompatibility.CompatibleVersion || IsLicenseCompatible == VersionCompatibility.SuperiorVersion)
                    {
                        return IsRfidReaderCompatible == VersionCompatibility.CompatibleVersion;
                    }
                }
                return false;
            }
        }
    }
}
