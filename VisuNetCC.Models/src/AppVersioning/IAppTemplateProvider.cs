/*
 * Looks up app templates by assembly version and app type, and maps a service version to an
 * assembly version.
 */
namespace VisuNetCC.Models.AppVersioning;

using VisuNetServiceContracts;

public interface IAppTemplateProvider {
    AppInformation GetTemplate(System.Version assemblyVersion, string appType);

    System.Version GetAssemblyVersionByServiceVersion(System.Version serviceVersion);
}
