namespace VisuNetCC.Views.RMDevices.DataTypes
{
    /// <summary>
    /// An image file offered in the device views. The displayed name, file name and full path are
    /// kept as separate values.
    /// </summary>
    public interface IImageItem
    {
        /// <summary>
        /// Gets the displayed name.
        /// </summary>
        string DisplayedName { get; }

        /// <summary>
        /// Gets the file name.
        /// </summary>
        string FileName { get; }

        /// <summary>
        /// Gets the full path of the image file.
        /// </summary>
        string FullPath { get; }
    }
}
