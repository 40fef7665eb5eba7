using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using Ninject;
using VisuNetCC.DataTypes.DeviceItems;
using VisuNetCC.Db.Models;
using VisuNetCC.Interfaces;
using VisuNetCC.Views.RMDevices.DataTypes;
using VisuNetCC.Wizards.CloneDevice;
using VisuNetCC.Wizards.CloneDevice.Model;
using VisuNetCC.Wizards.CloneDevice.Pages;
using VisuNetCC.Wizards.General.Tasks;
using VisuNetServiceContracts;
using Xunit;

namespace VisuNetCC.Tests.Wizards
{
    /// <summary>
    /// The clone wizard: the source device's chosen profiles and its settings are copied onto the
    /// targets, which keep what belongs to them (name, serial, their own identity).
    /// </summary>
    public class CloneWizardTests : IDisposable
    {
        private readonly WizardProject project = new WizardProject();
        private readonly Devices devices;

        public CloneWizardTests() => devices = Devices.Bind(project);

        public void Dispose() => devices.Dispose(project);

        [Fact]
        public async Task TargetPage_CopiesTheChosenProfilesAndTheSettingsOfTheSource_ToTheChosenTarget()
        {
            var master = AddDevice("master", "de-DE", Profile("a"), Profile("b"));
            var target = AddDevice("target", "en-US", Profile("own"));
            AddDevice("master-twin", "en-US");
            using (var db = project.Db.GetDb())
            {
                // The target reports its settings as stored, at the service version it runs.
                devices.Replies[target] = db.Devices.Include(d => d.OfflineData).First(d => d.Id == target).OfflineData;
                devices.Replies[target].UpdatedServiceVersion = "3.4";
            }

            // The source is the device chosen in the main window; the user picked its profile "a".
            var wizard = WizardProject.Wizard<CloneDeviceWizardViewModel>(master);
            var model = new CloneDeviceModel { GoldenMaster = project.Kernel.Get<IDeviceItemFactory>().CreateItem<CloneDeviceItem>(master) };
            model.SelectedProfiles.Add(ProfileItem.Create(model.GoldenMaster.CloneCopyDevice.OfflineData.OfflineData.ProfilesInfo[0]));
            typeof(CloneDeviceWizardViewModel).GetProperty(nameof(wizard.CloneDeviceModel)).SetValue(wizard, model);

            // The page offers the devices of the source's version, not the source (same serial) itself.
            var page = await project.Show(wizard, new SelectTargetDeviceForCloningPageViewModel());
            Assert.Equal(new[] { target }, page.FilteredDevices.Select(d => d.DeviceId));
            page.SelectedDevices.Add(page.FilteredDevices[0]);
            wizard.NextCommand.Execute(null);

            // What SaveCloneIntoDbStep writes over the target (its async save can't run under Mono).
            Assert.Equal(new[] { target }, wizard.ActionModel.DeviceIds);
            Assert.Contains(wizard.ActionModel.CreateActionTasks().Single().Steps, s => s is SaveCloneIntoDbStep);
            var clone = model.SelectedDevicesForCloningNewConfig.Single().CloneCopyDevice;
            var shell = clone.OfflineData.OfflineData;
            Assert.Equal((target, "target", "target"), (clone.Id, clone.Name, shell.SerialNumber));
            Assert.Equal("de-DE", shell.CurrentLanguage);
            Assert.Equal(new[] { "a" }, shell.ProfilesInfo.Select(p => p.Guid));
            Assert.Equal(new[] { "a" }, shell.AutoConnectionInformation.Select(a => a.UUID));
            Assert.Empty(shell.AppsInformation);

            // Back from the next page shows the page again, with the target still chosen.
            page = await project.Show(wizard, new SelectTargetDeviceForCloningPageViewModel());
            Assert.Equal(new[] { target }, page.SelectedDevices.Select(d => d.DeviceId));
        }

        private static ProfileInformation Profile(string guid)
            => new ProfileInformation { Guid = guid, Name = guid, Type = "RMShell.Plugin.RDPClient.Rdp.RdpConnection", AssemblyVersion = "5.2", SettingsXml = "<Settings />" };

        /// <summary>A device of the project with the settings a download stores (serial = name).</summary>
        private int AddDevice(string name, string language, params ProfileInformation[] profiles)
        {
            var id = project.AddDevice(name, ConnectionStatus.Online, serviceVersion: "3.4");
            using (var db = project.Db.GetDb())
            {
                var device = db.Devices.Include(d => d.OfflineData).First(d => d.Id == id);
                device.Credentials = new CredentialModel { AuthenticationMode = VisuNetCC.Infrastructure.DataTypes.AuthenticationModeEnum.WindowsAuthentication, WindowsUserName = "DeviceAdmin" };
                device.OfflineData.LastSynchronizationTime = DateTime.Now;
                device.OfflineData.OfflineData = new RMShellInformation
                {
                    ComputerName = name,
                    SerialNumber = name.Split('-')[0],
                    CurrentLanguage = language,
                    GlobalSettings = new GlobalSettingsDataContract(),
                    SecuritySettings = new SecuritySettingsDataContract(),
                    VisunetCCSettings = new VisunetCCSettingsDataContract(),
                    SecureTunnelServerInformation = new SecureTunnelServerDataContract(),
                    ProfilesInfo = profiles,
                    AutoConnectionInformation = profiles.Select(p => new AutoConnectInformation { UUID = p.Guid, AutoConnectEnabled = true }).ToList(),
                    AppsInformation = new List<AppInformation> { new AppInformation { Guid = "app", Type = "RMShell.Apps.GenericApp.GenericAppConnection", SettingsXml = "<Settings />" } },
                };
                db.SaveChanges();
            }
            return id;
        }
    }
}
