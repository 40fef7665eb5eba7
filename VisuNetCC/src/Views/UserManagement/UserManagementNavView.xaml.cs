/*
 * Lets users browse user groups and users in a tree and passes each newly selected tree item to
 * the UserManagementViewModel in the DataContext, which performs the navigation.
 */
namespace VisuNetCC.Views.UserManagement
{
    using VisuNetCC.DataTypes.Tree;
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// View to navigate usergroups and users.
    /// </summary>
    public partial class UserManagementNavView : UserControl
    {
        private UserManagementViewModel ViewModel => this.DataContext as UserManagementViewModel;            
        
        public UserManagementNavView()
        {
            this.InitializeComponent();
        }

        private void treeView_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            // Does nothing when the DataContext is missing or is not a UserManagementViewModel.
            if (this.ViewModel == null) return;
            // Items that are not TreeViewUserBaseItem become null through the as cast and are
            // passed to Navigate as null.
            this.ViewModel.Navigate(e.NewValue as TreeViewUserBaseItem);
        }
    }
}
