using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using FMB.Configurator.DeviceInternalStatuses;

namespace FMB.Configurator.Converters.DeviceStatusConverters
{
    /// <summary>
    /// Expects [GPS satellites visible]: the count under its own name, as a number. Text that is
    /// not a count gives a null value.
    /// </summary>
    public class TotalGpsConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (values == null || (values.Length != 1))
                return DependencyProperty.UnsetValue;

            if (!(values[0] is InternalStatus gpsStatus))
                return DependencyProperty.UnsetValue;

            if (gpsStatus.Value == null || !uint.TryParse(gpsStatus.Value.ToString(), out var count))
                return new InternalStatus(gpsStatus.Name, null);

            return new InternalStatus(gpsStatus.Name, count);
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
