/*
 * Combines a latitude status and a longitude status into one "status.latitude_longitude" entry for
 * a WPF multi-binding. Both inputs must be non-null InternalStatus objects, latitude first, or the
 * result is UnsetValue. Values that are not boxed doubles, or that fall outside ±90 and ±180
 * degrees, give the entry a null value. A valid pair becomes a single text with up to seven
 * decimals each.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using FMB.Configurator.DeviceInternalStatuses;

namespace FMB.Configurator.Converters.DeviceStatusConverters
{
    public class LatLongConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (values == null || (values.Length != 2))
                return DependencyProperty.UnsetValue;

            if (values[0] == null || values[1] == null)
                return DependencyProperty.UnsetValue;

            if (!(values[0] is InternalStatus latStatus && values[1] is InternalStatus lonStatus))
                return DependencyProperty.UnsetValue;

            // The type test rejects boxed floats, ints or strings, even ones that hold a valid
            // coordinate.
            if (latStatus.Value == null || lonStatus.Value == null || !(latStatus.Value is double) || !(lonStatus.Value is double))
                return new InternalStatus("status.latitude_longitude", null);

            var lat = (double)latStatus.Value;
            if (lat < -90 || lat > 90)
                return new InternalStatus("status.latitude_longitude", null);

            var lon = (double)lonStatus.Value;
            if (lon < -180 || lon > 180)
                return new InternalStatus("status.latitude_longitude", null);

            // Invariant culture keeps a dot as the decimal separator, so the comma only separates
            // the pair. For example, 54.68720001 and 25.2797 print as "54.6872, 25.2797", with
            // trailing zeros dropped.
            string latLon = string.Format(CultureInfo.InvariantCulture, "{0:0.#######}, {1:0.#######}", lat, lon);
            return new InternalStatus("status.latitude_longitude", latLon);
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
