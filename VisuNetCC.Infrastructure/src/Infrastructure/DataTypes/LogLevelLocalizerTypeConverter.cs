/*
 * Localizes LogLevel values for the shared enum type converter base.
 */
using VisuNetCC4.Shared.Localization;
using VisuNetCC.Infrastructure.Properties;

namespace VisuNetCC.Infrastructure.DataTypes {
  public class LogLevelLocalizerTypeConverter : EnumLocalizerTypeConverterBase<LogLevel> {
    protected override System.Resources.ResourceManager ResourceManager {
      // Points the lookup at the Enums resource table, so LogLevel value texts come from there.
      get { return Properties.Enums.ResourceManager; }
    }
  }
}
