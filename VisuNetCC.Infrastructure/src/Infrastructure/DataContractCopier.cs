using RMShell.FactoryReset.Shared.Extensions;

namespace VisuNetCC.Infrastructure {
  public static class DataContractCopier {
    /// <summary>
    /// The shared deep copy (a DataContractSerializer round trip) under the name callers use.
    /// </summary>
    public static T GetDeepCopy<T>(this T source) {
      return DeepCopyExtensions.GetDeepCopy(source);
    }
  }
}
