/*
 * Image choice backed by a file, whose name is both the display name and the file name.
 */
using DevExpress.Mvvm;

namespace VisuNetCC.Views.RMDevices.DataTypes
{
    public class ImageItemFile : IImageItem
    {
        private readonly string fileName;
        private readonly string fullPath;

        /// <summary>
        /// Built from a name alone, so FullPath stays empty.
        /// </summary>
        public ImageItemFile(string fileName)
        {
            this.fileName = fileName;
            this.fullPath = string.Empty;
        }

        /// <summary>
        /// Takes the name and the full path from the file info.
        /// </summary>
        public ImageItemFile(IFileInfo fileInfo)
        {
            this.fileName = fileInfo.Name;
            this.fullPath = fileInfo.GetFullName();
        }

        public string DisplayedName => fileName;

        public string FileName => fileName;

        public string FullPath => fullPath;
    }
}
