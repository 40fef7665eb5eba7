using DevExpress.Mvvm;

namespace VisuNetCC.DataTypes.Tree
{
    /// <summary>
    /// TreeViewDynamicGroup class.
    /// </summary>
    internal class TreeViewDynamicGroup : TreeViewItemGroupBase
    {
        #region Fields

        /// <summary>
        /// TreeViewSorter treats this type as a group, so it sorts ahead of device items.
        /// </summary>
        private string treeName;

        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="TreeViewDynamicGroup"/> class.
        /// </summary>
        public TreeViewDynamicGroup(int deviceGroupId, string deviceGroupName)
        {
            // Unlike TreeViewGroup, this type is not returned by TreeViewRootItem.GetGroups.
            this.DeviceGroupId = deviceGroupId;
            // This goes through the TreeName setter, so a change notification is raised during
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
