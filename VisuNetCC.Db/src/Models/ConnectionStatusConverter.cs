namespace VisuNetCC.Db.Models;

using System.Resources;
using VisuNetCC4.Shared.Localization;
using Properties;

/// <summary>
///     Converter for the <see cref="ConnectionStatus" /> enum.
///     Converts the value to a associated translated string.
/// </summary>
public class ConnectionStatusConverter : EnumLocalizerTypeConverterBase<ConnectionStatus>
{
    /// <inheritdoc />
    protected override ResourceManager ResourceManager => Enums.ResourceManager;
}
