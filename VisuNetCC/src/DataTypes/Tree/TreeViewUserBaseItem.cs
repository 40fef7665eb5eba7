using System.ComponentModel;
using DevExpress.Mvvm;

namespace VisuNetCC.DataTypes.Tree
{
    /// <summary>
    /// Tree view user base item.
    /// </summary>
    public abstract class TreeViewUserBaseItem : TreeViewItemBase
    {
        #region Fields

        /// <summary>
        /// The TreeName.
        /// </summary>
        private string treeName;

        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="TreeViewUserBaseItem"/> class.
        /// </summary>
        public TreeViewUserBaseItem()
        {
            // User items sort ascending by TreeName through a SortDescription, not through
            // TreeViewSorter.
            this.ItemsView.SortDescriptions.Add(new SortDescription(nameof(this.TreeName), ListSortDirection.Ascending));
            // Live sorting moves a child when its TreeName changes. This depends on the child
            // raising PropertyChanged for TreeName, which the user and group items do.
            this.ItemsView.LiveSortingProperties.Add(nameof(this.TreeName));
            this.ItemsView.IsLiveSorting = true;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the TreeName.
        /// </summary>
        public override string TreeName
        {
            get => this.treeName;
            set => SetProperty(ref this.treeName, value, nameof(this.TreeName));
        }

        #endregion

        #region Overrides of TreeViewItemBase

        /// <inheritdoc />
        protected override void DisposeManagedResources()
        {
        }

        #endregion
    }
}
