using System;
using System.Globalization;
using System.Resources;
using System.Text;
using System.Windows.Data;

namespace VisuNetCC.Views.Localization
{
    /// <summary>
    /// Converter for certificate store Enums
    /// </summary>
    public class CertificateStoreLocalizationConverter : IValueConverter
    {
        /// <summary>
        /// Created on first conversion and shared by all instances of the converter.
        /// </summary>
        private static ResourceManager resourceManager;

        /// <summary>
        /// Converts a value.
        /// </summary>
        /// <param name="value">The value that is produced by the binding target.</param>
        /// <param name="targetType">The type to convert to.</param>
        /// <param name="parameter">The converter parameter to use.</param>
        /// <param name="culture">The culture to use in the converter.</param>
        /// <returns>A converted value. If the method returns null, the valid null value is used.</returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Null values and non-string targets pass through unchanged, so only text bindings are
            // translated.
            if ((value == null) || (targetType != typeof(string)))
            {
                return value;
            }

            if (resourceManager == null)
            {
                resourceManager = new ResourceManager("VisuNetCC.Properties.Enums", typeof(CertificateStoreLocalizationConverter).Assembly);
            }

            // The key is the value's text with a prefix, so a value printing as "My" looks up
            // "CertificateStore_My". A missing entry falls back to the raw value. The lookup uses
            // the current UI culture, not the culture argument.
            return resourceManager.GetString(string.Format("CertificateStore_{0}", value)) ?? value;
        }

        /// <summary>
        /// Converts a value.
        /// </summary>
        /// <param name="value">The value that is produced by the binding target.</param>
        /// <param name="targetType">The type to convert to.</param>
        /// <param name="parameter">The converter parameter to use.</param>
        /// <param name="culture">The culture to use in the converter.</param>
        /// <returns>A converted value. If the method returns null, the valid null value is used.</returns>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // One-way only. A binding that writes back fails here.
            throw new NotSupportedException();
        }
    }
}
