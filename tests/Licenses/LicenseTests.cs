/*
 * Runs the licence jobs against a real project database in a temp folder. The program's Ninject
 * kernel is swapped for a fresh one, which IoCInitializer fills and the constructor then rebinds
 * to this test's provider, messenger, User stub and a null last-project service. Each test stores
 * devices and licences directly through the provider, drives commands and services resolved from
 * the kernel, and reads the results back through new database contexts. Dispose restores the
 * program's kernel and resets the initializer so that later tests see the original bindings.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml;
using System.Xml.Linq;
using DevExpress.Mvvm;
using Microsoft.EntityFrameworkCore;
using Ninject;
using VisuNetCC.Commands;
using VisuNetCC.Commands.RMDevice;
using VisuNetCC.Db;
using VisuNetCC.Db.Interfaces;
using VisuNetCC.Db.Models;
using VisuNetCC.Dialogs;
using VisuNetCC.Infrastructure;
using VisuNetCC.Infrastructure.Exceptions;
using VisuNetCC.Infrastructure.Interfaces;
using VisuNetCC.Interfaces;
using VisuNetCC.ProfileDialogs.Services;
using VisuNetCC.Services;
using VisuNetServiceContracts;
using Xunit;

namespace VisuNetCC.Tests.Licenses
{
    /// <summary>
    /// The licence jobs, each as far as the key check lets it go: the check refuses every key. The
    /// licence manager's view model holds WPF types (Visibility, GridLength, MessageBoxResult) and
    /// can't be made under Mono, so its jobs run through the commands and services it binds to.
    /// </summary>
    public class LicenseTests : IDisposable
    {
        private const string Password = "secret";
        /// <summary>
        /// Reflection on the field behind IoC's Kernel property lets the tests swap the kernel on
        /// the shared IoC instance and later put the old one back.
        /// </summary>
        private static readonly FieldInfo KernelField = typeof(IoC).GetField("<Kernel>k__BackingField", BindingFlags.Instance | BindingFlags.NonPublic);
        /// <summary>
        /// The shell versions handed to the add commands and to the item factory.
        /// </summary>
        private static readonly List<Version> Versions = new List<Version> { new Version(6, 0), new Version(5, 0) };
        /// <summary>
        /// Captured before the constructor swaps kernels, so Dispose can restore it.
        /// </summary>
        private readonly IKernel programKernel = IoC.Instance.Kernel;
        private readonly IKernel kernel = new StandardKernel();
        /// <summary>
        /// Each test instance gets its own folder, and Dispose deletes it together with the project
        /// file inside.
        /// </summary>
        private readonly string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"))).FullName;
        private readonly string project;
        private readonly DbProvider provider = new DbProvider();
        private readonly User user = new User();

        public LicenseTests()
        {
            project = Path.Combine(dir, "licences.pfcc6");
            // Opens the project file with the password and brings the database schema up before
            // any test writes to it.
            provider.ConfigureDbProvider(project, Password);
            new DbInitializer(provider).MigrateDb();
            // The swap must happen before ResetIoCInitializer and InitializeIoC, so the bindings
            // land in the new kernel rather than in the program's.
            KernelField.SetValue(IoC.Instance, kernel);
            IoCInitializer.ResetIoCInitializer();
            try
            {
                IoCInitializer.InitializeIoC();
            }
            catch (FileNotFoundException e) when (e.FileName.StartsWith("PresentationFramework"))
            {
                // Without WPF only the main window is not bound.
            }

            // Rebinding after initialization overrides the bindings IoCInitializer made, so every
            // resolved service shares this test's database and user.
            kernel.Rebind<IDbProvider>().ToConstant(provider);
            kernel.Rebind<IMessenger>().ToConstant(new Messenger());
            kernel.Rebind<IDialogService>().ToConstant(user);
            kernel.Rebind<IMessageBoxService>().ToConstant(user);
            kernel.Rebind<ILastProjectService>().To<NullLastProjectService>();
        }

        public void Dispose()
        {
            KernelField.SetValue(IoC.Instance, programKernel);
            IoCInitializer.ResetIoCInitializer();
            Directory.Delete(dir, true);
        }

        /// <summary>
        /// Stores a device whose offline data reports shell 6.0 and the given keys, and returns the
        /// id that the database assigns on SaveChanges.
        /// </summary>
        private int Device(params string[] keys)
        {
            var device = new DeviceModel
            {
                Name = "device",
                OfflineData = new DeviceOfflineModel { LastShellVersion = "6.0", OfflineData = new RMShellInformation { LicenseKeys = keys } },
            };
            using (var db = provider.GetDb())
            {
                db.Devices.Add(device);
                db.SaveChanges();
            }

            return device.Id;
        }

        /// <summary>A licence the project file already holds (none can be added: every key is refused).</summary>
        private int Stored(string key, LicenseType type = LicenseType.CC, int? deviceId = null)
        {
            using (var db = provider.GetDb())
            {
                var license = new LicenseModel { Key = key, Type = type, RMShellVersion = "6.0", AssignedDevice = deviceId == null ? null : db.Devices.Find(deviceId) };
                db.Licenses.Add(license);
                db.SaveChanges();
                return license.Id;
            }
        }

        /// <summary>
        /// Include loads AssignedDevice in the same query, before the context is disposed on
        /// return.
        /// </summary>
        private LicenseModel License(int id)
        {
            using (var db = provider.GetDb())
            {
                return db.Licenses.Include(l => l.AssignedDevice).Single(l => l.Id == id);
            }
        }

        /// <summary>
        /// Reads the keys as they now sit in the device's stored offline data, which assigning and
        /// unassigning rewrite.
        /// </summary>
        private string[] KeysOnDevice(int id)
        {
            using (var db = provider.GetDb())
            {
                return db.Devices.Include(d => d.OfflineData).Single(d => d.Id == id).OfflineData.OfflineData.LicenseKeys;
            }
        }

        [Fact]
        public void AddLicenseKey_IsNormalizedThenRefused_ADuplicateAsDuplicate()
        {
            string typed = null, error = null, type = null;
            // The answer runs when the dialog opens: it types the key, then reads the validation
            // error for LicenseKey and the localized type the dialog shows.
            user.Answer = vm =>
            {
                var dialog = (AddLicenseKeyViewModel)vm;
                dialog.LicenseKey = typed;
                error = dialog[nameof(dialog.LicenseKey)];
                type = dialog.LicenseTypeLocalized;
            };
            var add = kernel.Get<AddLicenseCommand>();

            // The OK button stays disabled, so the user can only cancel.
            foreach (var (key, expected) in new[]
                     {
                         (" gh12 ij34-kl56 ", (default(string), "Invalid")),
                         ("   ", ("Invalid license", "Invalid license")),
                         (" ab12cd34 ef56", ("Duplicated license", "Duplicated license")),
                     })
            {
                // Example: ' ab12cd34 ef56' is reported as a duplicate of 'AB12-CD34-EF56', so the
                // comparison ignores case, spaces and dash placement. The first key gets no field
                // error but its type reads Invalid, and a blank key fails both checks.
                typed = key;
                // Execute yields null because the dialog ends cancelled; the list passed in holds
                // the keys the project already has, which is what makes the third entry a
                // duplicate.
                Assert.Null(add.Execute(new List<string> { "AB12-CD34-EF56" }, Versions));
                Assert.Equal(expected, (error, type));
            }
        }

        [Fact]
        public void AddSeveralKeys_ADuplicateOrBlankKeepsTheDialogOpen_TheOthersAreRefusedWhenAdded()
        {
            string[] typed = null;
            // Each Execute types the lines, joined by newlines, into the multi-key dialog.
            user.Answer = vm => ((AddMultipleLicenseKeysViewModel)vm).LicenseKey = string.Join(Environment.NewLine, typed);
            var add = kernel.Get<AddMultipleLicensesCommand>();
            var existing = new List<string> { "AB12-CD34" };

            typed = new[] { "ef56 gh78", "ab12cd34" };
            // 'ab12cd34' duplicates the existing AB12-CD34, so the dialog stays open, the user
            // ends up cancelling, and nothing is returned.
            Assert.Empty(add.Execute(existing, Versions));
            typed = new[] { "ef56 gh78", "", "ij90-kl12" };
            // A blank line is refused the same way; Messages then holds one box per refusal, in
            // order.
            Assert.Empty(add.Execute(existing, Versions));
            Assert.Equal(new[] { "Invalid License: Duplicated license: AB12-CD34", "Invalid License: Invalid license: " }, user.Messages);

            // The dialog hands on the normalized keys; the licence manager then refuses each one.
            typed = new[] { "ef56 gh78", "ij90-kl12" };
            var keys = add.Execute(existing, Versions);
            // Example: 'ef56 gh78' becomes EF56-GH78, upper-cased with the space turned into a
            // dash.
            Assert.Equal(new[] { "EF56-GH78", "IJ90-KL12" }, keys);
            foreach (var key in keys)
            {
                // The item factory and the service each refuse every key, each with its own
                // exception type.
                Assert.Throws<ArgumentOutOfRangeException>(() => kernel.Get<ILicenseManagerItemFactory>().CreateItemByLicenseKey(key, Versions));
                Assert.Equal("Invalid license detected.", Assert.Throws<LicenseServiceInvalidLicenseException>(() => kernel.Get<ILicenseService>().AddLicense(key)).Message);
            }

            using (var db = provider.GetDb())
            {
                // None of the refusals left a row behind.
                Assert.Empty(db.Licenses);
            }
        }

        [Fact]
        public void LicenseFile_ExportWritesTheStoredKeys_ImportRefusesThem_AndAMalformedFile()
        {
            var file = Path.Combine(dir, "delivery.xml");
            // A delivery note with two keys; the keys are read back with LINQ to XML so they can
            // be compared with the export.
            File.WriteAllText(file, "<Deliverynote><LicenseInformation><LicenseKeys><LicenseKey>AAAA-BBBB</LicenseKey><LicenseKey>CCCC-DDDD</LicenseKey></LicenseKeys></LicenseInformation></Deliverynote>");
            var keys = XDocument.Load(file).Descendants("LicenseKey").Select(k => k.Value).ToList();
            var files = kernel.Get<ILicenseFileService>();

            // The import runs the key check, so this well-formed file is still refused.
            Assert.Throws<ArgumentOutOfRangeException>(() => files.ImportLicenseFile(file));

            // Export needs items, so the keys are first stored straight into the database and then
            // wrapped by the factory's from-database path, which, unlike CreateItemByLicenseKey,
            // does not throw for these keys.
            var items = keys.Select(k => kernel.Get<ILicenseManagerItemFactory>().CreateItemByLicenseFromDb(Stored(k))).ToList();
            var export = Path.Combine(dir, "export.xml");
            files.ExportLicenseFile(export, items);
            // The export keeps both the keys and their order.
            Assert.Equal(keys, XDocument.Load(export).Descendants("LicenseKey").Select(k => k.Value));

            File.WriteAllText(file, "<Deliverynote><LicenseKey>AAAA-BBBB");
            // A truncated document fails in the XML parser, and a path that doesn't exist fails
            // with FileNotFoundException.
            Assert.Throws<XmlException>(() => files.ImportLicenseFile(file));
            Assert.Throws<FileNotFoundException>(() => files.ImportLicenseFile(Path.Combine(dir, "missing.xml")));
        }

        [Fact]
        public void AssignUnassignDelete_MoveTheKeyOnTheDevice_ButGrantNothing()
        {
            var deviceId = Device("eeee-ffff");
            var licenseId = Stored("AAAA-BBBB");
            var licenses = kernel.Get<ILicenseService>();

            licenses.AssignLicenseToDevice(licenseId, deviceId);
            Assert.Equal(deviceId, License(licenseId).AssignedDevice.Id);
            // The device's lowercase key now reads upper-case with the licence key appended after
            // it, so assigning rewrites the whole key list.
            Assert.Equal(new[] { "EEEE-FFFF", "AAAA-BBBB" }, KeysOnDevice(deviceId));
            // Being assigned is not enough for the checker to report a CC licence.
            Assert.False(kernel.Get<LicenseChecker>().RmHasCCLicense(deviceId));

            licenses.UnassignLicenseFromDevice(licenseId);
            Assert.Null(License(licenseId).AssignedDevice);
            Assert.Equal(new[] { "EEEE-FFFF" }, KeysOnDevice(deviceId));

            licenses.RemoveLicense(licenseId);
            using (var db = provider.GetDb())
            {
                Assert.Empty(db.Licenses);
            }

            var neverDownloaded = new DeviceModel { Name = "never downloaded" };
            using (var db = provider.GetDb())
            {
                db.Devices.Add(neverDownloaded);
                db.SaveChanges();
            }

            // A device with no offline data can't take a licence, so assigning to it throws.
            Assert.Throws<LicenseServiceAssignFailedException>(() => licenses.AssignLicenseToDevice(Stored("CCCC-DDDD"), neverDownloaded.Id));
        }

        [Fact]
        public void OpenProject_LinksTheDevicesKeysToStoredLicences_AndRefusesAnUnknownKey()
        {
            var deviceId = Device("aaaa bbbb");
            var free = Stored("AAAA-BBBB");
            var gone = Stored("CCCC-DDDD", deviceId: deviceId);
            // The open dialog gets the project path and password; Execute returning true means the
            // project opened.
            user.Answer = vm => { ((OpenProjectViewModel)vm).ProjectFileInfo = new FileInfo(project); ((OpenProjectViewModel)vm).Password = Password; };

            Assert.True(kernel.Get<OpenProjectCommand>().Execute());

            // The device's key 'aaaa bbbb' links to the stored AAAA-BBBB, so matching normalizes
            // keys. The licence assigned to the device, whose key the device no longer holds,
            // comes out unassigned.
            Assert.Equal(deviceId, License(free).AssignedDevice.Id);
            Assert.Null(License(gone).AssignedDevice);

            // A key no stored licence holds would be added, and the key check refuses it.
            Device("GGGG-HHHH");
            // Scanning all devices tries to add GGGG-HHHH, the key check refuses it, and no row is
            // written.
            Assert.Equal("Invalid license detected.", Assert.Throws<LicenseServiceInvalidLicenseException>(() => kernel.Get<ILicenseService>().ScanForNewLicensesOnAllDevices()).Message);
            using (var db = provider.GetDb())
            {
                Assert.DoesNotContain(db.Licenses, l => l.Key == "GGGG-HHHH");
            }
        }

        [Fact]
        public void LicenseChecker_FindsNoLicenceForALicensedProfileType_AndSkipsDemoDuplicates()
        {
            var deviceId = Device("AAAA-BBBB");
            Stored("AAAA-BBBB", LicenseType.CC, deviceId);
            var checker = kernel.Get<LicenseChecker>();

            // A profile type whose RequiredLicense carries the CC mask needs a licence the checker
            // accepts, so it is refused here; a RequiredLicense of zero needs none.
            Assert.False(checker.RmHasLicenseForProfileType(new ProfileTypeInformation { RequiredLicense = (uint)LicenseInfoEnum.CCMask }, deviceId));
            Assert.True(checker.RmHasLicenseForProfileType(new ProfileTypeInformation { RequiredLicense = 0 }, deviceId));
            Assert.False(checker.RmHasCCLicense(deviceId) || checker.RmHasProLicense(deviceId));

            var demoDevice = Device("DDDD-EEEE");
            Stored("DDDD-EEEE", LicenseType.DemoCC, demoDevice);
            Stored("DDDD-EEEE", LicenseType.DemoCC);
            // Two demo rows with the same key don't count as duplicated, and neither does a single
            // CC row; a second CC row with AAAA-BBBB, even unassigned, does.
            Assert.False(checker.RMHasDuplicatedLicense(demoDevice));
            Assert.False(checker.RMHasDuplicatedLicense(deviceId));
            Stored("AAAA-BBBB");
            Assert.True(checker.RMHasDuplicatedLicense(deviceId));
        }

        /// <summary>
        /// The user at the dialogs: fills in the dialog, clicks its default button if enabled, and
        /// cancels where it stays disabled or the view model keeps the dialog open; the dialog ends
        /// as the dialog service ends it; message boxes are read.
        /// </summary>
        private class User : IDialogService, IMessageBoxService
        {
            /// <summary>
            /// Set by each test before the command runs; it fills in the view model and may read
            /// its state.
            /// </summary>
            public Action<object> Answer { get; set; }

            /// <summary>
            /// Each message box, stored as 'caption: text' in the order shown.
            /// </summary>
            public List<string> Messages { get; } = new List<string>();

            public UICommand ShowDialog(IEnumerable<UICommand> dialogCommands, string title, string documentType, object viewModel, object parameter, object parentViewModel)
            {
                Answer(viewModel);
                var course = new DialogCourse(dialogCommands, viewModel);
                // The default button is tried first, then Cancel; each dialog must have exactly
                // one of each, or Single throws.
                foreach (var button in new[] { dialogCommands.Single(c => c.IsDefault), dialogCommands.Single(c => c.IsCancel) })
                {
                    var closing = new CancelEventArgs();
                    // A button whose command can't execute is skipped, and a null command counts
                    // as enabled. The closing step runs only when Press returns true, and if
                    // Closing cancels, the loop moves on to Cancel.
                    if (button.Command?.CanExecute(null) != false && course.Press(button))
                    {
                        course.Closing(closing);
                        if (!closing.Cancel)
                        {
                            break;
                        }
                    }
                }

                return course.Result;
            }

            public MessageResult Show(string messageBoxText, string caption, MessageButton button, MessageIcon icon, MessageResult defaultResult)
            {
                Messages.Add(caption + ": " + messageBoxText);
                // Every message box answers OK.
                return MessageResult.OK;
            }
        }
    }
}
