/*
 * Tests of single-device actions that run through the program's view models against a real
 * migrated database in a fresh temp directory. The constructor swaps a new kernel into IoC, loads
 * the program's bindings into it, and then rebinds the dialog, message box and dispatcher services
 * to this test object. The test object records the view name of each dialog it is asked to show
 * and each message box text it receives. It lets the swappable answer delegate choose the dialog's
 * button, and it serves picked files through its open-file service. Dispose puts the program's
 * kernel back and deletes the directory.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows.Input;
using DevExpress.Mvvm;
using Microsoft.EntityFrameworkCore;
using Ninject;
using VisuNetCC.Db;
using VisuNetCC.Db.Interfaces;
using VisuNetCC.Db.Models;
using VisuNetCC.Infrastructure;
using VisuNetCC.Infrastructure.DataTypes;
using VisuNetCC.Infrastructure.Interfaces;
using VisuNetCC.Models;
using VisuNetCC.Services;
using VisuNetCC.Views.Device;
using VisuNetCC.Views.RMDevices.ActionDialogs;
using VisuNetCC.Views.RMDevices.DataTypes;
using VisuNetCC4.Shared.Services;
using VisuNetServiceContracts;
using VisuNetServiceContracts.DataContracts;
using VisuNetServiceContracts.DataTypes;
using Xunit;

namespace VisuNetCC.Tests.Actions
{
    /// <summary>
    /// Actions on one device from the ribbon and the device's pages, on the program's own IoC bindings
    /// and a real project database, up to the device call; the user answers the dialogs.
    /// </summary>
    public class DeviceActionTests : IDisposable, IDialogService, IMessageBoxService, IDispatcher, IOpenFileDialogService
    {
        /// <summary>
        /// Reflection on the private backing field of IoC's Kernel property, so the constructor can
        /// install a fresh kernel and Dispose can restore the one captured in programKernel.
        /// </summary>
        private static readonly FieldInfo KernelField = typeof(IoC).GetField("<Kernel>k__BackingField", BindingFlags.Instance | BindingFlags.NonPublic);
        /// <summary>
        /// Field initializers run before the constructor body, so this captures the program's
        /// kernel before the swap.
        /// </summary>
        private readonly IKernel programKernel = IoC.Instance.Kernel;
        /// <summary>
        /// xUnit creates a new instance for every test, so each test gets its own directory and
        /// database file.
        /// </summary>
        private readonly string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"))).FullName;
        private readonly DbProvider provider = new DbProvider();
        private readonly IKernel kernel = new StandardKernel();
        private readonly List<string> messages = new List<string>();
        private readonly List<string> dialogs = new List<string>();
        /// <summary>
        /// By default each dialog is closed with its one Cancel command; Single throws if a dialog
        /// offers no Cancel command or more than one. Tests that must fill in a dialog replace this
        /// delegate.
        /// </summary>
        private Func<object, IEnumerable<UICommand>, UICommand> answer = (vm, commands) => commands.Single(c => c.IsCancel);
        /// <summary>
        /// Empty means the open-file dialog reports a cancel; see the ShowDialog implementation
        /// below.
        /// </summary>
        private IFileInfo[] pickedFiles = new IFileInfo[0];

        public DeviceActionTests()
        {
            provider.ConfigureDbProvider(Path.Combine(dir, "actions.pfcc6"), "secret");
            new DbInitializer(provider).MigrateDb();
            // The kernel is swapped in before the program's bindings are loaded, and the Rebind
            // calls come after InitializeIoC so they replace the program's bindings of these five
            // services.
            KernelField.SetValue(IoC.Instance, kernel);
            IoCInitializer.ResetIoCInitializer();
            IoCInitializer.InitializeIoC();
            kernel.Rebind<IDbProvider>().ToConstant(provider);
            kernel.Rebind<IMessenger>().ToConstant(new Messenger());
            kernel.Rebind<IDialogService>().ToConstant(this);
            kernel.Rebind<IMessageBoxService>().ToConstant(this);
            kernel.Rebind<IDispatcher>().ToConstant(this);
        }

        public void Dispose()
        {
            // Restores the kernel captured at construction and removes the directory recursively,
            // database included.
            KernelField.SetValue(IoC.Instance, programKernel);
            IoCInitializer.ResetIoCInitializer();
            Directory.Delete(dir, true);
        }

        /// <summary>
        /// Records the view name, such as BroadcastMessageDialogView, and returns whichever command
        /// the current answer delegate picks.
        /// </summary>
        UICommand IDialogService.ShowDialog(IEnumerable<UICommand> dialogCommands, string title, string documentType, object viewModel, object parameter, object parentViewModel)
        {
            dialogs.Add(documentType);
            return answer(viewModel, dialogCommands);
        }

        /// <summary>
        /// Stored as "caption: text", for example "Invalid License: The license is not valid.". The
        /// reply is always No, so any yes/no question the code asks is declined.
        /// </summary>
        MessageResult IMessageBoxService.Show(string messageBoxText, string caption, MessageButton button, MessageIcon icon, MessageResult defaultResult)
        {
            messages.Add(caption + ": " + messageBoxText);
            return MessageResult.No;
        }

        /// <summary>
        /// Every dispatcher call runs synchronously on the caller's thread, so queued UI work has
        /// finished before the test asserts.
        /// </summary>
        void IDispatcher.Invoke(Action action) => action();

        void IDispatcher.BeginInvoke(Action action) => action();

        Task IDispatcher.InvokeAsync(Action action)
        {
            action();
            return Task.CompletedTask;
        }

        /// <summary>
        /// The view model may set these properties; they are only stored and never read.
        /// </summary>
        string IFileDialogServiceBase.Filter { get; set; }

        int IFileDialogServiceBase.FilterIndex { get; set; }

        string IFileDialogServiceBase.Title { get; set; }

        string IFileDialogServiceBase.InitialDirectory { get; set; }

        IFileInfo IOpenFileDialogService.File => pickedFiles.FirstOrDefault();

        IEnumerable<IFileInfo> IOpenFileDialogService.Files => pickedFiles;

        /// <summary>
        /// Reports success exactly when files have been picked. The fileOK callback is never run.
        /// </summary>
        bool IOpenDialogServiceBase.ShowDialog(Action<CancelEventArgs> fileOK, string directoryName) => pickedFiles.Length > 0;

        private class PickedFile : IFileInfo
        {
            /// <summary>
            /// The file need not exist: name and folder come from the path string, and the length
            /// is fixed at 0.
            /// </summary>
            public PickedFile(string path) => (DirectoryName, Name) = (Path.GetDirectoryName(path), Path.GetFileName(path));

            public string Name { get; }

            public string DirectoryName { get; }

            public long Length => 0;
        }

        /// <summary>
        /// Finds the view model's NameCommand property by reflection; a missing property makes
        /// GetValue fail with a NullReferenceException.
        /// </summary>
        private static ICommand Command(object viewModel, string name) => (ICommand)viewModel.GetType().GetProperty(name + "Command").GetValue(viewModel);

        /// <summary>
        /// Minimal stored settings with empty collections. The licence key matches the one
        /// AddDevice stores, and ComputerName is what the system settings dialog loads, "RM-OLD" in
        /// the theory below.
        /// </summary>
        private static RMShellInformation Settings(string computerName) => new RMShellInformation
        {
            ComputerName = computerName,
            GlobalSettings = new GlobalSettingsDataContract { AvailableTouchTypes = new TouchTypeInformation[0], AvailableRfidReader = new RfidTypeInformation[0] },
            SecuritySettings = new SecuritySettingsDataContract(),
            SecureTunnelServerInformation = new SecureTunnelServerDataContract { CertificateList = new List<CertificateListItem>() },
            VisunetCCSettings = new VisunetCCSettingsDataContract { CertificateList = new List<CertificateListItem>() },
            NetworkAdapterInfo = new NetworkAdapterInformation[0],
            AvailableDisplays = new List<Display>(),
            LicenseKeys = new[] { "AAAA-BBBB-CCCC-DDDD" },
            DesktopSharingPassword = string.Empty,
        };

        /// <summary>An online device of the given shell, its settings downloaded, one licence key assigned.</summary>
        private int AddDevice(string shellVersion = "6.3", string serviceVersion = "3.2")
        {
            // The host name is under the reserved .invalid domain, so it can never resolve. The
            // online data carries the auto-logon values that the AutoLogon test expects.
            var device = new DeviceModel
            {
                Name = "rm", HostName = "rm.invalid", Port = 8023, Status = ConnectionStatus.Online,
                OnlineData = new DeviceOnlineModel
                {
                    CurrentServiceVersion = serviceVersion,
                    OnlineData = new DeviceOnlineData { ShellVersion = shellVersion, AutoLogon = new AutoLogonOnlineDataContract { IsEnabled = true, Username = "operator", Domain = "plant" } },
                },
                OfflineData = new DeviceOfflineModel { LastShellVersion = shellVersion, LastServiceVersion = serviceVersion, LastSynchronizationTime = DateTime.Now, OfflineData = Settings("RM-OLD") },
            };
            using (var db = provider.GetDb())
            {
                db.Devices.Add(device);
                db.Licenses.Add(new LicenseModel { Key = "AAAA-BBBB-CCCC-DDDD", Type = LicenseType.CC, RMShellVersion = shellVersion, AssignedDevice = device });
                db.SaveChanges();
            }

            // EF Core fills in the generated key during SaveChanges, so the Id is valid once the
            // using block ends.
            return device.Id;
        }

        /// <summary>Logs in a user of a new group holding the given privileges.</summary>
        private void LogIn(params Privilege[] privileges)
        {
            // Guid suffixes keep user and group names unique when a test logs in twice. The
            // password is hashed with the program's own service so that LoginUser accepts "pw".
            var user = new UserModel { UserName = "user" + Guid.NewGuid().ToString("N"), HashedPassword = PasswordHashingService.HashPassword("pw"), ParentGroup = new UserGroupModel { Name = "group" + Guid.NewGuid().ToString("N"), Privileges = privileges.ToList() } };
            using (var db = provider.GetDb())
            {
                db.Users.Add(user);
                db.SaveChanges();
            }

            // A second LogIn in the same test switches to the new user, which
            // DeviceActions_NeedTheirPrivilege relies on.
            kernel.Get<IPrivilegeService>().LoginUser(user.Id, "pw");
        }

        private DeviceOfflineModel Stored(int deviceId)
        {
            using (var db = provider.GetDb())
            {
                // Uses a new context, so the result shows what the dialogs saved. Include loads
                // the offline data in the same query.
                return db.Devices.Include(d => d.OfflineData).Single(d => d.Id == deviceId).OfflineData;
            }
        }

        private async Task<DeviceRibbonBarViewModel> Ribbon(int deviceId)
        {
            var ribbon = DeviceRibbonBarViewModel.Create(deviceId);
            await ribbon.RefreshDataAsync();
            return ribbon;
        }

        [Fact]
        public async Task DeviceActions_NeedTheirPrivilege()
        {
            var deviceId = AddDevice();
            LogIn(Privilege.ReadWriteDevices);
            var ribbon = await Ribbon(deviceId);

            // The four shutdown-type actions are disabled with ReadWriteDevices alone. "Mouse" is
            // the parameter that LocalInputStateChanged expects; the other three commands get it
            // too.
            foreach (var action in new[] { "RestartSingleDevice", "ShutdownSingleDevice", "BroadcastMessage", "LocalInputStateChanged" })
            {
                Assert.False(Command(ribbon, action).CanExecute("Mouse"), action);
            }

            Assert.False(Command(ribbon, "StartSessionShadowing").CanExecute(null));
            Assert.True(Command(ribbon, "UploadSingleSettings").CanExecute(null));

            // The same ribbon, not refreshed, now enables restart and disables upload, so each
            // CanExecute call checks the current user's privileges.
            LogIn(Privilege.ShutdownDevice);
            Assert.True(Command(ribbon, "RestartSingleDevice").CanExecute(null));
            Assert.False(Command(ribbon, "UploadSingleSettings").CanExecute(null));
        }

        [Fact]
        public async Task DeviceActions_WithoutAValidLicence_AreRefusedWithTheProgramsMessage()
        {
            var deviceId = AddDevice();
            LogIn(Privilege.ShutdownDevice, Privilege.ReadWriteDevices);
            var ribbon = await Ribbon(deviceId);

            foreach (var action in new[] { "RestartSingleDevice", "ShutdownSingleDevice", "UploadSingleSettings", "ImportSslCertificate", "AutoLogon", "ChangeWindowsPassword" })
            {
                // Each of the six actions yields exactly one invalid-licence message and no dialog
                // opens, even those with a dialog of their own, so the licence check comes first.
                Command(ribbon, action).Execute(null);
            }

            Assert.Equal(Enumerable.Repeat("Invalid License: The license is not valid.", 6), messages);
            Assert.Empty(dialogs);
        }

        [Fact]
        public async Task ProfileStartAndStop_FollowTheProfilesState_AndWithoutAValidLicenceAreRefused()
        {
            LogIn(Privilege.ProfileAdministration);
            var page = ProfileViewModel.Create(AddDevice());
            await page.RefreshDataAsync();
            var idle = Profile(ProfileStateEnum.Idle);
            var connected = Profile(ProfileStateEnum.Connected);

            // Start is refused for a connected profile and Stop for an idle one. With the state
            // matching, both pass CanExecute and reach the licence check, giving two messages.
            Assert.False(Command(page, "StartProfile").CanExecute(connected));
            Assert.False(Command(page, "StopProfile").CanExecute(idle));
            Command(page, "StartProfile").Execute(idle);
            Command(page, "StopProfile").Execute(connected);
            Assert.Equal(Enumerable.Repeat("Invalid License: The license is not valid.", 2), messages);
        }

        /// <summary>A profile item of the device page, in the state the device reported.</summary>
        private static ProfileItem Profile(ProfileStateEnum state)
        {
            // A profile with a new Guid; the test only uses its ProfileState.
            var profile = ProfileItem.Create(new ProfileInformation { Guid = Guid.NewGuid().ToString(), Type = "RMShell.Plugin.RDPClient.Rdp.RdpConnection", SettingsXml = "<RdpSettings/>" });
            profile.ProfileState = state;
            return profile;
        }

        [Fact]
        public void ChangeWindowsPasswordDialog_RefusesBlankOrDifferingNewPasswords()
        {
            var vm = ChangeWindowsPasswordDataViewModel.Create(AddDevice());
            // Only the first new password is set: there is an error, but no mismatch is reported
            // yet.
            vm.NewPassword1 = "Secret1";
            Assert.True(vm.HasError);
            Assert.False(vm.HasPasswordNotMatchError);

            vm.OldPassword = "old";
            // "secret1" against "Secret1" counts as a mismatch, so the comparison is
            // case-sensitive.
            vm.NewPassword2 = "secret1";
            Assert.True(vm.HasError);
            Assert.True(vm.HasPasswordNotMatchError);

            vm.NewPassword2 = "Secret1";
            Assert.False(vm.HasError);
            // A whitespace-only old password counts as blank and brings the error back.
            vm.OldPassword = " ";
            Assert.True(vm.HasError);

            // Typed last, the old password clears the error that the dialog shows.
            var raised = new List<string>();
            vm.PropertyChanged += (s, e) => raised.Add(e.PropertyName);
            vm.OldPassword = "old";
            Assert.False(vm.HasError);
            Assert.Contains(nameof(vm.HasError), raised);
        }

        [Fact]
        public void AutoLogonDialog_ShowsTheDevicesAutoLogonButNoPassword()
        {
            var vm = AutoLogonDataViewModel.Create(AddDevice());

            Assert.True(vm.Enable);
            Assert.Equal("operator", vm.Username);
            Assert.Equal("plant", vm.Domain);
            // The device's auto-logon user and domain are shown, but the password is never
            // prefilled.
            Assert.Null(vm.Password);
        }

        [Fact]
        public void ImportSslCertificateDialog_TakesTheFirstPickedFileAndKeepsItOnCancel()
        {
            var vm = ImportSslCertificateViewModel.Create(AddDevice());
            vm.OpenFileDialogService = this;
            // The certificate path starts as an empty string, not null.
            Assert.Equal(string.Empty, vm.CertificateFileInternal);

            var file = Path.Combine(dir, "device.pfx");
            // Two files are picked and only the first one, device.pfx, is taken.
            pickedFiles = new IFileInfo[] { new PickedFile(file), new PickedFile(Path.Combine(dir, "other.cer")) };
            Command(vm, "Browse").Execute(null);
            Assert.Equal(file, vm.CertificateFileInternal);

            // With nothing picked, the dialog reports a cancel and the earlier path stays.
            pickedFiles = new IFileInfo[0];
            Command(vm, "Browse").Execute(null);
            Assert.Equal(file, vm.CertificateFileInternal);
        }

        [Fact]
        public async Task BroadcastMessage_CanOnlyBeSentWithText()
        {
            LogIn(Privilege.ShutdownDevice);
            var ribbon = await Ribbon(AddDevice());
            var enabled = new List<bool>();
            // Expected trace: false when the dialog is shown, false after the whitespace-only "
            // ", and true after the real text, so blank text is refused.
            answer = (vm, commands) =>
            {
                // The OK button reads its state when shown and again whenever its command reports a change.
                var ok = commands.Single(c => c.IsDefault).Command;
                enabled.Add(ok.CanExecute(null));
                ok.CanExecuteChanged += (s, e) => enabled.Add(ok.CanExecute(null));
                foreach (var text in new[] { "  ", "Shift change at 14:00" })
                {
                    vm.GetType().GetProperty("Message").SetValue(vm, text);
                }

                // Cancel is returned, so no message is actually sent.
                return commands.Single(c => c.IsCancel);
            };

            Command(ribbon, "BroadcastMessage").Execute(null);

            Assert.Equal("BroadcastMessageDialogView", dialogs.Single());
            Assert.Equal(new[] { false, false, true }, enabled);
        }

        /// <summary>
        /// The shell and service versions choose which system settings dialog opens: version 5 or
        /// version 6.
        /// </summary>
        [Theory]
        [InlineData("5.9.3", "2.5", "DeviceSystemSettingsDialog5")]
        [InlineData("6.3", "3.2", "DeviceSystemSettingsDialog6")]
        public void SystemSettingsDialog_LoadsValidatesAndStoresTheSettingsToUpload(string shellVersion, string serviceVersion, string dialog)
        {
            var deviceId = AddDevice(shellVersion, serviceVersion);
            var offline = OfflineDataViewModel.Create(deviceId);
            var loaded = new List<string>();
            var errors = new List<string>();
            // The first run uses a name with a colon, which must be rejected; the second run
            // switches to "RM-NEW".
            var name = "RM:NEW";
            // The answer records the loaded name, enters the new one and reads its validation
            // error. On the version 6 dialog with a valid name, it applies the security baseline.
            // It presses OK only if OK is enabled, otherwise Cancel.
            answer = (vm, commands) =>
            {
                var settings = (IDataErrorInfo)vm;
                loaded.Add((string)vm.GetType().GetProperty("ComputerName").GetValue(vm));
                vm.GetType().GetProperty("ComputerName").SetValue(vm, name);
                var error = settings["ComputerName"];
                // The dialog validates each bound field; the PIN, left unchanged, is valid.
                Assert.Null(settings["PrevisPin"]);
                errors.Add(error);
                if (error == null && dialog.EndsWith("6"))
                {
                    Command(vm, "ApplyMicrosoftSecurityBaseline").Execute(null);
                }

                var ok = commands.Single(c => c.IsDefault);
                return ok.Command.CanExecute(null) ? ok : commands.Single(c => c.IsCancel);
            };

            offline.EditSystemSettingsCommand.Execute(null);
            Assert.Equal(new[] { dialog }, dialogs);
            // First run: the colon makes OK unavailable, so Cancel leaves the stored name at
            // "RM-OLD" and the data not dirty.
            Assert.Equal(new[] { "RM-OLD" }, loaded);
            Assert.StartsWith("Computer Name cannot contain", errors.Single());
            Assert.Equal("RM-OLD", Stored(deviceId).OfflineData.ComputerName);
            Assert.False(Stored(deviceId).IsDirty);

            name = "RM-NEW";
            // Second run: the valid name is stored and marked dirty for upload. The licence keys
            // survive the edit, and a password policy is present only after the version 6
            // baseline.
            offline.EditSystemSettingsCommand.Execute(null);
            var stored = Stored(deviceId);
            Assert.Equal("RM-NEW", stored.OfflineData.ComputerName);
            Assert.True(stored.IsDirty);
            Assert.Null(errors.Last());
            Assert.Equal(new[] { "AAAA-BBBB-CCCC-DDDD" }, stored.OfflineData.LicenseKeys);
            Assert.Equal(dialog.EndsWith("6"), stored.OfflineData.SecuritySettings.PasswordPolicy != null);
            // No message box may appear; joining the texts into the failure message shows any that
            // did.
            Assert.True(messages.Count == 0, string.Join("\n", messages));
        }
    }
}
