/*
 * Turns a device fix status into display text for a WPF binding, keeping the incoming status name.
 * The value becomes the translated "Fix" only when its text parses as the byte 1, and "No fix"
 * otherwise. A null value passes through as null, and input that is not an InternalStatus yields
 * UnsetValue.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using FMB.Configurator.DeviceInternalStatuses;
using Teltonika.Wpf.Localization;

namespace FMB.Configurator.Converters.DeviceStatusConverters
{
    public class FixStatusConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null || !(value is InternalStatus item))
                return DependencyProperty.UnsetValue;

            if (item.Value == null)
                return new InternalStatus(item.Name, null);

            string val = LanguageDictionary.Current.Translate("status.no_fix", null, "No fix");

            byte res = 0;
            // Values such as 0, 2, "abc" or 300 all fail this test and stay "No fix".
            if (byte.TryParse(item.Value.ToString(), out res) && res == 1)
                val = LanguageDictionary.Current.Translate("status.fix", null, "Fix");

            return new InternalStatus(item.Name, val);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
