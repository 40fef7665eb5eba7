namespace VisuNetCC.Db.Models;

using System.ComponentModel;

/// <summary>
///     The last known state of a device, stored with the device. Texts: <see cref="ConnectionStatusConverter" />.
/// </summary>
[TypeConverter(typeof(ConnectionStatusConverter))]
public enum ConnectionStatus
{
    Unknown,
    Online,
    Offline,
    ConnectionRefused,
    IncorrectPassword,
    Faulty,
    FactoryReset,
    UpdateRunning,
}
