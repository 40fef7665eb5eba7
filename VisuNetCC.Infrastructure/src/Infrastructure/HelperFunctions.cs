using System;

namespace VisuNetCC.Infrastructure {
  public static class HelperFunctions {
    public static double ConvertBytesToGB(long bytes) {
      return bytes / (1024d * 1024d * 1024d);
    }

    /// <summary>
    /// Folder of the running program, where its Resources, Firmware and 7za.exe lie.
    /// </summary>
    public static string GetExecutionFolder() {
      return AppDomain.CurrentDomain.BaseDirectory;
    }
  }
}
