/*
 * Maps a VNC connection state to visibility, with the string parameter choosing the sense. "True"
 * shows the element only when connected, and "False" shows it only while disconnected or
 * connecting. Any other parameter or a value that is not a state hides it. Converting back is not
 * supported.
 */
namespace VisuNetCC.Controls.Converter;

using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using VisuNetCC.Infrastructure.DataTypes;

public class VncConnectionStateToVisibilityConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        if (value is not VncConnectionState)
        {
            return Visibility.Hidden;
        }

        // The cast throws if the parameter is a non-string object such as a boxed bool. A null
        // parameter simply fails both tests.
        if ((string)parameter == "True")
        {
            var connectionState = (VncConnectionState)value;
            if (connectionState is VncConnectionState.Disconnected or VncConnectionState.Connecting)
            {
                return Visibility.Hidden;
            }

            if (connectionState == VncConnectionState.Connected)
            {
                return Visibility.Visible;
            }
        }

        if ((string)parameter == "False")
        {
            var connectionState = (VncConnectionState)value;
            if (connectionState is VncConnectionState.Disconnected or VncConnectionState.Connecting)
            {
                return Visibility.Visible;
            }

            // In the "False" sense, Connected and any other state are hidden.
            return Visibility.Hidden;
        }

        return Visibility.Hidden;
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        throw new NotImplementedException();
    }
}
