using System.Resources;

namespace VisuNetCC.Infrastructure.Properties {
  /// <summary>
  /// Display texts of this assembly's enums (Enums.resx), keyed "EnumName_Member".
  /// </summary>
  internal static class Enums {
    static ResourceManager resourceManager;

    internal static ResourceManager ResourceManager =>
      resourceManager ?? (resourceManager = new ResourceManager("VisuNetCC.Infrastructure.Properties.Enums", typeof(Enums).Assembly));
  }
}
