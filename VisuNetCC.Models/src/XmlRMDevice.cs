/*
 * Describes one remote device: its name, host, port, parent group, Windows credentials and
 * password hash, plus its runtime connection state. The offline data, which is what was last
 * synchronized, is kept with the device, while OnlineData, Status and the refresh flags carry
 * XmlIgnore and exist only in memory. Changing the name, host, port or group sets IsDirty, and the
 * project loader clears that flag after deserialization; changing credentials or the hash does not
 * set it. IsDeviceSameVersionAsWhenRmInfoWasDownloaded compares the stored service version with
 * the live one.
 */
using DevExpress.Mvvm;
using System;
using VisuNetCC.Db.Models;
using VisuNetCC4.Shared.Services;


namespace VisuNetCC.Models
{
    [Serializable]
    [Obsolete("Replaced by the DB and EF concept.")]
    public class XmlRMDevice : BindableBase
    {
        private string _name;
        private string _hostname;
        private int _port;
        private int _parentGroupId;
        private bool useWindowsAuthentication;
        private string windowsUserName = "PFAdmin";
        private string windowsPassword = string.Empty;
        private string _passwordHash;
        private ConnectionStatus _status;
        private bool _refreshInProgress;
        private volatile bool _refreshHighPriority;
        private bool _isDirty;
        private bool _canUploadOnceWithoutLicense;
        [System.Xml.Serialization.XmlIgnore]
        private XmlRMDeviceOfflineData offlineData = new XmlRMDeviceOfflineData();

        [System.Xml.Serialization.XmlIgnore]
        public XmlRMDeviceOnlineData OnlineData { get; set; } = new XmlRMDeviceOnlineData();


        /// <summary>
        /// Starts with the hash of an empty password and a ConnectionRefused status until a real
        /// status is assigned.
        /// </summary>
        public XmlRMDevice()
        {
			_passwordHash = PasswordHashingService.HashPassword(string.Empty);
			_status = ConnectionStatus.ConnectionRefused;
        }

        /// <summary>
        /// Assigns the fields directly, bypassing the setters, so a newly created device starts
        /// with IsDirty false.
        /// </summary>
        public XmlRMDevice(string hostName, int port)
            : this()
        {
            // The host name is stored upper-cased and also becomes the initial name. A null
            // hostName throws here.
            _hostname = hostName.ToUpperInvariant();
            _name = _hostname;
            _port = port;
        }

        public string Name
        {
            get => _name;
            set
            {
                if (_name != value)
                {
                    // The value is stored upper-cased, so "pc1" is kept as "PC1". Any real change
                    // also marks the device dirty. A null value throws on ToUpperInvariant.
                    SetProperty(ref _name, value.ToUpperInvariant(), "Name");
                    IsDirty = true;
                }
            }
        }

        public string HostName
        {
            get => _hostname;
            set
            {
                if (_hostname != value)
                {
                    // The value is upper-cased the same way as in the constructor, so host names
                    // always compare in upper case.
                    SetProperty(ref _hostname, value.ToUpperInvariant(), "HostName");
                    IsDirty = true;
                }
            }
        }

        public int Port
        {
            get => _port;
            set
            {
                if (_port != value)
                {
                    SetProperty(ref _port, value, "Port");
                    IsDirty = true;
                }
            }
        }

        public int ParentGroupId
        {
            get { return _parentGroupId; }
            set
            {
                if (_parentGroupId != value)
                {
                    SetProperty(ref _parentGroupId, value, "ParentGroupId");
                    IsDirty = true;
                }
            }
        }

        public bool UseWindowsAuthentication
        {
            get => useWindowsAuthentication;
            set
            {
                if (useWindowsAuthentication != value)
                {
                    SetProperty(ref useWindowsAuthentication, value, "UseWindowsAuthentication");
                }
            }
        }

        public string WindowsUserName
        {
            get => windowsUserName;
            set
            {
                if (windowsUserName != value)
                {
                    SetProperty(ref windowsUserName, value, "WindowsUserName");
                }
            }
        }

        public string WindowsPassword
        {
            get => windowsPassword;
            set
            {
                if (windowsPassword != value)
                {
                    SetProperty(ref windowsPassword, value, "WindowsPassword");
                }
            }
        }

        public string PasswordHash
        {
            get => _passwordHash;
            set
            {
                if (_passwordHash != value)
                {
                    SetProperty(ref _passwordHash, value, "PasswordHash");
                }
            }
        }

        public XmlRMDeviceOfflineData OfflineData 
        { 
            get => offlineData;
            set
            {
                // Unlike most setters here, this one does not mark the device dirty.
                SetProperty(ref offlineData, value, "OfflineData");
            } 
        }

        [System.Xml.Serialization.XmlIgnore]
        public ConnectionStatus Status
        {
            get => _status;
            set
            {
                if (_status != value)
                {
                    SetProperty(ref _status, value, "Status");
                }
            }
        }

        [System.Xml.Serialization.XmlIgnore]
        public bool RefreshInProgress
        {
            get => _refreshInProgress;
            set
            {
                SetProperty(ref _refreshInProgress, value, "RefreshInProgress");
            }
        }

        /// <summary>
        /// Backed by a volatile field so that reads on other threads see the latest value. The
        /// setter assigns the field directly and raises the notification itself, and only when the
        /// value changes.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public bool RefreshHighPriority
        {
            get
            {
                return _refreshHighPriority;
            }
            set
            {
                if (_refreshHighPriority != value)
                {
                    _refreshHighPriority = value;
                    RaisePropertyChanged("RefreshHighPriority");
                }
            }
        }

        /// <summary>
        /// Set by edits to Name, HostName, Port and ParentGroupId.
        /// </summary>
        public bool IsDirty
        {
            get => _isDirty;
            set
            {
                if (_isDirty != value)
                {
                    SetProperty(ref _isDirty, value, "IsDirty");
                }
            }
        }

        public bool CanUploadOnceWithoutLicense
        {
            get => _canUploadOnceWithoutLicense;
            set => SetProperty(ref _canUploadOnceWithoutLicense, value, "CanUploadOnceWithoutLicense");
        }

        /// <summary>
        /// Compares the two version strings as text, so "3.2" and "3.2.0" count as different
        /// versions.
        /// </summary>
        public bool IsDeviceSameVersionAsWhenRmInfoWasDownloaded()
        {
            return OfflineData.LastServiceVersion == OnlineData.CurrentServiceVersion;
        }
    }
}
