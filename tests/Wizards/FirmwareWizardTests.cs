/*
 * Builds a firmware package as a zip holding an info XML, a read-me and an image, and has the
 * project's User pick it on the select page before the wizard moves on. The check page is then
 * loaded and polled until its check reports done, and the four values it shows are compared in one
 * tuple.
 */
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Ninject;
using VisuNetCC.Db.Models;
using VisuNetCC.Tests.Communication;
using VisuNetCC.Wizards.FirmwareUpdate;
using VisuNetCC.Wizards.FirmwareUpdate.Models;
using VisuNetCC.Wizards.FirmwareUpdate.Pages;
using VisuNetCC4.Shared.Interfaces;
using VisuNetCC4.Shared.Services;
using Xunit;

namespace VisuNetCC.Tests.Wizards
{
    /// <summary>
    /// The firmware wizard's check page: what the packer beside the program (7za) reads out of the chosen package.
    /// </summary>
    public class FirmwareWizardTests : IDisposable
    {
        /// <summary>
        /// Each test gets its own project directory; Dispose deletes it with everything in it.
        /// </summary>
        private readonly WizardProject project = new WizardProject();

        public void Dispose() => project.Dispose();

        [Fact]
        public async Task CheckPage_ShowsTheInfoAndTheReadMeOfThePackage()
        {
            project.Kernel.Rebind<ILogService>().To<LogService>().InSingletonScope(); // as IoCInitializer binds it
            var wizard = WizardProject.Wizard<FirmwareUpdateWizardViewModel>(project.AddDevice("rm1", ConnectionStatus.Online));
            // Wizard<T> runs only the base constructor, so the action model the pages read is set
            // here.
            wizard.ActionModel = new ActionFirmwareUpdateModel(wizard.SelectedDeviceIds, "Firmware Update");
            // The open-file dialog answers with this path when OpenFileDialog runs.
            project.User.File = Path.Combine(project.Dir, "update.pfshell6");
            File.WriteAllBytes(project.User.File, AppStoreServiceTests.Zip(
                ("update/FirmwareUpdateInfo.xml", "<FirmwareUpdateInfo><Name>Shell 6.2</Name><Description>Fixes</Description><NeededDiskSpace>3221225472</NeededDiskSpace></FirmwareUpdateInfo>"),
                ("update/ReadMe.txt", "Read me first"),
                ("update/image.wim", "image")));
            var select = await project.Show(wizard, new SelectFirmwareFilePageViewModel());
            select.OpenFileDialog();
            wizard.NextCommand.Execute(null);

            var page = await project.Show(wizard, new CheckFirmwareFilePageViewModel());
            // SpinUntil returns false after 30 seconds and that result is ignored, so a check that
            // never finishes shows up as the assert failing.
            SpinWait.SpinUntil(() => page.FirmwareCheckIsDone, TimeSpan.FromSeconds(30));

            // 3221225472 bytes is 3 × 1024³, so the page should show 3 with two decimals in the
            // current culture, followed by " GB".
            Assert.Equal(("Shell 6.2", "Fixes", 3.ToString("N2") + " GB", "Read me first"), (page.FirmwareUpdateName, page.FirmwareUpdateDescription, page.FirmwareUpdateNeededDiskSpace, page.FirmwareUpdateReadMeContent));
        }
    }
}
