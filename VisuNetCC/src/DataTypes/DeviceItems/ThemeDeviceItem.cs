/*
 * Device row for theme checks. It holds compatibility states and messages for the shell and the
 * licenses, plus the device's license list. IsCompatible is derived from the two states. Each
 * state setter raises PropertyChanged for IsCompatible after its own change, so bindings recompute
 * it.
 */
using VisuNetCC.Infrastructure.DataTypes;

namespace VisuNetCC.DataTypes.DeviceItems
{
    public class ThemeDeviceItem : DeviceItem
    {
        /// <summary>
        /// Both states start Disabled, so a fresh item reports IsCompatible as false until both are
        /// assigned.
        /// </summary>
        private VersionCompatibility isShellCompatible = VersionCompatibility.Disabled;
        private VersionCompatibility isLicenseCompatible = VersionCompatibility.Disabled;
        private string[] licenses;
        private string isShellCompatibleMessage;
        private string isLicenseCompatibleMessage;

        public ThemeDeviceItem(int deviceId)
            : base(deviceId) { }

        /// <summary>
        /// The != test compares array references. A new array with the same entries still notifies,
        /// while editing the current array in place does not.
        /// </summary>
        public string[] Licenses
        {
            get => licenses; set
            {
                if (licenses != value)
                {
                    base.SetProperty(ref licenses, value, nameof(Licenses));
                }
            }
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

        /// <summary>
        /// True only when shell and license are each CompatibleVersion or SuperiorVersion. For
        /// example, shell SuperiorVersion with license Disabled gives false.
        /// </summary>
        public bool IsCompatible
        {
            get => (IsShellCompatible == VersionCompatibility.CompatibleVersion
                    || IsShellCompatible == VersionCompatibility.SuperiorVersion)
                   && (IsLicenseCompatible == VersionCompatibility.CompatibleVersion
                       || IsLicenseCompatible == VersionCompatibility.SuperiorVersion);
        }
    }
}
