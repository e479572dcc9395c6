using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using FMB.Configurator.DeviceInternalStatuses;

namespace FMB.Configurator.Converters.DeviceStatusConverters
{
    /// <summary>
    /// Sums the counts of all the given statuses under "status.total", e.g. received and sent SMS.
    /// A missing or non-numeric count gives a null value.
    /// </summary>
    public class TotalUIntConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (values == null || values.Length == 0)
                return DependencyProperty.UnsetValue;

            uint total = 0;
            foreach (var value in values)
            {
                if (!(value is InternalStatus item))
                    return DependencyProperty.UnsetValue;

                if (item.Value == null || !uint.TryParse(item.Value.ToString(), out var count))
                    return new InternalStatus("status.total", null);

                total += count;
            }

            return new InternalStatus("status.total", total);
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
