using System.Collections.Generic;
using System.Linq;

namespace VisuNetCC.DataTypes.Tree
{
    /// <summary>
    /// Tree view device base class.
    /// </summary>
    public abstract class TreeViewDevicesBase : TreeViewItemBase
    {
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="TreeViewDevicesBase"/> class.
        /// </summary>
        public TreeViewDevicesBase()
        {
            // Groups sort ahead of devices, and items of the same kind sort by TreeName; see
            // TreeViewSorter.
            this.ItemsView.CustomSort = new TreeViewSorter();
            this.ItemsView.IsLiveSorting = true;
        }

        #endregion

        #region Interface

        /// <summary>
        /// Gets all the child RM's.
        /// </summary>
        /// <returns>TreeViewRMItem array.</returns>
        public IEnumerable<TreeViewRMItem>? GetChildRms()
        {
            // Only direct children are returned; devices nested inside child groups are not
            // included.
            var child = this.Items.Where(items => items is TreeViewRMItem);
            return child?.Cast<TreeViewRMItem>().ToArray();
        }

        #endregion
    }
}
