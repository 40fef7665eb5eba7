/*
 * Drives project creation, opening, saving, save-as and password change through the main window's
 * commands, resolved from the shared IoC kernel, against project files in a temp folder. The
 * constructor binds the project services with User answering every dialog and message box. It also
 * collects each DbProjectChangedMessage sent on the default messenger. Create makes a project that
 * the other tests build on. OpenFile reads a project file through a provider of its own, apart
 * from the kernel's provider, which holds the open project's working copy.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DevExpress.Mvvm;
using Microsoft.EntityFrameworkCore;
using Ninject;
using VisuNetCC.Commands;
using VisuNetCC.Db;
using VisuNetCC.Db.Interfaces;
using VisuNetCC.Db.Messages;
using VisuNetCC.Db.Models;
using VisuNetCC.Dialogs;
using VisuNetCC.Infrastructure;
using VisuNetCC.Infrastructure.DataTypes;
using VisuNetCC.Infrastructure.Exceptions;
using VisuNetCC.Infrastructure.Interfaces;
using VisuNetCC.Services;
using Xunit;

namespace VisuNetCC.Tests.Db
{
    /// <summary>
    /// Create, open, save and save as a project through the commands of the main window; the user's
    /// answers come from <see cref="User"/>. All in one class: the program has one cache file.
    /// </summary>
    public class ProjectTests : IDisposable
    {
        private const string Password = "secret";
        private readonly string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"))).FullName;
        /// <summary>
        /// Every project change sent while a test runs, in order. Dispose unregisters it, so later
        /// test instances do not add to it.
        /// </summary>
        private readonly List<DbProjectChangedMessage> messages = new List<DbProjectChangedMessage>();
        private readonly User user = new User();
        private readonly IKernel kernel = IoC.Instance.Kernel;

        public ProjectTests()
        {
            BindProjectServices(kernel, user);
            // Singleton scope makes every Get of one of these commands return the same instance.
            kernel.Rebind<CreateProjectCommand>().ToSelf().InSingletonScope();
            kernel.Rebind<OpenProjectCommand>().ToSelf().InSingletonScope();
            kernel.Rebind<SaveProjectCommand>().ToSelf().InSingletonScope();
            kernel.Rebind<SaveAsProjectCommand>().ToSelf().InSingletonScope();
            // Transient: each Get makes a new password command.
            kernel.Rebind<ChangeProjectPasswordCommand>().ToSelf();
            Messenger.Default.Register<DbProjectChangedMessage>(this, messages.Add);
        }

        public void Dispose()
        {
            Messenger.Default.Unregister<DbProjectChangedMessage>(this, messages.Add);
            Directory.Delete(dir, true);
        }

        /// <summary>Binds the project's services as IoCInitializer binds them; the last project list is not kept.</summary>
        internal static void BindProjectServices<TUser>(IKernel kernel, TUser user) where TUser : IDialogService, IMessageBoxService
        {
            // Resolved by method, so each resolve gets Messenger.Default, the messenger the tests
            // register on.
            kernel.Rebind<IMessenger>().ToMethod(m => Messenger.Default);
            // One object answers both services, which the generic constraint guarantees.
            kernel.Rebind<IDialogService>().ToConstant(user);
            kernel.Rebind<IMessageBoxService>().ToConstant(user);
            kernel.Rebind<ILastProjectService>().To<NullLastProjectService>().InSingletonScope();
            // The provider is a singleton, so the project service, initializer and commands share
            // one working copy.
            kernel.Rebind<IDbProvider>().To<DbProvider>().InSingletonScope();
            kernel.Rebind<IDbInitializer>().To<DbInitializer>().InSingletonScope();
            kernel.Rebind<IDbProjectService>().To<DbProjectService>().InSingletonScope();
            kernel.Rebind<ILicenseService>().To<LicenseService>().InSingletonScope();
        }

        private string NewFile(string name) => Path.Combine(dir, name);

        /// <summary>
        /// A provider of its own reads the file as saved, with the test password. The caller
        /// disposes the returned context.
        /// </summary>
        private global::VisuNetCC.Db.Db OpenFile(string path)
        {
            var provider = new DbProvider();
            provider.ConfigureDbProvider(path, Password);
            return provider.GetDb();
        }

        /// <summary>
        /// Sets the file and both new passwords, which enables the dialog's default button. Execute
        /// returns true once the project is created and loaded.
        /// </summary>
        private string Create(string path)
        {
            user.Answer = vm => { ((CreateProjectViewModel)vm).ProjectFileInfo = new FileInfo(path); ((CreateProjectViewModel)vm).NewPassword1 = ((CreateProjectViewModel)vm).NewPassword2 = Password; };
            Assert.True(kernel.Get<CreateProjectCommand>().Execute());
            return path;
        }

        [Fact]
        public void CreateProject_MigratesAndSeedsTheFile()
        {
            var path = Create(NewFile("new.pfcc6"));

            using (var db = OpenFile(path))
            {
                // Both migrations are applied to a new file.
                Assert.Equal(new[] { "20230524092700_1.0", "20230524092752_1.1" }, db.Database.GetAppliedMigrations());
                // Seeding gives the two user groups, one admin user in the admin group and three
                // dynamic groups.
                Assert.Equal(new[] { "Administrators", "Users" }, db.UserGroups.Select(g => g.Name).OrderBy(n => n));
                var admin = db.Users.Include(u => u.ParentGroup).Single();
                Assert.True(admin.IsAdminUser && admin.ParentGroup.IsAdminUserGroup);
                Assert.Equal(3, db.DeviceDynamicGroups.Count());
            }

            Assert.Equal(ProjectChangeType.Loaded, messages.Single(m => m.ProjectFilePath == path).ProjectChangeType);
        }

        [Fact]
        public void CreateProject_EmptyPasswordIsRefused()
        {
            var path = NewFile("empty.pfcc6");
            // Both password fields stay empty, so the default button is disabled and User cancels,
            // making Execute return false.
            user.Answer = vm => ((CreateProjectViewModel)vm).ProjectFileInfo = new FileInfo(path);

            Assert.False(kernel.Get<CreateProjectCommand>().Execute());
            // The service itself refuses an empty password, with ArgumentNullException, before any
            // file exists.
            Assert.Throws<ArgumentNullException>(() => kernel.Get<IDbProjectService>().CreateProject(new FileInfo(path), true, string.Empty));
            Assert.False(File.Exists(path));
            Assert.Empty(messages);
        }

        [Fact]
        public void OpenProject_ResetsDeviceStatesAndGivesAdminsEveryPrivilege()
        {
            var path = Create(NewFile("open.pfcc6"));
            var open = kernel.Get<OpenProjectCommand>();
            // Every open dialog is answered with the same file and password.
            user.Answer = vm => { ((OpenProjectViewModel)vm).ProjectFileInfo = new FileInfo(path); ((OpenProjectViewModel)vm).Password = Password; };
            using (var db = OpenFile(path))
            {
                // Written to the file directly, standing for a device left Online by an earlier
                // session.
                db.Devices.Add(new DeviceModel { Name = "device", Status = ConnectionStatus.Online });
                db.SaveChanges();
            }

            Assert.True(open.Execute());
            using (var db = kernel.Get<IDbProvider>().GetDb())
            {
                // Opening resets each stored status to Unknown in the working copy.
                Assert.Equal(ConnectionStatus.Unknown, db.Devices.Single().Status);
            }

            // With no device state to reset, the admin group still gets every privilege.
            using (var db = OpenFile(path))
            {
                db.Devices.Single().Status = ConnectionStatus.Unknown;
                // The admin group loses all its privileges in the file. Opening grants every
                // Privilege value again, in enum order.
                db.UserGroups.Single(g => g.IsAdminUserGroup).Privileges = new List<Privilege>();
                db.SaveChanges();
            }

            Assert.True(open.Execute());
            using (var db = kernel.Get<IDbProvider>().GetDb())
            {
                Assert.Equal(Enum.GetValues(typeof(Privilege)).Cast<Privilege>().ToList(), db.UserGroups.Single(g => g.IsAdminUserGroup).Privileges);
            }

            // Three Loaded messages: one from Create, then one for each Open.
            Assert.Equal(new[] { ProjectChangeType.Loaded, ProjectChangeType.Loaded, ProjectChangeType.Loaded }, messages.Select(m => m.ProjectChangeType).ToArray());
        }

        [Fact]
        public void OpenProject_MissingFileIsRefused()
        {
            var answers = 0;
            // answers++ > 0 is false on the first showing (0 > 0) and true from the second on. So
            // the user clicks OK once, then cancels the dialog if it comes back after the error.
            user.Answer = vm =>
            {
                ((OpenProjectViewModel)vm).ProjectFileInfo = new FileInfo(NewFile("missing.pfcc6"));
                ((OpenProjectViewModel)vm).Password = Password;
                user.Cancels = answers++ > 0;
            };

            Assert.False(kernel.Get<OpenProjectCommand>().Execute());
            // The missing file produces exactly one message box.
            Assert.Equal(1, user.MessagesShown);
            Assert.False(kernel.Get<IDbProjectService>().IsProjectLoaded);
        }

        [Fact]
        public void SaveProject_WritesTheCacheToTheFile()
        {
            var path = Create(NewFile("save.pfcc6"));
            // Changes go to the working copy, not to the file, until SaveProject writes them.
            using (var db = kernel.Get<IDbProvider>().GetDb())
            {
                db.Devices.Add(new DeviceModel { Name = "device" });
                db.SaveChanges();
            }

            kernel.Get<SaveProjectCommand>().Execute();

            using (var db = OpenFile(path))
            {
                Assert.Equal("device", db.Devices.Single().Name);
            }

            Assert.Equal(ProjectChangeType.Saved, messages.Last(m => m.ProjectFilePath == path).ProjectChangeType);
            // No message box is shown while saving.
            Assert.Equal(0, user.MessagesShown);
        }

        [Fact]
        public void SaveAsProject_OverwritesOnlyWhenAllowed()
        {
            Create(NewFile("first.pfcc6"));
            var target = NewFile("target.pfcc6");
            File.WriteAllText(target, "old");

            // Without permission to overwrite, the service throws and the existing file keeps its
            // content.
            Assert.Throws<DbProjectServiceOverrideException>(() => kernel.Get<IDbProjectService>().SaveAsProject(new FileInfo(target), false));
            Assert.Equal("old", File.ReadAllText(target));

            user.Answer = vm => ((SaveAsProjectViewModel)vm).ProjectFileInfo = new FileInfo(target);
            // Through the command, the user picks the same file and User.Show answers OK to
            // whatever is asked, so the file is replaced by the project.
            kernel.Get<SaveAsProjectCommand>().Execute();

            using (var db = OpenFile(target))
            {
                Assert.Equal("Administrator", db.Users.Single().UserName);
            }

            // The open project now points at the new file.
            Assert.Equal(target, kernel.Get<IDbProjectService>().GetOpenProjectFilePath());
            Assert.Equal(ProjectChangeType.Saved, messages.Last().ProjectChangeType);
        }

        [Fact]
        public void ChangeProjectPassword_SavesTheProjectUnderTheNewPassword()
        {
            var path = Create(NewFile("password.pfcc6"));
            var change = kernel.Get<ChangeProjectPasswordCommand>();

            // New passwords that differ keep the Apply button disabled: nothing happens.
            user.Answer = vm => { var p = (ChangeProjectPasswordViewModel)vm; p.OldPassword = Password; p.NewPassword1 = "new"; p.NewPassword2 = "other"; };
            change.Execute();
            // Still only Create's Loaded message: the mismatching passwords changed nothing.
            Assert.Single(messages);

            user.Answer = vm => { var p = (ChangeProjectPasswordViewModel)vm; p.OldPassword = Password; p.NewPassword1 = p.NewPassword2 = "new"; };
            change.Execute();

            // Loaded comes from Create, then Saved once the file is written under the new
            // password.
            Assert.Equal(new[] { ProjectChangeType.Loaded, ProjectChangeType.Saved }, messages.Where(m => m.ProjectFilePath == path).Select(m => m.ProjectChangeType).ToArray());
            Assert.Equal(0, user.MessagesShown);
        }

        /// <summary>
        /// The user at the dialogs: fills in the dialog, then clicks its default button if it is
        /// enabled, else cancels; message boxes are read and closed.
        /// </summary>
        internal class User : IDialogService, IMessageBoxService
        {
            /// <summary>
            /// Fills in the view model passed to ShowDialog. It runs before the buttons are judged,
            /// so the default command's CanExecute sees what it set.
            /// </summary>
            public Action<object> Answer { get; set; }

            /// <summary>
            /// When true, every later dialog is cancelled, even one whose default button is
            /// enabled.
            /// </summary>
            public bool Cancels { get; set; }

            /// <summary>
            /// Counts the message boxes shown; each is answered OK.
            /// </summary>
            public int MessagesShown { get; private set; }

            public UICommand ShowDialog(IEnumerable<UICommand> dialogCommands, string title, string documentType, object viewModel, object parameter, object parentViewModel)
            {
                Answer(viewModel);
                // With null commands ok is null and is returned as is. Otherwise exactly one
                // default command must exist.
                var ok = dialogCommands?.Single(c => c.IsDefault);
                // The default button is clicked only when the user is not cancelling and its
                // command can execute with no parameter. Otherwise the single cancel command is
                // returned.
                return ok == null || (!Cancels && ok.Command.CanExecute(null)) ? ok : dialogCommands.Single(c => c.IsCancel);
            }

            public MessageResult Show(string messageBoxText, string caption, MessageButton button, MessageIcon icon, MessageResult defaultResult)
            {
                MessagesShown++;
                return MessageResult.OK;
            }
        }
    }
}
