using DevExpress.Mvvm;
using VisuNetCC.Db.Models;

namespace VisuNetCC.DataTypes.LicenseItems
{
    /// <summary>
    /// One summary row per license type. Each count raises a change notification through
    /// SetProperty. The class keeps no relation between the free, assigned and total counts; the
    /// caller sets each one separately.
    /// </summary>
    public class LicenseManagerTypeItem : BindableBase
    {
        private string licenseTypeName;
        private LicenseType licenseType;
        private int freeLicenseCount;
        private int assignedLicenseCount;
        private int totalLicenseCount;

        /// <summary>
        /// Gets or sets the name of the license type.
        /// </summary>
        public string LicenseTypeName
        {
            get { return licenseTypeName; }
            set { SetProperty(ref licenseTypeName, value); }
        }

        /// <summary>
        /// Gets or sets the type of the license.
        /// </summary>
        public LicenseType LicenseType
        {
            get { return licenseType; }
            set { SetProperty(ref licenseType, value); }
        }

        /// <summary>
        /// Gets or sets the quantity of the free licenses.
        /// </summary>
        public int FreeLicenseCount
        {
            get { return freeLicenseCount; }
            set { SetProperty(ref freeLicenseCount, value); }
        }

        /// <summary>
        /// Gets or sets the quantity of assigned licenses.
        /// </summary>
        public int AssignedLicenseCount
        {
            get { return assignedLicenseCount; }
            set { SetProperty(ref assignedLicenseCount, value); }
        }

        /// <summary>
        /// Gets or sets the total quantity of the licenses.
        /// </summary>
        public int TotalLicenseCount
        {
            get { return totalLicenseCount; }
            set { SetProperty(ref totalLicenseCount, value); }
        }
    }
}
