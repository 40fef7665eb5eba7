/*
 * Device item that holds the factory reset and service versions plus two compatibility verdicts
 * and their messages. Every setter calls SetProperty only when the new value differs from the
 * stored one. The two verdict setters also call RaisePropertyChanged for IsCompatible, which is
 * computed from them and has no field of its own. Without those calls, nothing here would signal
 * that IsCompatible has changed.
 */
using VisuNetCC.Infrastructure.DataTypes;

namespace VisuNetCC.DataTypes.DeviceItems
{
    /// <summary>
    /// Both compatibility values start as NotCompatible and are not set by the factory. So
    /// IsCompatible stays false until something else assigns them.
    /// </summary>
    public class FactoryResetDeviceItem : DeviceItem
    {
        /// <summary>
        /// DeviceItemFactory always assigns this, using an empty string when online data lacks the
        /// value.
        /// </summary>
        private string factoryResetVersion = string.Empty;
        /// <summary>
        /// Starts as null, unlike the other version field, until a value is assigned.
        /// </summary>
        private string currentServiceVersion;
        private VersionCompatibility isFactoryResetCompatible = VersionCompatibility.NotCompatible;
        private string isFactoryResetCompatibleMessage = string.Empty;
        private VersionCompatibility isShellCompatible = VersionCompatibility.NotCompatible;
        /// <summary>
        /// Starts as null, while the factory reset message starts as an empty string.
        /// </summary>
        private string isShellCompatibleMessage;

        public FactoryResetDeviceItem(int deviceId)
            : base(deviceId)
        {
        }

        public string FactoryResetVersion
        {
            get
            {
                return factoryResetVersion;
            }

            set
            {
                // String inequality here compares content, so assigning equal text skips
                // SetProperty.
                if (this.factoryResetVersion != value)
                {
                    this.SetProperty(ref this.factoryResetVersion, value, nameof(this.FactoryResetVersion));
                }
            }
        }

        public string CurrentServiceVersion
        {
            get
            {
                return currentServiceVersion;
            }

            set
            {
                if (this.currentServiceVersion != value)
                {
                    this.SetProperty(ref this.currentServiceVersion, value, nameof(this.CurrentServiceVersion));
                }
            }
        }

        public VersionCompatibility IsFactoryResetCompatible
        {
            get
            {
                return this.isFactoryResetCompatible;
            }

            set
            {
                if (this.isFactoryResetCompatible != value)
                {
                    this.SetProperty(ref this.isFactoryResetCompatible, value, nameof(this.IsFactoryResetCompatible));
                    // Any change of either verdict can flip IsCompatible, which is why both
                    // verdict setters repeat this call.
                    this.RaisePropertyChanged(nameof(this.IsCompatible));
                }
            }
        }

        public string IsFactoryResetCompatibleMessage
        {
            get
            {
                return this.isFactoryResetCompatibleMessage;
            }

            set
            {
                if (this.isFactoryResetCompatibleMessage != value)
                {
                    this.SetProperty(ref this.isFactoryResetCompatibleMessage, value, nameof(this.IsFactoryResetCompatibleMessage));
                }
            }
        }

        public VersionCompatibility IsShellCompatible
        {
            get
            {
                return this.isShellCompatible;
            }

            set
            {
                if (this.isShellCompatible != value)
                {
                    this.SetProperty(ref this.isShellCompatible, value, nameof(this.IsShellCompatible));
                    this.RaisePropertyChanged(nameof(this.IsCompatible));
                }
            }
        }

        public string IsShellCompatibleMessage
        {
            get
            {
                return this.isShellCompatibleMessage;
            }

            set
            {
                if (this.isShellCompatibleMessage != value)
                {
                    this.SetProperty(ref this.isShellCompatibleMessage, value, nameof(this.IsShellCompatibleMessage));
                }
            }
        }

        /// <summary>
        /// True only when both the shell and factory reset values are CompatibleVersion or OLDER. Any other value
        /// on either side gives false.
        /// </summary>
        public bool IsCompatible
        {
            get
            {
                return (this.IsShellCompatible == VersionCompatibility.CompatibleVersion || this.IsShellCompatible == VersionCompatibility.OLDER) &&
                        (this.IsFactoryResetCompatible == VersionCompatibility.CompatibleVersion || this.IsFactoryResetCompatible == VersionCompatibility.OLDER);
            }
        }
    }
}
