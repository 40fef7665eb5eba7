/*
 * One step between two adjacent profile versions. UpgradeProfile takes a profile from
 * ConvertsFromVersion to ConvertsToVersion, DowngradeProfile goes back, and each returns a
 * ProfileInformation.
 */
using System;

using VisuNetServiceContracts;

namespace VisuNetCC.Models.ProfileVersioning
{
    internal interface IProfileConverter
    {
        Version ConvertsFromVersion { get; }

        Version ConvertsToVersion { get; }

        ProfileInformation UpgradeProfile(ProfileInformation profileInformation);

        ProfileInformation DowngradeProfile(ProfileInformation profileInformation);
    }
}
