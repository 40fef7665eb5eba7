using System;
using System.Globalization;
using System.Windows.Data;

namespace VisuNetCC.ProfileDialogs.VNC.v13
{
	/// <summary>
	/// Converts a <see cref="VncScreenStretchModeEnum"/> value to a <see cref="bool"/> value.
	/// </summary>
	public class VncScreenStretchModeEnumToBooleanConverter : IValueConverter
	{
		public VncScreenStretchModeEnumToBooleanConverter()
		{
			// Nothing to do.
		}

		/// <summary>
		/// Gets the singleton instance of this class.
		/// </summary>
		public static readonly VncScreenStretchModeEnumToBooleanConverter Instance
			= new VncScreenStretchModeEnumToBooleanConverter();

		/// <summary>
		/// Coverts <see cref="VncScreenStretchModeEnum"/> to <see coref="bool"/>.
		/// </summary>
		/// <param name="value">The <see cref="VncScreenStretchModeEnum"/> value.</param>
		/// <param name="targetType">Unused.</param>
		/// <param name="parameter">Unused.</param>
		/// <param name="culture">Unused.</param>
		/// <returns>The <see cref="bool"/>representation of <paramref name="value"/>.</returns>
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			var stretchMode = (VncScreenStretchModeEnum)value;

			switch (stretchMode)
			{
				case VncScreenStretchModeEnum.SSM_NONE:
					return false;
				case VncScreenStretchModeEnum.SSM_ASPECT:
				case VncScreenStretchModeEnum.SSM_FREE:
					return true;
				default:
					return value;
			}
		}

		/// <summary>
		/// Not implemented.
		/// </summary>
		/// <exception cref="NotImplementedException">
		/// This method is never called and always throws an exception.
		/// </exception>
		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			throw new NotImplementedException();
		}
	}
}
