namespace VisuNetCC.Models.ProfileVersioning;

using VisuNetServiceContracts;

/// <summary>
/// Represents a unidirectional profile converter.
/// </summary>
internal interface IProfileConverter {
    /// <summary>
    /// Gets the profile version this instance upgrades from.
    /// </summary>
    /// <value> The profile version this instance converts from. </value>
    System.Version ConvertsFromVersion { get; }

    /// <summary>
    /// Gets the profile version this instance upgrades to.
    /// </summary>
    /// <value> The profile version this instance converts to. </value>
    System.Version ConvertsToVersion { get; }

    /// <summary>
    /// Upgrades the profile information to the next profile version.
    /// </summary>
    /// <param name="profileInformation"> The profile information to upgrade. </param>
    /// <returns> The provided <paramref name="profileInformation"/> potentially modified. </returns>
    ProfileInformation UpgradeProfile(ProfileInformation profileInformation);

    /// <summary>
    /// Downgrades the profile information to the previous profile version.
    /// </summary>
    /// <param name="profileInformation"> The profile information to downgrade. </param>
    /// <returns> The provided <paramref name="profileInformation"/> potentially modified. </returns>
    ProfileInformation DowngradeProfile(ProfileInformation profileInformation);
}
