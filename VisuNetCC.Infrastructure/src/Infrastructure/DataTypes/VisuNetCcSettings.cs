/*
 * Holds connection, timing and concurrency settings, with one shared default instance. Copies come
 * from the explicitly implemented Clone, which is reachable only through an ICloneable cast.
 */
using System;

namespace VisuNetCC.Infrastructure.DataTypes {
  public class VisuNetCcSettings : ICloneable {
    /// <summary>
    /// Defaults returns this single mutable instance, so setting its properties changes the
    /// defaults for every caller; clone it before editing.
    /// </summary>
    static readonly VisuNetCcSettings defaults =
      new VisuNetCcSettings {
        OpenCloseTimeout = 10,
        ConnectionTimeout = 10,
        RefreshCycleTimeout = 5,
        MaintenanceAccessTimeout = 30,
        MaxSimultaneousActions = 2,
        LatestNetworkSharePath = string.Empty,
        ScanTimeout = 1000
      };
    public static VisuNetCcSettings Defaults { get { return defaults; } }
    public int OpenCloseTimeout { get; set; }
    public int ConnectionTimeout { get; set; }
    public int RefreshCycleTimeout { get; set; }
    public int MaintenanceAccessTimeout { get; set; }
    public int MaxSimultaneousActions { get; set; }
    public string LatestNetworkSharePath { get; set; }
    public int ScanTimeout { get; set; }

    /// <summary>
    /// Shallow copy: every field is an int or an immutable string, so the copy shares no changeable
    /// state with its source.
    /// </summary>
    object ICloneable.Clone() {
      return MemberwiseClone();
    }
  }
}
