using System;
using System.Diagnostics;
using System.Reflection;

namespace VisuNetCC.Infrastructure.Helper {
  public static class VersionHelper {
    /// <summary>
    /// File version of the running program. Throws when it is not a version string.
    /// </summary>
    public static Version GetFileVersion() {
      var assembly = Assembly.GetEntryAssembly() ?? typeof(VersionHelper).Assembly;
      return new Version(FileVersionInfo.GetVersionInfo(assembly.Location).FileVersion);
    }
  }
}
