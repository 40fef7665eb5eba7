/*
 * Exercises device, group and dynamic group handling through the commands and view models the
 * device screens use. It runs on the program's own IoC bindings and a migrated project database in
 * a temp folder. The constructor swaps a fresh kernel into IoC.Instance by reflection and loads
 * the program's bindings into it. It then rebinds the database, messenger, dialogs, message boxes
 * and dispatcher to this test, and Dispose puts the program's kernel back. As dialog service, the
 * test runs answer on each dialog's view model and then presses or closes it; messageAnswer both
 * answers message boxes and decides whether the default button is pressed. View models that build
 * WPF objects are made without their constructors and given only the fields the tested method
 * reads.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Threading;
using System.Threading.Tasks;
using DevExpress.Mvvm;
using DevExpress.Mvvm.POCO;
using Microsoft.EntityFrameworkCore;
using Ninject;
using VisuNetCC.Commands;
using VisuNetCC.Commands.DeviceGroup;
using VisuNetCC.Commands.RMDevice;
using VisuNetCC.CommunicationServices;
using VisuNetCC.CommunicationServices.Services;
using VisuNetCC.DataTypes.DeviceItems;
using VisuNetCC.Db;
using VisuNetCC.Db.Interfaces;
using VisuNetCC.Db.Messages;
using VisuNetCC.Db.Models;
using VisuNetServiceContracts;
using VisuNetCC.Dialogs;
using VisuNetCC.Infrastructure;
using VisuNetCC.Infrastructure.DataTypes;
using VisuNetCC.Infrastructure.Interfaces;
using VisuNetCC.Interfaces;
using VisuNetCC.Models.Interfaces;
using VisuNetCC.Services;
using VisuNetCC.Tests.Communication;
using VisuNetCC.Views.Device;
using VisuNetCC.Views.RMDevices;
using VisuNetCC.Views.RMDevices.DataTypes;
using VisuNetCC.Wizards.General.Models;
using VisuNetCC.Wizards.General.Tasks;
using Xunit;

namespace VisuNetCC.Tests.Devices
{
    /// <summary>
    /// The device list of a project through the commands its screens bind to, on the program's own IoC
    /// bindings and a real project database; the user answers the dialogs.
    /// </summary>
    public class DeviceListTests : IDisposable, IDialogService, IMessageBoxService, IDispatcher
    {
        /// <summary>
        /// Field behind IoC.Instance's Kernel, written by reflection so each test runs on a kernel
        /// of its own.
        /// </summary>
        private static readonly FieldInfo KernelField = typeof(IoC).GetField("<Kernel>k__BackingField", BindingFlags.Instance | BindingFlags.NonPublic);
        /// <summary>
        /// Kept so Dispose can put it back.
        /// </summary>
        private readonly IKernel programKernel = IoC.Instance.Kernel;
        private readonly string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"))).FullName;
        private readonly DbProvider provider = new DbProvider();
        /// <summary>
        /// A messenger of the test's own, so messages from other tests never reach these lists.
        /// </summary>
        private readonly Messenger messenger = new Messenger();
        private readonly List<DbDeviceChangedMessage> deviceMessages = new List<DbDeviceChangedMessage>();
        /// <summary>
        /// Group and dynamic group messages land in one list. The assertions cast it to the one
        /// kind each test expects.
        /// </summary>
        private readonly List<object> groupMessages = new List<object>();
        private readonly IKernel kernel = new StandardKernel();
        /// <summary>
        /// The default answer leaves every dialog as it opened.
        /// </summary>
        private Action<object> answer = vm => { };
        /// <summary>
        /// OK presses enabled default buttons. Any other value closes dialogs with their close
        /// button. Every message box returns this value.
        /// </summary>
        private MessageResult messageAnswer = MessageResult.OK;

        public DeviceListTests()
        {
            provider.ConfigureDbProvider(Path.Combine(dir, "devices.pfcc6"), "secret");
            // The database file is created and migrated before any binding resolves it.
            new DbInitializer(provider).MigrateDb();
            KernelField.SetValue(IoC.Instance, kernel);
            IoCInitializer.ResetIoCInitializer();
            // The rebinds below come after InitializeIoC, so they override the program's bindings
            // for these services while every other binding stays as the program makes it.
            IoCInitializer.InitializeIoC();
            kernel.Rebind<IDbProvider>().ToConstant(provider);
            kernel.Rebind<IMessenger>().ToConstant(messenger);
            kernel.Rebind<IDialogService>().ToConstant(this);
            kernel.Rebind<IMessageBoxService>().ToConstant(this);
            kernel.Rebind<IDispatcher>().ToConstant(this);
            messenger.Register<DbDeviceChangedMessage>(this, deviceMessages.Add);
            messenger.Register<DbDeviceGroupChangedMessage>(this, groupMessages.Add);
            messenger.Register<DbDeviceDynamicGroupChangedMessage>(this, groupMessages.Add);
        }

        public void Dispose()
        {
            // The program's kernel goes back and the initializer is reset, as in the constructor.
            KernelField.SetValue(IoC.Instance, programKernel);
            IoCInitializer.ResetIoCInitializer();
            Directory.Delete(dir, true);
        }

        /// <summary>
        /// The user fills in the dialog, then clicks its default button if enabled and meant, else closes the window with
        /// its close button; the dialog ends as the dialog service ends it.
        /// </summary>
        UICommand IDialogService.ShowDialog(IEnumerable<UICommand> dialogCommands, string title, string documentType, object viewModel, object parameter, object parentViewModel)
        {
            // The view model is filled first, so the default command's CanExecute sees the
            // answers.
            answer(viewModel);
            var course = new DialogCourse(dialogCommands, viewModel);
            var ok = dialogCommands.First(c => c.IsDefault);
            // A missing command counts as enabled, since null != false. Closing then runs as when
            // the window closes, and the dialog's result as DialogCourse records it is returned.
            if (messageAnswer == MessageResult.OK && ok.Command?.CanExecute(null) != false)
            {
                course.Press(ok);
            }

            course.Closing(new CancelEventArgs());
            return course.Result;
        }

        /// <summary>
        /// Every message box returns messageAnswer, whatever its buttons.
        /// </summary>
        MessageResult IMessageBoxService.Show(string messageBoxText, string caption, MessageButton button, MessageIcon icon, MessageResult defaultResult) => messageAnswer;

        /// <summary>
        /// Dispatched actions run at once on the calling thread, so view model updates are done
        /// when a command returns.
        /// </summary>
        void IDispatcher.Invoke(Action action) => action();

        void IDispatcher.BeginInvoke(Action action) => action();

        Task IDispatcher.InvokeAsync(Action action)
        {
            action();
            return Task.CompletedTask;
        }

        /// <summary>
        /// GetProperty finds public properties only. The value must already have the property's
        /// type, for example a decimal for NewPort.
        /// </summary>
        private static void Set(object target, string name, object value) => target.GetType().GetProperty(name).SetValue(target, value);

        private global::VisuNetCC.Db.Db Db() => provider.GetDb();

        /// <summary>
        /// The device is added through AddDevicesCommand, then its status is set in the database.
        /// The row is found by host, so host names must be unique within a test.
        /// </summary>
        private int AddDevice(string hostName, ConnectionStatus status = ConnectionStatus.Offline)
        {
            kernel.Get<AddDevicesCommand>().Execute(new List<RMDeviceCommunicationItem> { new RMDeviceCommunicationItem { HostName = hostName } });
            using (var db = Db())
            {
                var device = db.Devices.Single(d => d.HostName == hostName);
                device.Status = status;
                db.SaveChanges();
                return device.Id;
            }
        }

        private int AddGroup(string name)
        {
            // The add dialog is answered with the folder name, and the group is then found by that
            // name.
            answer = vm => ((AddGroupDeviceModel)vm).Foldername = name;
            kernel.Get<AddDeviceGroupCommand>().Execute();
            using (var db = Db())
            {
                return db.DeviceGroups.Single(g => g.Name == name).Id;
            }
        }

        [Fact]
        public void AddDevicesManually_AddsEachHostAndPortOnceAndAnnouncesIt()
        {
            // An entry with a colon gets port 9000 and one without gets 8023. The list is
            // therefore rm1:8023 twice, then rm10:9000 and rm1:9000.
            answer = vm => new[] { "rm1", "rm1", "rm10:9000", "rm1:9000" }.ToList().ForEach(h => ((AddDevicesManuallyViewModel)vm).DevicesList.Add(
                new RMDeviceCommunicationItem { HostName = h.Split(':')[0], Port = h.Contains(":") ? 9000 : 8023 }));

            kernel.Get<AddDevicesManuallyCommand>().Execute(this);

            using (var db = Db())
            {
                var devices = db.Devices.Include(d => d.Credentials).OrderBy(d => d.Id).ToList();
                // The second rm1:8023 is dropped. The same host on another port is a new device,
                // and entry order is kept.
                Assert.Equal(new[] { "rm1:8023", "rm10:9000", "rm1:9000" }, devices.Select(d => $"{d.HostName}:{d.Port}"));
                // One Added message per new device, in the order of their ids.
                Assert.Equal(devices.Select(d => d.Id), deviceMessages.Where(m => m.DeviceChangeType == DeviceChangeType.Added).Select(m => m.DeviceId));
                // Each new device gets Windows authentication.
                Assert.All(devices, d => Assert.Equal(AuthenticationModeEnum.WindowsAuthentication, d.Credentials.AuthenticationMode));
            }
        }

        [Fact]
        public void AddDevicesManually_EmptyHostAndCancelAddNothing()
        {
            // An item with no host name makes the command throw.
            answer = vm => ((AddDevicesManuallyViewModel)vm).DevicesList.Add(new RMDeviceCommunicationItem());
            Assert.ThrowsAny<Exception>(() => kernel.Get<AddDevicesManuallyCommand>().Execute(this));

            answer = vm => ((AddDevicesManuallyViewModel)vm).DevicesList.Add(new RMDeviceCommunicationItem { HostName = "rm1" });
            // With Cancel the dialog closes without OK, so rm1 is not added either.
            messageAnswer = MessageResult.Cancel;
            kernel.Get<AddDevicesManuallyCommand>().Execute(this);

            using (var db = Db())
            {
                Assert.Empty(db.Devices);
            }
        }

        [Fact]
        public void ScanDevices_AddsAllFoundOrOnlyTheSelected_ByAddressWhenAsked()
        {
            // What the probe reports for each device found (RemoteDeviceFound): its host name and address.
            answer = vm =>
            {
                var scan = (ScanDevicesViewModel)vm;
                scan.EndPoints.Add(new RMDeviceCommunicationItem { HostName = "RM1", IpAddress = "rm1.scan.test" });
                scan.EndPoints.Add(new RMDeviceCommunicationItem { HostName = "RM2", IpAddress = "rm2.scan.test" });
                // With UseHostName false, each device found is stored with its address as host
                // name and its reported host name as name.
                scan.UseHostName = false;
            };
            // The test clicks the default button, which adds every device found.
            kernel.Get<ScanDevicesCommand>().Execute(this);

            // "Add Selected" stays disabled until a found device is selected.
            answer = vm => { };
            // With nothing selected, Add Selected is disabled and SelectingUser cancels.
            kernel.Get<ScanDevicesCommand>().Execute(new SelectingUser(this));
            // RM3 comes with a host name only, which ends up as both its name and host.
            answer = vm => ((ScanDevicesViewModel)vm).SelectedEndPoints.Add(new RMDeviceCommunicationItem { HostName = "RM3" });
            kernel.Get<ScanDevicesCommand>().Execute(new SelectingUser(this));

            using (var db = Db())
            {
                // RM1 and RM2 come from the first scan and RM3 from the selection.
                Assert.Equal(new[] { "RM1@rm1.scan.test", "RM2@rm2.scan.test", "RM3@RM3" }, db.Devices.OrderBy(d => d.Id).Select(d => d.Name + "@" + d.HostName));
            }
        }

        [Fact]
        public async Task ScanViaIp_ProbesTheGivenRangeOnly()
        {
            var vm = ScanDevicesViewModel.Create();
            vm.IpAddressBase = "127.0.0.0";
            vm.IpStart = 5;
            // 256 is past the largest last byte of an address, 255, so scanning is not offered; a
            // stop of 24 is accepted.
            vm.IpStop = 256;
            Assert.False(vm.CanScanDevicesViaIpAsync());
            vm.IpStop = 24;
            Assert.True(vm.CanScanDevicesViaIpAsync());

            var ranges = new List<string>();
            var found = new List<string>();
            // Addresses 5 to 24 are probed in blocks of ten, reported as "5-14" and "15-24".
            // Nothing on loopback answers within 100 ms, so found stays empty.
            await RMShellService.Instance.FindServicesViaIPScanAsync(vm.IpAddressBase, vm.IpStart, vm.IpStop, TimeSpan.FromMilliseconds(100), found.Add, ranges.Add, CancellationToken.None);
            // With start and stop swapped (24 then 5), no block is reported, so ranges keeps only
            // the first call's two entries.
            await RMShellService.Instance.FindServicesViaIPScanAsync(vm.IpAddressBase, vm.IpStop, vm.IpStart, TimeSpan.FromMilliseconds(100), found.Add, ranges.Add, CancellationToken.None);

            Assert.Equal(new[] { "5-14", "15-24" }, ranges);
            Assert.Empty(found);
            // A base with three parts is not an IPv4 address and is refused.
            await Assert.ThrowsAsync<ArgumentException>(() => RMShellService.Instance.FindServicesViaIPScanAsync("127.0.0", 1, 2, TimeSpan.FromMilliseconds(100), found.Add, ranges.Add, CancellationToken.None));
        }

        [Fact]
        public void DeleteDevices_RemovesRowsAndTheirDataAndUnassignsLicences()
        {
            var kept = AddDevice("rm1");
            var deleted = AddDevice("rm2");
            using (var db = Db())
            {
                // The device to delete gets offline data naming a licence key, and a licence is
                // assigned to it.
                var device = db.Devices.Include(d => d.OfflineData).Single(d => d.Id == deleted);
                device.OfflineData.OfflineData = new RMShellInformation { LicenseKeys = new[] { "key" } };
                db.Licenses.Add(new LicenseModel { Key = "key", AssignedDevice = device });
                db.SaveChanges();
            }

            // Cancel at the confirmation deletes nothing; OK on the second call deletes.
            messageAnswer = MessageResult.Cancel;
            kernel.Get<DeleteDevicesCommand>().Execute(new[] { deleted });
            messageAnswer = MessageResult.OK;
            kernel.Get<DeleteDevicesCommand>().Execute(new[] { deleted });

            using (var db = Db())
            {
                Assert.Equal(kept, db.Devices.Single().Id);
                // Each added device has one online and one offline data row, and only the kept
                // device's rows remain.
                Assert.Single(db.OnlineData);
                Assert.Single(db.OfflineData);
                // The licence stays in the project, unassigned.
                Assert.Null(db.Licenses.Include(l => l.AssignedDevice).Single().AssignedDevice);
            }

            Assert.Equal(deleted, deviceMessages.Single(m => m.DeviceChangeType == DeviceChangeType.Deleted).DeviceId);
        }

        [Fact]
        public void RenameAndReaddressDevice_SaveTheUsersValues()
        {
            var id = AddDevice("rm1");
            // A blank name is refused and leaves the device as it was; only the second rename
            // saves.
            answer = vm => Set(vm, "NewDeviceName", " ");
            kernel.Get<RenameRmCommand>().Execute(id);
            answer = vm => Set(vm, "NewDeviceName", "Hall 1");
            kernel.Get<RenameRmCommand>().Execute(id);

            // The port is given as a decimal, the type of the dialog's NewPort, and stored as the
            // int 8024.
            answer = vm => { Set(vm, "NewHostName", "rm1.plant.test"); Set(vm, "NewPort", 8024m); };
            OnlineDataViewModel.Create(id).ChangeHostName();

            using (var db = Db())
            {
                var device = db.Devices.Single();
                Assert.Equal(("Hall 1", "rm1.plant.test", 8024), (device.Name, device.HostName, device.Port));
            }

            // Two Changed messages, from the rename and the new address; the refused name sends
            // none.
            Assert.Equal(2, deviceMessages.Count(m => m.DeviceChangeType == DeviceChangeType.Changed));
        }

        [Fact]
        public async Task EnterPassword_StoresTheCredentialsAsTheyAreReadBack()
        {
            var id = AddDevice("rm1");
            // The answer is a shell 6 device's user and password, expected to read back under
            // Windows authentication.
            answer = vm => { var p = (EnterPasswordViewModel)vm; p.IsShell6Device = true; p.UserName = "operator"; p.Password = "pw"; };

            await OnlineDataViewModel.Create(id).EnterPassword();

            // Read back by device id through the service that hands credentials out.
            var credentials = kernel.Get<ICredentialExtractionService>();
            Assert.Equal(AuthenticationModeEnum.WindowsAuthentication, credentials.GetAuthenticationMechanism(id));
            Assert.Equal(("operator", "pw"), (credentials.GetUserName(id), credentials.GetPassword(id)));
        }

        [Fact]
        public void CertificateNeverShowAgain_IsStoredAndResetByTheUser()
        {
            var id = AddDevice("rm1");
            // The user ticks "never show again" and closes the dialog. The command returns false
            // yet stores the flag.
            answer = vm => ((CheckAndAllowCertificateDialogViewModel)vm).NeverShowDialogAgain = true;
            messageAnswer = MessageResult.Cancel;

            Assert.False(kernel.Get<ICheckAndAllowCertificateCommand>().Execute(TestCertificate.Create(), id, true, false, false));
            using (var db = Db())
            {
                Assert.True(db.Devices.Single().NeverShowCertificateWarningAgain);
            }

            // Answering Yes to the connection-refused hint clears the flag.
            messageAnswer = MessageResult.Yes;
            OnlineDataViewModel.Create(id).ShowConnectionRefusedHint();
            using (var db = Db())
            {
                Assert.False(db.Devices.Single().NeverShowCertificateWarningAgain);
            }
        }

        [Fact]
        public async Task DiagnosticTools_SaveTheDevicesSystemInfoToTheFileTheUserPicks()
        {
            var id = AddDevice("rm1");
            var file = Path.Combine(dir, "picked.log");
            // Stands for the user at the save dialog, picking file and keeping the default name
            // offered.
            var saving = new VisuNetCC.Tests.Wizards.User { File = file };
            // As the device page's diagnostics command makes it; the dialog's view gives it the save dialog service.
            var tools = ViewModelSource.Create(() => new ShowDiagnosticToolsViewModel(id, kernel.Get<RmDeviceServiceLocator>(), provider, this));
            ((ISupportServices)tools).ServiceContainer.RegisterService(null, saving);

            // Loading reads the device's system info, which SaveLog then writes.
            await tools.OnViewLoaded();
            await tools.SaveLog();

            // The file name offered is the device's host name.
            Assert.Equal("rm1", saving.DefaultFileName);
            var log = File.ReadAllText(file);
            Assert.StartsWith("System Info", log);
            Assert.Contains("Connection:                        rm1", log);
            // AddDevice leaves the device Offline, as the log states.
            Assert.Contains("Connection Status:                 Offline", log);
        }

        [Fact]
        public void Groups_CreateMoveAndDelete_DevicesReturnToTheRoot()
        {
            var device = AddDevice("rm1");
            var group = AddGroup("Hall");
            // The tree's view model builds WPF tree items, so it is taken uncreated with its own services.
            var tree = (RmDevicesViewModel)FormatterServices.GetUninitializedObject(typeof(RmDevicesViewModel));
            // Only the provider and messenger are set, the fields ReassignRm needs.
            typeof(RmDevicesViewModel).GetField("dbProvider", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(tree, provider);
            typeof(RmDevicesViewModel).GetField("messenger", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(tree, messenger);
            tree.ReassignRm(device, group);
            using (var db = Db())
            {
                Assert.Equal(group, db.Devices.Include(d => d.ParentGroup).Single().ParentGroup.Id);
            }

            // null moves the device back to the root.
            tree.ReassignRm(device, null);
            using (var db = Db())
            {
                Assert.Null(db.Devices.Include(d => d.ParentGroup).Single().ParentGroup);
            }

            // The device is put in the group again, so the group deletion has a member to release.
            tree.ReassignRm(device, group);

            messageAnswer = MessageResult.Yes;
            // Yes confirms; the group goes and its device returns to the root.
            kernel.Get<DeleteDeviceGroupCommand>().Execute(group);
            using (var db = Db())
            {
                Assert.Empty(db.DeviceGroups);
                Assert.Null(db.Devices.Include(d => d.ParentGroup).Single().ParentGroup);
            }

            // AddGroup sends Added and the delete sends Deleted; moving devices sends no group
            // message.
            Assert.Equal(new[] { "Added", "Deleted" }, groupMessages.Cast<DbDeviceGroupChangedMessage>().Select(m => m.DeviceGroupChangeType.ToString()));
        }

        [Fact]
        public void DynamicGroups_CreateEditAndDelete_MembersFollowTheStatusFilter()
        {
            var online = AddDevice("rm1", ConnectionStatus.Online);
            var offline = AddDevice("rm2", ConnectionStatus.Offline);
            // With ShowOnline alone, only online devices belong.
            answer = vm => { ((DynamicGroupDialogViewModel)vm).Name = "Live"; ((DynamicGroupDialogViewModel)vm).ShowOnline = true; };
            kernel.Get<AddDeviceDynamicGroupCommand>().Execute();
            int id;
            using (var db = Db())
            {
                id = db.DeviceDynamicGroups.Single(g => g.Name == "Live").Id;
            }

            // rm1 is Online and in the group; rm2 is not.
            Assert.Equal(new[] { online }, Members(id, online, offline));

            answer = vm => { ((DynamicGroupDialogViewModel)vm).ShowOnline = false; ((DynamicGroupDialogViewModel)vm).ShowOffline = true; };
            // The edit switches the filter to offline devices only.
            kernel.Get<EditDeviceDynamicGroupCommand>().Execute(id);
            Assert.Equal(new[] { offline }, Members(id, online, offline));

            // Closed with the window's close button, each dialog cancels.
            messageAnswer = MessageResult.Cancel;
            // Both dialogs close without OK, so no group "Closed" is added and "Live" keeps its
            // name.
            answer = vm => ((DynamicGroupDialogViewModel)vm).Name = "Closed";
            kernel.Get<AddDeviceDynamicGroupCommand>().Execute();
            kernel.Get<EditDeviceDynamicGroupCommand>().Execute(id);
            using (var db = Db())
            {
                Assert.Equal(new[] { "Live" }, db.DeviceDynamicGroups.Select(g => g.Name));
            }

            messageAnswer = MessageResult.Yes;
            // Yes confirms the deletion.
            kernel.Get<DeleteDeviceDynamicGroupCommand>().Execute(id);
            using (var db = Db())
            {
                Assert.DoesNotContain(db.DeviceDynamicGroups, g => g.Id == id);
            }

            // The two closed dialogs sent no message.
            Assert.Equal(new[] { "Added", "Edited", "Deleted" }, groupMessages.Cast<DbDeviceDynamicGroupChangedMessage>().Select(m => m.DeviceGroupChangeType.ToString()));
        }

        [Fact]
        public void DeviceList_ShowsTheLiveStatusTheMonitorSends()
        {
            var id = AddDevice("rm1");
            // The list's view model builds a WPF CollectionViewSource, so it is taken uncreated with its own services.
            var list = (DynamicGroupManagementViewModel)FormatterServices.GetUninitializedObject(typeof(DynamicGroupManagementViewModel));
            var devices = new ObservableCollection<DeviceItem> { kernel.Get<IDeviceItemFactory>().CreateItem<DeviceItem>(id) };
            // The items list holds this device alone. The dispatcher is the test itself, so the
            // update runs before Send returns.
            foreach (var (name, value) in new (string, object)[] { ("lockObj", new object()), ("AllRmDevices", devices), ("deviceItemFactory", kernel.Get<IDeviceItemFactory>()), ("Messenger", messenger), ("dispatcher", this) })
            {
                typeof(DeviceSetManagementViewModelBase).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(list, value);
            }

            list.RegisterMessages();
            using (var db = Db())
            {
                // The message carries no status, so the new value must be in the database before
                // it is sent.
                db.Devices.Single().Status = ConnectionStatus.Online;
                db.SaveChanges();
            }

            // As the monitor sends it once it has stored what it read from the device.
            messenger.Send(new DbDeviceChangedMessage(id, DeviceChangeType.OnlineDataChanged, true));

            // The message reached the list synchronously through this messenger and dispatcher.
            Assert.Equal(ConnectionStatus.Online, devices.Single().OnlineStatus);
        }

        /// <summary>
        /// The dynamic group's list filter. Its view model builds a WPF CollectionViewSource, so it is
        /// taken uncreated: its own Refresh reads the group's filter from the database.
        /// </summary>
        private int[] Members(int groupId, params int[] deviceIds)
        {
            var vm = (DynamicGroupManagementViewModel)FormatterServices.GetUninitializedObject(typeof(DynamicGroupManagementViewModel));
            // The group id goes into the field behind GroupDeviceId.
            typeof(DynamicGroupManagementViewModel).GetField("<GroupDeviceId>k__BackingField", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(vm, groupId);
            typeof(DeviceSetManagementViewModelBase).GetProperty("DbProvider", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(vm, provider);
            // IgnoringDispatcher drops any work Refresh hands the dispatcher.
            typeof(DeviceSetManagementViewModelBase).GetField("dispatcher", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(vm, new IgnoringDispatcher());
            // Refresh loads the group's filter from the database.
            vm.Refresh();
            var include = typeof(DynamicGroupManagementViewModel).GetMethod("ShouldIncludeRmDevice", BindingFlags.Instance | BindingFlags.NonPublic, null, new[] { typeof(DeviceItem) }, null);
            var factory = kernel.Get<IDeviceItemFactory>();
            // Each id becomes a device item, judged by the private ShouldIncludeRmDevice; included
            // ids keep their given order.
            return deviceIds.Where(d => (bool)include.Invoke(vm, new object[] { factory.CreateItem<DeviceItem>(d) })).ToArray();
        }

        [Fact]
        public void ActionHistory_ListsTheTasksAndClearsThemWhenFinished()
        {
            var device = AddDevice("rm1");
            // The action service is found by its type name and called through reflection.
            var actions = kernel.Get(typeof(IActionTask).Assembly.GetType("VisuNetCC.Interfaces.IActionService"));
            var tasks = (ObservableCollection<IActionTask>)actions.GetType().GetProperty("ActionTasks").GetValue(actions);
            void Call(string name, params object[] args) => actions.GetType().GetMethod(name).Invoke(actions, args);
            var task = new OfflineActionTask(device) { ActionType = "Update" };
            // An update step with an empty device list, which the run makes fail.
            task.Steps.Add(new UpdateVisuNetCCStep(new List<DeviceModel>()));

            Call("AddActionTasks", new object[] { new[] { task } });
            Call("ClearFinishedTasks");
            // The task has not run yet, so clearing finished tasks keeps it.
            Assert.Same(task, Assert.Single(tasks));

            Call("StartActionBackgroundThread");
            // Waits up to 20 seconds for the background thread to mark the task failed.
            SpinWait.SpinUntil(() => task.ActionTaskStatus == ActionTaskStatus.Failed, TimeSpan.FromSeconds(20));
            Assert.StartsWith("Update VisuNet CC failed", task.Message);
            Call("ClearFinishedTasks");
            // A failed task counts as finished and is cleared.
            Assert.Empty(tasks);
        }

        /// <summary>
        /// Drops every action, so nothing dispatched by the view model runs.
        /// </summary>
        private class IgnoringDispatcher : IDispatcher
        {
            public void Invoke(Action action)
            {
            }

            public void BeginInvoke(Action action)
            {
            }

            public Task InvokeAsync(Action action) => Task.CompletedTask;
        }

        /// <summary>Clicks the scan dialog's "Add Selected" button.</summary>
        private class SelectingUser : IDialogService
        {
            private readonly DeviceListTests test;

            /// <summary>
            /// Passed as the scan command's parameter, it answers the scan dialog in place of the
            /// test, after running the test's answer.
            /// </summary>
            public SelectingUser(DeviceListTests test) => this.test = test;

            public UICommand ShowDialog(IEnumerable<UICommand> dialogCommands, string title, string documentType, object viewModel, object parameter, object parentViewModel)
            {
                test.answer(viewModel);
                // Add Selected is the one command that is neither default nor cancel. When it is
                // disabled, the dialog is cancelled.
                var add = dialogCommands.First(c => !c.IsDefault && !c.IsCancel);
                return add.Command.CanExecute(null) ? add : dialogCommands.Single(c => c.IsCancel);
            }
        }
    }
}
