/*
 * Sets values on the program settings page, applies them, then checks that a fresh settings
 * service and a reopened page read them back as a new start would. The settings file is the real
 * one under the user's application data, so the settings in force before are saved and restored,
 * and the file is deleted if it did not exist before. The log service points at a temp folder
 * while the test runs; Log.Service and the kernel's ILogService binding are put back afterwards.
 */
using System;
using System.IO;
using System.Linq;
using DevExpress.Mvvm.POCO;
using Ninject;
using VisuNetCC.Infrastructure;
using VisuNetCC.Infrastructure.DataTypes;
using VisuNetCC.Infrastructure.Interfaces;
using VisuNetCC.Infrastructure.Services;
using VisuNetCC.Services;
using VisuNetCC.Views.Main;
using VisuNetCC4.Shared.Interfaces;
using VisuNetCC4.Shared.Services;
using Xunit;

namespace VisuNetCC.Tests.Program
{
    /// <summary>
    /// The program settings page: what the user sets is in force at the next start. The settings
    /// file is the program's own (restored afterwards); the log folder is the test's.
    /// </summary>
    public class SettingsTests
    {
        [Fact]
        public void Settings_AreSavedAndReadBackAtTheNextStart()
        {
            var kernel = IoC.Instance.Kernel;
            var before = VisuNetCCSettingsService.Instance.GetVisuNetCCSettings();
            var file = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "VisuNetCC", "VisuNetCCSettings.xml");
            var hadFile = File.Exists(file);
            var logFolder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            // Decides in finally whether to rebind ILogService or remove the binding again.
            var hadLogBinding = kernel.GetBindings(typeof(ILogService)).Any();
            var log = Log.Service;
            kernel.Rebind<ILastProjectService>().To<NullLastProjectService>();
            try
            {
                Log.Service = new LogService { LogFolder = logFolder };
                var page = ViewModelSource.Create<MainSettingsViewModel>();
                page.OnViewLoaded();
                page.OpenCloseTimeout = 11;
                page.ConnectionTimeout = 12;
                page.RefreshCycleTimeout = 7;
                page.MaintenanceAccessTimeout = 45;
                page.MaxSimultaneousActions = 4;
                page.LogLevel = LogLevel.Warn;
                // Apply writes the settings; OnViewUnloaded closes the page as leaving it would.
                page.Apply();
                page.OnViewUnloaded();

                // The next start reads the settings file and the log configuration in the log folder.
                var next = new VisuNetCCSettingsService().GetVisuNetCCSettings();
                Assert.Equal((11, 12, 7, 45, 4), (next.OpenCloseTimeout, next.ConnectionTimeout, next.RefreshCycleTimeout, next.MaintenanceAccessTimeout, next.MaxSimultaneousActions));
                kernel.Rebind<ILogService>().ToConstant(new LogService { LogFolder = logFolder });
                // With Log.Service cleared and a new LogService on the same folder bound, the Warn
                // level read back can only come from what was written to that folder.
                Log.Service = null;
                var reopened = ViewModelSource.Create<MainSettingsViewModel>();
                reopened.OnViewLoaded();
                Assert.Equal(LogLevel.Warn, reopened.LogLevel);
                Assert.Equal(45, reopened.MaintenanceAccessTimeout);
            }
            finally
            {
                Log.Service = log;
                if (hadLogBinding) kernel.Rebind<ILogService>().To<LogService>().InSingletonScope();
                else kernel.Unbind<ILogService>();
                // Restores the earlier settings through the service, which writes them to the file
                // again.
                VisuNetCCSettingsService.Instance.SetVisuNetCCSettings(before);
                if (!hadFile) File.Delete(file);
                // The log folder exists only if the page wrote into it.
                if (Directory.Exists(logFolder)) Directory.Delete(logFolder, true);
            }
        }
    }
}
