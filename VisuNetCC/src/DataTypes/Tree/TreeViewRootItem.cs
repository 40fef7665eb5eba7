using System.Collections.Generic;
using System.Linq;
using DevExpress.Mvvm;

namespace VisuNetCC.DataTypes.Tree
{
    /// <summary>
    /// Tree view root item.
    /// </summary>
    public class TreeViewRootItem : TreeViewDevicesBase
    {
        #region Fields

        /// <summary>
        /// The name from the Tree.
        /// </summary>
        private string treeName;

        #endregion

        #region Interface

        /// <summary>
        /// Gets or sets the name from the Tree.
        /// </summary>
        public override string TreeName
        {
            // The backing field has no initial value, so TreeName is null until it is assigned.
            get => this.treeName;
            set
            {
                if (value != this.treeName)
                {
                    SetProperty(ref this.treeName, value, () => this.TreeName);
                }
            }
        }

        /// <summary>
        /// Gets the first level groups.
        /// </summary>
        /// <returns>TreeViewGroup array.</returns>
        public IEnumerable<TreeViewGroup> GetGroups()
        {
            // Only first-level TreeViewGroup children are returned; TreeViewDynamicGroup and
            // device items are left out.
            var child = this.Items.Where(items => items is TreeViewGroup);
            // A root with no groups yields an empty array.
            return child?.Cast<TreeViewGroup>().ToArray() ?? new TreeViewGroup[0];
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
