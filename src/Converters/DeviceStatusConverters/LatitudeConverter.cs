using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using FMB.Configurator.DeviceInternalStatuses;

namespace FMB.Configurator.Converters.DeviceStatusConverters
{
    /// <summary>
    /// Shows the latitude in degrees. A value that is not a double or lies outside -90..90 gives a
    /// null value.
    /// </summary>
    public class LatitudeConverter : IValueConverter
    {
        protected virtual double Limit => 90;

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null || !(value is InternalStatus item))
                return DependencyProperty.UnsetValue;

            if (item.Value == null)
                return new InternalStatus(item.Name, null);

            // Like LatLongConverter: the value must be a boxed double within range, shown with up
            // to seven decimals and '.' as the decimal mark.
            if (!(item.Value is double degrees) || degrees < -Limit || degrees > Limit)
                return new InternalStatus(item.Name, null);

            return new InternalStatus(item.Name, degrees.ToString("0.#######", CultureInfo.InvariantCulture));
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
