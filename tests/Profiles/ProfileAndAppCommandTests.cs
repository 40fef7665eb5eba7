/*
 * Drives the device page's add, edit and delete commands for profiles and apps against a throwaway
 * project database in a temp folder, with the shared IoC kernel rebound to this class's provider,
 * messenger and scripted user. Each test seeds one device through Device, runs a command resolved
 * from the kernel or the EditAppWithoutView subclass, and reads the device's offline data back
 * through Stored in a fresh context. The scripted User inspects or changes the dialog's view model
 * through Answer and picks OK or cancel, while message boxes return Reply. Change messages the
 * commands send land in the messages list for assertions.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using DevExpress.Mvvm;
using Microsoft.EntityFrameworkCore;
using Ninject;
using VisuNetCC.Commands.RMDevice;
using VisuNetCC.Db;
using VisuNetCC.Db.Interfaces;
using VisuNetCC.Db.Messages;
using VisuNetCC.Db.Models;
using VisuNetCC.Dialogs;
using VisuNetCC.Dialogs.App.AppDialogs.GenericApp.v60;
using VisuNetCC.Dialogs.App.Common;
using VisuNetCC.Infrastructure;
using VisuNetCC.Infrastructure.Interfaces;
using VisuNetCC.Infrastructure.Services;
using VisuNetCC.Models.AppVersioning;
using VisuNetCC.ProfileDialogs.Services;
using VisuNetCC.Views.RMDevices.DataTypes;
using VisuNetServiceContracts;
using Xunit;

namespace VisuNetCC.Tests.Profiles
{
    /// <summary>
    /// A device's profiles and apps added, edited and deleted through the commands of the device
    /// page, down to the device's offline data in the project; the user answers the dialogs.
    /// </summary>
    public class ProfileAndAppCommandTests : IDisposable
    {
        /// <summary>
        /// Type names of the RDP profile and the generic app, shared by the seeded available types
        /// and the assertions so both compare the same strings.
        /// </summary>
        private const string Rdp = "RMShell.Plugin.RDPClient.Rdp.RdpConnection";
        private const string GenericApp = "RMShell.Apps.GenericApp.GenericAppConnection";
        /// <summary>
        /// xUnit builds a new instance for each test, so each test gets its own folder and database
        /// file, removed again in Dispose.
        /// </summary>
        private readonly string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"))).FullName;
        private readonly DbProvider provider = new DbProvider();
        /// <summary>
        /// Collects every DbDeviceChangedMessage sent through the messenger bound in the
        /// constructor; tests count it to see whether a run sent a change message.
        /// </summary>
        private readonly List<DbDeviceChangedMessage> messages = new List<DbDeviceChangedMessage>();
        private readonly User user = new User();
        /// <summary>
        /// The kernel is shared, so the Rebind calls below replace whatever bindings were there
        /// before and commands resolved later get this test's services.
        /// </summary>
        private readonly IKernel kernel = IoC.Instance.Kernel;

        public ProfileAndAppCommandTests()
        {
            // Creates the database file under the test folder with the given password; MigrateDb
            // then builds its schema before any device is added.
            provider.ConfigureDbProvider(Path.Combine(dir, "device.pfcc6"), "secret");
            new DbInitializer(provider).MigrateDb();
            var messenger = new Messenger();
            // With this instance as recipient and messages.Add as handler, every device change
            // message sent on this messenger ends up in the list.
            messenger.Register<DbDeviceChangedMessage>(this, messages.Add);
            kernel.Rebind<IDbProvider>().ToConstant(provider);
            kernel.Rebind<IMessenger>().ToConstant(messenger);
            // One User object serves as both dialog service and message box service, so a test
            // scripts both through its properties.
            kernel.Rebind<IDialogService>().ToConstant(user);
            kernel.Rebind<IMessageBoxService>().ToConstant(user);
            // Licence checking, app templates and password encryption use the real
            // implementations, each kept as a single instance by the singleton scope.
            kernel.Rebind<LicenseChecker>().ToSelf().InSingletonScope();
            kernel.Rebind<IAppTemplateProvider>().To<AppTemplateProvider>().InSingletonScope();
            kernel.Rebind<IPasswordEncryptionService>().To<PasswordEncryptionService>().InSingletonScope();
            kernel.Rebind<AddProfileCommand>().ToSelf();
            kernel.Rebind<DeleteProfileCommand>().ToSelf();
        }

        /// <summary>
        /// The recursive delete removes the database file together with the folder.
        /// </summary>
        public void Dispose() => Directory.Delete(dir, true);

        /// <summary>
        /// Seeds one device with shell version 6.0, service version 3.5, one licence key, the given
        /// profiles and apps (empty when null), two profile types and two app types, and returns
        /// its database id.
        /// </summary>
        private int Device(ProfileInformation[] profiles = null, List<AppInformation> apps = null)
        {
            var device = new DeviceModel
            {
                Name = "rm1", HostName = "rm1.example", Port = 8023,
                OfflineData = new DeviceOfflineModel
                {
                    LastShellVersion = "6.0", LastServiceVersion = "3.5",
                    OfflineData = new RMShellInformation
                    {
                        LicenseKeys = new[] { "ANY-KEY" },
                        ProfilesInfo = profiles ?? new ProfileInformation[0],
                        AppsInformation = apps ?? new List<AppInformation>(),
                        AvailableProfileTypes2 = new List<ProfileTypeInformation>
                        {
                            new ProfileTypeInformation { Name = "VNC", Type = "RMShell.Plugin.VNCClient.Vnc.VncConnection", RequiredLicense = 0x10, SettingsXml = "<VncSettings/>" },
                            new ProfileTypeInformation { Name = "RDP", Type = Rdp, SettingsXml = "<RdpSettings><RemotePort>3389</RemotePort></RdpSettings>" },
                        },
                        AvailableAppTypes = new List<AppTemplate> { new AppTemplate { Type = "RMShell.Apps.ProcessExplorer.ProcessExplorerConnection" }, new AppTemplate { Type = GenericApp } },
                    },
                },
            };
            // The context is disposed right after saving, so nothing from this setup stays tracked
            // when the command under test runs.
            using (var db = provider.GetDb())
            {
                db.Devices.Add(device);
                db.SaveChanges();
            }

            // The id is the key filled in by SaveChanges.
            return device.Id;
        }

        /// <summary>
        /// Reads the offline data in a new context, so assertions see what was saved; Include loads
        /// the offline model with the device and Single throws if the id is unknown.
        /// </summary>
        private DeviceOfflineModel Stored(int deviceId)
        {
            using (var db = provider.GetDb())
            {
                return db.Devices.Include(d => d.OfflineData).Single(d => d.Id == deviceId).OfflineData;
            }
        }

        /// <summary>
        /// Each call gets a fresh Guid, which the delete test uses to pick one profile out of two.
        /// </summary>
        private static ProfileInformation Profile(string name) =>
            new ProfileInformation { Name = name, Guid = Guid.NewGuid().ToString(), Type = Rdp, AssemblyVersion = "5.2", SettingsXml = "<RdpSettings/>" };

        [Fact]
        public void AddProfile_OffersTheTypesTheDeviceMayRun_AndStoresTheTemplate()
        {
            var id = Device();
            AddProfileViewModel offered = null;
            user.Answer = vm => offered = (AddProfileViewModel)vm;
            // With Cancels set, User returns the cancel command, so this run must leave
            // ProfilesInfo empty.
            user.Cancels = true;
            kernel.Get<AddProfileCommand>().Execute(id);
            Assert.Empty(Stored(id).OfflineData.ProfilesInfo);

            user.Cancels = false;
            // This run clicks OK, which User does only if the default command can execute.
            kernel.Get<AddProfileCommand>().Execute(id);

            // The VNC type needs a licence, and the licence check refuses every key.
            Assert.Equal(new[] { Rdp }, offered.AvailableProfiles.Select(p => p.Source.Type));
            var stored = Stored(id);
            var profile = stored.OfflineData.ProfilesInfo.Single();
            // The stored profile copies the RDP type's name, type and settings; its assembly
            // version 3.5 is the device's LastServiceVersion, not the shell version 6.0.
            Assert.Equal(("RDP", Rdp, "<RdpSettings><RemotePort>3389</RemotePort></RdpSettings>", "3.5"), (profile.Name, profile.Type, profile.SettingsXml, profile.AssemblyVersion));
            Assert.True(Guid.TryParse(profile.Guid, out _));
            Assert.True(stored.IsDirty);
            // Single shows that the cancelled run sent no change message and the confirmed run
            // sent one.
            Assert.Equal(id, messages.Single().DeviceId);
        }

        [Fact]
        public void DeleteProfile_RemovesItOnlyWhenTheUserConfirms()
        {
            var keep = Profile("keep");
            var delete = Profile("delete");
            var id = Device(new[] { keep, delete });

            // Answering No refuses the delete, so both profiles remain.
            user.Reply = MessageResult.No;
            kernel.Get<DeleteProfileCommand>().Execute(id, delete.Guid);
            Assert.Equal(2, Stored(id).OfflineData.ProfilesInfo.Length);

            user.Reply = MessageResult.Yes;
            kernel.Get<DeleteProfileCommand>().Execute(id, delete.Guid);
            var stored = Stored(id);
            Assert.Equal(new[] { "keep" }, stored.OfflineData.ProfilesInfo.Select(p => p.Name));
            Assert.True(stored.IsDirty);
            // One message in all: the refused run sent none.
            Assert.Single(messages);
        }

        [Fact]
        public void AddApp_OffersTheDevicesApps_AndStoresTheTemplateOfItsVersion()
        {
            var id = Device();
            AddAppViewModel offered = null;
            user.Answer = vm => offered = (AddAppViewModel)vm;

            kernel.Get<AddAppCommand>().Execute(id);

            // Only GenericApp is offered, though the device lists two app types.
            Assert.Equal(new[] { GenericApp }, offered.AvailableApps.Select(a => a.Source.Type));
            var stored = Stored(id);
            var app = stored.OfflineData.AppsInformation.Single();
            // The app's assembly version is the shell version 6.0, unlike profiles, which took the
            // service version.
            Assert.Equal(("6.0", GenericApp), (app.AssemblyVersion, app.Type));
            // Only the root element name of the stored settings XML is checked.
            Assert.Equal("GenericAppSettings", XElement.Parse(app.SettingsXml).Name.LocalName);
            Assert.True(stored.IsDirty);
            Assert.Single(messages);
        }

        [Fact]
        public void EditApp_SavesTheChangedSettingsOnOk()
        {
            // The same template object seeds the device and is wrapped as the edited item.
            var template = new AppTemplateProvider().GetTemplate(new Version(6, 0), GenericApp);
            var id = Device(apps: new List<AppInformation> { template });
            // Built directly rather than from the kernel, with User as dialog service and the
            // kernel's messenger so its messages reach the list.
            var command = new EditAppWithoutView(user, provider, kernel.Get<IMessenger>());
            // Answer sets the path on the view model the command shows; on the cancelled run this
            // change must not be stored.
            user.Answer = vm => ((EditGenericAppViewModel60)vm).ApplicationPath = @"C:\tools\app.exe";
            user.Cancels = true;
            command.Execute(id, new AppItemGeneric(template));
            // The cancelled edit leaves the freshly seeded device not dirty.
            Assert.False(Stored(id).IsDirty);

            user.Cancels = false;
            command.Execute(id, new AppItemGeneric(template));

            var stored = Stored(id);
            // Reads the ApplicationPath element back out of the stored settings XML.
            Assert.Equal(@"C:\tools\app.exe", XElement.Parse(stored.OfflineData.AppsInformation.Single().SettingsXml).Element("ApplicationPath").Value);
            Assert.True(stored.IsDirty);
            // Contains, not Single: only the device id of the messages is checked.
            Assert.Contains(messages, m => m.DeviceId == id);
        }

        [Fact]
        public void DeleteApp_RemovesItWhenTheUserConfirms()
        {
            var template = new AppTemplateProvider().GetTemplate(new Version(6, 0), GenericApp);
            var id = Device(apps: new List<AppInformation> { template });

            user.Reply = MessageResult.Yes;
            kernel.Get<DeleteAppCommand>().Execute(id, template.Guid);

            Assert.Empty(Stored(id).OfflineData.AppsInformation);
            Assert.Single(messages);
            // A null Guid makes Execute throw ArgumentNullException.
            Assert.Throws<ArgumentNullException>(() => kernel.Get<DeleteAppCommand>().Execute(id, null));
        }

        /// <summary>
        /// The edit app command with the editor factory's view left out: the factory names the view by
        /// its WPF type, which doesn't load under Mono. The view model is the one the factory maps.
        /// </summary>
        private class EditAppWithoutView : EditAppCommand
        {
            public EditAppWithoutView(IDialogService dialogService, IDbProvider dbProvider, IMessenger messenger)
                : base(dialogService, dbProvider, messenger)
            {
            }

            /// <summary>
            /// Returns object as the view type and EditGenericAppViewModel60 as the view model for
            /// any app passed in.
            /// </summary>
            protected override EditAppDialogInfo GetEditAppDialogInfo(AppItem app) => new EditAppDialogInfo(typeof(object), typeof(EditGenericAppViewModel60));
        }

        /// <summary>
        /// The user at the dialogs: fills in the dialog, then clicks its default button if it is
        /// enabled, else cancels; message boxes get the set reply.
        /// </summary>
        private class User : IDialogService, IMessageBoxService
        {
            /// <summary>
            /// The default does nothing, so tests that don't inspect the dialog leave the view
            /// model as the command built it.
            /// </summary>
            public Action<object> Answer { get; set; } = vm => { };

            public bool Cancels { get; set; }

            /// <summary>
            /// Returned unchanged from every message box.
            /// </summary>
            public MessageResult Reply { get; set; }

            public UICommand ShowDialog(IEnumerable<UICommand> dialogCommands, string title, string documentType, object viewModel, object parameter, object parentViewModel)
            {
                // Answer runs before the button is chosen, so changes it makes to the view model
                // can decide whether the default command can execute.
                Answer(viewModel);
                var ok = dialogCommands.Single(c => c.IsDefault);
                // Single throws unless the dialog has exactly one default and one cancel command;
                // cancel is returned when Cancels is set or the default command cannot execute.
                return !Cancels && ok.Command.CanExecute(null) ? ok : dialogCommands.Single(c => c.IsCancel);
            }

            public MessageResult Show(string messageBoxText, string caption, MessageButton button, MessageIcon icon, MessageResult defaultResult) => Reply;
        }
    }
}
