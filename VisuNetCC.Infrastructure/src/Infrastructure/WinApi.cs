using System.Runtime.InteropServices;

namespace VisuNetCC.Infrastructure {
  /// <summary>
  /// Windows network share connection (mpr.dll); it runs on Windows only.
  /// </summary>
  public static class WinApi {
    // Values as mpr.dll expects them in NETRESOURCE.
    public enum ResourceScope {
      GlobalNetwork = 2
    }

    public enum ResourceType {
      Disk = 1
    }

    public enum ResourceDisplaytype {
      Share = 3
    }

    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public class NetResource {
      public ResourceScope Scope;
      public ResourceType ResourceType;
      public ResourceDisplaytype DisplayType;
      public int Usage;
      public string LocalName;
      public string RemoteName;
      public string Comment;
      public string Provider;
    }

    [DllImport("mpr.dll", CharSet = CharSet.Unicode)]
    static extern int WNetAddConnection2(NetResource netResource, string password, string username, int flags);

    /// <summary>
    /// Returns 0 on success, else the Windows error code.
    /// </summary>
    public static int AddConnection(NetResource netResource, string password, string username, int flags) {
      return WNetAddConnection2(netResource, password, username, flags);
    }
  }
}
