/*
 * States a status indicator shows; zero, the default, is Disabled.
 */
namespace VisuNetCC.Infrastructure.DataTypes {
  public enum StatusIndicatorEnum {
    Disabled,
    Unknown,
    OK,
    Fault
  }
}
