/*
 * Built-in "Default" image choices. The base has no file name and an empty path, and the wallpaper
 * and logo subclasses override FullPath with pack URIs to images inside VisuNetCC.Controls.
 */
namespace VisuNetCC.Views.RMDevices.DataTypes
{
    public class ImageItemDefault : IImageItem
    {
        public string DisplayedName => "Default";
        public string FileName => string.Empty;
        public virtual string FullPath => string.Empty;
    }

    public class ImageItemDefaultWallpaper : ImageItemDefault
    {
        public override string FullPath => "pack://application:,,,/VisuNetCC.Controls;component/Themes/Images/PF_RM_Shell_background-hd.jpg";
    }

    public class ImageItemDefaultLogo : ImageItemDefault
    {
        public override string FullPath => "pack://application:,,,/VisuNetCC.Controls;component/Themes/Images/logo.png";
    }
}
