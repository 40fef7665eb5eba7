/*
 * Bindable model for one device as shown in lists, holding its connection status, addresses,
 * identity, versions, group and selection state. Changes go through the base class so bound views
 * are notified. Setters compare with the current value first, so assigning the same value raises
 * nothing. The device id is fixed at construction.
 */
using System;
using DevExpress.Mvvm;
using VisuNetCC.Db.Models;
using VisuNetCC.Db.Properties;

namespace VisuNetCC.DataTypes.DeviceItems
{
    [Serializable]
    public class DeviceItem : BindableBase
    {
        /// <summary>
        /// Backing fields for the properties below; each is written only through SetProperty, so
        /// every change passes through the base class notification.
        /// </summary>
        private string firstIp;
        private string secondIp;
        private string serial;
        private string description;
        private string shellVersion;
        private bool isSelected;
        private bool isWriteFilterEnabled;
        private ConnectionStatus onlineStatus;
        private string hostName;
        private string serviceVersion;
        private string name;
        private bool refreshInProgress;
        private byte[] screenshot;
        /// <summary>
        /// Starts at -1 until a group id is assigned.
        /// </summary>
        private int parentGroupId = -1;        

        public DeviceItem(int deviceId)
        {
            // The only place the id is set; the private setter keeps it fixed for the object's
            // life.
            this.DeviceId = deviceId;
        }

        /// <summary>
        /// Gets the device id from database. Is readonly.
        /// Think of it as the primary key.
        /// On every site of the program, this id must be used, if a device is referenced.
        /// </summary>
        public int DeviceId { get; private set; }

        public ConnectionStatus OnlineStatus
        {
            get { return onlineStatus; }
            set
            {
                // Compares the enum values; a change raises a notification for this property only.
                if (onlineStatus != value)
                {
                    SetProperty(ref onlineStatus, value);
                }
            }
        }

        /// <summary>
        /// Gets the database key of the <seealso cref="ConnectionStatus"/> enum.
        /// </summary>
        public int OnlineStatusKey
        {
            // Derived from OnlineStatus with no notification of its own, so a binding to this key
            // is not told when OnlineStatus changes.
            get { return (int)OnlineStatus; }
        }

        public bool IsWriteFilterEnabled
        {
            get { return isWriteFilterEnabled; }
            set
            {
                // Plain bool comparison: setting true twice in a row raises one notification.
                if (isWriteFilterEnabled != value)
                {
                    SetProperty(ref isWriteFilterEnabled, value);
                }
            }
        }

        public string FirstIp
        {
            get { return firstIp; }
            set
            {
                // Strings compare by value here, so a new string with the same text raises no
                // notification; the same holds for the other string properties below.
                if (firstIp != value)
                {
                    SetProperty(ref firstIp, value);
                }
            }
        }

        public string SecondIp
        {
            get { return secondIp; }
            set
            {
                if (secondIp != value)
                {
                    SetProperty(ref secondIp, value);
                }
            }
        }

        public string Serial
        {
            get { return serial; }
            set
            {
                if (serial != value)
                {
                    SetProperty(ref serial, value);
                }
            }
        }

        public string Description
        {
            get { return description; }
            set
            {
                if (description != value)
                {
                    SetProperty(ref description, value);
                }
            }
        }

        public string HostName
        {
            get { return hostName; }
            set
            {
                if (hostName != value)
                {
                    SetProperty(ref hostName, value);
                }
            }
        }

        public string Name
        {
            get { return name; }
            set
            {
                if (name != value)
                {
                    SetProperty(ref name, value);
                }
            }
        }

        public string ShellVersion
        {
            get { return shellVersion; }
            set
            {
                if (shellVersion != value)
                {
                    SetProperty(ref shellVersion, value);
                }
            }
        }

        public string ServiceVersion
        {
            get { return serviceVersion; }
            set
            {
                if (serviceVersion != value)
                {
                    SetProperty(ref serviceVersion, value);
                }
            }
        }

        public bool IsSelected
        {
            get { return isSelected; }
            set
            {
                if (isSelected != value)
                {
                    SetProperty(ref isSelected, value);
                }
            }
        }

        public bool RefreshInProgress
        {
            get { return refreshInProgress; }
            set
            {
                if (refreshInProgress != value)
                {
                    SetProperty(ref refreshInProgress, value);
                }
            }
        }

        /// <summary>
        /// Gets or sets the id of the parent group.
        /// </summary>
        public int ParentGroupId
        {
            get
            {
                return parentGroupId;
            }

            set
            {
                // Any int is accepted, including setting -1 again.
                if (parentGroupId != value)
                {
                    SetProperty(ref parentGroupId, value);
                }
            }
        }

        /// <summary>
        /// Gets or sets the snapshot image.
        /// </summary>
        public byte[] Screenshot
        {
            get
            {
                return screenshot;
            }

            set
            {
                // Arrays compare by reference. A new array with identical bytes still counts as a
                // change and notifies. Changing bytes inside the current array does not notify.
                if (screenshot != value)
                {
                    SetProperty(ref screenshot, value);
                }
            }
        }
    }
}
