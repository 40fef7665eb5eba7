/*
 * Checks which project devices three kinds of target pages list, preselect or refuse. Devices are
 * added with chosen connection status, shell or service versions and write filter state, and the
 * wizard is built with all of them selected. The pages are then read through their item lists and
 * status values. The download test also drives Next, both with an empty selection and with the
 * chosen devices restored. The firmware test picks a package on the select page first, because the
 * target page judges shells against the chosen file.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using VisuNetCC.Db.Models;
using VisuNetCC.Infrastructure.DataTypes;
using VisuNetCC.Properties;
using VisuNetCC.Wizards.Download;
using VisuNetCC.Wizards.FirmwareUpdate;
using VisuNetCC.Wizards.FirmwareUpdate.Models;
using VisuNetCC.Wizards.FirmwareUpdate.Pages;
using VisuNetCC.Wizards.General.Pages;
using VisuNetCC.Wizards.Theme;
using VisuNetCC.Wizards.Theme.Pages;
using VisuNetCC.Wizards.Upload;
using Xunit;

namespace VisuNetCC.Tests.Wizards
{
    /// <summary>
    /// The target-device pages: which devices of the project each wizard offers (preselects from
    /// the devices chosen in the main window) and which it refuses, and why.
    /// </summary>
    public class TargetDevicePageTests : IDisposable
    {
        /// <summary>
        /// A fresh project per test; Dispose removes its directory.
        /// </summary>
        private readonly WizardProject project = new WizardProject();

        public void Dispose() => project.Dispose();

        [Fact]
        public async Task SelectTargetDevicePage_OffersOnlineDevices_WriteFilteredOnesOnlyToWhitelistedWizards()
        {
            var ready = project.AddDevice("ready", ConnectionStatus.Online);
            var filtered = project.AddDevice("filtered", ConnectionStatus.Online, writeFilter: true);
            var off = project.AddDevice("off", ConnectionStatus.Offline);

            var upload = await project.Show(WizardProject.Wizard<UploadWizardViewModel>(ready, filtered, off), new SelectTargetDevicePageViewModel());
            // The upload wizard drops the offline device and also the write-filtered one.
            Assert.Equal(new[] { ready }, upload.SelectedDevices.Select(d => d.DeviceId));

            var wizard = WizardProject.Wizard<DownloadWizardViewModel>(ready, filtered, off);
            var download = await project.Show(wizard, new SelectTargetDevicePageViewModel());
            // All three project devices are listed, the offline one included, even though only two
            // are preselected.
            Assert.Equal(3, download.AllDevices.Count);
            // The download wizard is whitelisted, so the write-filtered device is preselected as
            // well.
            Assert.Equal(new[] { ready, filtered }, download.SelectedDevices.Select(d => d.DeviceId));
            Assert.True(download.CanGoForward);

            // Next asks the page the view passes: with no device chosen it stays.
            var chosen = download.SelectedDevices.ToList();
            // The list is copied first so that the same devices can be added back after the empty
            // case.
            download.SelectedDevices.Clear();
            wizard.NextCommand.Execute(download);
            // Wizard<T> leaves ActionModel unset, so null here means the empty selection kept the
            // wizard on this page.
            Assert.Null(wizard.ActionModel);

            // Next: the chosen devices' working copies and the download action go to the wizard.
            chosen.ForEach(download.SelectedDevices.Add);
            wizard.NextCommand.Execute(download);
            // The order is sorted by Id here, because the working copies' order is not what is
            // being tested.
            Assert.Equal(new[] { "ready", "filtered" }, wizard.WorkingCopyDevices.OrderBy(d => d.Id).Select(d => d.Name));
            Assert.Equal(new[] { ready, filtered }, wizard.ActionModel.DeviceIds);
        }

        [Fact]
        public async Task ThemePage_RefusesDevicesWithoutLicence_OldShells_AndOfflineDevices()
        {
            // Service versions 2.5 and 2.4.9 sit on either side of the limit: the first passes the
            // shell check and the second fails it.
            var current = project.AddDevice("current", ConnectionStatus.Online, serviceVersion: "2.5");
            var old = project.AddDevice("old", ConnectionStatus.Online, serviceVersion: "2.4.9");
            var off = project.AddDevice("off", ConnectionStatus.Offline);

            var page = await project.Show(WizardProject.Wizard<ThemeWizardViewModel>(current, old, off), new ThemeSelectTargetDevicePageViewModel());

            // Every device fails at least one check, so none is preselected.
            Assert.Empty(page.SelectedDevices);
            var items = page.AllDevices.ToDictionary(d => d.DeviceId);
            Assert.Equal("Shell is compatible.", items[current].IsShellCompatibleMessage);
            // A new project holds no CC licence, so even the compatible device is refused.
            Assert.Equal("The device doesn't have a CC License.", items[current].IsLicenseCompatibleMessage);
            Assert.StartsWith("RM Shell is not compatible.", items[old].IsShellCompatibleMessage);
            Assert.Equal("The device has to be online.", items[off].IsShellCompatibleMessage);
            // IsCompatible is false for all three devices, each for a different reason.
            Assert.All(items.Values, d => Assert.False(d.IsCompatible));
        }

        [Fact]
        public async Task FirmwarePage_ChecksTheShellAgainstTheChosenFile_AndRefusesDevicesWithoutLicence()
        {
            // Two devices that differ only in major shell version, 6 against 5.
            var shell6 = project.AddDevice("shell6", ConnectionStatus.Online, shellVersion: "6.1.0.100");
            var shell5 = project.AddDevice("shell5", ConnectionStatus.Online, shellVersion: "5.3.0.900");
            var wizard = WizardProject.Wizard<FirmwareUpdateWizardViewModel>(shell6, shell5);
            // Set by hand, as in the other firmware test, because Wizard<T> leaves the action
            // model empty.
            wizard.ActionModel = new ActionFirmwareUpdateModel(wizard.SelectedDeviceIds, "Firmware Update");

            // The user picks the update file on the first page.
            project.User.File = Path.Combine(project.Dir, "update.pfshell6");
            // The file holds only plain text, yet with the .pfshell6 name the shell 6 device is
            // expected to match it.
            File.WriteAllText(project.User.File, "update");
            var select = await project.Show(wizard, new SelectFirmwareFilePageViewModel());
            select.OpenFileDialog();
            Assert.True(select.CanGoForward);
            wizard.NextCommand.Execute(null);
            // Unloading the select page after Next, before the target page is shown.
            await select.OnUnloadedBase();

            var page = await project.Show(wizard, new FirmwareUpdateSelectTargetDevicePageViewModel());
            var items = page.AllDevices.ToDictionary(d => d.DeviceId);
            Assert.Equal(StatusIndicatorEnum.OK, items[shell6].FlyoutIsRMShellVersionCompatible);
            Assert.Equal(StatusIndicatorEnum.Fault, items[shell5].FlyoutIsRMShellVersionCompatible);
            // Both devices lack a licence, so the overall validation status below is Fault for
            // both as well.
            Assert.All(items.Values, d => Assert.Equal(StatusIndicatorEnum.Fault, d.FlyoutIsCCLicenseCompatible));
            Assert.All(items.Values, d => Assert.Equal(StatusIndicatorEnum.Fault, d.ValidationStatus));
            Assert.Empty(page.SelectedDevices);

            // A file that is no update package: its shell can't be told.
            await page.OnUnloadedBase();
            // A .zip file instead of a .pfshell6 package.
            project.User.File = Path.Combine(project.Dir, "update.zip");
            File.WriteAllText(project.User.File, "zip");
            select = await project.Show(wizard, new SelectFirmwareFilePageViewModel());
            select.OpenFileDialog();
            wizard.NextCommand.Execute(null);
            await select.OnUnloadedBase();
            page = await project.Show(wizard, new FirmwareUpdateSelectTargetDevicePageViewModel());
            // Every device shows the unknown-shell message instead of an OK or Fault verdict.
            Assert.All(page.AllDevices, d => Assert.Equal(Strings.Wizard_FirmwareUpdateSelectTargetDevicePageView_FlyoutShellVersion_Unknown_02, d.FlyoutRMShellVersionMessage));
        }
    }
}
