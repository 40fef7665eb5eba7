/*
 * Chooses table or tile display of RM devices; TableMode is 0, so it is the default value.
 */
namespace VisuNetCC.Views.RMDevices.DataTypes
{
    public enum RmDevicesViewMode
    {
        TableMode = 0,
        TileMode
    }
}
