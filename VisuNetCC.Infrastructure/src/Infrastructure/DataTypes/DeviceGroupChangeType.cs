/*
 * Kind of change carried by both device group messages.
 */
namespace VisuNetCC.Infrastructure.DataTypes {
  public enum DeviceGroupChangeType {
    Added,
    Edited,
    Deleted
  }
}
