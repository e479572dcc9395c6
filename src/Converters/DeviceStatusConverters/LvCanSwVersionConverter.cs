/*
 * Formats a version number held in an InternalStatus as three hyphen-separated hex bytes, keeping
 * the status name and group. Null values pass through as null, and values whose text does not
 * parse as a uint give UnsetValue.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using FMB.Configurator.DeviceInternalStatuses;

namespace FMB.Configurator.Converters.DeviceStatusConverters
{
    public class LvCanSwVersionConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null || !(value is InternalStatus item))
                return DependencyProperty.UnsetValue;

            if (item.Value == null)
                return new InternalStatus(item.Name, null);

            if (!uint.TryParse(item.Value.ToString(), out var val))
                return DependencyProperty.UnsetValue;

            // On a little-endian machine, taking the three low bytes and reversing them drops the
            // top byte: 0x01020304 yields bytes 04 03 02, which show as "02-03-04".
            byte[] bytes = BitConverter.GetBytes(val);
            return new InternalStatus(item.Name, BitConverter.ToString(bytes.Take(3).Reverse().ToArray()), item.Group);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
