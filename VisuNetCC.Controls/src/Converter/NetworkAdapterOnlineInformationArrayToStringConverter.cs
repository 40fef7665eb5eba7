/*
 * Turns an array of network adapter online data into a comma-separated list of their current IP
 * addresses for display. It shows a dash when the value is null or no adapter has a usable
 * address, and converting back is not supported.
 */
namespace VisuNetCC.Controls.Converter;

using System;
using System.Globalization;
using System.Linq;
using System.Windows.Data;
using VisuNetServiceContracts;

[ValueConversion(typeof(NetworkAdapterInformation[]), typeof(string))]
public class NetworkAdapterOnlineInformationArrayToStringConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        if (value == null)
        {
            return "-";
        }

        var infoOnline = ((NetworkAdapterOnlineData[])value)
            .Select(networkInfo => networkInfo.CurrentIpAddress)
            .Where(ip => !string.IsNullOrWhiteSpace(ip));

        if (infoOnline.Any())
        {
            return string.Join(", ", infoOnline);
        }

        return "-";
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        throw new NotImplementedException();
    }
}
