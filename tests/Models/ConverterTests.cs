/*
 * Drives the profile, app and service-version converters resolved from the shared IoC kernel,
 * which the constructor binds as the program does. Each test starts from an older item and
 * converts it. It then checks settings that particular steps add, drop or rewrite, and ends by
 * checking that a field of the input kept its old value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using VisuNetCC.Db.Models;
using VisuNetCC.Infrastructure;
using VisuNetCC.Models.AppVersioning;
using VisuNetCC.Models.ProfileVersioning;
using VisuNetCC.Models.ServiceVersioning;
using VisuNetServiceContracts;
using Xunit;

namespace VisuNetCC.Tests.Models
{
    /// <summary>
    /// Profiles, apps and offline data of an older device brought to a newer one, as the convert
    /// step of the wizards does it.
    /// </summary>
    public class ConverterTests
    {
        public ConverterTests()
        {
            // As IoCInitializer binds them; AppConverterService resolves its template provider.
            IoC.Instance.Kernel.Rebind<ServiceVersionConverter>().ToSelf();
            // Singleton scope, so every Get within a test returns the same converter service.
            IoC.Instance.Kernel.Rebind<ProfileConverterService>().ToSelf().InSingletonScope();
            IoC.Instance.Kernel.Rebind<IAppTemplateProvider>().To<AppTemplateProvider>();
        }

        [Fact]
        public void RdpProfileOfShell4IsConvertedThroughEveryStepForTheDevicesVersion()
        {
            var stored = new ProfileInformation
            {
                Name = "Line 1", Guid = Guid.NewGuid().ToString(), AssemblyVersion = "1.1",
                Type = "RMShell.RDPClient.Rdp.RdpConnection",
                SettingsXml = "<RdpSettings><RemoteServer>line1</RemoteServer><ConnectionBarPinned>true</ConnectionBarPinned><EnableMultiMonitor>false</EnableMultiMonitor></RdpSettings>"
            };
            // The device offers only the plugin-namespaced RDP type at 5.2, which sets both the
            // target type name and the final version.
            var offered = new List<ProfileTypeInformation> { new ProfileTypeInformation { Type = "RMShell.Plugin.RDPClient.Rdp.RdpConnection", AssemblyVersion = "5.2" } };

            // Judging by the checks below, the profile passes through each step from 1.1 up to
            // 5.2, and each check names the step whose setting it looks at.
            var converted = IoC.Instance.Get<ProfileConverterService>().ConvertMultipleProfiles(new[] { stored }, offered, new Version(1, 1)).Single();

            var settings = XElement.Parse(converted.SettingsXml);
            Assert.Equal("5.2", converted.AssemblyVersion);
            Assert.NotNull(settings.Element("BlockClose"));                 // 1.1 -> 1.2
            Assert.Null(settings.Element("ConnectionBarPinned"));
            Assert.Equal("true", settings.Element("EnableMultiMonitor").Value); // 1.3 -> 2.0
            Assert.Equal("RMShell.Plugin.RDPClient.Rdp.RdpConnection", converted.Type);
            Assert.Equal("Disable", settings.Element("AudioRedirection").Value); // 2.0 -> 5.1
            Assert.NotNull(settings.Element("EnablePluginSupport"));        // 5.1 -> 5.2
            Assert.Equal("1.1", stored.AssemblyVersion);                    // the stored profile stays
        }

        [Fact]
        public void ProfileWithoutReadableVersionIsRefused()
        {
            // Without an AssemblyVersion the converter has no version to start from.
            var stored = new ProfileInformation { Type = "RMShell.RDPClient.Rdp.RdpConnection", SettingsXml = "<RdpSettings/>" };

            Assert.ThrowsAny<ArgumentException>(() => IoC.Instance.Get<ProfileConverterService>().ConvertProfile(stored, new Version(5, 2)));
        }

        [Fact]
        public void Shell5AppIsConvertedForShell6()
        {
            // A template built for shell 5.0 serves as the stored app.
            var app = new AppTemplateProvider().GetTemplate(new Version(5, 0), "RMShell.Apps.GenericApp.GenericAppConnection");

            var converted = IoC.Instance.Get<AppConverterService>().ConvertMultipleApps(new List<AppInformation> { app }, new Version(3, 0)).Single();

            var settings = XElement.Parse(converted.SettingsXml);
            Assert.Equal("6.0", converted.AssemblyVersion);
            Assert.Equal("GenericAppSettings", settings.Name.LocalName);
            Assert.Equal("true", (string)settings.Attribute("IsSettingsNode"));
            Assert.Equal("App - 1", converted.Name);
            Assert.Equal("5.0", app.AssemblyVersion);
        }

        [Fact]
        public void OfflineDataOfServiceVersion24IsUpgradedToTheNewest()
        {
            // Offline data as a 2.4 service would send it. The obsolete tunnel property is set,
            // with the warning silenced, so the 2.5 -> 3.0 step has certificate paths to work
            // from; with a path of its own, UseDefaultCertificate comes out false.
            var downloaded = new DeviceOfflineModel
            {
                UpdatedServiceVersion = "2.4",
                OfflineData = new RMShellInformation
                {
                    GlobalSettings = new GlobalSettingsDataContract(),
                    VisunetCCSettings = new VisunetCCSettingsDataContract(),
                    SecuritySettings = new SecuritySettingsDataContract(),
#pragma warning disable CS0618
                    SecureTunnelServerInformation = new SecureTunnelServerDataContract { CertificatePath = @"C:\own.pfx", DefaultCertificatePath = @"C:\default.pfx" }
#pragma warning restore CS0618
                }
            };

            // Returns the upgraded model. The assertions check one setting per step up to 3.5, and
            // finally that the downloaded model still has no Theme.
            var project = IoC.Instance.Get<ServiceVersionConverter>().UpdateRmShellInformationForProject(downloaded);

            Assert.Equal("3.5", project.UpdatedServiceVersion);
            Assert.NotNull(project.OfflineData.Theme);                                       // 2.4 -> 2.5
            Assert.False(project.OfflineData.SecureTunnelServerInformation.UseDefaultCertificate); // 2.5 -> 3.0
            // The settings contracts start out empty, so 600 and EnableGlobalTaskBar true are
            // values the upgrade fills in.
            Assert.Equal(600, project.OfflineData.VisunetCCSettings.CredentialCacheExpiration);
            Assert.True(project.OfflineData.GlobalSettings.EnableGlobalTaskBar);
            Assert.Empty(project.OfflineData.GlobalSettings.AvailableRfidReader);           // 3.1 -> 3.2
            Assert.NotNull(project.OfflineData.SecuritySettings.PasswordPolicy);             // 3.4 -> 3.5
            Assert.Null(downloaded.OfflineData.Theme);
        }
    }
}
