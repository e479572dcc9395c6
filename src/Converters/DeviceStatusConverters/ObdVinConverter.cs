/*
 * Shows the vehicle VIN from an InternalStatus, keeping its name. It falls back to the translated
 * "No VIN" when the value is null or its text is empty. Input that is not an InternalStatus yields
 * UnsetValue.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using FMB.Configurator.DeviceInternalStatuses;
using Teltonika.Wpf.Localization;

namespace FMB.Configurator.Converters.DeviceStatusConverters
{
    public class ObdVinConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null || !(value is InternalStatus item))
                return DependencyProperty.UnsetValue;

            string defaultValue = LanguageDictionary.Current.Translate("status.no_vin", null, "No VIN");

            if (item.Value == null)
            {
                return new InternalStatus(item.Name, defaultValue);
            }

            // A non-null value whose text is empty still falls back, while any other text, even
            // whitespace, is shown as it is.
            if (!string.IsNullOrEmpty(item.Value.ToString()))
            {
                defaultValue = item.Value.ToString();
            }

            return new InternalStatus(item.Name, defaultValue);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
