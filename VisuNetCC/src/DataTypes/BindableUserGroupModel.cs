using DevExpress.Mvvm;
using VisuNetCC.Infrastructure;
using VisuNetCC.Infrastructure.DataTypes;

namespace VisuNetCC.DataTypes
{
    /// <summary>
    /// Bindable user group model.
    /// </summary>
    public class BindableUserGroupModel : BindableBase
    {
        #region Fields

        /// <summary>
        /// Id and DbId are separate values. TreeViewUserGroupItem exposes Id, and nothing here
        /// keeps the two in step.
        /// </summary>
        private int id;
        private string name;
        private bool isAdminUserGroup;
        private bool isDefaultUserGroup;
        private BindingListEx<Privilege> privileges;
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
                if (this.id != value)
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
        /// Gets or sets the group name.
        /// </summary>
        /// <value>The group name.</value>
        public string Name
        {
            get => this.name;
            set
            {
                if (this.name != value)
                {
                    // TreeViewUserGroupItem listens for this Name change to refresh its TreeName
                    // and re-sort.
                    SetProperty(ref this.name, value, nameof(this.Name));
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is the admin user group.
        /// </summary>
        /// <value><c>true</c> if this instance is the admin user group; otherwise, <c>false</c>.</value>
        public bool IsAdminUserGroup
        {
            get => this.isAdminUserGroup;
            set
            {
                if (this.isAdminUserGroup != value)
                {
                    // This and IsDefaultUserGroup are independent flags; nothing here stops both
                    // from being true, or several groups from claiming either one.
                    SetProperty(ref this.isAdminUserGroup, value, nameof(this.IsAdminUserGroup));
                }
            }
        }
        /// <summary>
        /// Gets or sets a value indicating whether this instance is the default user group.
        /// </summary>
        /// <value><c>true</c> if this instance is the default user group; otherwise, <c>false</c>.</value>
        public bool IsDefaultUserGroup
        {
            get => this.isDefaultUserGroup;
            set
            {
                if (this.isDefaultUserGroup != value)
                {
                    SetProperty(ref this.isDefaultUserGroup, value, nameof(this.IsDefaultUserGroup));
                }
            }
        }

        /// <summary>
        /// Gets or sets the privileges.
        /// </summary>
        /// <value>The privileges.</value>
        public BindingListEx<Privilege> Privileges
        {
            get => this.privileges;
            set
            {
                if (this.privileges != value)
                {
                    // Only replacing the list raises Privileges; changes inside the existing list
                    // do not raise it here.
                    SetProperty(ref this.privileges, value, nameof(this.Privileges));
                }
            }
        }

        #endregion
    }
}
