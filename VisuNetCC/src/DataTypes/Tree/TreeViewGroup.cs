using DevExpress.Mvvm;

namespace VisuNetCC.DataTypes.Tree
{
    /// <summary>
    /// TreeViewGroup class.
    /// </summary>
    public class TreeViewGroup : TreeViewItemGroupBase
    {
        #region Fields

        /// <summary>
        /// This is the only group type that TreeViewRootItem.GetGroups returns.
        /// </summary>
        private string treeName;

        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="TreeViewGroup"/> class.
        /// </summary>
        public TreeViewGroup(int deviceGroupId, string deviceGroupName)
        {
            this.DeviceGroupId = deviceGroupId;
            // This goes through the setter, so a TreeName notification is raised during
            // construction.
            this.TreeName = deviceGroupName;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the DeviceGroupId.
        /// </summary>
        /// <value>The id.</value>
        public int DeviceGroupId { get; set; }

        /// <summary>
        /// Gets or sets the name of the Tree.
        /// </summary>
        /// <value>The name.</value>
        public override string TreeName
        {
            get => this.treeName;
            // SetProperty raises PropertyChanged only when the new name differs.
            set => SetProperty(ref this.treeName, value, nameof(this.TreeName));
        }

        #endregion

        /// <summary>
        /// Dispose managed resources.
        /// </summary>
        protected override void DisposeManagedResources()
        {
        }
    }
}
