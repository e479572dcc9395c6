using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using FMB.Configurator.DeviceInternalStatuses;

namespace FMB.Configurator.Converters.DeviceStatusConverters
{
    /// <summary>
    /// Shows a voltage the device reports in millivolts with its unit, e.g. 12500 gives "12500
    /// mV". A value that is not an integer returns UnsetValue.
    /// </summary>
    public class StatusesFormatterToMv : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null || !(value is InternalStatus item))
                return DependencyProperty.UnsetValue;

            if (item.Value == null)
                return new InternalStatus(item.Name, null);

            if (!long.TryParse(item.Value.ToString(), out var millivolts))
                return DependencyProperty.UnsetValue;

            return new InternalStatus(item.Name, string.Format(CultureInfo.InvariantCulture, "{0} mV", millivolts));
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
