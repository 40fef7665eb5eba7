/*
 * Reads the file once, in the constructor, and then holds the settings as one object that is
 * swapped for a new one, never changed in place. Both setters build the new object under
 * settingsLock, swap it in and write all of it back, while readers use the current object without
 * the lock. A failed save is only logged, and the new values stay in use for the rest of the run.
 */
using System;
using System.IO;
using System.Xml.Serialization;
using VisuNetCC.Infrastructure.DataTypes;

namespace VisuNetCC.Infrastructure.Services {
  /// <summary>
  /// The program's own settings, kept as VisuNetCCSettings.xml in the program's folder under the
  /// user's application data. Without a readable file the defaults apply. Callers get and hand in
  /// copies, so an edited copy changes nothing until it is set.
  /// </summary>
  public class VisuNetCCSettingsService {
    /// <summary>
    /// Lazy builds the shared instance on the first use of Instance, and only once even when
    /// several threads ask at the same time.
    /// </summary>
    static readonly Lazy<VisuNetCCSettingsService> instance = new Lazy<VisuNetCCSettingsService>(() => new VisuNetCCSettingsService());

    readonly string settingsFile;
    readonly object settingsLock = new object();
    VisuNetCcSettings settings;

    public static VisuNetCCSettingsService Instance => instance.Value;

    public VisuNetCCSettingsService()
      : this(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "VisuNetCC", "VisuNetCCSettings.xml")) {
    }

    public VisuNetCCSettingsService(string settingsFile) {
      this.settingsFile = settingsFile;
      // Because loading happens here, a missing or broken file is dealt with once, and after that
      // the file is only written.
      settings = Load();
    }

    public int OpenCloseTimeout => settings.OpenCloseTimeout;
    public int ConnectionTimeout => settings.ConnectionTimeout;
    public int MaintenanceAccessTimeout => settings.MaintenanceAccessTimeout;
    public int MaxSimultaneousActions => settings.MaxSimultaneousActions;
    public string LatestNetworkSharePath => settings.LatestNetworkSharePath;

    public VisuNetCcSettings GetVisuNetCCSettings() {
      return Copy(settings);
    }

    public void SetVisuNetCCSettings(VisuNetCcSettings newSettings) {
      lock (settingsLock) {
        settings = Copy(newSettings);
        Save();
      }
    }

    public void SetLatestNetworkSharePath(string path) {
      lock (settingsLock) {
        // Edits a copy and then swaps it in, so a reader sees either the old or the new object
        // whole.
        var changed = Copy(settings);
        changed.LatestNetworkSharePath = path;
        settings = changed;
        Save();
      }
    }

    static VisuNetCcSettings Copy(VisuNetCcSettings source) {
      // Throws if source is null or if its type does not implement ICloneable.
      return (VisuNetCcSettings)((ICloneable)source).Clone();
    }

    VisuNetCcSettings Load() {
      try {
        // A missing file is not an error: it falls through to the defaults with no log entry.
        if (File.Exists(settingsFile)) {
          using (var stream = File.OpenRead(settingsFile)) {
            return (VisuNetCcSettings)new XmlSerializer(typeof(VisuNetCcSettings)).Deserialize(stream);
          }
        }
      }
      catch (Exception ex) {
        Log.Error(this, $"Could not read the settings {settingsFile}. The defaults are used.", ex);
      }
      return Copy(VisuNetCcSettings.Defaults);
    }

    void Save() {
      try {
        // Creates the folder on the first save, and File.Create then replaces any earlier file.
        Directory.CreateDirectory(Path.GetDirectoryName(settingsFile));
        using (var stream = File.Create(settingsFile)) {
          new XmlSerializer(typeof(VisuNetCcSettings)).Serialize(stream, settings);
        }
      }
      catch (Exception ex) {
        Log.Error(this, $"Could not save the settings {settingsFile}.", ex);
      }
    }
  }
}
