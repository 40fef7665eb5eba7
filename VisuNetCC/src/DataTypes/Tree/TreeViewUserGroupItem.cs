/*
 * Tree node for a user group whose label is the Name of a GroupsViewModel's referenced group, not
 * a field of the node. Assigning ViewModel moves a weak PropertyChanged subscription from the old
 * group to the new one. A Name change on the group is re-raised as a TreeName change, so bindings
 * and TreeName-based live sorting refresh.
 */
using System.Windows;
using VisuNetCC.DataTypes.Tree;
using VisuNetCC.Views.UserManagement;

namespace VisuNetCC.DataTypes.Tree
{
    /// <summary>
    /// Tree view user group item class.
    /// </summary>
    public class TreeViewUserGroupItem : TreeViewUserBaseItem
    {
        #region Properties

        /// <summary>
        /// Gets or sets the ViewModel.
        /// </summary>
        public new GroupsViewModel ViewModel
        {
            get => (GroupsViewModel)base.ViewModel;
            set
            {
                if (this.ViewModel != value)
                {
                    if (this.ViewModel != null)
                    {
                        // Unhook from the previous group first, so a group no longer shown here
                        // stops renaming this node.
                        WeakEventManager<BindableUserGroupModel, System.ComponentModel.PropertyChangedEventArgs>.RemoveHandler(this.ViewModel.ReferencedGroup, nameof(this.ViewModel.ReferencedGroup.PropertyChanged), this.ReferencedGroup_PropertyChanged);
                    }

                    base.ViewModel = value;
                    if (this.ViewModel != null)
                    {
                        // The weak subscription means the handler does not keep this node alive
                        // from the group's side.
                        WeakEventManager<BindableUserGroupModel, System.ComponentModel.PropertyChangedEventArgs>.AddHandler(this.ViewModel.ReferencedGroup, nameof(this.ViewModel.ReferencedGroup.PropertyChanged), this.ReferencedGroup_PropertyChanged);
                    }

                    this.RaisePropertyChanged();
                }
            }
        }

        private void ReferencedGroup_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(this.ViewModel.ReferencedGroup.Name))
            {
                this.RaisePropertyChanged(nameof(this.TreeName));
            }
        }

        /// <summary>
        /// Needs ViewModel and its ReferencedGroup set; unlike TreeName, it has no empty fallback.
        /// </summary>
        public int Id => this.ViewModel.ReferencedGroup.Id;

        public override string TreeName
        {
            // Returns an empty string while no view model or group is attached, so display and
            // sorting never get null.
            get => ViewModel?.ReferencedGroup?.Name ?? string.Empty;

            set
            {
                if (ViewModel.ReferencedGroup.Name != value)
                {
                    // No TreeName notification is raised here; it arrives through
                    // ReferencedGroup_PropertyChanged when the group's Name setter fires.
                    ViewModel.ReferencedGroup.Name = value;
                }
            }
        }

        #endregion
    }
}
