using System.ComponentModel;

namespace VisuNetCC.Infrastructure.DataTypes {
  /// <summary>
  /// Log levels in the order the log service counts them (0 = Debug).
  /// </summary>
  [TypeConverter(typeof(LogLevelLocalizerTypeConverter))]
  public enum LogLevel {
    Debug,
    Info,
    Warn,
    Error,
    Fatal
  }
}
