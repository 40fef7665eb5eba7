/*
 * Backs the user-management screen. It loads users and user groups from the database into two
 * bindable lists and shows them as a tree: group nodes at the top, user nodes beneath them, sorted
 * by TreeName. Selecting a node navigates the detail pane to that node's view model. The commands
 * change only the lists, and the ListChanged and BeforeRemove handlers keep the tree in step. Any
 * edit sets IsDirty, which adds an asterisk to Title until ResetIsDirty. OnViewLoaded must run
 * first, because it resolves the services, the database provider and the save helper that
 * RefreshData, Navigate and SaveData use.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows.Data;
using DevExpress.Mvvm;
using DevExpress.Mvvm.DataAnnotations;
using DevExpress.Mvvm.POCO;
using Microsoft.EntityFrameworkCore;
using VisuNetCC.DataTypes;
using VisuNetCC.DataTypes.Tree;
using VisuNetCC.Db;
using VisuNetCC.Db.Interfaces;
using VisuNetCC.Db.Models;
using VisuNetCC.Infrastructure;
using VisuNetCC.Infrastructure.DataTypes;
using VisuNetCC.Infrastructure.Interfaces;
using VisuNetCC.Interfaces;

namespace VisuNetCC.Views.UserManagement
{
    [POCOViewModel]
    public class UserManagementViewModel : NavigationViewModelBase, IDocumentContent
    {
        #region Private Properties

        private bool isDirty;

        private readonly IPrivilegeService privilegeService;
        private IDbProvider dbProvider;
        private IMessenger messenger;
        private IUserManagementSaveDataHelper userManagementSaveDataHelper;

        #endregion Private Properties

        protected INavigationService NavigationService { get; set; }
        protected IDialogService DialogService { get; set; }
        protected IMessageBoxService MessageBoxService { get; set; }

        public bool IsDirty
        {
            get => isDirty;
            set
            {
                SetProperty(ref isDirty, value, nameof(IsDirty));
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Top-level nodes, one per user group; user nodes hang below a group through their Parent
        /// and are never added to this collection.
        /// </summary>
        readonly ObservableCollection<TreeViewUserGroupItem> treeItems = new ObservableCollection<TreeViewUserGroupItem>();

        /// <summary>
        /// Working copies of the database rows. DbId holds the database id for loaded entries and
        /// -1 for entries created in this session.
        /// </summary>
        readonly BindingListEx<BindableUserModel> users = new BindingListEx<BindableUserModel>();
        readonly BindingListEx<BindableUserGroupModel> userGroups = new BindingListEx<BindableUserGroupModel>();

        /// <summary>
        /// The constructor is protected, so instances come from the DevExpress POCO view-model
        /// source and are not created with new.
        /// </summary>
        protected UserManagementViewModel(IPrivilegeService privilegeService)
        {
            this.privilegeService = privilegeService;
            // Live sorting on TreeName reorders group nodes as soon as a group's display name
            // changes, not only when the view is built.
            ItemsView = new ListCollectionView(treeItems);
            ItemsView.SortDescriptions.Add(new SortDescription("TreeName", ListSortDirection.Ascending));
            ItemsView.LiveSortingProperties.Add("TreeName");
            ItemsView.IsLiveSorting = true;
        }

        public ListCollectionView ItemsView { get; private set; }

        public BindingListEx<BindableUserModel> Users => users;
        public BindingListEx<BindableUserGroupModel> UserGroups => userGroups;

        [Command]
        public void OnViewLoaded()
        {
            NavigationService = GetService<INavigationService>();
            DialogService = GetService<IDialogService>();
            MessageBoxService = GetService<IMessageBoxService>();

            // RefreshData and SaveData depend on these three fields, so they must be resolved
            // before either is called.
            dbProvider = IoC.Instance.Get<IDbProvider>();
            messenger = IoC.Instance.Get<IMessenger>();
            userManagementSaveDataHelper = IoC.Instance.Get<IUserManagementSaveDataHelper>();

            RefreshData();
            RegisterMessages();

            if (treeItems.Count > 0)
            {
                Navigate(treeItems[0]);
            }

            // The handlers are attached only after RefreshData. Otherwise the bulk load would
            // raise ItemAdded for every entry, and the handlers would add a second node next to
            // the ones RefreshData builds itself.
            UserGroups.ListChanged += UserGroups_ListChanged;
            Users.ListChanged += Users_ListChanged;
            UserGroups.BeforeRemove += UserGroups_BeforeRemove;
            Users.BeforeRemove += Users_BeforeRemove;
        }

        [Command]
        public void OnViewUnloaded()
        {
            // Detaching here keeps a later load from attaching each handler a second time.
            UserGroups.ListChanged -= UserGroups_ListChanged;
            Users.ListChanged -= Users_ListChanged;
            UserGroups.BeforeRemove -= UserGroups_BeforeRemove;
            Users.BeforeRemove -= Users_BeforeRemove;
            UnregisterMessages();
        }

        [Command]
        public void OnNavViewLoaded()
        {
            Log.Debug(this, "OnNavViewLoaded()");
        }

        [Command]
        public void OnNavViewUnloaded()
        {
            Log.Debug(this, "OnNavViewUnloaded()");
        }

        [Command]
        public void AddUser()
        {
            // Adding raises ItemAdded, and Users_ListChanged then creates the node under the
            // default group and selects it.
            Users.Add(CreateNewUser());
            IsDirty = true;
        }

        [Command]
        public void DeleteUser()
        {
            // Current is the detail view model of the selected node; CanDeleteUser enables this
            // command only when that is a UsersViewModel.
            var usersViewModel = NavigationService?.Current as UsersViewModel;

            var message = $"Are you sure you want to delete {usersViewModel.ReferencedUser.UserName}?";
            var capture = "Confirm Deletion";
            if (MessageBoxService.ShowMessage(message, capture, MessageButton.OKCancel, MessageIcon.Warning, MessageResult.Cancel) == MessageResult.OK)
            {
                // Remove raises BeforeRemove first, which drops the user's node while the user is
                // still in the list; then the first group is shown.
                Users.Remove(usersViewModel.ReferencedUser);
                Navigate(treeItems[0]);
                IsDirty = true;
            }
        }

        public bool CanDeleteUser()
        {
            return (NavigationService?.Current as UsersViewModel)?.CanDelete ?? false;
        }

        [Command]
        public void AddGroup()
        {
            UserGroups.Add(CreateNewUserGroup());
            IsDirty = true;
        }

        [Command]
        public void DeleteGroup()
        {
            var groupsViewModel = NavigationService?.Current as GroupsViewModel;

            var message = $"Are you sure you want to delete {groupsViewModel.ReferencedGroup.Name}?";
            var capture = "Confirm Deletion";
            if (MessageBoxService.ShowMessage(message, capture, MessageButton.OKCancel, MessageIcon.Warning, MessageResult.Cancel) == MessageResult.OK)
            {
                // Users are moved before the group is removed. Each reassignment raises
                // ItemChanged, which re-parents the node while the old group node still exists,
                // and only then does UserGroups_BeforeRemove drop the group node.
                MoveAllUsersFromUserGroupToDefaultGroup(groupsViewModel.ReferencedGroup);
                UserGroups.Remove(groupsViewModel.ReferencedGroup);
                Navigate(treeItems[0]);
                IsDirty = true;
            }
        }

        public bool CanDeleteGroup()
        {
            return (NavigationService?.Current as GroupsViewModel)?.CanDelete ?? false;
        }

        public void ResetIsDirty()
        {
            IsDirty = false;
        }

        public void Navigate(TreeViewUserBaseItem treeItem)
        {
            // Returns early for a null item or when its view model is already shown, so selecting
            // the current node does not navigate again.
            if (treeItem is null || NavigationService.Current == treeItem.ViewModel)
            {
                return;
            }

            NavigationService.Navigate(treeItem.View, treeItem.ViewModel, null, this);
            treeItem.IsSelected = true;
            RaisePropertyChanged();
        }

        /// <summary>
        /// ItemAdded builds a node for the new user. ItemChanged re-parents the user's node to the
        /// group named by ParentGroupId, whatever property changed.
        /// </summary>
        private void Users_ListChanged(object sender, ListChangedEventArgs e)
        {
            if (e.ListChangedType == ListChangedType.ItemAdded)
            {
                var user = Users[e.NewIndex];

                var parent = treeItems.FirstOrDefault(x => x.Id == user.ParentGroupId);

                // Setting Parent is what attaches the node to the group; the local variable is not
                // used again.
                var treeItem = new TreeViewUserItem
                {
                    Parent = parent,
                    View = nameof(VisuNetCC.Views.UserManagement.UsersView),
                    ViewModel = CreateUsersViewModel(user)
                };

                parent.IsExpanded = true;
                treeItem.IsSelected = true;
            }
            else if (e.ListChangedType == ListChangedType.ItemChanged)
            {
                var user = Users[e.NewIndex];

                // ParentGroupId must match an existing group node, otherwise First throws.
                var parent = treeItems.First(item => item.Id == user.ParentGroupId);

                // The old parent is unknown, so every group's children are searched, matching by
                // reference on ReferencedUser and stopping at the first match.
                foreach (var groupItem in treeItems)
                {
                    var treeItem = groupItem.Items.FirstOrDefault(x => ((UsersViewModel)x.ViewModel).ReferencedUser == user);
                    if (treeItem is not null)
                    {
                        treeItem.IsSelected = false; // Prevent an exception as we will remove the selected node later and select it again.
                        treeItem.Parent = parent;
                        parent.IsExpanded = true;
                        treeItem.IsSelected = true;
                        break;
                    }
                }
            }
        }

        private GroupsViewModel CreateGroupsViewModel(BindableUserGroupModel group)
        {
            var groupsViewModel = GroupsViewModel.Create(privilegeService, userGroups, group);
            groupsViewModel.PropertyChanged += FlagDirtyOnGroupViewModelChange;
            // Any add, remove or change in the group's privilege list marks the data dirty.
            groupsViewModel.Privileges.ListChanged += (s, e) => { IsDirty = true; };
            return groupsViewModel;
        }

        private UsersViewModel CreateUsersViewModel(BindableUserModel user)
        {
            var usersViewModel = UsersViewModel.Create(privilegeService, users, user);
            usersViewModel.PropertyChanged += FlagDirtyOnUserViewModelChange;
            return usersViewModel;
        }

        private void FlagDirtyOnGroupViewModelChange(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(GroupsViewModel.Name))
            {
                IsDirty = true;
            }
        }

        private void FlagDirtyOnUserViewModelChange(object sender, PropertyChangedEventArgs e)
        {
            // Only these four property names count as edits; Password is given as a literal
            // string.
            if (new[] { nameof(UsersViewModel.UserName), nameof(UsersViewModel.SingleSignOnName), nameof(UsersViewModel.UserGroupId), "Password"}.Contains(e.PropertyName))
            {
                IsDirty = true;
            }
        }

        /// <summary>
        /// Runs while deletedItem is still in Users, so its node is found by reference equality
        /// with ReferencedUser and removed from its group.
        /// </summary>
        private void Users_BeforeRemove(BindableUserModel deletedItem)
        {
            TreeViewItemBase foundItem = null;
            foreach (var groupItem in treeItems)
            {
                foundItem = groupItem.Items.FirstOrDefault(item => ((UsersViewModel)item.ViewModel).ReferencedUser == deletedItem);
                if (foundItem is not null)
                {
                    foundItem.Remove();
                    break;
                }
            }
        }

        private void UserGroups_ListChanged(object sender, ListChangedEventArgs e)
        {
            if (e.ListChangedType == ListChangedType.ItemAdded)
            {
                var group = UserGroups[e.NewIndex];

                var treeItem = new TreeViewUserGroupItem
                {
                    View = nameof(VisuNetCC.Views.UserManagement.GroupsView),
                    ViewModel = CreateGroupsViewModel(group)
                };
                treeItems.Add(treeItem);
                treeItem.IsExpanded = true;
                treeItem.IsSelected = true;
            }
        }

        private void UserGroups_BeforeRemove(BindableUserGroupModel deletedItem)
        {
            // The group node is matched by Id; First throws if no node has that Id.
            var removedItem = treeItems.First(item => item.Id == deletedItem.Id);
            treeItems.Remove(removedItem);
        }

        private BindableUserModel CreateNewUser()
        {
            return new BindableUserModel
            {
                Id = GetUniqueUserId(),
                DbId = -1,
                UserName = GetUniqueUserName(),
                ParentGroupId = UserGroups.First(x => x.IsDefaultUserGroup && !x.IsAdminUserGroup).Id,
                SingleSignOnName = String.Empty,
                UserType = UserType.LocalUser
            };
        }

        private BindableUserGroupModel CreateNewUserGroup()
        {
            return new BindableUserGroupModel
            {
                Id = GetUniqueUserGroupId(),
                DbId = -1,
                Name = GetUniqueUserGroupName(),
                Privileges = new BindingListEx<Privilege>(),
                IsDefaultUserGroup = false,
                IsAdminUserGroup = false
            };
        }

        /// <summary>
        /// Picks the lowest free number: with User1 and User3 present, User2 is returned.
        /// </summary>
        private string GetUniqueUserName() => Enumerable.Range(1, Int32.MaxValue).Select(n => $"User{n}")
            .First(name => !UserNameIsAlreadyInUse(name));

        private bool UserNameIsAlreadyInUse(string name) => users.Any(user => user.UserName == name);

        private string GetUniqueUserGroupName() => Enumerable.Range(1, Int32.MaxValue).Select(n => $"Group{n}")
            .First(name => !UserGroupNameIsAlreadyInUse(name));

        private bool UserGroupNameIsAlreadyInUse(string name) => userGroups.Any(ug => ug.Name == name);

        /// <summary>
        /// One above the highest Id in use, e.g. Ids 1, 2 and 5 give 6, so gaps from deleted users
        /// are not reused.
        /// </summary>
        private int GetUniqueUserId() => users.Select(ug => ug.Id).Max() + 1;

        private int GetUniqueUserGroupId() => userGroups.Select(ug => ug.Id).Max() + 1;

        private void MoveAllUsersFromUserGroupToDefaultGroup(BindableUserGroupModel referencedGroup)
        {
            // ToList takes a snapshot first, because setting ParentGroupId changes the Where
            // filter and the list while iterating. The users go to the default user group.
            users.Where(u => u.ParentGroupId == referencedGroup.Id).ToList()
                .ForEach(u => u.ParentGroupId = UserGroups.First(x => x.IsDefaultUserGroup && !x.IsAdminUserGroup).Id);
        }


        /// <summary>
        /// The asterisk shows unsaved changes.
        /// </summary>
        public object Title => IsDirty ? "Edit Users*" : "Edit Users";
        public IDocumentOwner DocumentOwner
        {
            get => null;
            set { }
        }

        /// <summary>
        /// This method leaves e untouched, so unsaved changes do not cancel the close here.
        /// </summary>
        public void OnClose(CancelEventArgs e)
        { }

        public void OnDestroy()
        { }

        /// <summary>
        /// Id and DbId both take the database id. ParentGroup must be loaded, which RefreshData
        /// ensures with Include.
        /// </summary>
        private BindableUserModel ConvertUserModelToBindableUserModel(UserModel userModel)
        {
            return new BindableUserModel
            {
                Id = userModel.Id,
                DbId = userModel.Id,
                IsAdminUser = userModel.IsAdminUser,
                IsUsingSingleSignOn = userModel.IsUsingSingleSignOn,
                HashedPassword = userModel.HashedPassword,
                ParentGroupId = userModel.ParentGroup.Id,
                SingleSignOnName = userModel.SingleSignOnName,
                UserName = userModel.UserName,
                UserType = userModel.UserType
            };
        }

        private BindableUserGroupModel ConvertUserGroupModelToBindableUserGroupModel(UserGroupModel userGroupModel)
        {
            return new BindableUserGroupModel
            {
                Id = userGroupModel.Id,
                DbId = userGroupModel.Id,
                IsDefaultUserGroup = userGroupModel.IsDefaultUserGroup,
                IsAdminUserGroup = userGroupModel.IsAdminUserGroup,
                Name = userGroupModel.Name,
                Privileges = new BindingListEx<Privilege>(userGroupModel.Privileges)
            };
        }

        #region SaveData

        /// <summary>
        /// Returns false when the save failed: the failure is logged, the caller gets no exception
        /// and IsDirty keeps its value.
        /// </summary>
        public bool SaveData()
        {
            Log.Debug(this, $"Save date into the database.");
            try
            {
                // A successful save does not clear IsDirty either; callers do that through
                // ResetIsDirty.
                userManagementSaveDataHelper.SaveData(userGroups, users);
                return true;
            }
            catch (Exception ex)
            {
                Log.Error(this, $"Could not save user management data", ex);
                return false;
            }
        }


        #endregion


        #region RefreshData

        private void ClearData()
        {
            users.Clear();
            userGroups.Clear();
            treeItems.Clear();
        }

        public void RefreshData()
        {
            try
            {
                // Everything is cleared before loading. If loading fails partway, the exception is
                // only logged and the lists and tree keep whatever was added so far.
                ClearData();
                var temporaryUserModels = new List<UserModel>();
                var temporaryUserGroupModels = new List<UserGroupModel>();
                // The context is disposed once both queries are materialised; Include loads
                // ParentGroup, which the user conversion reads.
                using (var tempDb = dbProvider.GetDb())
                {
                    temporaryUserModels = tempDb.Users.Include(x => x.ParentGroup).ToList();
                    temporaryUserGroupModels = tempDb.UserGroups.ToList();
                }

                foreach (var userGroupModel in temporaryUserGroupModels)
                {
                    // Each entity is deep-copied before conversion, so the bindable models share
                    // no instances with the loaded entities.
                    userGroups.Add(ConvertUserGroupModelToBindableUserGroupModel(DataContractCopier.GetDeepCopy(userGroupModel)));
                }
                
                foreach (var userModel in temporaryUserModels)
                {
                    users.Add(ConvertUserModelToBindableUserModel(DataContractCopier.GetDeepCopy(userModel)));
                }

                // Group nodes are built first because each user node looks up its parent among
                // them.
                foreach (var group in userGroups)
                {
                    treeItems.Add(new TreeViewUserGroupItem { View = nameof(VisuNetCC.Views.UserManagement.GroupsView), ViewModel = CreateGroupsViewModel(group) });
                }
                foreach (var user in users)
                {
                    // FirstOrDefault yields a null parent when no group matches the user's
                    // ParentGroupId.
                    var parentGroup = treeItems.FirstOrDefault(x => x.Id == user.ParentGroupId);
                    var treeItem = new TreeViewUserItem { Parent = parentGroup, View = nameof(VisuNetCC.Views.UserManagement.UsersView), ViewModel = CreateUsersViewModel(user) };
                }
            }
            catch (Exception ex)
            {
                Log.Error(this, $"Could not update user management view.", ex);
            }
        }

        #endregion RefreshData

        public void RegisterMessages()
        {

        }

        public void UnregisterMessages()
        {
        }
    }
}
