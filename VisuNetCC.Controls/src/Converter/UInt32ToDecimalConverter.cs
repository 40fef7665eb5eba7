/*
 * Converts bound values by parsing their text: to uint for display, and back to decimal when
 * edited.
 */
namespace VisuNetCC.Controls.Converter;

using System;
using System.Globalization;
using System.Windows.Data;

public class UInt32ToDecimalConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        // A null value throws here, and text such as "-1" or "4.5" fails uint parsing with an
        // exception.
        return uint.Parse(value.ToString()!);
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        return decimal.Parse(value.ToString()!);
    }
}
