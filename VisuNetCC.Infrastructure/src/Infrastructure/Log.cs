using System;
using System.IO;
using System.Xml.Linq;
using Ninject;
using VisuNetCC.Infrastructure.DataTypes;
using VisuNetCC4.Shared.Interfaces;
using VisuNetCC4.Shared.Services;

namespace VisuNetCC.Infrastructure {
  /// <summary>
  /// Writes through the program's log service into its log folder. The level chosen in the
  /// settings dialog is kept in LogConfiguration.xml in that folder and read back at the first
  /// log call of the next start.
  /// </summary>
  public static class Log {
    const string ConfigurationFileName = "LogConfiguration.xml";
    static ILogService service;

    internal static ILogService Service {
      get {
        if (service == null) {
          var created = IoC.Instance.Kernel.TryGet<ILogService>() ?? new LogService();
          created.Level = (int)ReadConfiguredLevel(created.LogFolder, (LogLevel)created.Level);
          service = created;
        }
        return service;
      }
      set { service = value; }
    }

    public static void Debug(object sender, string message, Exception exception = null) => Service.Debug(sender, message, exception);
    public static void Info(object sender, string message, Exception exception = null) => Service.Info(sender, message, exception);
    public static void Warn(object sender, string message, Exception exception = null) => Service.Warn(sender, message, exception);
    public static void Error(object sender, string message, Exception exception = null) => Service.Error(sender, message, exception);
    public static void Fatal(object sender, string message, Exception exception = null) => Service.Fatal(sender, message, exception);

    public static LogLevel GetCurrentLogLevel() {
      return (LogLevel)Service.Level;
    }

    /// <summary>
    /// Applies the level at once and keeps it for the next start.
    /// </summary>
    public static void SetConfigurationXml(LogLevel logLevel) {
      Service.Level = (int)logLevel;
      Directory.CreateDirectory(Service.LogFolder);
      new XElement("LogConfiguration", new XAttribute("Level", logLevel)).Save(Path.Combine(Service.LogFolder, ConfigurationFileName));
    }

    static LogLevel ReadConfiguredLevel(string logFolder, LogLevel fallback) {
      string path = Path.Combine(logFolder, ConfigurationFileName);
      if (!File.Exists(path)) {
        return fallback;
      }
      try {
        return Enum.TryParse((string)XElement.Load(path).Attribute("Level"), out LogLevel level) ? level : fallback;
      }
      catch (Exception) {
        // An unreadable file leaves the service's own level.
        return fallback;
      }
    }
  }
}
