/*
 * Decides whether an element bound to two values is shown. It collapses the element when a
 * hardware-info array holds a named entry or when the firmware features include a numbered
 * feature, both given in the converter parameter.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using Configuration.Generator;

namespace FMB.Configurator.Converters
{
    /// <summary>
    /// Converter that returns Visibility value for parameters, based on existing settings and connected device firmware version.
    /// </summary>
    public class HardwareInfoAndFwHwFeaturesToInvisibilityConverter : IMultiValueConverter
    {
        /// <summary>
        /// Converts parameter and value to Visibility value.
        /// </summary>
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // The parameter must look like "name|5": the first part is matched exactly against the
            // string array, the second is parsed as the feature number. Any other shape, or a
            // values array not of length two, leaves the element visible.
            var parameters = parameter.ToString().Split('|');

            if (parameters.Length != 2)
            {
                return Visibility.Visible;
            }

            if (values.Length != 2)
            {
                return Visibility.Visible;
            }

            var hardwareInfoParameter = parameters[0];
            var firmwareParameter = parameters[1];

            if (values[0] is string[] hardwareInfo && hardwareInfo.Any(x => x == hardwareInfoParameter))
            {
                return Visibility.Collapsed;
            }

            // int.Parse runs only when values[1] is FwHwFeatures, because && stops at the failed
            // type test.
            if (values[1] is FwHwFeatures fwFeature && fwFeature.HasFeature(int.Parse(firmwareParameter)))
            {
                return Visibility.Collapsed;
            }

            return Visibility.Visible;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
