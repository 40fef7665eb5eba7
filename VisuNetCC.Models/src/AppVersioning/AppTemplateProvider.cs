/*
 * Maps service versions to app assembly versions and builds new app templates for the generic app
 * type. GetTemplate accepts only a type name ending in GenericAppConnection, compared
 * case-insensitively, and only the exact versions 5.0 or 6.0. Every other combination throws
 * AppTemplateProviderException. Each template gets a freshly generated Guid.
 */
using System;

using VisuNetCC.Infrastructure.Exceptions;

using VisuNetServiceContracts;

namespace VisuNetCC.Models.AppVersioning
{
    public class AppTemplateProvider : IAppTemplateProvider
    {
        /// <summary>
        /// Example: 2.9 yields 5.0, while 3.0 and 4.1 both yield 6.0.
        /// </summary>
        public Version GetAssemblyVersionByServiceVersion(Version serviceVersion)
        {
            if (serviceVersion == null)
            {
                throw new ArgumentNullException(nameof(serviceVersion));
            }

            // Service versions from 3.0 on use app version 6.0, older ones use 5.0.
            if (serviceVersion < new Version(3, 0))
            {
                return new Version(5, 0);
            }
            else
            {
                return new Version(6, 0);
            }
        }

        /// <summary>
        /// The argument checks come first, so a null version or an empty type throws
        /// ArgumentNullException before any matching is tried.
        /// </summary>
        public AppInformation GetTemplate(Version assemblyVersion, string appType)
        {
            if (assemblyVersion == null)
            {
                throw new ArgumentNullException(nameof(assemblyVersion), "The assembly version of the app is null or empty. Cannot get the correct template.");
            }

            if (string.IsNullOrEmpty(appType))
            {
                throw new ArgumentNullException(nameof(appType), "The app type is null or empty. Cannot get the correct template.");
            }

            // Matches any type name that ends in this text, whatever precedes it.
            if (appType.ToLower().EndsWith("GenericAppConnection".ToLower()))
            {
                // Equality includes build and revision, so Version(5, 0, 0) does not match here.
                if (assemblyVersion == new Version(5, 0))
                {
                    return this.CreateGenericAppTemplate50();
                }

                if (assemblyVersion == new Version(6, 0))
                {
                    return this.CreateGenericAppTemplate60();
                }

                throw new AppTemplateProviderException($"Could not find matching Template for App Version {assemblyVersion}");
            }

            throw new AppTemplateProviderException("Could not find matching Template for App Type " + appType);
        }

        /// <summary>
        /// Builds the 5.0 form, in which the whole GenericAppSettings document is stored as escaped
        /// text inside a Settings element rather than as child elements. The settings text is
        /// fixed, so the generated Guid appears only in AppInformation.Guid.
        /// </summary>
        private AppInformation CreateGenericAppTemplate50()
        {
            var guid = Guid.NewGuid();
            return new AppInformation()
            {
                AssemblyVersion = "5.0",
                Guid = guid.ToString(),
                IsDefault = false,
                Name = "App",
                Type = "RMShell.Apps.GenericApp.GenericAppConnection",
                SettingsXml =
                    $"<Settings>" +
                    $"&lt;?xml version=\"1.0\" encoding=\"utf-16\"?&gt;\r\n" +
                    $"&lt;GenericAppSettings xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\" xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\"&gt;\r\n" +
                    $"  &lt;UUID&gt;3e0968b5-17da-4cbd-b605-ec2c49837307&lt;/UUID&gt;\r\n" +
                    $"  &lt;Name&gt;App - 1&lt;/Name&gt;\r\n" +
                    $"  &lt;ExtractedIcon /&gt;\r\n" +
                    $"  &lt;ApplicationPath /&gt;\r\n" +
                    $"  &lt;Parameters /&gt;\r\n" +
                    $"  &lt;UserLevel&gt;1&lt;/UserLevel&gt;\r\n" +
                    $"  &lt;UseDefaultIcon&gt;false&lt;/UseDefaultIcon&gt;\r\n" +
                    $"  &lt;AutoStart&gt;false&lt;/AutoStart&gt;\r\n" +
                    $"  &lt;Maximized&gt;true&lt;/Maximized&gt;\r\n" +
                    $"&lt;/GenericAppSettings&gt;" +
                    $"</Settings>",
            };
        }

        /// <summary>
        /// Builds the 6.0 form, with GenericAppSettings as the root, marked IsSettingsNode, and its
        /// settings as child elements. The same generated guid fills both AppInformation.Guid and
        /// the UUID element, which links the two.
        /// </summary>
        private AppInformation CreateGenericAppTemplate60()
        {
            var guid = Guid.NewGuid();
            return new AppInformation()
            {
                AssemblyVersion = "6.0",
                Guid = guid.ToString(),
                IsDefault = false,
                Name = "App",
                Type = "RMShell.Apps.GenericApp.GenericAppConnection",
                SettingsXml = $"<GenericAppSettings xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\" xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" IsSettingsNode=\"true\">" +
                $"<UserLevel>1</UserLevel>" +
                $"<AutoStart>false</AutoStart>" +
                $"<UUID>{guid}</UUID>" +
                $"<Name>App</Name>" +
                $"<ExtractedIcon/>" +
                $"<ApplicationPath/>" +
                $"<Parameters/>" +
                $"<UseDefaultIcon>true</UseDefaultIcon>" +
                $"<Maximized>true</Maximized></GenericAppSettings>",
            };
        }
    }
}
