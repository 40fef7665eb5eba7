using DevExpress.Mvvm;
using VisuNetCC.Db.Models;
using VisuNetCC.Infrastructure;
using VisuNetCC.Infrastructure.DataTypes;

namespace VisuNetCC.DataTypes
{
    /// <summary>
    /// Bindable user model.
    /// </summary>
    public class BindableUserModel : BindableBase
    {
        #region Fields

        /// <summary>
        /// Id and DbId are separate values; nothing here keeps the two in step.
        /// </summary>
        private int id;
        private string userName;
        private bool isAdminUser;
        private bool isUsingSingleSignOn;
        private string singleSignOnName;
        private UserType userType;
        /// <summary>
        /// Holds whatever string the caller assigns; no hashing happens in this class.
        /// </summary>
        private string hashedPassword;
        /// <summary>
        /// A plain id, not a reference; nothing here checks that it names an existing group.
        /// </summary>
        private int parentGroupId;
        private int dbId;

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the id.
        /// </summary>
        /// <value>The id.</value>
        public int Id
        {
            get => this.id;
            set
            {
                // Compares through the Id getter, which reads the same field.
                if (Id != value)
                {
                    SetProperty(ref this.id, value, nameof(this.Id));
                }
            }
        }

        /// <summary>
        /// Gets or sets the DbId.
        /// </summary>
        /// <value>The DbId.</value>
        public int DbId
        {
            get => this.dbId;
            set
            {
                if (this.dbId != value)
                {
                    SetProperty(ref this.dbId, value, nameof(this.DbId));
                }
            }
        }

        /// <summary>
        /// Gets or sets the user name.
        /// </summary>
        /// <value>The user name.</value>
        public string UserName
        {
            get => this.userName;
            set
            {
                if (this.userName != value)
                {
                    // TreeViewUserItem listens for this UserName change to refresh its TreeName
                    // and re-sort.
                    SetProperty(ref this.userName, value, nameof(this.UserName));
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is admin user.
        /// </summary>
        /// <value><c>true</c> if this instance is admin user; otherwise, <c>false</c>.</value>
        public bool IsAdminUser
        {
            get => this.isAdminUser;
            set
            {
                if (this.isAdminUser != value)
                {
                    // Stored per user and not derived from the parent group's IsAdminUserGroup.
                    SetProperty(ref this.isAdminUser, value, nameof(this.IsAdminUser));
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is using single sign on.
        /// </summary>
        /// <value><c>true</c> if this instance is using single sign on; otherwise, <c>false</c>.</value>
        public bool IsUsingSingleSignOn
        {
            get => this.isUsingSingleSignOn;
            set
            {
                if (this.isUsingSingleSignOn != value)
                {
                    // Independent of SingleSignOnName; setting one never changes the other.
                    SetProperty(ref this.isUsingSingleSignOn, value, nameof(this.IsUsingSingleSignOn));
                }
            }
        }

        /// <summary>
        /// Gets or sets the name of the single sign on.
        /// </summary>
        /// <value>The name of the single sign on.</value>
        public string SingleSignOnName
        {
            get => this.singleSignOnName;
            set
            {
                if (this.singleSignOnName != value)
                {
                    SetProperty(ref this.singleSignOnName, value, nameof(this.SingleSignOnName));
                }
            }
        }

        /// <summary>
        /// Gets or sets the type of the user.
        /// </summary>
        /// <value>The type of the user.</value>
        public UserType UserType
        {
            get => this.userType;
            set
            {
                if (this.userType != value)
                {
                    // The user type is stored as given; no other field is derived from it here.
                    SetProperty(ref this.userType, value, nameof(this.UserType));
                }
            }
        }

        /// <summary>
        /// Gets or sets the hashed password.
        /// </summary>
        /// <value>The hashed password.</value>
        public string HashedPassword
        {
            get => this.hashedPassword;
            set
            {
                if (this.hashedPassword != value)
                {
                    SetProperty(ref this.hashedPassword, value, nameof(this.HashedPassword));
                }
            }
        }

        /// <summary>
        /// Gets or sets the parent group id.
        /// </summary>
        /// <value>The parent group id.</value>
        public int ParentGroupId
        {
            get => this.parentGroupId;
            set
            {
                if (this.parentGroupId != value)
                {
                    // Changing the id does not move the user's tree item; only this value changes.
                    SetProperty(ref this.parentGroupId, value, nameof(this.ParentGroupId));
                }
            }
        }

        #endregion
    }
}
