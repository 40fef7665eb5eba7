using System.Linq;
using DevExpress.Mvvm;
using VisuNetCC.Db.Models;

namespace VisuNetCC.DataTypes.LicenseItems
{
    #region Interface
    /// <summary>Encapsulates information about a single license for use in the License Manager.</summary>
    public class LicenseManagerItem : BindableBase
    {
        #region Fields

        private LicenseType licenseType;
        private string licenseKey;
        private string licenseVersion;
        /// <summary>
        /// Defaults to -1 rather than 0 until an id is assigned, while AssignedDeviceId still
        /// defaults to 0.
        /// </summary>
        private int licenseId = -1;
        private int assignedDeviceId;
        private string assignedDeviceName;
        private string assignedDeviceDescription;
        private string assignedDeviceSerial;
        private string assignedDeviceGroup;
        /// <summary>
        /// The issue type and IssueDescription are independent fields; set both when reporting an
        /// issue.
        /// </summary>
        private LicenseManagerItemIssueType licenseManagerItemIssueType;
        private string issueDescription;
        #endregion
        /// <summary>
        /// Stored separately from LicenseType and never derived from it, so the caller must set
        /// both to keep them consistent.
        /// </summary>
        private string licenseTypeName;

        #region Properties

        /// <summary>
        /// Gets or sets the License Id.
        /// </summary>
        public int LicenseId
        {
            get => this.licenseId;
            set
            {
                // This check repeats the one inside SetProperty; either way, PropertyChanged is
                // raised only on a real change.
                if (this.licenseId != value)
                {
                    SetProperty(ref this.licenseId, value, nameof(this.LicenseId));
                }
            }
        }
        /// <summary>Gets or sets the type of license.</summary>
        /// <remarks>This indicates the type of license that the Key is for.</remarks>
        public LicenseType LicenseType
        {
            get => this.licenseType;
            set
            {
                // Enum values compare by value, so assigning the current type raises nothing.
                if (this.licenseType != value)
                {
                    SetProperty(ref this.licenseType, value, nameof(this.LicenseType));
                }
            }
        }

        public string LicenseTypeName
        {
            get => this.licenseTypeName;
            set
            {
                if (this.licenseTypeName != value)
                {
                    SetProperty(ref this.licenseTypeName, value, nameof(this.LicenseTypeName));
                }
            }
        }

        /// <summary>Gets or sets the license key for this license.</summary>
        /// <remarks>This is a serial number of sorts used to determine the type of license from for a given piece of hardware.</remarks>
        public string LicenseKey
        {
            get => this.licenseKey;
            set
            {
                // Strings compare by value, so assigning an equal key raises nothing. Nothing here
                // checks whether the key is duplicated across items.
                if (this.licenseKey != value)
                {
                    SetProperty(ref this.licenseKey, value, nameof(this.LicenseKey));
                }
            }
        }

        /// <summary>Gets or sets the version of license.</summary>
        /// <remarks>This indicates what variation of licensing this license is for.</remarks>
        public string LicenseVersion
        {
            get => this.licenseVersion;
            set
            {
                if (this.licenseVersion != value)
                {
                    // The version is kept as a free-form string; no format is checked.
                    SetProperty(ref this.licenseVersion, value, nameof(this.LicenseVersion));
                }
            }
        }

        /// <summary>Gets or sets the Id of the device to which this license is assigned.</summary>
        public int AssignedDeviceId
        {
            get => this.assignedDeviceId;
            set
            {
                if (this.assignedDeviceId != value)
                {
                    // Only the id is stored. The name, description, serial and group below are
                    // separate values that the caller sets.
                    SetProperty(ref this.assignedDeviceId, value, nameof(this.AssignedDeviceId));
                }
            }
        }

        /// <summary>Gets or sets the name of the device to which this license is assigned.</summary>
        public string AssignedDeviceName
        {
            get => this.assignedDeviceName;
            set
            {
                if (this.assignedDeviceName != value)
                {
                    // This and the following device fields are plain values; nothing here keeps
                    // them in step with the device or with AssignedDeviceId.
                    SetProperty(ref this.assignedDeviceName, value, nameof(this.AssignedDeviceName));
                }
            }
        }

        /// <summary>Gets or sets the description of the device to which this license is assigned.</summary>
        public string AssignedDeviceDescription
        {
            get => this.assignedDeviceDescription;
            set
            {
                if (this.assignedDeviceDescription != value)
                {
                    SetProperty(ref this.assignedDeviceDescription, value, nameof(this.AssignedDeviceDescription));
                }
            }
        }

        /// <summary>Gets or sets the serial number of the device to which this license is assigned.</summary>
        public string AssignedDeviceSerial
        {
            get => this.assignedDeviceSerial;
            set
            {
                if (this.assignedDeviceSerial != value)
                {
                    SetProperty(ref this.assignedDeviceSerial, value, nameof(this.AssignedDeviceSerial));
                }
            }
        }

        /// <summary>Gets or sets the group to which the device to which this license is assigned belongs.</summary>
        public string AssignedDeviceGroup
        {
            get => this.assignedDeviceGroup;
            set
            {
                if (this.assignedDeviceGroup != value)
                {
                    SetProperty(ref this.assignedDeviceGroup, value, nameof(this.AssignedDeviceGroup));
                }
            }
        }

        /// <summary>Gets or sets the license issue type of the license.</summary>
        /// <remarks>This is a notification type indicating what action (if any) was required when validating this license.</remarks>
        public LicenseManagerItemIssueType LicenseManagerItemIssueType
        {
            get => this.licenseManagerItemIssueType;
            set
            {
                if (this.licenseManagerItemIssueType != value)
                {
                    // Changing the issue type does not clear or update IssueDescription.
                    SetProperty(ref this.licenseManagerItemIssueType, value, nameof(this.LicenseManagerItemIssueType));
                }
            }
        }

        /// <summary>Gets or sets the description of a <see cref="LicenseManagerItemIssueType">license issue</see> for the license.</summary>
        public string IssueDescription
        {
            get => this.issueDescription;
            set
            {
                if (this.issueDescription != value)
                {
                    // Set independently of the issue type; an item can have a description with no
                    // issue type, or the reverse.
                    SetProperty(ref this.issueDescription, value, nameof(this.IssueDescription));
                }
            }
        }

        #endregion
    }
    #endregion
}
