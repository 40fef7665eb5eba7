/*
 * Holds what was last synchronized from a device: its service version, shell information, the
 * synchronization time and the version it was updated to. Capabilities lazily builds a
 * VersionCapabilityTester from the last service and shell versions and caches it. Setting either
 * source property marks the cache stale, so the next read rebuilds the tester.
 */
using DevExpress.Mvvm;
using System;
using VisuNetServiceContracts;

namespace VisuNetCC.Models
{
    [Serializable]
    [Obsolete("Replaced by the DB and EF concept.")]
    public class XmlRMDeviceOfflineData : BindableBase
    {
        private string _lastServiceVersion = string.Empty;
        private DateTime? _lastSynchronizationTime;
        private RMShellInformation _shellInformationData = new RMShellInformation();
        private string _updatedServiceVersion = string.Empty;

        /// <summary>
        /// NonSerialized keeps these cache fields out of binary serialization; they are always
        /// rebuilt from the persisted values.
        /// </summary>
        [NonSerialized]
        private bool updateCapabilityTesterOnNextAccess = true;

        [NonSerialized]
        private VersionCapabilityTester capabilityTester;

        public string LastServiceVersion
        {
            get => _lastServiceVersion;
            set
            {
                SetProperty(ref _lastServiceVersion, value, "LastServiceVersion");
                updateCapabilityTesterOnNextAccess = true;
            }
        }

        public string LastShellVersion
        {
            // Null when no shell information is stored, in which case the tester treats the shell
            // as 0.0.
            get { return _shellInformationData?.ShellVersion; }
        }

        public string UpdatedServiceVersion
        {
            get => _updatedServiceVersion;
            set => SetProperty(ref _updatedServiceVersion, value, "UpdatedServiceVersion");
        }

        public DateTime? LastSynchronizationTime
        {
            get => _lastSynchronizationTime;
            set => SetProperty(ref _lastSynchronizationTime, value, "LastSynchronizationTime");
        }

        public RMShellInformation ShellInformationData
        {
            get => _shellInformationData;
            set
            {
                SetProperty(ref _shellInformationData, value, "ShellInformationData");
                // LastShellVersion is derived from ShellInformationData, so its change is
                // announced here as well.
                RaisePropertyChanged("LastShellVersion");
                updateCapabilityTesterOnNextAccess = true;
            }
        }

        public VersionCapabilityTester Capabilities
        {
            get
            {
                // Binary deserialization leaves NonSerialized fields at their defaults (flag
                // false, tester null), so the null check still forces the tester to be built the
                // first time.
                if (updateCapabilityTesterOnNextAccess || capabilityTester == null)
                {
                    capabilityTester = new VersionCapabilityTester(LastServiceVersion, LastShellVersion);
                    updateCapabilityTesterOnNextAccess = false;
                }

                return capabilityTester;
            }
        }
    }
}
