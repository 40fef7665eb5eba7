/*
 * Supplies fixed sample data for the designer. It builds two expanded group nodes with three user
 * nodes each, over the same live-sorted view the runtime model exposes, and needs no database or
 * services.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Data;
using VisuNetCC.DataTypes;
using VisuNetCC.DataTypes.Tree;
using VisuNetCC.Db.Models;

namespace VisuNetCC.Views.UserManagement
{
    public class UserManagementViewModelDesignTime
    {
        public UserManagementViewModelDesignTime()
        {
            TreeItems = new ObservableCollection<TreeViewUserBaseItem>();
            // The same TreeName live sorting as the runtime view model, applied to the top-level
            // group nodes.
            ItemsView = new ListCollectionView(TreeItems);
            ItemsView.SortDescriptions.Add(new SortDescription("TreeName", ListSortDirection.Ascending));
            ItemsView.LiveSortingProperties.Add("TreeName");
            ItemsView.IsLiveSorting = true;

            var group1 = new TreeViewUserGroupItem
            {
                IsExpanded = true,
                ViewModel = GroupsViewModel.CreateForDesignTime(null)
            };
            TreeItems.Add(group1);

            var user1 = new BindableUserModel { Id = 1, UserName = "User3" };
            // The discard holds the node only while it is created; setting Parent is what attaches
            // it under group1.
            var _ = new TreeViewUserItem
            {
                Parent = group1,
                ViewModel = UsersViewModel.CreateForDesignTime(user1)
            };

            var user2 = new BindableUserModel { Id = 2, UserName = "User2" };
            _ = new TreeViewUserItem
            {
                Parent = group1,
                ViewModel = UsersViewModel.CreateForDesignTime(user2)
            };

            var user3 = new BindableUserModel { Id = 3, UserName = "User1" };
            _ = new TreeViewUserItem
            {
                Parent = group1,
                ViewModel = UsersViewModel.CreateForDesignTime(user3)
            };

            var admin = new TreeViewUserGroupItem
            {
                IsExpanded = true,
                IsSelected = true,
                ViewModel = GroupsViewModel.CreateForDesignTime(null)
            };
            TreeItems.Add(admin);

            var user5 = new BindableUserModel { Id = 5, UserName = "Admin1" };
            _ = new TreeViewUserItem
            {
                Parent = admin,
                ViewModel = UsersViewModel.CreateForDesignTime(user5)
            };

            var user6 = new BindableUserModel { Id = 6, UserName = "Admin2" };
            _ = new TreeViewUserItem
            {
                Parent = admin,
                ViewModel = UsersViewModel.CreateForDesignTime(user6)
            };

            // The variable is named user4 but carries Id 7, which keeps the Ids unique across both
            // groups.
            var user4 = new BindableUserModel { Id = 7, UserName = "Admin3" };
            _ = new TreeViewUserItem
            {
                Parent = admin,
                ViewModel = UsersViewModel.CreateForDesignTime(user4)
            };
        }

        public ObservableCollection<TreeViewUserBaseItem> TreeItems { get; }
        public ListCollectionView ItemsView { get; private set; }
    }
}
