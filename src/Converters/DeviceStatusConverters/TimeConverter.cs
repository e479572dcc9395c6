using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using FMB.Configurator.DeviceInternalStatuses;

namespace FMB.Configurator.Converters.DeviceStatusConverters
{
    /// <summary>
    /// Shows a count of seconds as a duration, days first when there are any: 90061 gives
    /// "1.01:01:01". A value that is not a whole number of seconds returns UnsetValue.
    /// </summary>
    public class TimeConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null || !(value is InternalStatus item))
                return DependencyProperty.UnsetValue;

            if (item.Value == null)
                return new InternalStatus(item.Name, null);

            if (!long.TryParse(item.Value.ToString(), out var seconds))
                return DependencyProperty.UnsetValue;

            return new InternalStatus(item.Name, TimeSpan.FromSeconds(seconds).ToString("c", CultureInfo.InvariantCulture));
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
