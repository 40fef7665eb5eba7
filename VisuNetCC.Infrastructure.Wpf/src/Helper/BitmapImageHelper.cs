using System.IO;
using System.Windows.Media.Imaging;

namespace VisuNetCC.Infrastructure.Helper
{
    /// <summary>
    /// Turns the encoded image bytes that a device reports (its screenshot) into an image the views show.
    /// </summary>
    public static class BitmapImageHelper
    {
        /// <summary>
        /// No bytes give no image. The image is read whole and frozen, so any thread may hand it to the view.
        /// </summary>
        public static BitmapImage DeserializeImage(byte[] data)
        {
            if (data == null || data.Length == 0)
            {
                return null;
            }

            using (var stream = new MemoryStream(data))
            {
                var image = new BitmapImage();
                image.BeginInit();
                image.CacheOption = BitmapCacheOption.OnLoad;
                image.StreamSource = stream;
                image.EndInit();
                image.Freeze();
                return image;
            }
        }
    }
}
