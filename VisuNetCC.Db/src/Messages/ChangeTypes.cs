namespace VisuNetCC.Db.Messages;

/// <summary>
///     What changed on a device.
/// </summary>
public enum DeviceChangeType
{
    Added,
    Deleted,

    /// <summary>
    ///     The stored data of the device changed: its settings, name, host, group, credentials or offline data.
    /// </summary>
    Changed,

    /// <summary>
    ///     Only the live data read from the device changed.
    /// </summary>
    OnlineDataChanged,
}

public enum ProjectChangeType
{
    /// <summary>
    ///     A project was created or opened, or failed to open (then the path is empty).
    /// </summary>
    Loaded,
    Saved,
    Modified,
}

public enum UserChangeType
{
    Added,
    Deleted,
    Edited,
}

public enum UserGroupChangeType
{
    Added,
    Deleted,
    Edited,
}

public enum LicenseChangeType
{
    Add,
    Delete,
    Modified,
}
