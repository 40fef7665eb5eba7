/*
 * Round-trips the settings service through an XML file in a new temp subfolder. A fresh service
 * reports defaults while no file exists, and a second service over the same path must see what the
 * first one saved. The subfolder is removed in the finally block.
 */
using System.IO;
using VisuNetCC.Infrastructure.DataTypes;
using VisuNetCC.Infrastructure.Services;
using Xunit;

namespace VisuNetCC.Tests.Infrastructure
{
    public class SettingsServiceTests
    {
        [Fact]
        public void DefaultsWithoutFileAndSavedValuesAfterSet()
        {
            string file = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName(), "VisuNetCCSettings.xml");
            try
            {
                var service = new VisuNetCCSettingsService(file);
                Assert.Equal(VisuNetCcSettings.Defaults.ConnectionTimeout, service.ConnectionTimeout);

                var settings = service.GetVisuNetCCSettings();
                settings.ConnectionTimeout = 42;
                settings.ScanTimeout = 3000;
                // Changing the returned settings object alone leaves the service at its default;
                // only SetVisuNetCCSettings makes the new values take effect.
                Assert.Equal(VisuNetCcSettings.Defaults.ConnectionTimeout, service.ConnectionTimeout);
                service.SetVisuNetCCSettings(settings);
                service.SetLatestNetworkSharePath(@"\\server\images");

                var reloaded = new VisuNetCCSettingsService(file);
                Assert.Equal(42, reloaded.ConnectionTimeout);
                Assert.Equal(3000, reloaded.GetVisuNetCCSettings().ScanTimeout);
                Assert.Equal(@"\\server\images", reloaded.LatestNetworkSharePath);
                // A setting that was never touched keeps its default after the reload.
                Assert.Equal(VisuNetCcSettings.Defaults.MaxSimultaneousActions, reloaded.MaxSimultaneousActions);
            }
            finally
            {
                Directory.Delete(Path.GetDirectoryName(file), true);
            }
        }
    }
}
