/*
 * Tests the credential wizard's smart screen saver page and the credential file service on a
 * wizard project. Three devices are added and the page lists only the online ones; pins are
 * checked against the page's policy, exported to a CSV whose path comes from the project's
 * scripted user, imported again, and Next keeps the changes for each device. A second test gives
 * the import a semicolon-separated file and expects a CsvHelper exception.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using DevExpress.Mvvm.POCO;
using Ninject;
using VisuNetCC.DataTypes.CredentialItems;
using VisuNetCC.Db.Models;
using VisuNetCC.Interfaces;
using VisuNetCC.Wizards.Credential;
using VisuNetCC.Wizards.Credential.Models;
using VisuNetCC.Wizards.Credential.Pages;
using Xunit;

namespace VisuNetCC.Tests.Wizards
{
    /// <summary>
    /// The credential wizard's list pages: the list built from the project, each password checked
    /// against the page's policy, the list exported to CSV and read back.
    /// </summary>
    public class CredentialWizardTests : IDisposable
    {
        /// <summary>
        /// A new project for each test, disposed with the test.
        /// </summary>
        private readonly WizardProject project = new WizardProject();

        public void Dispose() => project.Dispose();

        [Fact]
        public async Task SmartScreenSaverPage_ListsOnlineDevices_ChecksThePins_ExportsAndImportsThem()
        {
            var first = project.AddDevice("first", ConnectionStatus.Online);
            var second = project.AddDevice("second", ConnectionStatus.Online);
            project.AddDevice("off", ConnectionStatus.Offline);
            var wizard = WizardProject.Wizard<CredentialWizardViewModel>();
            // A new model, so the page starts with no stored changes.
            wizard.CredentialWizardModel = new CredentialWizardModel();

            // Created as the page's XAML creates it.
            var page = await project.Show(wizard, ViewModelSource.Create<ChangeSmartScreenSaverPageViewModel>());
            Assert.Equal(new[] { "first", "second" }, page.CredentialItems.Select(c => c.DeviceName));

            var item = page.CredentialItems[0];
            item.Password = "123456";
            // 123456 is above 99999, so it breaks the policy the page states.
            Assert.True(item.HasInvalidPassword);
            Assert.Equal("A number between 0 and 99999.", page.PasswordPolicy);
            // The page cannot go forward while any item has an invalid pin.
            Assert.False(page.CanGoForward);
            item.Password = "4711";
            // Both online devices need a valid pin before the page can go forward.
            page.CredentialItems[1].Password = "815";
            Assert.False(item.HasInvalidPassword);
            Assert.True(page.CanGoForward);

            // The scripted user answers the save file dialog with this path, which the import then
            // reads.
            var csv = project.User.File = Path.Combine(project.Dir, "pins.csv");
            page.Export();
            var imported = project.Kernel.Get<ICredentialFileService>().ImportItemList<CredentialItem>(csv);
            Assert.Equal(new[] { ("first", "4711"), ("second", "815") }, imported.Select(c => (c.DeviceName, c.Password)));
            // Exporting and importing showed no message to the user.
            Assert.Empty(project.User.Messages);

            // Next: the changed pins and their devices are kept in the wizard for the device steps.
            wizard.NextCommand.Execute(null);
            // The changes are stored under the smart screen saver key, in the order the devices
            // were listed.
            Assert.Equal(new[] { first, second }, wizard.CredentialWizardModel.ItemChangesList[CredentialStorageKeyEnum.ChangeSmartScreenSaver].Select(c => c.DeviceId));
            Assert.Equal(new[] { first, second }, wizard.SelectedDeviceIds);
        }

        [Fact]
        public void CredentialFileService_RefusesAMalformedCsv()
        {
            var csv = Path.Combine(project.Dir, "bad.csv");
            // Semicolon-separated with Device and Pin as header; the import is expected to throw
            // for this file.
            File.WriteAllText(csv, "Device;Pin\nfirst;4711\n");

            Assert.ThrowsAny<CsvHelper.CsvHelperException>(() => project.Kernel.Get<ICredentialFileService>().ImportItemList<CredentialItem>(csv));
        }
    }
}
