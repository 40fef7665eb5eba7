/*
 * Two view modes, with TableMode pinned to zero, so an unset value means table view.
 */
namespace VisuNetCC.Views.RMDevices.DataTypes
{
    public enum RmDevicesViewMode
    {
        TableMode = 0,
        TileMode
    };
}
