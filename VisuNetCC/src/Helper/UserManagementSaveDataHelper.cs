/*
 * Writes the edited in-memory user groups and users back to the database. Entries whose DbId is -1
 * are inserted and get the generated id written back; the others are updated, and database rows
 * missing from the lists are deleted. Each row is handled in its own short-lived context with its
 * own SaveChanges, and the matching DbUserGroupChangedMessage or DbUserChangedMessage is sent
 * after each commit. A user is linked to a group by matching its ParentGroupId against the
 * bindable group's Id, then taking that group's DbId.
 */
using System.Collections.Generic;
using System.Linq;
using DevExpress.Mvvm;
using Microsoft.EntityFrameworkCore;
using VisuNetCC.Db.Interfaces;
using VisuNetCC.Db.Messages;
using VisuNetCC.DataTypes;
using VisuNetCC.Infrastructure;
using VisuNetCC.Infrastructure.DataTypes;
using VisuNetCC.Interfaces;

namespace VisuNetCC.Helper
{
   public class UserManagementSaveDataHelper : IUserManagementSaveDataHelper
   {
      /// <summary>
      /// The provider and messenger come from the IoC container when the helper is constructed.
      /// </summary>
      private readonly IDbProvider dbProvider;
      private readonly IMessenger messenger;

      public UserManagementSaveDataHelper()
      {
         this.dbProvider = IoC.Instance.Get<IDbProvider>();
         this.messenger = IoC.Instance.Get<IMessenger>();
      }

      /// <summary>
      /// Groups are saved before users so a new group already has a database row when users are
      /// attached to it; removed groups are deleted after the users have left them. Any failure is
      /// logged and rethrown, and rows committed before the failure stay saved.
      /// </summary>
      public void SaveData(BindingListEx<BindableUserGroupModel> userGroups, BindingListEx<BindableUserModel> users)
      {
         try
         {
            SaveUserGroups(userGroups);
            SaveUsers(userGroups, users);
            DeleteRemovedUserGroups(userGroups);
         }
         catch (System.Exception ex)
         {
            Log.Error(this, "Could not save users and groups", ex);
            throw;
         }
      }

      private void SaveUserGroups(BindingListEx<BindableUserGroupModel> userGroups)
      {
         try
         {
            // Both queries are deferred. The update loop runs first, so groups inserted further
            // down are not updated again in the same call.
            var newUserGroups = userGroups.Where(x => x.DbId == -1);
            var existingUserGroups = userGroups.Where(x => x.DbId != -1);
            //update existing
            foreach (var currentExistingGroup in existingUserGroups)
            {
               using (var db = this.dbProvider.GetDb())
               {
                  // First throws if the row was removed elsewhere; the catch logs the exception
                  // and rethrows it.
                  var existingGroup = db.UserGroups.First(x => x.Id == currentExistingGroup.DbId);
                  existingGroup.IsAdminUserGroup = currentExistingGroup.IsAdminUserGroup;
                  existingGroup.IsDefaultUserGroup = currentExistingGroup.IsDefaultUserGroup;
                  existingGroup.Name = currentExistingGroup.Name;
                  // A new list is built, so the entity does not hold the bindable model's
                  // collection.
                  existingGroup.Privileges = new List<Privilege>(currentExistingGroup.Privileges);
                  db.UserGroups.Update(existingGroup);
                  db.SaveChanges();
               }

               this.messenger.Send(new DbUserGroupChangedMessage(currentExistingGroup.DbId,
                  UserGroupChangeType.Edited));
            }

            //save new
            foreach (var bindableUserGroupModel in newUserGroups)
            {
               var newGroup = new Db.Models.UserGroupModel
               {
                  IsAdminUserGroup = bindableUserGroupModel.IsAdminUserGroup,
                  IsDefaultUserGroup = bindableUserGroupModel.IsDefaultUserGroup,
                  Name = bindableUserGroupModel.Name,
                  Privileges = new List<Privilege>(bindableUserGroupModel.Privileges)
               };

               using (var db = this.dbProvider.GetDb())
               {
                  db.UserGroups.Add(newGroup);
                  db.SaveChanges();
               }

               // After SaveChanges, Entity Framework has filled in the generated key. Writing it
               // back lets SaveUsers resolve this group and keeps DeleteRemovedUserGroups from
               // deleting it.
               bindableUserGroupModel.DbId = newGroup.Id;

               this.messenger.Send(new DbUserGroupChangedMessage(bindableUserGroupModel.DbId,
                  UserGroupChangeType.Added));
            }
         }
         catch (System.Exception ex)
         {
            Log.Error(this, "Could not save user group", ex);
            throw;
         }
      }

      /// <summary>
      /// Runs after the users are saved, so a removed group no longer holds users when it is deleted.
      /// </summary>
      private void DeleteRemovedUserGroups(BindingListEx<BindableUserGroupModel> userGroups)
      {
         var userGroupIdsFromDb = new List<int>();

         using (var db = this.dbProvider.GetDb())
         {
            userGroupIdsFromDb = db.UserGroups.Select(x => x.Id).ToList();
         }

         // New groups have their DbId by now, so they count as existing.
         var existingUserGroupIds = userGroups.Select(y => y.DbId).ToList();

         //delete removed Groups
         foreach (var currentGroupIdFromDb in userGroupIdsFromDb)
         {
            // For example, if the database holds groups 1, 2 and 3 and the list has DbIds 1, 3 and
            // 4, only group 2 is deleted.
            if (!existingUserGroupIds.Contains(currentGroupIdFromDb))
            {
               using (var db = this.dbProvider.GetDb())
               {
                  var groupToRemove = db.UserGroups.First(x => x.Id == currentGroupIdFromDb);
                  db.UserGroups.Remove(groupToRemove);
                  db.SaveChanges();
               }

               this.messenger.Send(new DbUserGroupChangedMessage(currentGroupIdFromDb,
                  UserGroupChangeType.Deleted));
            }
         }
      }

      private void SaveUsers(BindingListEx<BindableUserGroupModel> userGroups,
         BindingListEx<BindableUserModel> users)
      {
         try
         {
            // DbId -1 marks a user that has not been stored yet.
            var newUsers = users.Where(x => x.DbId == -1);
            var existingUsers = users.Where(x => x.DbId != -1);
            var userIdsFromDb = new List<int>();

            using (var db = this.dbProvider.GetDb())
            {
               // The ids are read before any insert, so users added later in this call are never
               // candidates for deletion.
               userIdsFromDb = db.Users.Select(x => x.Id).ToList();
            }

            // Only users that are already stored count here. Database users 5 and 6, with list
            // entries 5 and -1, lead to 6 being deleted and the -1 entry being inserted
            // afterwards.
            var existingUserIds = existingUsers.Select(y => y.DbId).ToList();

            //delete removed
            foreach (var currentUserIdFromDb in userIdsFromDb)
            {
               if (!existingUserIds.Contains(currentUserIdFromDb))
               {
                  using (var db = this.dbProvider.GetDb())
                  {
                     var userToRemove = db.Users.First(x => x.Id == currentUserIdFromDb);
                     db.Users.Remove(userToRemove);
                     db.SaveChanges();
                  }

                  this.messenger.Send(new DbUserChangedMessage(currentUserIdFromDb, UserChangeType.Deleted));
               }
            }

            //update existing
            foreach (var currentExistingUser in existingUsers)
            {
               using (var db = this.dbProvider.GetDb())
               {
                  // ParentGroup is loaded along with the user, so the existing relation is tracked
                  // before it is replaced.
                  var existingUser = db.Users
                     .Include(x => x.ParentGroup)
                     .First(x => x.Id == currentExistingUser.DbId);
                  existingUser.UserName = currentExistingUser.UserName;
                  existingUser.UserType = currentExistingUser.UserType;
                  // The stored hash is copied as is; no hashing happens here.
                  existingUser.HashedPassword = currentExistingUser.HashedPassword;
                  existingUser.IsUsingSingleSignOn = currentExistingUser.IsUsingSingleSignOn;
                  existingUser.IsAdminUser = currentExistingUser.IsAdminUser;
                  existingUser.SingleSignOnName = currentExistingUser.SingleSignOnName;
                  // ParentGroupId refers to the bindable group's Id, not its database key. First
                  // throws if no group in the list matches.
                  var userGroupId = userGroups.First(x => x.Id == currentExistingUser.ParentGroupId).DbId;
                  // The group is loaded through the same context that saves the user.
                  var userGroup = db.UserGroups.First(x => x.Id == userGroupId);
                  existingUser.ParentGroup = userGroup;
                  db.Users.Update(existingUser);
                  db.SaveChanges();
               }

               this.messenger.Send(new DbUserChangedMessage(currentExistingUser.DbId, UserChangeType.Edited));
            }

            //save new
            foreach (var currentNewUser in newUsers)
            {
               var newUser = new Db.Models.UserModel
               {
                  HashedPassword = currentNewUser.HashedPassword,
                  IsAdminUser = currentNewUser.IsAdminUser,
                  IsUsingSingleSignOn = currentNewUser.IsUsingSingleSignOn,
                  SingleSignOnName = currentNewUser.SingleSignOnName,
                  UserName = currentNewUser.UserName,
                  UserType = currentNewUser.UserType
               };
               // The group's database id is resolved before the context is opened. New groups
               // already have one, because SaveUserGroups ran first.
               var userGroupId = userGroups.First(x => x.Id == currentNewUser.ParentGroupId).DbId;

               using (var db = this.dbProvider.GetDb())
               {
                  var userGroup = db.UserGroups.First(x => x.Id == userGroupId);
                  newUser.ParentGroup = userGroup;
                  db.Users.Add(newUser);
                  db.SaveChanges();
               }

               // Writing the key back makes a later save with the same list update this user
               // instead of inserting it again.
               currentNewUser.DbId = newUser.Id;
               this.messenger.Send(new DbUserChangedMessage(currentNewUser.DbId, UserChangeType.Added));
            }
         }
         catch (System.Exception ex)
         {
            Log.Error(this, "Could not save user.", ex);
            throw;
         }
      }
   }
}
