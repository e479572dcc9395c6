using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using FMB.Configurator.DeviceInternalStatuses;
using Teltonika.Wpf.Localization;

namespace FMB.Configurator.Converters.DeviceStatusConverters
{
    /// <summary>
    /// Expects [charge level, charge status]: the level in percent with the status, 0 "Not
    /// charging" and 1 "Charging", e.g. "85 % (Charging)". Any other status shows the level alone.
    /// </summary>
    public class BatteryChargeStatusConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // UnsetValue lets the binding fall back. A null value instead shows the status without
            // a reading.
            if (values == null || (values.Length != 2))
                return DependencyProperty.UnsetValue;

            if (!(values[0] is InternalStatus levelStatus && values[1] is InternalStatus chargeStatus))
                return DependencyProperty.UnsetValue;

            // Without a level there is nothing to show, whatever the charge status is.
            if (levelStatus.Value == null)
                return new InternalStatus("status.battery", null);

            // Invariant culture keeps the number text independent of the user's locale.
            string val = string.Format(CultureInfo.InvariantCulture, "{0} %", levelStatus.Value);

            byte res;
            // byte.TryParse accepts only 0..255. For example, "-1" or "300" falls through here and
            // shows the level alone.
            if (chargeStatus.Value == null || !byte.TryParse(chargeStatus.Value.ToString(), out res))
                return new InternalStatus("status.battery", val);

            if (res == 0)
                val += " (" + LanguageDictionary.Current.Translate("status.not_charging", null, "Not charging") + ")";

            if (res == 1)
                val += " (" + LanguageDictionary.Current.Translate("status.charging", null, "Charging") + ")";

            return new InternalStatus("status.battery", val);
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
