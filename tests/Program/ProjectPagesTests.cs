/*
 * Exercises the main window's project pages on real project files: each test creates a project
 * through CreateProjectCommand with a scripted user, then drives the welcome view model, the
 * export dialog or the dirty-flag collector. Services come from ProjectTests.BindProjectServices,
 * plus the real last project service and export factory and singleton project commands. The real
 * LastProjectService writes the registry, so the last-project value read at construction is
 * written back in Dispose, and the temp folder holding the project files is deleted.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using DevExpress.Mvvm;
using Microsoft.Win32;
using Ninject;
using VisuNetCC.Commands;
using VisuNetCC.Db;
using VisuNetCC.Db.Interfaces;
using VisuNetCC.Db.Messages;
using VisuNetCC.Db.Models;
using VisuNetCC.Dialogs;
using VisuNetCC.Infrastructure;
using VisuNetCC.Infrastructure.DataTypes;
using VisuNetCC.Infrastructure.Interfaces;
using VisuNetCC.Infrastructure.Messages;
using VisuNetCC.Models.ProjectExport;
using VisuNetCC.Services;
using VisuNetCC.Tests.Db;
using VisuNetCC.Views.Main;
using VisuNetServiceContracts;
using Xunit;

namespace VisuNetCC.Tests.Program
{
    /// <summary>
    /// The main window's pages that work on the open project: the welcome screen, the export of the
    /// device data and the unsaved-changes flag. Bound as IoCInitializer binds them, with the real
    /// last project service (the Mono registry); the user answers the dialogs.
    /// </summary>
    public class ProjectPagesTests : IDisposable
    {
        private const string Key = @"HKEY_CURRENT_USER\SOFTWARE\Dordevel+Quadalio\VisuNetCC6";
        private const string Password = "secret";
        private readonly string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"))).FullName;
        /// <summary>
        /// Read once per test instance so Dispose can put it back; null when the value or key is
        /// absent.
        /// </summary>
        private readonly object lastProject = Registry.GetValue(Key, "LastProject", null);
        private readonly ProjectTests.User user = new ProjectTests.User();
        private readonly IKernel kernel = IoC.Instance.Kernel;

        public ProjectPagesTests()
        {
            ProjectTests.BindProjectServices(kernel, user);
            kernel.Rebind<ILastProjectService>().To<LastProjectService>().InSingletonScope();
            kernel.Rebind<IExportModelFactory>().To<ExportModelFactory>().InSingletonScope();
            kernel.Rebind<CreateProjectCommand>().ToSelf().InSingletonScope();
            kernel.Rebind<OpenProjectCommand>().ToSelf().InSingletonScope();
            kernel.Rebind<SaveProjectCommand>().ToSelf().InSingletonScope();
            kernel.Rebind<ExportDataCommand>().ToSelf().InSingletonScope();
        }

        public void Dispose()
        {
            // An absent value is written back as an empty string rather than removed.
            Registry.SetValue(Key, "LastProject", lastProject ?? string.Empty);
            Directory.Delete(dir, true);
        }

        private string Create(string name)
        {
            var path = Path.Combine(dir, name);
            // The create dialog gets the file path and the same password in both password fields.
            user.Answer = vm => { var c = (CreateProjectViewModel)vm; c.ProjectFileInfo = new FileInfo(path); c.NewPassword1 = c.NewPassword2 = Password; };
            Assert.True(kernel.Get<CreateProjectCommand>().Execute());
            return path;
        }

        [Fact]
        public void Welcome_OffersTheLastProject_AndOpenRecentOpensIt()
        {
            // Clearing first means the welcome page starts with no recent project to offer.
            new LastProjectService().Clear();
            Assert.False(WelcomeViewModel.Create().CanOpenRecentProject());

            Create("other.pfcc6");
            // The second project created becomes the last project, so it is the one offered.
            var path = Create("a project with a long name.pfcc6");

            var welcome = WelcomeViewModel.Create();
            Assert.Equal(path, welcome.RecentProjectToolTip);
            // The shown path is an ellipsis plus the last 21 characters, e.g. "...ith a long
            // name.pfcc6" for this file name of 32 characters; the tooltip keeps the full path.
            Assert.Equal("..." + path.Substring(path.Length - 21), welcome.RecentProjectPath);
            welcome.OpenRecentProject();
            // The page records which choice was pressed; the flags show it was only the recent
            // one.
            Assert.True(welcome.HasPressedOpenRecentProject && !welcome.HasPressedOpenProject && !welcome.HasPressedCreateProject);

            // WelcomeCommand then opens the offered project; the user only types its password.
            user.Answer = vm => { Assert.Equal(path, ((OpenProjectViewModel)vm).ProjectFileInfo.FullName); ((OpenProjectViewModel)vm).Password = Password; };
            // The last project from the service is passed in, and Answer checks that the open
            // dialog starts on that file.
            Assert.True(kernel.Get<OpenProjectCommand>().Execute(kernel.Get<ILastProjectService>().GetLastProject()));
            Assert.Equal(path, kernel.Get<IDbProjectService>().GetOpenProjectFilePath());
        }

        [Fact]
        public async Task ExportData_BuildsARowPerDeviceOfTheProject()
        {
            var path = Create("export.pfcc6");
            using (var db = kernel.Get<IDbProvider>().GetDb())
            {
                var rdp = new ProfileInformation { Name = "Line 1", Type = "RMShell.Plugin.RDPClient.Rdp.RdpConnection", SettingsXml = "<RdpSettings><RemoteServer>line1.example</RemoteServer><UserName>op</UserName></RdpSettings>" };
                db.Devices.Add(new DeviceModel { Name = "rm1", HostName = "rm1.example", Port = 8023, OfflineData = new DeviceOfflineModel { LastShellVersion = "6.0", OfflineData = new RMShellInformation { ProfilesInfo = new[] { rdp }, LicenseKeys = new[] { "KEY-1" } } } });
                // A device without offline data, to check that its row still appears with empty
                // profile columns.
                db.Devices.Add(new DeviceModel { Name = "rm2", HostName = "rm2.example", Port = 8023 });
                db.SaveChanges();
            }

            Task loaded = null;
            ExportDataDialogViewModel export = null;
            // The task of OnViewLoaded is captured inside the dialog call so the test can await
            // the loading of the rows after Execute returns.
            user.Answer = vm => loaded = (export = (ExportDataDialogViewModel)vm).OnViewLoaded();
            kernel.Get<ExportDataCommand>().Execute();
            await loaded;

            Assert.Equal("Project: " + path, export.ProjectName);
            // Sorted by name, since the row order is not part of what is checked.
            Assert.Equal(new[] { "rm1", "rm2" }, export.Devices.Select(d => d.ProjectData_Name).OrderBy(n => n));
            var rm1 = export.Devices.Single(d => d.ProjectData_Name == "rm1");
            // Host and user name come from the profile's settings XML, the licence key and shell
            // version from the offline data.
            Assert.Equal(("rm1.example", "6.0", "Line 1", "line1.example", "op", "KEY-1"), (rm1.Communication_HostName, rm1.ProjectData_LastShellVersion, rm1.Profile1_Name, rm1.Profile1_Host, rm1.Profile1_Username, rm1.LicenseKey1));
            Assert.Null(export.Devices.Single(d => d.ProjectData_Name == "rm2").Profile1_Name);
        }

        [Fact]
        public void UnsavedChanges_AreFlaggedByTheChangeMessages_AndClearedBySaving()
        {
            Create("dirty.pfcc6");
            var changes = 0;
            Action<IsProjectDirtyChangedMessage> count = m => changes++;
            // Counts every dirty-flag change message sent on the default messenger.
            Messenger.Default.Register(this, count);
            using (var collector = new MainWindowIsDirtyCollector())
            {
                // A device change sent with the extra true argument does not make the project
                // dirty.
                Messenger.Default.Send(new DbDeviceChangedMessage(1, DeviceChangeType.Changed, true));
                Assert.False(collector.IsProjectDirty);

                Messenger.Default.Send(new DbDeviceChangedMessage(1, DeviceChangeType.Changed));
                Messenger.Default.Send(new DbUserChangedMessage(1, UserChangeType.Added));
                Assert.True(collector.IsProjectDirty);
                // Two changes, one flag message: it counts flips of the flag, so the final total
                // of 3 is set here, cleared by saving and set again by the project change.
                Assert.Equal(1, changes);

                // Saving the project clears the flag.
                kernel.Get<SaveProjectCommand>().Execute();
                Assert.False(collector.IsProjectDirty);

                // A project modification message with a null first argument also sets the flag.
                Messenger.Default.Send(new DbProjectChangedMessage(null, ProjectChangeType.Modified));
                Assert.True(collector.IsProjectDirty);
            }

            // Unregistered before the final count so no later message changes the total.
            Messenger.Default.Unregister(this, count);
            Assert.Equal(3, changes);
        }
    }
}
