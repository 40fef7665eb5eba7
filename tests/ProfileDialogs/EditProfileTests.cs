/*
 * Stores a device whose offline data holds one profile, builds the edit view model for it through
 * EditProfileDialogInfo, and checks loading, validation, saving and password handling against the
 * database the kernel's IDbProvider points at. Every concrete subclass of EditProfileBaseViewModel
 * is found by reflection. Its name gives the profile item type, through a prefix in Kinds, and the
 * profile version, from its first two digits. Each test instance is backed by a new database file
 * in its own temp folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using DevExpress.Mvvm;
using Microsoft.EntityFrameworkCore;
using Ninject;
using VisuNetCC.Db;
using VisuNetCC.Db.Interfaces;
using VisuNetCC.Db.Models;
using VisuNetCC.Infrastructure;
using VisuNetCC.ProfileDialogs.Common;
using VisuNetCC.Views.RMDevices.DataTypes;
using VisuNetServiceContracts;
using Xunit;

namespace VisuNetCC.Tests.ProfileDialogs
{
    /// <summary>
    /// Edit a profile in a device's offline data through the view model that the edit dialog
    /// binds to, made as EditProfileCommand makes it (EditProfileDialogInfo.CreateViewModel). The
    /// factories' maps name the WPF views by type, which don't load under Mono, so the view models
    /// are taken from the assembly.
    /// </summary>
    public class EditProfileTests : IDisposable
    {
        /// <summary>
        /// Maps view model name prefixes to profile item classes; each concrete view model must
        /// start with exactly one key, or Single throws in Edit.
        /// </summary>
        private static readonly Dictionary<string, Type> Kinds = new Dictionary<string, Type>
        {
            { "EditChrome", typeof(ProfileItemChrome) }, { "EditIe", typeof(ProfileItemIE) },
            { "EditCloneDisplay", typeof(ProfileItemCloneDisplay) }, { "EditDrdc", typeof(ProfileItemDrdc) },
            { "EditRaritan", typeof(ProfileItemRaritanKvm) }, { "EditRdp", typeof(ProfileItemRdp) }, { "EditVnc", typeof(ProfileItemVnc) },
        };

        private readonly string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"))).FullName;
        private readonly DbProvider provider = new DbProvider();

        public EditProfileTests()
        {
            provider.ConfigureDbProvider(Path.Combine(dir, "profiles.pfcc6"), "secret");
            new DbInitializer(provider).MigrateDb();
            // Rebinding on the shared kernel makes the view models read and save through this
            // test's database.
            IoC.Instance.Kernel.Rebind<IDbProvider>().ToConstant(provider);
            IoC.Instance.Kernel.Rebind<IMessenger>().ToConstant(new Messenger());
        }

        public void Dispose() => Directory.Delete(dir, true);

        private static IEnumerable<Type> ViewModelTypes()
        {
            Type[] types;
            // GetTypes throws when some types can't load; the exception carries the types that did
            // load, with nulls standing for the rest.
            try { types = typeof(EditProfileBaseViewModel).Assembly.GetTypes(); }
            catch (ReflectionTypeLoadException e) { types = e.Types.Where(t => t != null).ToArray(); }
            return types.Where(t => t.IsSubclassOf(typeof(EditProfileBaseViewModel)) && !t.IsAbstract);
        }

        private EditProfileBaseViewModel Edit(Type viewModelType, string settingsXml, out int deviceId)
        {
            // Example: EditRdpProfileViewModel52 yields the digits '52' and the version '5.2'; a
            // name with fewer than two digits would throw here.
            var digits = new string(viewModelType.Name.Where(char.IsDigit).ToArray());
            var info = new ProfileInformation { Name = "profile", Guid = Guid.NewGuid().ToString(), Type = "Plugin", AssemblyVersion = digits[0] + "." + digits[1], SettingsXml = settingsXml };
            var device = new DeviceModel
            {
                Name = "device",
                OfflineData = new DeviceOfflineModel { OfflineData = new RMShellInformation { ProfilesInfo = new[] { info }, AvailableDisplays = new List<Display>() } },
            };
            using (var db = provider.GetDb())
            {
                db.Devices.Add(device);
                db.SaveChanges();
            }

            deviceId = device.Id;
            var item = (ProfileItem)Activator.CreateInstance(Kinds.Single(k => viewModelType.Name.StartsWith(k.Key)).Value, info);
            // The parent is passed as null; the view model loads the profile's settings for this
            // device.
            return new EditProfileDialogInfo(null, viewModelType).CreateViewModel(item, deviceId);
        }

        private XElement Stored(int deviceId)
        {
            using (var db = provider.GetDb())
            {
                // Reads the one profile's settings XML back from the database after Save.
                return XElement.Parse(db.Devices.Include(d => d.OfflineData).Single(d => d.Id == deviceId).OfflineData.OfflineData.ProfilesInfo.Single().SettingsXml);
            }
        }

        [Fact]
        public void EditProfileOfEveryKindAndVersion_LoadsChangesAndSavesIntoTheOfflineData()
        {
            var viewModelTypes = ViewModelTypes().ToList();
            // 21 concrete view models are expected, so adding or removing one changes the count
            // and fails here.
            Assert.Equal(21, viewModelTypes.Count);
            foreach (var type in viewModelTypes)
            {
                // Browser profiles expose Url and the others RemoteServer; a type with neither
                // would throw on setting.Name.
                var setting = type.GetProperty("Url") ?? type.GetProperty("RemoteServer");
                // Every kind gets a RemotePort element, so the test can check that Save keeps
                // settings the edit did not touch.
                var vm = Edit(type, $"<Settings><{setting.Name}>old.example</{setting.Name}><RemotePort>5900</RemotePort></Settings>", out var deviceId);

                Assert.Equal("old.example", setting.GetValue(vm));
                // Freshly loaded, the model is clean and valid; only setting the property marks it
                // dirty.
                Assert.False(vm.IsDirty, type.Name);
                Assert.True(vm.IsValid, type.Name);

                setting.SetValue(vm, "new.example");
                Assert.True(vm.IsDirty, type.Name);
                vm.Save();

                var stored = Stored(deviceId);
                Assert.Equal("new.example", stored.Element(setting.Name).Value);
                Assert.Equal("5900", stored.Element("RemotePort").Value);
            }
        }

        [Theory]
        [InlineData("EditRdpProfileViewModel52")]
        [InlineData("EditVncProfileViewModel13")]
        public void EmptyPort_IsRefusedUntilAPortIsGiven(string viewModelName)
        {
            // An empty RemotePort element makes the model invalid with the port error, and setting
            // 3389 through reflection clears it.
            var vm = Edit(ViewModelTypes().Single(t => t.Name == viewModelName), "<Settings><RemoteServer>host</RemoteServer><RemotePort></RemotePort></Settings>", out _);

            Assert.False(vm.IsValid);
            Assert.Equal("Port must be a positive number", vm["RemotePort"]);
            vm.GetType().GetProperty("RemotePort").SetValue(vm, 3389);
            Assert.True(vm.IsValid);
        }

        [Fact]
        public void TypedPassword_IsStoredEncryptedAndShownMasked()
        {
            var type = ViewModelTypes().Single(t => t.Name == "EditRdpProfileViewModel52");
            var vm = Edit(type, "<Settings><RemoteServer>host</RemoteServer><RemotePort>3389</RemotePort><UserPassword></UserPassword></Settings>", out var deviceId);
            // An empty stored password reads back as an empty string.
            Assert.Equal(string.Empty, ((IProfilePasswordChangeable)vm).UserPassword);

            type.GetProperty("UserPasswordInUi").SetValue(vm, "pa55word");
            vm.Save();

            var stored = Stored(deviceId).Element("UserPassword").Value;
            Assert.NotEqual("pa55word", stored);
            // The new item carries only the saved profile's Guid and empty settings, yet the
            // reopened model shows the saved password, so the model takes it from the device by
            // that Guid.
            var item = new ProfileItemRdp(new ProfileInformation { Guid = vm.ProfileGuid, Name = "profile", Type = "RDP", AssemblyVersion = "5.2", SettingsXml = "<Settings />" });
            var reopened = new EditProfileDialogInfo(null, type).CreateViewModel(item, deviceId);
            Assert.Equal("pa55word", ((IProfilePasswordChangeable)reopened).UserPassword);
            // Once a password is stored, the UI field shows a fixed mask while UserPassword gives
            // the clear text.
            Assert.Equal("(XXXXX)", type.GetProperty("UserPasswordInUi").GetValue(reopened));
        }
    }
}
