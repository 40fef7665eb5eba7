/*
 * Message types that announce database changes. Each class that carries data takes an id, or for
 * projects a file path, plus a change kind, and keeps them in get-only properties, so a message
 * cannot change after it is made. DeviceGroupChangeType comes from Infrastructure.DataTypes; the
 * other change kinds are defined beside these messages.
 */
namespace VisuNetCC.Db.Messages;

using VisuNetCC.Infrastructure.DataTypes;

/// <summary>
///     Sent after a device was changed in the database.
/// </summary>
public class DbDeviceChangedMessage
{
    /// <summary>
    /// onlyOnlineDataChanged defaults to false and is stored as given. It is not derived from
    /// deviceChangeType, so a message can carry OnlineDataChanged with the flag false.
    /// </summary>
    public DbDeviceChangedMessage(int deviceId, DeviceChangeType deviceChangeType, bool onlyOnlineDataChanged = false)
    {
        DeviceId = deviceId;
        DeviceChangeType = deviceChangeType;
        OnlyOnlineDataChanged = onlyOnlineDataChanged;
    }

    public int DeviceId { get; }

    public DeviceChangeType DeviceChangeType { get; }

    /// <summary>
    ///     Gets a value indicating whether only live data changed, which leaves the project file unchanged.
    /// </summary>
    public bool OnlyOnlineDataChanged { get; }
}

public class DbDeviceGroupChangedMessage
{
    public DbDeviceGroupChangedMessage(int deviceGroupId, DeviceGroupChangeType deviceGroupChangeType)
    {
        DeviceGroupId = deviceGroupId;
        DeviceGroupChangeType = deviceGroupChangeType;
    }

    public int DeviceGroupId { get; }

    public DeviceGroupChangeType DeviceGroupChangeType { get; }
}

/// <summary>
/// Same shape as the device group message. Only the message type tells a dynamic group id from a
/// device group id, because each id comes from its own table's key.
/// </summary>
public class DbDeviceDynamicGroupChangedMessage
{
    public DbDeviceDynamicGroupChangedMessage(int deviceGroupId, DeviceGroupChangeType deviceGroupChangeType)
    {
        DeviceGroupId = deviceGroupId;
        DeviceGroupChangeType = deviceGroupChangeType;
    }

    public int DeviceGroupId { get; }

    public DeviceGroupChangeType DeviceGroupChangeType { get; }
}

/// <summary>
///     Sent after a project was created, opened, saved or changed.
/// </summary>
public class DbProjectChangedMessage
{
    /// <summary>
    /// ProjectFilePath is stored exactly as given, including an empty path.
    /// </summary>
    public DbProjectChangedMessage(string projectFilePath, ProjectChangeType projectChangeType)
    {
        ProjectFilePath = projectFilePath;
        ProjectChangeType = projectChangeType;
    }

    public string ProjectFilePath { get; }

    public ProjectChangeType ProjectChangeType { get; }
}

public class DbUserChangedMessage
{
    public DbUserChangedMessage(int userId, UserChangeType userChangeType)
    {
        UserId = userId;
        UserChangeType = userChangeType;
    }

    public int UserId { get; }

    public UserChangeType UserChangeType { get; }
}

public class DbUserGroupChangedMessage
{
    public DbUserGroupChangedMessage(int userGroupId, UserGroupChangeType userGroupChangeType)
    {
        UserGroupId = userGroupId;
        UserGroupChangeType = userGroupChangeType;
    }

    public int UserGroupId { get; }

    public UserGroupChangeType UserGroupChangeType { get; }
}

public class DbCredentialChangedMessage
{
    public DbCredentialChangedMessage(int credentialId, CredentialChangeType credentialChangeType)
    {
    }
}

public class DbLicenseModelChangedMessage
{
    public DbLicenseModelChangedMessage(int licenseId, LicenseChangeType licenseChangeType)
    {
    }
}
