using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using FMB.Configurator.Converters.Helpers;
using FMB.Configurator.DeviceInternalStatuses;

namespace FMB.Configurator.Converters.DeviceStatusConverters
{
    /// <summary>
    /// Shows a byte count in its highest unit, e.g. 1536 gives "1 KB". A value that is not an
    /// unsigned integer returns UnsetValue.
    /// </summary>
    public class StorageConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null || !(value is InternalStatus item))
                return DependencyProperty.UnsetValue;

            if (item.Value == null)
                return new InternalStatus(item.Name, null);

            if (!ulong.TryParse(item.Value.ToString(), out var bytes))
                return DependencyProperty.UnsetValue;

            return new InternalStatus(item.Name, StorageSize.FromBytes(bytes).GetHighestUnitValue());
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
