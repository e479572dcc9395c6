using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using FMB.Configurator.DeviceInternalStatuses;

namespace FMB.Configurator.Converters.DeviceStatusConverters
{
    /// <summary>
    /// Shows seconds since 1970-01-01 UTC as "yyyy-MM-dd HH:mm:ss" UTC. A value that is not a
    /// whole number of seconds returns UnsetValue.
    /// </summary>
    public class RtcTimeConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null || !(value is InternalStatus item))
                return DependencyProperty.UnsetValue;

            if (item.Value == null)
                return new InternalStatus(item.Name, null);

            if (!long.TryParse(item.Value.ToString(), out var seconds))
                return DependencyProperty.UnsetValue;

            return new InternalStatus(item.Name, DateTimeOffset.FromUnixTimeSeconds(seconds).ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture));
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
