using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using FMB.Configurator.DeviceInternalStatuses;

namespace FMB.Configurator.Converters.DeviceStatusConverters
{
    /// <summary>
    /// Shows a whole-number status in the form Format gives. A null value passes through as a null
    /// status; a value that is not a whole number returns UnsetValue.
    /// </summary>
    public abstract class WholeNumberStatusConverter : IValueConverter
    {
        protected abstract string Format(long value);

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null || !(value is InternalStatus item))
                return DependencyProperty.UnsetValue;

            if (item.Value == null)
                return new InternalStatus(item.Name, null);

            if (!long.TryParse(item.Value.ToString(), out var number))
                return DependencyProperty.UnsetValue;

            return new InternalStatus(item.Name, Format(number));
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
