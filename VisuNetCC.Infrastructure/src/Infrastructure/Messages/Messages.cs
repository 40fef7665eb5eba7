namespace VisuNetCC.Infrastructure.Messages {
  /// <summary>
  /// Sent when a user logs in or out, so privilege-dependent commands are re-evaluated.
  /// </summary>
  public class CurrentUserChangedMessage {
  }

  public class IsProjectDirtyChangedMessage {
  }

  public class NavigateToRootItemMessage {
  }

  public class ProjectedLoadedMessage {
  }

  /// <summary>
  /// Sent by the device monitoring while it refreshes one device and when it is done.
  /// </summary>
  public class MonitorServiceRefreshInProgressMessage {
    public int DeviceId { get; set; }
    public bool IsRefreshInProgress { get; set; }
  }
}
