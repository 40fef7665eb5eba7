/*
 * Writes the edited user groups and users back to the database and announces each change over the
 * messenger. SaveData saves groups first, then users, because users find their group's database id
 * through the group list, and new groups only get that id once they are stored. In both passes,
 * rows whose id no longer appears in the list are deleted, items with a DbId other than -1 are
 * updated, and items with DbId -1 are inserted and then given their new id. Each change runs in
 * its own database context and is saved at once, so anything saved before an exception stays
 * saved.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DevExpress.Mvvm;
using Microsoft.EntityFrameworkCore;
using VisuNetCC.DataTypes;
using VisuNetCC.Db;
using VisuNetCC.Db.Interfaces;
using VisuNetCC.Db.Messages;
using VisuNetCC.Db.Models;
using VisuNetCC.Infrastructure;
using VisuNetCC.Infrastructure.DataTypes;
using VisuNetCC.Interfaces;
using IoC = VisuNetCC.Infrastructure.IoC;

namespace VisuNetCC.Helper
{
    /// <summary>
    /// Implements <see cref="IUserManagementSaveDataHelper"/>
    /// </summary>
    public class UserManagementSaveDataHelper : IUserManagementSaveDataHelper
    {
        private readonly IDbProvider dbProvider;
        private readonly IMessenger messenger;

        /// <summary>
        /// Both dependencies are resolved from the IoC container at construction, so they must be
        /// registered before any instance is created.
        /// </summary>
        public UserManagementSaveDataHelper()
        {
            dbProvider = IoC.Instance.Get<IDbProvider>();
            messenger = IoC.Instance.Get<IMessenger>();
        }

        public void SaveData(BindingListEx<BindableUserGroupModel> userGroups, BindingListEx<BindableUserModel> users)
        {
            try
            {
                SaveUserGroups(userGroups);
                SaveUsers(userGroups, users);
            }
            catch (Exception e)
            {
                // Errors from either pass are already logged inside them; they are logged again
                // here and rethrown unchanged to the caller.
                Log.Error(this, "Could not save users and groups", e);
                throw;
            }
        }

        private void SaveUserGroups(BindingListEx<BindableUserGroupModel> userGroups)
        {
            try
            {
                // A DbId of -1 marks a group that has never been stored. Both queries are lazy and
                // are evaluated only when their loops run.
                var newUserGroups = userGroups.Where(x => x.DbId == -1);
                var existingUserGroups = userGroups.Where(x => x.DbId != -1);

                List<int> existingUserGroupIdsFromDb;
                using (var db = dbProvider.GetDb())
                {
                    existingUserGroupIdsFromDb = db.UserGroups.Select(x => x.Id).ToList();
                }

                // Materialized before any change. Example: database ids 1, 2, 3 and list DbIds 1,
                // 3, -1 delete group 2, update groups 1 and 3, and insert the -1 group.
                var userGroupIdsFromObservableCollection = existingUserGroups.Select(y => y.DbId).ToList();

                foreach (var currentGroupIdFromDb in existingUserGroupIdsFromDb)
                {
                    if (userGroupIdsFromObservableCollection.Contains(currentGroupIdFromDb))
                        continue;

                    using (var db = dbProvider.GetDb())
                    {
                        // First throws if the row is gone; the catch below logs and rethrows that
                        // exception.
                        var userGroupFromDb = db.UserGroups.First(x => x.Id == currentGroupIdFromDb);
                        db.UserGroups.Remove(userGroupFromDb);
                        db.SaveChanges();
                    }

                    messenger.Send(new DbUserGroupChangedMessage(currentGroupIdFromDb, UserGroupChangeType.Deleted));
                }

                // This loop runs before the insert loop, so the lazy filter does not yet see the
                // DbIds assigned to new groups there, and new groups are not updated right after
                // being added.
                foreach (var currentExistingGroup in existingUserGroups)
                {
                    using (var db = dbProvider.GetDb())
                    {
                        var groupFromDb = db.UserGroups.First(x => x.Id == currentExistingGroup.DbId);

                        groupFromDb.IsAdminUserGroup = currentExistingGroup.IsAdminUserGroup;
                        groupFromDb.IsDefaultUserGroup = currentExistingGroup.IsDefaultUserGroup;
                        groupFromDb.Name = currentExistingGroup.Name;
                        // The privileges go into a new list so the entity does not hold the view
                        // model's list instance.
                        groupFromDb.Privileges = new List<Privilege>(currentExistingGroup.Privileges);

                        db.UserGroups.Update(groupFromDb);
                        db.SaveChanges();
                    }

                    messenger.Send(new DbUserGroupChangedMessage(currentExistingGroup.DbId, UserGroupChangeType.Edited));
                }

                foreach (var currentNewUserGroup in newUserGroups)
                {
                    var group = new UserGroupModel
                    {
                        IsAdminUserGroup = currentNewUserGroup.IsAdminUserGroup,
                        IsDefaultUserGroup = currentNewUserGroup.IsDefaultUserGroup,
                        Name = currentNewUserGroup.Name,
                        Privileges = new List<Privilege>(currentNewUserGroup.Privileges)
                    };

                    using (var db = dbProvider.GetDb())
                    {
                        db.UserGroups.Add(group);
                        db.SaveChanges();
                    }

                    // EF Core fills in the generated key on SaveChanges; writing it back makes a
                    // later save update this group instead of inserting it again, and lets
                    // SaveUsers resolve the group.
                    currentNewUserGroup.DbId = group.Id;
                    messenger.Send(new DbUserGroupChangedMessage(currentNewUserGroup.DbId, UserGroupChangeType.Added));
                }
            }
            catch (Exception e)
            {
                Log.Error(this, "Could not save user group", e);
                throw;
            }
        }

        private void SaveUsers(BindingListEx<BindableUserGroupModel> userGroups, BindingListEx<BindableUserModel> users)
        {
            try
            {
                // Same split as for groups: -1 means the user was never stored.
                var newUsers = users.Where(x => x.DbId == -1);
                var existingUsers = users.Where(x => x.DbId != -1);

                List<int> existingUserIdsFromDb;
                using (var db = dbProvider.GetDb())
                {
                    existingUserIdsFromDb = db.Users.Select(x => x.Id).ToList();
                }

                // Any user id in the database that is missing from this list is deleted below.
                var userIdsFromObservableCollection = existingUsers.Select(y => y.DbId).ToList();

                foreach (var currentUserIdFromDb in existingUserIdsFromDb)
                {
                    if (userIdsFromObservableCollection.Contains(currentUserIdFromDb))
                        continue;

                    using (var db = dbProvider.GetDb())
                    {
                        var userFromDb = db.Users.First(x => x.Id == currentUserIdFromDb);
                        db.Users.Remove(userFromDb);
                        db.SaveChanges();
                    }

                    messenger.Send(new DbUserChangedMessage(currentUserIdFromDb, UserChangeType.Deleted));
                }

                foreach (var currentExistingUser in existingUsers)
                {
                    using (var db = dbProvider.GetDb())
                    {
                        // Loads the user together with its current parent group before that group
                        // is replaced.
                        var userFromDb = db.Users.Include(x => x.ParentGroup).First(x => x.Id == currentExistingUser.DbId);

                        userFromDb.UserName = currentExistingUser.UserName;
                        userFromDb.UserType = currentExistingUser.UserType;
                        userFromDb.HashedPassword = currentExistingUser.HashedPassword;
                        userFromDb.IsUsingSingleSignOn = currentExistingUser.IsUsingSingleSignOn;
                        userFromDb.IsAdminUser = currentExistingUser.IsAdminUser;
                        userFromDb.SingleSignOnName = currentExistingUser.SingleSignOnName;

                        // ParentGroupId refers to a group's Id in the list, not its database id;
                        // the matching list entry's DbId, set by SaveUserGroups for new groups,
                        // selects the database row. First throws if no list group has that Id.
                        var userGroupId = userGroups.First(x => x.Id == currentExistingUser.ParentGroupId).DbId;
                        var userGroup = db.UserGroups.First(x => x.Id == userGroupId);
                        userFromDb.ParentGroup = userGroup;

                        db.Users.Update(userFromDb);
                        db.SaveChanges();
                    }

                    messenger.Send(new DbUserChangedMessage(currentExistingUser.DbId, UserChangeType.Edited));
                }

                foreach (var currentNewUser in newUsers)
                {
                    var user = new UserModel
                    {
                        HashedPassword = currentNewUser.HashedPassword,
                        IsAdminUser = currentNewUser.IsAdminUser,
                        IsUsingSingleSignOn = currentNewUser.IsUsingSingleSignOn,
                        SingleSignOnName = currentNewUser.SingleSignOnName,
                        UserName = currentNewUser.UserName,
                        UserType = currentNewUser.UserType
                    };

                    // Resolved before the context is opened, with the same list lookup as for
                    // existing users.
                    var userGroupId = userGroups.First(x => x.Id == currentNewUser.ParentGroupId).DbId;
                    using (var db = dbProvider.GetDb())
                    {
                        var userGroup = db.UserGroups.First(x => x.Id == userGroupId);
                        user.ParentGroup = userGroup;
                        db.Users.Add(user);
                        db.SaveChanges();
                    }
                    // Stores the generated key so a later save treats this user as existing.
                    currentNewUser.DbId = user.Id;
                    messenger.Send(new DbUserChangedMessage(currentNewUser.DbId, UserChangeType.Added));
                }
            }
            catch (Exception e)
            {
                Log.Error(this, "Could not save user.", e);
                throw;
            }
        }
    }
}
