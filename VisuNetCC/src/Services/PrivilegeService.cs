/*
 * Tracks the logged-in user and the privileges of that user's parent group, loaded from the
 * database either by user id and password or by matching the current single sign-on name. Login,
 * reload and logout each replace the privilege set instead of changing it in place, and login and
 * logout broadcast CurrentUserChangedMessage so listeners can react. The constructor subscribes to
 * database change messages for users, user groups and projects, and these reload the privileges
 * for the current id. A failed reload or a database error during login ends in logout, and Dispose
 * removes the subscriptions.
 */
using DevExpress.Mvvm;
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections.Generic;
using System.Linq;
using VisuNetCC.Db.Exceptions;
using VisuNetCC.Db.Interfaces;
using VisuNetCC.Db.Messages;
using VisuNetCC.Db.Models;
using VisuNetCC.Infrastructure;
using VisuNetCC.Infrastructure.DataTypes;
using VisuNetCC.Infrastructure.Exceptions;
using VisuNetCC.Infrastructure.Interfaces;
using VisuNetCC.Infrastructure.Messages;
using VisuNetCC4.Shared.Services;

namespace VisuNetCC.Services
{
    public class PrivilegeService : IPrivilegeService, IDisposable
    {
        private readonly IMessenger messenger;
        /// <summary>
        /// Empty whenever no user is logged in, so HasPrivilege then returns false for every
        /// privilege.
        /// </summary>
        private ISet<Privilege> currentPrivileges;
        private readonly IDbProvider dbProvider;
        /// <summary>
        /// -1 marks the logged-out state; LogoutUser restores it and UpdatePrivileges looks up
        /// whatever id is stored here.
        /// </summary>
        public int CurrentUserId { get; private set; } = -1;
        public string CurrentUserName { get; private set; } = string.Empty;
        private readonly ISingleSignOnService singleSignOnService;

        /// <summary>
        /// The message registrations begin here and stay active until Dispose is called.
        /// </summary>
        public PrivilegeService(IMessenger messenger, IDbProvider dbProvider, ISingleSignOnService singleSignOnService)
        {
            this.messenger = messenger;
            this.dbProvider = dbProvider;
            this.singleSignOnService = singleSignOnService;
            RegisterMessages();
            currentPrivileges = new HashSet<Privilege>();
        }

        /// <summary>
        /// Loads the user with its group by id, hashes the given password and compares it with the
        /// stored hash, and only then replaces privileges, id and name. A missing user or wrong
        /// password reaches the caller with the previous login left unchanged; any other failure is
        /// only logged and followed by logout, so the caller sees no exception.
        /// </summary>
        public void LoginUser(int userId, string password)
        {
            Log.Debug(this, $"LoginUser: {userId}");
            try
            {
                using (Db.Db appDataBase = dbProvider.GetDb())
                {
                    UserModel? userModel = appDataBase.Users
                        .Include(x => x.ParentGroup)
                        .FirstOrDefault(x => x.Id == userId);

                    if (userModel == null)
                    {
                        Log.Error(this, "Could not find user in database.");
                        throw new UserNotFoundException(userId, $"Could not find the user with the ID {userId}.");
                    }

                    // The comparison ignores case, so hash strings that differ only in letter case
                    // still match.
                    if (!string.Equals(PasswordHashingService.HashPassword(password), userModel.HashedPassword, StringComparison.OrdinalIgnoreCase))
                    {
                        Log.Error(this, "Invalid user password.");
                        throw new UserInvalidPasswordException(userModel.Id, "Invalid User Password.");
                    }

                    // ParentGroup was loaded through Include above; its privileges are copied into
                    // a new set before the context is disposed.
                    currentPrivileges = new HashSet<Privilege>(userModel.ParentGroup.Privileges);
                    CurrentUserId = userId;
                    CurrentUserName = userModel.UserName;
                }

                // Sent only after all three fields have been updated, so listeners read the new
                // user.
                messenger.Send(new CurrentUserChangedMessage());
            }
            catch (UserNotFoundException)
            {
                // Rethrown here so these two exceptions skip the general handler below, which
                // would swallow them and log out.
                throw;
            }
            catch (UserInvalidPasswordException)
            {
                throw;
            }
            catch (DbInvalidConnectionStringException e)
            {
                Log.Error(this, "Could not get data. Database not initialized.", e);
                LogoutUser();
            }
            catch (Exception e)
            {
                Log.Error(this, "Could not get data.", e);
                LogoutUser();
            }
        }

        /// <summary>
        /// The whole user table is read and matched in memory, and the first user whose
        /// SingleSignOnName equals the current name, ignoring case, wins. A failed match becomes
        /// UserSingleSignOnException for the caller; database errors log out without throwing, as
        /// in LoginUser.
        /// </summary>
        public void LoginWithSSO()
        {
            try
            {
                var currentName = this.singleSignOnService.GetCurrentSingleSignOnName();
                Log.Debug(this, $"LoginUser: {currentName}");
                List<UserModel>? userModels = null;
                using (Db.Db db = this.dbProvider.GetDb())
                {
                    userModels = db.Users
                        .Include(x => x.ParentGroup)
                        .ToList();
                }

                UserModel? user = null;
                foreach(var userModel in userModels)
                {
                    if (string.Equals(currentName, userModel.SingleSignOnName, StringComparison.OrdinalIgnoreCase))
                    {
                        user = userModel;
                        break;
                    }
                }

                if (user == null)
                {
                    Log.Error(this, "Could not find user in database.");
                    // Id 0 is passed because no user id is known at this point.
                    throw new UserNotFoundException(0, $"Could not find the user with the sso {currentName}.");
                }

                currentPrivileges = new HashSet<Privilege>(user.ParentGroup.Privileges);
                CurrentUserId = user.Id;
                CurrentUserName = user.UserName;
                this.messenger.Send(new CurrentUserChangedMessage());
            }
            catch (UserNotFoundException e)
            {
                Log.Error(this, "The single sign on user name does not match.", e);
                throw new UserSingleSignOnException(0, "The single sign on name does not match.", e);
            }
            catch (DbInvalidConnectionStringException e)
            {
                Log.Error(this, "Could not get data. Database not initialized.", e);
                this.LogoutUser();
            }
            catch (Exception e)
            {
                Log.Error(this, "Could not get data.", e);
                this.LogoutUser();
            }
        }

        /// <summary>
        /// Always sends CurrentUserChangedMessage, even when nobody was logged in.
        /// </summary>
        public void LogoutUser()
        {
            currentPrivileges = new HashSet<Privilege>();
            CurrentUserId = -1;
            CurrentUserName = string.Empty;
            messenger.Send(new CurrentUserChangedMessage());
        }

        public bool HasPrivilege(Privilege privilege)
        {
            return currentPrivileges.Contains(privilege);
        }

        /// <summary>
        /// Reloads the group privileges and user name for the stored id, while the id itself stays
        /// unchanged. If no user has that id, the exception is caught below and ends in LogoutUser,
        /// which clears everything and notifies listeners.
        /// </summary>
        private void UpdatePrivileges()
        {
            int userId = CurrentUserId;
            try
            {
                UserModel? userModel = null;
                using (Db.Db appDataBase = dbProvider.GetDb())
                {
                    userModel = appDataBase.Users
                        .Include(x => x.ParentGroup)
                        .FirstOrDefault(x => x.Id == userId);
                    if (userModel == null)
                    {
                        Log.Error(this, "Could not find user in database.");
                        throw new UserNotFoundException(userId, $"Could not find the user with the ID {userId}.");
                    }
                }

                if (userModel == null)
                {
                    throw new UserNotFoundException(userId, $"Could not find the user with the ID {userId}.");
                }

                currentPrivileges = new HashSet<Privilege>(userModel.ParentGroup.Privileges);
                CurrentUserName = userModel.UserName;
            }
            catch (Exception e)
            {
                Log.Error(this, "Could not update privileges. Logout.", e);
                LogoutUser();
            }
        }

        /// <summary>
        /// Each handler is registered with this instance as recipient, and UnregisterMessages
        /// removes exactly the same three pairs.
        /// </summary>
        private void RegisterMessages()
        {
            this.messenger.Register<DbUserChangedMessage>(this, this.OnUserChanged);
            this.messenger.Register<DbUserGroupChangedMessage>(this, this.OnUserGroupChanged);
            this.messenger.Register<DbProjectChangedMessage>(this, this.OnProjectLoadedMessage);
        }

        private void UnregisterMessages()
        {
            this.messenger.Unregister<DbUserChangedMessage>(this, this.OnUserChanged);
            this.messenger.Unregister<DbUserGroupChangedMessage>(this, this.OnUserGroupChanged);
            this.messenger.Unregister<DbProjectChangedMessage>(this, this.OnProjectLoadedMessage);
        }

        private void OnProjectLoadedMessage(DbProjectChangedMessage message)
        {
            if (message == null)
            {
                return;
            }

            this.UpdatePrivileges();
        }

        private void OnUserChanged(DbUserChangedMessage message)
        {
            if (message == null)
            {
                return;
            }

            // Only a change to the logged-in user triggers a reload, whereas group and project
            // changes reload unconditionally.
            if (message.UserId == this.CurrentUserId)
            {
                this.UpdatePrivileges();
            }
        }

        private void OnUserGroupChanged(DbUserGroupChangedMessage message)
        {
            if (message == null)
            {
                return;
            }

            this.UpdatePrivileges();
        }

        public void Dispose()
        {
            this.UnregisterMessages();
        }
    }
}
