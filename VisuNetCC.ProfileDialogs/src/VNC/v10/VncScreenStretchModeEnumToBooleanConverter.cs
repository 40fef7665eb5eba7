/*
 * Maps VncScreenStretchModeEnum to bool for WPF bindings through IValueConverter, with a
 * ready-made shared object in the static Instance field.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace VisuNetCC.ProfileDialogs.VNC.v10
{
    /// <summary>
    /// One-way binding converter that turns a stretch mode into a flag: SSM_NONE gives false,
    /// SSM_FREE and SSM_ASPECT give true.
    /// </summary>
    public class VncScreenStretchModeEnumToBooleanConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The unboxing cast throws if value is null.
            VncScreenStretchModeEnum screenStretchMode = (VncScreenStretchModeEnum) value;
            switch (screenStretchMode)
            {
                case VncScreenStretchModeEnum.SSM_NONE:
                    return false;

                case VncScreenStretchModeEnum.SSM_FREE:
                case VncScreenStretchModeEnum.SSM_ASPECT:
                    return true;

                // Any other value is returned as it is, so the target may receive the enum rather
                // than a bool.
                default:
                    return value;
            }
        }

        /// <summary>
        /// A binding that pushes a value back to its source would hit this and throw.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
        public static readonly VncScreenStretchModeEnumToBooleanConverter Instance = new VncScreenStretchModeEnumToBooleanConverter();
    }
}
