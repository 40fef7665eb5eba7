/*
 * Runs the convert wizard on a wizard project whose device answers come from the test. The stored
 * data of one device dates from service 3.4 and shell 6.2, while its reply reports service 3.5 and
 * shell 6.3 and offers the Rdp profile type in a newer assembly. The test runs every step of the
 * device's task except the last write and checks the converted working copy the wizard holds.
 * Devices takes the place of the device service locator in the kernel: Bind puts it there with the
 * program's own download, app template and factory reset services, and Dispose(WizardProject) puts
 * the normal locator back before disposing it and the project.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using DevExpress.Mvvm;
using Microsoft.EntityFrameworkCore;
using Ninject;
using VisuNetCC.CommunicationServices;
using VisuNetCC.Db.Interfaces;
using VisuNetCC.Db.Models;
using VisuNetCC.Infrastructure;
using VisuNetCC.Infrastructure.Interfaces;
using VisuNetCC.Infrastructure.Services;
using VisuNetCC.Models.AppVersioning;
using VisuNetCC.Wizards.Convert;
using VisuNetCC.Wizards.General.Pages;
using VisuNetCC.Wizards.General.Steps;
using VisuNetCC.Wizards.General.Tasks;
using VisuNetServiceContracts;
using Xunit;

namespace VisuNetCC.Tests.Wizards
{
    /// <summary>
    /// The convert wizard: the stored settings of a device whose shell was updated are converted to
    /// the service version it now runs, profiles and apps included, in the copy the wizard writes to the
    /// project.
    /// </summary>
    public class ConvertWizardTests : IDisposable
    {
        /// <summary>
        /// The profile type shared by the stored profile and the type the device offers, so the
        /// conversion can match them.
        /// </summary>
        private const string Rdp = "RMShell.Plugin.RDPClient.Rdp.RdpConnection";
        private readonly WizardProject project = new WizardProject();
        private readonly Devices devices;

        public ConvertWizardTests() => devices = Devices.Bind(project);

        public void Dispose() => devices.Dispose(project);

        [Fact]
        public async Task ConvertWizard_ConvertsTheStoredProfilesAndAppsOfTheChosenDevice()
        {
            // Downloaded from shell 6.2 (service 3.4); the device now runs service 3.5.
            var id = project.AddDevice("panel", ConnectionStatus.Online, serviceVersion: "3.5");
            // The app's settings wrap a second, XML-escaped Settings document inside the outer
            // one.
            var app = "<Settings>" + System.Security.SecurityElement.Escape("<Settings><Name>Notepad</Name><ApplicationPath>notepad.exe</ApplicationPath></Settings>") + "</Settings>";
            using (var db = project.Db.GetDb())
            {
                var offline = db.Devices.Include(d => d.OfflineData).First(d => d.Id == id).OfflineData;
                // The stored data lags the service version the device now reports, 3.4 against
                // 3.5.
                offline.LastServiceVersion = "3.4";
                offline.UpdatedServiceVersion = "3.5";
                offline.LastSynchronizationTime = DateTime.Now;
                offline.OfflineData = new RMShellInformation
                {
                    ShellVersion = "6.2.0.100",
                    SecuritySettings = new SecuritySettingsDataContract(),
                    VisunetCCSettings = new VisunetCCSettingsDataContract(),
                    ProfilesInfo = new[] { new ProfileInformation { Name = "Rdp", Guid = "p1", Type = Rdp, AssemblyVersion = "5.1", SettingsXml = "<Settings><RemoteServer>host</RemoteServer></Settings>" } },
                    AppsInformation = new List<AppInformation> { new AppInformation { Guid = "a1", Type = "RMShell.Apps.GenericApp.GenericAppConnection", AssemblyVersion = "5.0", SettingsXml = app } },
                };
                db.SaveChanges();
            }
            // The device's answer to a request for its offline data: the newer shell and the Rdp
            // type offered in assembly 5.2, which the converted profile must take.
            devices.Replies[id] = new DeviceOfflineModel
            {
                LastServiceVersion = "3.5",
                LastShellVersion = "6.3.0.10",
                LastSynchronizationTime = DateTime.Now,
                OfflineData = new RMShellInformation
                {
                    ShellVersion = "6.3.0.10",
                    AvailableProfileTypes2 = new List<ProfileTypeInformation> { new ProfileTypeInformation { Type = Rdp, AssemblyVersion = "5.2" } },
                },
            };

            // The user keeps the device preselected and goes on; the task runs the device's steps up
            // to the last, which writes the converted copy with SaveChangesAsync (Mono's DbConnection
            // breaks EF Core's async transaction helpers, so that write can't run here).
            var wizard = WizardProject.Wizard<ConvertWizardViewModel>(id);
            var page = await project.Show(wizard, new SelectTargetDevicePageViewModel());
            // Goes on as the Next button does, keeping the preselected device.
            page.OnInternalNext(wizard, EventArgs.Empty);
            // The single task is the chosen device's; its steps are cast to ActionStep to set
            // MessageCallback and read Status.
            var steps = wizard.ActionModel.CreateActionTasks().Single().Steps.Cast<ActionStep>().ToList();
            // The last step is the write, so it is checked for but not executed.
            Assert.IsType<UpdateVisuNetCCStep>(steps.Last());
            foreach (var step in steps.Take(steps.Count - 1))
            {
                string said = null;
                // The step's last message becomes the assertion message if the step does not
                // succeed.
                step.MessageCallback = m => said = m;
                await step.Execute(null, null, id);
                Assert.True(step.Status == VisuNetCC.Wizards.General.Models.ActionStepStatus.Succeeded, said);
            }

            // The converted data is read from the wizard's working copy, because the write to the
            // project was skipped.
            var converted = wizard.WorkingCopyDevices.Single().OfflineData;
            Assert.Equal(("3.5", "6.3.0.10"), (converted.LastServiceVersion, converted.OfflineData.ShellVersion));
            var profile = converted.OfflineData.ProfilesInfo.Single();
            Assert.Equal("5.2", profile.AssemblyVersion);
            // The profile is raised to the assembly version the device offers, and its settings
            // gain this element in the conversion.
            Assert.Contains("<EnablePluginSupport>false</EnablePluginSupport>", profile.SettingsXml);
            var notepad = converted.OfflineData.AppsInformation.Single();
            // The app moves to version 6.0 and takes the name Notepad, which appears only in its
            // inner settings.
            Assert.Equal(("6.0", "Notepad"), (notepad.AssemblyVersion, notepad.Name));
        }
    }

    /// <summary>
    /// The devices, as far as the wizards ask them: each answers with the offline data the test set
    /// for it. Everything else of the device service is the program's own.
    /// </summary>
    public class Devices : RmDeviceServiceLocator
    {
        /// <summary>
        /// Keyed by device id; a device with no entry makes GetDeviceOfflineDataAsync throw
        /// KeyNotFoundException.
        /// </summary>
        public readonly Dictionary<int, DeviceOfflineModel> Replies = new Dictionary<int, DeviceOfflineModel>();

        /// <summary>
        /// Private, so instances are made only through Bind.
        /// </summary>
        private Devices(IDbProvider db) : base(Messenger.Default, db)
        {
        }

        public static Devices Bind(WizardProject project)
        {
            // The program's own implementations, in singleton scope, for the services the wizard
            // steps resolve.
            project.Kernel.Rebind<IFactoryResetStateService>().To<FactoryResetStateService>().InSingletonScope();
            project.Kernel.Rebind<IAppTemplateProvider>().To<AppTemplateProvider>().InSingletonScope();
            project.Kernel.Rebind<VisuNetCC.Interfaces.IDownloadService>().To<VisuNetCC.Services.DownloadService>().InSingletonScope();
            var devices = new Devices(project.Db);
            // ToConstant makes every resolution of the locator return this instance and its
            // Replies.
            project.Kernel.Rebind<RmDeviceServiceLocator>().ToConstant(devices);
            return devices;
        }

        public void Dispose(WizardProject project)
        {
            // Restores a singleton locator of the program's own type, so later code in the same
            // kernel no longer gets the test's replies.
            project.Kernel.Rebind<RmDeviceServiceLocator>().ToSelf().InSingletonScope();
            Dispose();
            project.Dispose();
        }

        /// <summary>
        /// A new Device for each call, all reading from the same Replies.
        /// </summary>
        public override RmDeviceService GetInstance(int deviceId) => new Device(deviceId, this);

        private class Device : RmDeviceService
        {
            private readonly int id;
            private readonly Devices devices;

            public Device(int deviceId, Devices devices) : base(deviceId, Messenger.Default)
            {
                id = deviceId;
                this.devices = devices;
            }

            /// <summary>
            /// A deep copy is returned, so a step that changes the data it gets leaves the test's
            /// reply as set.
            /// </summary>
            public override Task<DeviceOfflineModel> GetDeviceOfflineDataAsync() => Task.FromResult(DataContractCopier.GetDeepCopy(devices.Replies[id]));
        }
    }
}
