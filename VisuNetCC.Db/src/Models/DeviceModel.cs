namespace VisuNetCC.Db.Models;

using System.ComponentModel.DataAnnotations.Schema;

/// <summary>
///     Represents a device in the database.
///     This sets the configuration of a device. As Firmware revision, rm-shell-port, hostname and so.
///     Cross db collection must be ensured to be loaded!
/// </summary>
public class DeviceModel
{
    /// <summary>
    ///     Gets or sets the device ID.
    /// </summary>
    [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
    public int Id { get; set; }

    /// <summary>
    ///     Gets or sets the name of the device.
    /// </summary>
    public string Name { get; set; }

    /// <summary>
    ///     Gets or sets the hostname of the device.
    /// </summary>
    public string HostName { get; set; }

    /// <summary>
    ///     Gets or sets the port the rm-shell listens to.
    /// </summary>
    public int Port { get; set; }

    /// <summary>
    ///     Gets or sets the last set <see cref="ConnectionStatus" />.
    ///     This can be used to check if the device is online without checking the <see cref="DeviceOnlineModel" />
    ///     or checking off and online properties.
    /// </summary>
    public ConnectionStatus Status { get; set; }

    /// <summary>
    ///     Gets or sets a value indicating whether to show the certificate warning again next time to connect to the device.
    /// </summary>
    public bool NeverShowCertificateWarningAgain { get; set; }

    /// <summary>
    ///     Gets or sets the certificate thumbprint for access or change next time.
    /// </summary>
    public string CertificateThumbprint { get; set; }

    /// <summary>
    ///     Gets or sets the last message of the connection.
    ///     This could be a success message or a failure message or something else that the connection tells us.
    /// </summary>
    public string LastConnectionMessage { get; set; }

    /// <summary>
    ///     Gets or sets the last online data.
    ///     Is null if the device was never online.
    /// </summary>
    public DeviceOnlineModel OnlineData { get; set; }

    /// <summary>
    ///     Gets or sets the last offline data.
    ///     Is null if the device was never online.
    /// </summary>
    public DeviceOfflineModel OfflineData { get; set; }

    /// <summary>
    ///     Gets or sets the assigned credentials of the device, can be null.
    /// </summary>
    public CredentialModel Credentials { get; set; }

    /// <summary>
    ///     Gets or sets the parent group.
    /// </summary>
    public DeviceGroupModel ParentGroup { get; set; }
}
