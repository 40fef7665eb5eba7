/*
 * Contract for one conversion step between two app versions, with both an upgrade and a downgrade
 * direction.
 */
using System;

using VisuNetServiceContracts;

namespace VisuNetCC.Models.AppVersioning
{
    public interface IAppConverter
    {
        Version ConvertsFromVersion { get; }
        Version ConvertsToVersion { get; }

        AppInformation DowngradeApp(AppInformation appInformation);
        AppInformation UpgradeApp(AppInformation appInformation);
    }
}
