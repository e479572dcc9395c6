using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using FMB.Configurator.DeviceInternalStatuses;
using Teltonika.Wpf.Localization;

namespace FMB.Configurator.Converters.DeviceStatusConverters
{
    /// <summary>
    /// The GNSS module's state: 0 reads "Off" and 1 reads "On". Any other byte, or text that is
    /// not a byte, reads "Unknown".
    /// </summary>
    public class ModuleStatusConverter : IValueConverter
    {
        /// <summary>
        /// The keys and default texts of the states 0 and 1.
        /// </summary>
        protected virtual string ZeroKey => "status.off";
        protected virtual string ZeroText => "Off";
        protected virtual string OneKey => "status.on";
        protected virtual string OneText => "On";

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null || !(value is InternalStatus item))
                return DependencyProperty.UnsetValue;

            if (item.Value == null)
                return new InternalStatus(item.Name, null);

            string val = LanguageDictionary.Current.Translate("status.unknown", null, "Unknown");

            byte res;
            if (!byte.TryParse(item.Value.ToString(), out res))
                return new InternalStatus(item.Name, val);

            if (res == 0)
                val = LanguageDictionary.Current.Translate(ZeroKey, null, ZeroText);

            if (res == 1)
                val = LanguageDictionary.Current.Translate(OneKey, null, OneText);

            return new InternalStatus(item.Name, val);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
