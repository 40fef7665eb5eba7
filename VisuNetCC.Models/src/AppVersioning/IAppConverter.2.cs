/*
 * Contract for an app converter that moves AppInformation between ConvertsFromVersion and
 * ConvertsToVersion in either direction.
 */
namespace VisuNetCC.Models.AppVersioning;

using VisuNetServiceContracts;

public interface IAppConverter {
    System.Version ConvertsFromVersion { get; }

    System.Version ConvertsToVersion { get; }

    AppInformation UpgradeApp(AppInformation appInformation);

    AppInformation DowngradeApp(AppInformation appInformation);
}
