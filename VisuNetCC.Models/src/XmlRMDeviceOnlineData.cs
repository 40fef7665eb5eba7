/*
 * Holds the live data reported by a connected device and a cached VersionCapabilityTester built
 * from its current service and shell versions. Changing CurrentServiceVersion or DeviceOnlineData
 * marks the cache stale, and Capabilities rebuilds the tester on the next read.
 */
using DevExpress.Mvvm;
using System;
using VisuNetServiceContracts;


namespace VisuNetCC.Models
{
    [Serializable]
    [Obsolete("Replaced by the DB and EF concept.")]
    public class XmlRMDeviceOnlineData : BindableBase
    {
        private string _currentServiceVersion = string.Empty;
        private DeviceOnlineData _deviceOnlineData;

        [NonSerialized]
        private bool updateCapabilityTesterOnNextAccess = true;

        [NonSerialized]
        private VersionCapabilityTester capabilityTester;

        public string CurrentServiceVersion
        {
            get => _currentServiceVersion;
            set
            {
                SetProperty(ref _currentServiceVersion, value, "CurrentServiceVersion");
                updateCapabilityTesterOnNextAccess = true;
            }
        }

        public VersionCapabilityTester Capabilities
        {
            get
            {
                // The null check covers the first access and binary deserialization, which leaves
                // the NonSerialized flag false.
                if (updateCapabilityTesterOnNextAccess || capabilityTester == null)
                {
                    capabilityTester = new VersionCapabilityTester(CurrentServiceVersion, CurrentShellVersion);
                    updateCapabilityTesterOnNextAccess = false;
                }

                return capabilityTester;
            }
        }

        public string CurrentShellVersion
        {
            // Null until DeviceOnlineData is set; until then the tester uses shell 0.0, so every
            // shell-6 feature reports false.
            get { return _deviceOnlineData?.ShellVersion; }
        }

        public DeviceOnlineData DeviceOnlineData
        {
            get => _deviceOnlineData;
            set
            {
                SetProperty(ref _deviceOnlineData, value, "DeviceOnlineData");
                // The shell version comes from this object, so replacing it has to invalidate the
                // cached tester.
                updateCapabilityTesterOnNextAccess = true;
            }
        }
    }
}
