/*
 * Drives the project's user management end to end. Each test makes a real project file in a new
 * temporary directory and binds the program's services in the shared IoC kernel, with the scripted
 * User as dialog and message box service. It then runs commands and view models and checks the
 * stored users, groups and privileges, and the change messages sent through the default messenger.
 * Load and Save follow the Edit Users screen: Load copies database rows into bindable models whose
 * Id and DbId start out equal, and Save passes the edited lists to the save helper, after which a
 * new row's DbId holds its database key. Dispose unregisters the handlers, disposes the privilege
 * service and deletes the directory.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Principal;
using DevExpress.Mvvm;
using Microsoft.EntityFrameworkCore;
using Ninject;
using VisuNetCC.Commands;
using VisuNetCC.DataTypes;
using VisuNetCC.Db;
using VisuNetCC.Db.Interfaces;
using VisuNetCC.Db.Messages;
using VisuNetCC.Db.Models;
using VisuNetCC.Dialogs;
using VisuNetCC.Helper;
using VisuNetCC.Infrastructure;
using VisuNetCC.Infrastructure.DataTypes;
using VisuNetCC.Infrastructure.Exceptions;
using VisuNetCC.Infrastructure.Interfaces;
using VisuNetCC.Interfaces;
using VisuNetCC.Properties;
using VisuNetCC.Services;
using VisuNetCC.Tests.Db;
using VisuNetCC.Views.Main;
using VisuNetCC.Views.UserManagement;
using VisuNetCC4.Shared.Services;
using Xunit;

namespace VisuNetCC.Tests.Users
{
    /// <summary>
    /// The users of a project: log in, privileges, own password, users and groups, project password.
    /// Each test creates a project (seeded with Administrator, empty password) through the program's
    /// services; the user's answers come from <see cref="User"/>.
    /// </summary>
    public class UserTests : IDisposable
    {
        /// <summary>
        /// Passed to CreateProject as the password of the new project file; the project password
        /// test enters it as the old password.
        /// </summary>
        private const string ProjectPassword = "secret";
        /// <summary>
        /// A unique directory for each test instance, named from a new Guid and deleted recursively
        /// in Dispose, so tests never share a project file.
        /// </summary>
        private readonly string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"))).FullName;
        /// <summary>
        /// Collects every user and group change message sent during the test; tests filter it by
        /// the database key of the row they changed.
        /// </summary>
        private readonly List<object> messages = new List<object>();
        private readonly User user = new User();
        /// <summary>
        /// The kernel is the process-wide IoC instance, so the Rebind calls below change what all
        /// code resolving from it gets, not only this test.
        /// </summary>
        private readonly IKernel kernel = IoC.Instance.Kernel;
        /// <summary>
        /// Kept as the concrete PrivilegeService that the singleton binding hands out, so it is the
        /// same instance the commands and view models see.
        /// </summary>
        private readonly PrivilegeService privileges;
        private readonly string projectFile;

        public UserTests()
        {
            // The rebinds after this call replace whatever it bound for these three interfaces.
            ProjectTests.BindProjectServices(kernel, user);
            kernel.Rebind<ISingleSignOnService>().To<SingleSignOnService>();
            // Singleton scope makes every resolution, including the commands resolved later in the
            // tests, share one PrivilegeService and so one logged-in user.
            kernel.Rebind<IPrivilegeService>().To<PrivilegeService>().InSingletonScope();
            kernel.Rebind<IUserManagementSaveDataHelper>().To<UserManagementSaveDataHelper>().InSingletonScope();
            privileges = (PrivilegeService)kernel.Get<IPrivilegeService>();
            projectFile = Path.Combine(dir, "users.pfcc6");
            // Created after the bindings above, so the project is made through the services they
            // select.
            kernel.Get<IDbProjectService>().CreateProject(new FileInfo(projectFile), true, ProjectPassword);
            // Registered only after the project exists, so messages sent while it was created are
            // not collected.
            Messenger.Default.Register<DbUserChangedMessage>(this, messages.Add);
            Messenger.Default.Register<DbUserGroupChangedMessage>(this, messages.Add);
        }

        public void Dispose()
        {
            // Unregisters with the same token and the same method group used to register, so the
            // global messenger keeps no handler for this instance.
            Messenger.Default.Unregister<DbUserChangedMessage>(this, messages.Add);
            Messenger.Default.Unregister<DbUserGroupChangedMessage>(this, messages.Add);
            privileges.Dispose();
            // Recursive, so the project file and anything else written in the directory go with
            // it.
            Directory.Delete(dir, true);
        }

        [Fact]
        public void ChangeUser_LogsInWithTheRightPasswordOnly()
        {
            // AddUser returns the database key Save gave the new user, which CurrentUserId is
            // compared with.
            var op = AddUser("Operator", "pw");
            var login = kernel.Get<ChangeUserCommand>();

            // The dialog preselects the administrator, whose seeded password is empty.
            user.Answer = vm => Assert.Equal("Administrator", ((ProjectLoginViewModel)vm).SelectedUser.Value);
            // Execute shows the login dialog through User.ShowDialog, which applies Answer and
            // then accepts the dialog if its accepting command can execute.
            login.Execute();
            Assert.Equal("Administrator", privileges.CurrentUserName);

            // Picks the Operator entry from the names the dialog offers and enters its password.
            user.Answer = vm => { var p = (ProjectLoginViewModel)vm; p.SelectedUser = p.AvailableUserNames.Single(u => u.Value == "Operator"); p.Password = "pw"; };
            login.Execute();
            Assert.Equal(op, privileges.CurrentUserId);

            // A wrong password and an unknown user are refused; the logged-in user stays.
            user.Answer = vm => ((ProjectLoginViewModel)vm).Password = "PW";
            // Only the case differs from "pw", so this refusal shows that the password check is
            // case sensitive.
            login.Execute();
            // Key 999 belongs to no user, so the command reports the user as not found rather than
            // a wrong password.
            user.Answer = vm => ((ProjectLoginViewModel)vm).SelectedUser = new KeyValuePair<int, string>(999, "ghost");
            login.Execute();

            Assert.Equal(op, privileges.CurrentUserId);
            // Exactly two message boxes were shown, in this order; the two successful logins
            // showed none.
            Assert.Equal(new[] { Strings.ChangeUserCommand_Execute_InvalidPasswordTitle, Strings.ChangeUserCommand_Execute_UserNotFoundTitle }, user.Captions);
        }

        [Fact]
        public void ChangeUser_SingleSignOnFindsTheUserByTheSystemName()
        {
            var op = AddUser("Operator", "pw");
            // The Windows account name of the running process, which the dialog is expected to
            // offer as the single sign-on name.
            var systemName = WindowsIdentity.GetCurrent().Name;
            var login = kernel.Get<ChangeUserCommand>();
            user.Answer = vm =>
            {
                var p = (ProjectLoginViewModel)vm;
                Assert.True(p.ShowSso);
                Assert.Equal(systemName, p.SingleSignOn);
                p.UseSingleSignOn = true;
            };

            login.Execute();
            // AddUser stores an empty single sign-on name, so no user matches yet: the login is
            // refused with the SSO caption and CurrentUserId stays at -1.
            Assert.Equal(-1, privileges.CurrentUserId);
            Assert.Equal(Strings.ChangeUserCommand_Execute_SSOTitle, user.Captions.Single());

            // The name is matched ignoring case.
            var (groups, users) = Load();
            // The stored name is upper-cased, so the next login succeeds only if the comparison
            // ignores case.
            users.Single(u => u.DbId == op).SingleSignOnName = systemName.ToUpperInvariant();
            Save(groups, users);
            // Answer is still set from above, so this second run turns single sign-on on again,
            // now against the saved name.
            login.Execute();
            Assert.Equal(op, privileges.CurrentUserId);
        }

        [Fact]
        public void Privileges_AGroupLackingAPrivilegeDeniesWhatIsGatedOnIt()
        {
            var op = AddUser("Operator", "pw");
            // The operator is in the Users group, whose privileges decide what the two pages
            // allow.
            privileges.LoginUser(op, "pw");
            var (groups, users) = Load();
            // The page is opened on the logged-in user's own entry.
            var userPage = UsersViewModel.Create(privileges, users, users.Single(u => u.DbId == op));
            var groupPage = GroupsViewModel.Create(privileges, groups, groups.Single(g => g.Name == "Users"));

            // Both pages start without the privilege: the operator may not change passwords and
            // may not edit the group's privileges.
            Assert.False(userPage.CanChangePassword());
            Assert.True(groupPage.ArePrivilegesReadOnly);

            // The saved privilege reaches the logged-in user at once.
            groupPage.Privileges.Add(Privilege.UserManagement);
            // Saved through the singleton helper; the same privileges instance then reports the
            // new privilege without a new login.
            Save(groups, users);

            Assert.True(userPage.CanChangePassword());
            // The new privilege opens changing the password only; deleting the own entry and
            // editing the group's privileges stay closed.
            Assert.False(userPage.CanDelete);
            Assert.True(groupPage.ArePrivilegesReadOnly);
        }

        [Fact]
        public void ChangeOwnPassword_TheOldOneMustMatch()
        {
            var op = AddUser("Operator", "pw");
            privileges.LoginUser(op, "pw");
            var change = kernel.Get<ChangeOwnPasswordCommand>();
            // Records whether the project was marked as having unsaved changes: false after the
            // refused change, true after the accepted one.
            var unsaved = new MainWindowIsDirtyCollector();

            // The new passwords match, so the dialog can accept; the wrong current password must
            // be refused by the command itself.
            user.Answer = vm => { var p = (ChangeOwnPasswordDialogViewModel)vm; Assert.True(p.RequiresEnteringOldPassword); p.CurrentPassword = "wrong"; p.Password1 = p.Password2 = "new"; };
            change.Execute();
            Assert.Equal(Strings.ChangeUserCommand_Execute_InvalidPasswordTitle, user.Captions.Single());
            // The refused change left the stored password as it was, so "new" does not log in.
            Assert.Throws<UserInvalidPasswordException>(() => privileges.LoginUser(op, "new"));
            Assert.False(unsaved.IsProjectDirty);

            user.Answer = vm => { var p = (ChangeOwnPasswordDialogViewModel)vm; p.CurrentPassword = "pw"; p.Password1 = p.Password2 = "new"; };
            change.Execute();
            unsaved.Dispose();
            // Only the accepted change marks the project dirty, and it is read after the collector
            // is disposed.
            Assert.True(unsaved.IsProjectDirty);
            privileges.LoginUser(op, "new");
            // The old password stops working once the new one is stored.
            Assert.Throws<UserInvalidPasswordException>(() => privileges.LoginUser(op, "pw"));

            // While no password is set (the seeded administrator), none is asked for.
            var admin = Load().Users.Single(u => u.IsAdminUser).DbId;
            // The seeded administrator logs in with the empty password.
            privileges.LoginUser(admin, string.Empty);
            user.Answer = vm => { var p = (ChangeOwnPasswordDialogViewModel)vm; Assert.False(p.RequiresEnteringOldPassword); p.Password1 = p.Password2 = "admin"; };
            change.Execute();
            privileges.LoginUser(admin, "admin");
            // The one caption is still the earlier refusal, so setting a password without giving
            // the old one showed no message box.
            Assert.Single(user.Captions);
        }

        [Fact]
        public void ManageUsers_AddEditResetPasswordDelete()
        {
            // A new user as the Add user button makes it: in the Users group, no password yet.
            var (groups, users) = Load();
            // Id continues the screen's own numbering; DbId -1 marks a row not yet stored, and
            // Save replaces it with the database key that DbUser reads by.
            var added = new BindableUserModel { Id = users.Max(u => u.Id) + 1, DbId = -1, UserName = "User1", ParentGroupId = groups.Single(g => g.Name == "Users").Id, SingleSignOnName = string.Empty, UserType = UserType.LocalUser };
            users.Add(added);
            Save(groups, users);
            Assert.Equal("Users", DbUser(added.DbId).ParentGroup.Name);

            var page = UsersViewModel.Create(privileges, users, added);
            page.UserName = "Operator";
            // The group is chosen by its screen Id, taken from the administrators' group.
            page.UserGroupId = groups.Single(g => g.IsAdminUserGroup).Id;
            ((ISupportServices)page).ServiceContainer.RegisterService(null, user);
            // The reset dialog is filled through reflection on Password and Password2, so the test
            // does not name its view model type.
            user.Answer = vm => { vm.GetType().GetProperty("Password").SetValue(vm, "reset"); vm.GetType().GetProperty("Password2").SetValue(vm, "reset"); };
            page.ChangePassword();
            // The rename, the move to Administrators and the reset password reach the database
            // only with this Save.
            Save(groups, users);

            Assert.Equal("Administrators", DbUser(added.DbId).ParentGroup.Name);
            privileges.LoginUser(added.DbId, "reset");
            // The name read back is the new one, so the rename was stored under the same key.
            Assert.Equal("Operator", privileges.CurrentUserName);

            users.Remove(added);
            Save(groups, users);
            Assert.Null(DbUser(added.DbId));
            // Deleting the logged-in user leaves nobody logged in, shown as -1.
            Assert.Equal(-1, privileges.CurrentUserId);

            var userMessages = messages.OfType<DbUserChangedMessage>().Where(m => m.UserId == added.DbId).Select(m => m.UserChangeType).ToArray();
            // Exactly three messages for this key, in order, one for each Save that touched the
            // user.
            Assert.Equal(new[] { UserChangeType.Added, UserChangeType.Edited, UserChangeType.Deleted }, userMessages);
        }

        [Fact]
        public void ManageGroups_AddChangePrivilegesDelete()
        {
            var (groups, users) = Load();
            // A group gets the same treatment as a user: a screen Id one above the largest, DbId
            // -1 until saved, and an empty privilege list.
            var added = new BindableUserGroupModel { Id = groups.Max(g => g.Id) + 1, DbId = -1, Name = "Group1", Privileges = new BindingListEx<Privilege>() };
            groups.Add(added);
            Save(groups, users);

            var page = GroupsViewModel.Create(privileges, groups, added);
            page.Name = "Operators";
            page.Privileges.Add(Privilege.ManageDevices);
            Save(groups, users);
            // A new context reads what Save wrote, not what the bindable models hold.
            using (var db = kernel.Get<IDbProvider>().GetDb())
            {
                Assert.Equal(Privilege.ManageDevices, db.UserGroups.Single(g => g.Name == "Operators").Privileges.Single());
            }

            groups.Remove(added);
            Save(groups, users);
            // Groups send the same sequence of change messages as users, keyed by the group's
            // database key.
            var groupMessages = messages.OfType<DbUserGroupChangedMessage>().Where(m => m.UserGroupId == added.DbId).Select(m => m.UserGroupChangeType).ToArray();
            Assert.Equal(new[] { UserGroupChangeType.Added, UserGroupChangeType.Edited, UserGroupChangeType.Deleted }, groupMessages);

            // The next group added on the screen takes the freed number, while the project gives it
            // a new key: a user put in it must land in it.
            var next = new BindableUserGroupModel { Id = groups.Max(g => g.Id) + 1, DbId = -1, Name = "Group2", Privileges = new BindingListEx<Privilege>() };
            // Added without saving, so the group has no database key yet when the member below is
            // made.
            groups.Add(next);
            // The member points to its group by the screen Id, so Save must map that Id to the key
            // the group receives.
            var member = new BindableUserModel { Id = users.Max(u => u.Id) + 1, DbId = -1, UserName = "User1", ParentGroupId = next.Id, SingleSignOnName = string.Empty };
            users.Add(member);
            Save(groups, users);

            // The reused screen Id and the new key differ, so mapping by the wrong one would put
            // the member in another group or none.
            Assert.NotEqual(next.Id, next.DbId);
            Assert.Equal("Group2", DbUser(member.DbId).ParentGroup.Name);

            // Deleting a group moves its users to a default group first, as Delete group does.
            member.ParentGroupId = groups.Single(g => g.Name == "Users").Id;
            // Removed only after its member was moved, in the same Save.
            groups.Remove(next);
            Save(groups, users);
            Assert.Equal("Users", DbUser(member.DbId).ParentGroup.Name);
            using (var db = kernel.Get<IDbProvider>().GetDb())
            {
                // Only the two seeded groups remain, sorted by name for the comparison.
                Assert.Equal(new[] { "Administrators", "Users" }, db.UserGroups.Select(g => g.Name).OrderBy(n => n).ToArray());
            }
        }

        [Fact]
        public void ChangeProjectPassword_TheProjectThenOpensUnderTheNewPassword()
        {
            var admin = Load().Users.Single(u => u.IsAdminUser).DbId;
            // The seeded administrator logs in with the empty password before changing the project
            // password.
            privileges.LoginUser(admin, string.Empty);
            // A user row that must still be in the project after the re-keying.
            AddUser("Operator", "pw");

            user.Answer = vm => { var p = (ChangeProjectPasswordViewModel)vm; p.OldPassword = ProjectPassword; p.NewPassword1 = p.NewPassword2 = "new"; };
            // The dialog is given the password the project was created with as the old one and
            // "new" twice.
            kernel.Get<ChangeProjectPasswordCommand>().Execute();

            // Re-keyed and saved, the project keeps its unsaved users and its user logged in.
            Assert.Equal(admin, privileges.CurrentUserId);
            // Opening with "new" shows that the file now takes the new password.
            kernel.Get<IDbProjectService>().OpenProject(new FileInfo(projectFile), "new");
            Assert.Contains("Operator", Load().Users.Select(u => u.UserName));
            // No message box was shown during the change.
            Assert.Empty(user.Captions);
        }

        /// <summary>
        /// Adds a user the way the screen does, in the Users group with a screen Id one above the
        /// largest, and saves at once; the model holds only the hash, so the password is hashed
        /// here.
        /// </summary>
        private int AddUser(string name, string password)
        {
            var (groups, users) = Load();
            var added = new BindableUserModel { Id = users.Max(u => u.Id) + 1, DbId = -1, UserName = name, ParentGroupId = groups.Single(g => g.Name == "Users").Id, SingleSignOnName = string.Empty, HashedPassword = PasswordHashingService.HashPassword(password) };
            users.Add(added);
            Save(groups, users);
            return added.DbId;
        }

        /// <summary>
        /// Resolves the singleton helper, so every save in a test goes through one instance.
        /// </summary>
        private void Save(BindingListEx<BindableUserGroupModel> groups, BindingListEx<BindableUserModel> users)
            => kernel.Get<IUserManagementSaveDataHelper>().SaveData(groups, users);

        /// <summary>
        /// Reads one user with its group from a new context; SingleOrDefault gives null once no row
        /// has that key.
        /// </summary>
        private UserModel DbUser(int id)
        {
            using (var db = kernel.Get<IDbProvider>().GetDb())
            {
                return db.Users.Include(u => u.ParentGroup).SingleOrDefault(u => u.Id == id);
            }
        }

        /// <summary>
        /// The users and groups as the Edit Users screen loads them (UserManagementViewModel.RefreshData).
        /// </summary>
        private (BindingListEx<BindableUserGroupModel> Groups, BindingListEx<BindableUserModel> Users) Load()
        {
            using (var db = kernel.Get<IDbProvider>().GetDb())
            {
                // ToList loads the rows before Select builds the models, and each model starts
                // with Id equal to DbId.
                var groups = db.UserGroups.ToList().Select(g => new BindableUserGroupModel
                {
                    Id = g.Id, DbId = g.Id, Name = g.Name, IsAdminUserGroup = g.IsAdminUserGroup, IsDefaultUserGroup = g.IsDefaultUserGroup,
                    Privileges = new BindingListEx<Privilege>(g.Privileges),
                });
                // ParentGroup is included because ParentGroupId is read from u.ParentGroup.Id.
                var users = db.Users.Include(u => u.ParentGroup).ToList().Select(u => new BindableUserModel
                {
                    Id = u.Id, DbId = u.Id, UserName = u.UserName, IsAdminUser = u.IsAdminUser, IsUsingSingleSignOn = u.IsUsingSingleSignOn,
                    HashedPassword = u.HashedPassword, ParentGroupId = u.ParentGroup.Id, SingleSignOnName = u.SingleSignOnName, UserType = u.UserType,
                });
                // The lazy Select sequences are enumerated here, while the context is still open.
                return (new BindingListEx<BindableUserGroupModel>(groups), new BindingListEx<BindableUserModel>(users));
            }
        }

        /// <summary>
        /// The user at the dialogs: fills in the dialog, then clicks its accepting button if it is
        /// enabled, else cancels; message boxes are read and closed.
        /// </summary>
        private class User : IDialogService, IMessageBoxService
        {
            /// <summary>
            /// The default answer changes nothing, so a dialog is accepted as it was shown if its
            /// command allows it.
            /// </summary>
            public Action<object> Answer { get; set; } = vm => { };

            /// <summary>
            /// The captions of the message boxes shown, in order.
            /// </summary>
            public List<string> Captions { get; } = new List<string>();

            public UICommand ShowDialog(IEnumerable<UICommand> dialogCommands, string title, string documentType, object viewModel, object parameter, object parentViewModel)
            {
                Answer(viewModel);
                // The first non-cancel command is taken as the accepting button.
                var ok = dialogCommands.First(c => !c.IsCancel);
                // CanExecute is checked after Answer has filled the dialog; a missing command or
                // one that can execute counts as clicking it, otherwise Single picks the one
                // cancel command and throws if there is none or more than one.
                return ok.Command?.CanExecute(null) != false ? ok : dialogCommands.Single(c => c.IsCancel);
            }

            public MessageResult Show(string messageBoxText, string caption, MessageButton button, MessageIcon icon, MessageResult defaultResult)
            {
                Captions.Add(caption);
                // Every message box is closed with OK, whatever buttons it offers.
                return MessageResult.OK;
            }
        }
    }
}
