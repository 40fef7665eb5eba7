/*
 * Loads an image from a URI string into a BitmapImage decoded to a given pixel height, for use as
 * a bound image source. The converter parameter sets that height and defaults to 180. Two packaged
 * image paths are passed back unchanged as strings instead of being decoded. Any failure is logged
 * and yields null rather than an exception.
 */
namespace VisuNetCC.Controls.Converter;

using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media.Imaging;
using VisuNetCC.Infrastructure;

public class UriToCachedImageConverter : IValueConverter
{
    /// <inheritdoc />
    public object? Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        try
        {
            if (value == null)
            {
                return null;
            }

            // A non-numeric parameter makes ToInt32 throw, which the catch turns into a logged
            // null. Zero or negative heights fall back to 180.
            if (parameter == null || System.Convert.ToInt32(parameter) <= 0)
            {
                parameter = 180;
            }

            if (string.IsNullOrEmpty(value.ToString()))
            {
                Log.Error(this, $"Conversion path {value} does not exist or is empty", null);
                return null;
            }

            if (value.ToString() == "pack://application:,,,/VisuNetCC.Controls;component/Themes/Images/TALVIZO_Shell_background-hd.jpg")
            {
                return "pack://application:,,,/VisuNetCC.Controls;component/Themes/Images/TALVIZO_Shell_background-hd.jpg";
            }

            if (value.ToString() == "pack://application:,,,/VisuNetCC.Controls;component/Themes/Images/logo.png")
            {
                return "pack://application:,,,/VisuNetCC.Controls;component/Themes/Images/logo.png";
            }

            var bImg = new BitmapImage();
            bImg.BeginInit();
            // OnLoad decodes the whole image during EndInit, so the file is not kept open and load
            // errors surface inside this try.
            bImg.CacheOption = BitmapCacheOption.OnLoad;
            bImg.DecodePixelHeight = System.Convert.ToInt32(parameter);
            bImg.UriSource = new Uri(value.ToString()!);
            bImg.EndInit();
            return bImg;
        }
        catch (Exception e)
        {
            Log.Error(this, $"Error converting image {value} to Bitmap", e);
            return null;
        }
    }

    /// <inheritdoc />
    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        throw new NotImplementedException("Two way conversion is not supported.");
    }
}
