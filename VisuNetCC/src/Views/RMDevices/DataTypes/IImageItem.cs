/*
 * Read-only contract for an image entry exposing its file name, displayed name and full path.
 */
namespace VisuNetCC.Views.RMDevices.DataTypes
{
    public interface IImageItem
    {
        string FileName { get; }
        string DisplayedName { get; }
        string FullPath { get; }
    }
}
