using System;
using System.Collections;

namespace VisuNetCC.DataTypes.Tree
{
    /// <summary>
    /// Sorting class to sort Devices and Groups in TreeView.
    /// </summary>
    public class TreeViewSorter : IComparer
    {
        #region Methods

        /// <summary>
        /// Compare one item in the tree to another.
        /// </summary>
        /// <param name="x">First item.</param>
        /// <param name="y">Second item.</param>
        /// <returns>Integer value representing their comparison.</returns>
        public int Compare(object? x, object? y)
        {
            // Only x is type-checked; this comparer expects tree items on both sides.
            if (!(x is TreeViewItemBase))
            {
                throw new Exception("TreeViewSorter can only be used with TreeViewItemBase Items");
            }

            // Two groups or two devices sort by name using culture-sensitive comparison, for
            // example group "A" before group "B".
            if (this.AreSame(x, y))
            {
                return string.Compare(((TreeViewItemBase)x).TreeName, ((TreeViewItemBase)y).TreeName);
            }

            if (this.IsGroup(x))
            {
                // A group sorts before any item that is not a group.
                return -1;
            }

            if (this.IsGroup(y))
            {
                // A non-group sorts after a group.
                return 1;
            }

            // Any other pair, such as a device and an item of another type, compares equal and
            // keeps no defined order.
            return 0;
        }

        /// <summary>
        /// Determines whether the specified a is same.
        /// </summary>
        /// <param name="a">a is same.</param>
        /// <param name="b">b is same.</param>
        /// <returns>True if same.</returns>
        public bool AreSame(object? a, object? b) => (this.IsGroup(a) && this.IsGroup(b)) || (this.IsRm(a) && this.IsRm(b));

        /// <summary>
        /// Determines whether the specified item is group.
        /// </summary>
        /// <param name="item">The item.</param>
        /// <returns>True if group.</returns>
        private bool IsGroup(object? item) => item is TreeViewGroup || item is TreeViewDynamicGroup;

        /// <summary>
        /// Determines whether the specified item is rm.
        /// </summary>
        /// <param name="item">The item.</param>
        /// <returns>True if rm.</returns>
        private bool IsRm(object? item) => item is TreeViewRMItem;
    }
    #endregion
}
