/*
 * How a version compares; the default value, zero, is Disabled.
 */
namespace VisuNetCC.Infrastructure.DataTypes {
  public enum VersionCompatibility {
    Disabled,
    CompatibleVersion,
    SuperiorVersion,
    OLDER,
    NotCompatible,
    UnsupportedExceptContainerMode
  }
}
