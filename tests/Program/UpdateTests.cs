/*
 * Runs the update page's check and install against the local HTTPS server owned by an
 * AppStoreServiceTests instance, publishing an update list and a zip for each test. The page gets
 * its folder browser and message box services from a User registered in its service container,
 * which names the download folder and answers No to the question it asks. The first test checks
 * that only versions newer than the running one are listed, newest first, that the download
 * reaches 100 percent and extracts the setup file, and that one question is asked; the second that
 * nothing is offered when published versions go only up to 6.0.0.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using DevExpress.Mvvm;
using DevExpress.Mvvm.POCO;
using Ninject;
using VisuNetCC.AppStore.Services;
using VisuNetCC.Infrastructure;
using VisuNetCC.Infrastructure.Interfaces;
using VisuNetCC.Tests.Communication;
using VisuNetCC.Views.Main;
using Xunit;

namespace VisuNetCC.Tests.Program
{
    /// <summary>
    /// The update page against the local HTTPS server of <see cref="AppStoreServiceTests"/>, which
    /// also points the program's update address at it, with its publishing helpers.
    /// </summary>
    public class UpdateTests : IDisposable
    {
        /// <summary>
        /// Owned per test instance and disposed in Dispose before the temp folder is removed.
        /// </summary>
        private readonly AppStoreServiceTests server = new AppStoreServiceTests();
        private readonly string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"))).FullName;

        public void Dispose()
        {
            server.Dispose();
            Directory.Delete(dir, true);
        }

        [Fact]
        public async Task Update_ListsNewerUpdates_DownloadsOneWithProgress_AndOffersItsWebPage()
        {
            IoC.Instance.Kernel.Rebind<IAppStoreService>().To<AppStoreService>().InSingletonScope();
            var user = new User { Folder = dir };
            var page = ViewModelSource.Create<MainUpdateViewModel>();
            ((ISupportServices)page).ServiceContainer.RegisterService(null, user);
            var running = page.Version;
            var url = server.Url("update.zip");
            string Update(Version v, string more) => string.Format(AppStoreServiceTests.Update(v.ToString(3), more + "<Date>2022-03-04</Date>"), url);
            // The running version itself plus two releases one major version higher; only the
            // latter two should be listed.
            server.PublishList(
                Update(running, ""),
                Update(new Version(running.Major + 1, 0, 0), "<Webpage><Text>https://www.example.com/next</Text></Webpage>"),
                Update(new Version(running.Major + 1, 1, 0), "<Webpage><Text>https://www.example.com/newest</Text></Webpage>"));
            // A setup.msi of 200000 characters inside the zip, whose size is checked after
            // extraction.
            server.files["update.zip"] = AppStoreServiceTests.Zip(("setup.msi", new string('x', 200000)));

            page.OnViewLoaded();
            await page.CheckForUpdatesAsync();

            Assert.Null(page.ErrorMessageCheckForUpdate);
            // Newest first, x+1.1.0 before x+1.0.0, with the running version left out.
            Assert.Equal(new[] { running.Major + 1 + ".1.0", running.Major + 1 + ".0.0" }, page.Updates.Select(u => u.Version.ToString()));
            Assert.True(page.CanOpenWebpage());
            Assert.Equal("https://www.example.com/newest", page.NewestUpdate.Webpage);

            await page.InstallUpdateAsync();

            Assert.Null(page.ErrorMessageInstallUpdate);
            Assert.Equal(100, page.DownloadPercentageValue);
            Assert.False(page.UpdateDownloadRunning);
            // The zip ends up extracted into an "extracted" subfolder of the folder User picked.
            Assert.Equal(200000, new FileInfo(Path.Combine(dir, "extracted", "setup.msi")).Length);
            // The single message box was answered No by User.
            Assert.Equal(1, user.Asked);
        }

        [Fact]
        public async Task Update_OffersNoReleaseUpToTheProgramsVersion6_AndSaysUpToDate()
        {
            IoC.Instance.Kernel.Rebind<IAppStoreService>().To<AppStoreService>().InSingletonScope();
            var page = ViewModelSource.Create<MainUpdateViewModel>();
            // Both entries are joined into one list string and formatted once with the same URL.
            server.PublishList(string.Format(AppStoreServiceTests.Update("5.9.0", "<Date>2021-03-04</Date>") + AppStoreServiceTests.Update("6.0.0", "<Date>2022-03-04</Date>"), server.Url("update.zip")));

            await page.CheckForUpdatesAsync();

            Assert.Empty(page.Updates);
            Assert.Equal("No update found. VisuNet CC is up to date.", page.NoUpdateFoundMessage);
        }

        /// <summary>
        /// Picks the download folder and declines to run the installer.
        /// </summary>
        private class User : IFolderBrowserDialogService, IMessageBoxService
        {
            public string Folder { get; set; }

            public int Asked { get; private set; }

            public string StartPath { get; set; }

            public string ResultPath => Folder;

            public bool ShowDialog() => true;

            public MessageResult Show(string messageBoxText, string caption, MessageButton button, MessageIcon icon, MessageResult defaultResult)
            {
                Asked++;
                return MessageResult.No;
            }
        }
    }
}
