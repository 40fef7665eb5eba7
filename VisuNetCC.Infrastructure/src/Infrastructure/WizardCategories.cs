namespace VisuNetCC.Infrastructure {
  /// <summary>
  /// Positions in a wizard's category step list (Welcome, Source Device, Target Devices, Edit
  /// Settings, Apply to Device), as WizardPageItem.PageCategory takes them.
  /// </summary>
  public static class WizardCategories {
    public const int START = 0;
    public const int SOURCE = 1;
    public const int TARGET = 2;
    public const int PASSWORD = 3;
    public const int DELIVERY = 4;
  }
}
