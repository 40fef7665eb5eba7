/*
 * Tree node for a user whose label is the UserName of a UsersViewModel's referenced user.
 * Assigning ViewModel moves a weak PropertyChanged subscription from the old user to the new one.
 * UserName changes come back as TreeName changes, so the label and TreeName-based live sorting
 * update.
 */
using System.Windows;
using VisuNetCC.DataTypes.Tree;
using VisuNetCC.Views.UserManagement;

namespace VisuNetCC.DataTypes.Tree
{
    /// <summary>
    /// Tree view user item class.
    /// </summary>
    public class TreeViewUserItem : TreeViewUserBaseItem
    {
        #region Properties

        /// <summary>
        /// Gets or sets the ViewModel.
        /// </summary>
        public new UsersViewModel ViewModel
        {
            get => (UsersViewModel)base.ViewModel;
            set
            {
                if (this.ViewModel != value)
                {
                    if (this.ViewModel != null)
                    {
                        // Detach before base.ViewModel is replaced, because afterwards the old
                        // user is no longer reachable through this.ViewModel.
                        WeakEventManager<BindableUserModel, System.ComponentModel.PropertyChangedEventArgs>.RemoveHandler(this.ViewModel.ReferencedUser, nameof(this.ViewModel.ReferencedUser.PropertyChanged), this.ReferencedUser_PropertyChanged);
                    }

                    base.ViewModel = value;
                    if (this.ViewModel != null)
                    {
                        WeakEventManager<BindableUserModel, System.ComponentModel.PropertyChangedEventArgs>.AddHandler(this.ViewModel.ReferencedUser, nameof(this.ViewModel.ReferencedUser.PropertyChanged), this.ReferencedUser_PropertyChanged);
                    }

                    // With no argument, DevExpress BindableBase takes the caller's name, so this
                    // announces a ViewModel change.
                    this.RaisePropertyChanged();
                }
            }
        }

        private void ReferencedUser_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(this.ViewModel.ReferencedUser.UserName))
            {
                this.RaisePropertyChanged(nameof(this.TreeName));
            }
        }

        public override string TreeName
        {
            get => ViewModel?.ReferencedUser?.UserName ?? string.Empty;

            set
            {
                if (ViewModel.ReferencedUser.UserName != value)
                {
                    ViewModel.ReferencedUser.UserName = value;
                    // TreeName is raised directly here and again by ReferencedUser_PropertyChanged
                    // once the user's setter fires, so listeners may see it twice.
                    this.RaisePropertyChanged(nameof(this.TreeName));
                }
            }
        }

        #endregion
    }
}
