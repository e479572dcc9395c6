/*
 * Turns a signal level held in an InternalStatus into translated text, keeping the status name.
 * Levels 0 to 5 map to texts from no signal to excellent, and other byte values read as unknown. A
 * null value passes through as null. Input that is not an InternalStatus, or whose text does not
 * parse as a byte, gives UnsetValue.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using FMB.Configurator.DeviceInternalStatuses;
using Teltonika.Wpf.Localization;

namespace FMB.Configurator.Converters.DeviceStatusConverters
{
    public class SignalLevelConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null || !(value is InternalStatus item))
                return DependencyProperty.UnsetValue;

            if (item.Value == null)
                return new InternalStatus(item.Name, null);

            byte res;
            // The byte parse limits input to 0 through 255, so 6 becomes "Unknown", while 256 or
            // -1 returns UnsetValue and the binding treats the value as unset.
            if (!byte.TryParse(item.Value.ToString(), out res))
                return DependencyProperty.UnsetValue;

            return new InternalStatus(item.Name, GetLevelText(res));
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// The parameter is an int but receives only byte values here, so the default branch covers
        /// 6 through 255.
        /// </summary>
        private string GetLevelText(int signalLevel)
        {
            switch (signalLevel)
            {
                case 0:
                    return LanguageDictionary.Current.Translate("status.no_signal", null, "No signal");
                case 1:
                    return LanguageDictionary.Current.Translate("status.bad_signal", null, "Bad signal"); 
                case 2:
                    return LanguageDictionary.Current.Translate("status.poor_signal", null, "Poor signal");
                case 3:
                    return LanguageDictionary.Current.Translate("status.fairly_good_signal", null, "Fairly good signal");
                case 4:
                    return LanguageDictionary.Current.Translate("status.good_signal", null, "Good signal");
                case 5:
                    return LanguageDictionary.Current.Translate("status.excellent_signal", null, "Excelent signal");
                default:
                    return LanguageDictionary.Current.Translate("status.unknown", null, "Unknown");
            }
        }
    }
}
