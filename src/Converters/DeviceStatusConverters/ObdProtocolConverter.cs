/*
 * Maps a numeric OBD protocol code from an InternalStatus to a readable protocol name, keeping the
 * status name. Codes 1 through 13 each have a fixed, untranslated name. A null value, unparsable
 * text or any other code gives the translated "Not detected", and input that is not an
 * InternalStatus yields UnsetValue.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using Teltonika.Wpf.Localization;
using FMB.Configurator.DeviceInternalStatuses;
using System.Windows;

namespace FMB.Configurator.Converters.DeviceStatusConverters
{
    public class ObdProtocolConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null || !(value is InternalStatus item))
                return DependencyProperty.UnsetValue;

            string protocol = LanguageDictionary.Current.Translate("status.not_detected", null, "Not detected");

            // Parsing the value's text accepts any boxed integer or a decimal string such as "6".
            // A hex string like "0x06" fails to parse and reads as not detected.
            if (item.Value == null || !int.TryParse(item.Value.ToString(), out var res))
                return new InternalStatus(item.Name, protocol);

            // For example, a value of 10 matches case 0x0A and shows the J1939 name.
            switch (res)
            {
                case 0x01:
                    protocol = "SAE J1850 PWM (41.6 kbaud)";
                    break;
                case 0x02:
                    protocol = "SAE J1850 VPW (10.4 kbaud)";
                    break;
                case 0x03:
                    protocol = "ISO 9141-2 (5 baud init, 10.4 kbaud)";
                    break;
                case 0x04:
                    protocol = "ISO 14230-4 KWP (5 baud init, 10.4 kbaud)";
                    break;
                case 0x05:
                    protocol = "ISO 14230-4 KWP (fast init, 10.4 kbaud)";
                    break;
                case 0x06:
                    protocol = "ISO 15765-4 CAN (11 bit ID, 500 kbaud)";
                    break;
                case 0x07:
                    protocol = "ISO 15765-4 CAN (29 bit ID, 500 kbaud)";
                    break;
                case 0x08:
                    protocol = "ISO 15765-4 CAN (11 bit ID, 250 kbaud)";
                    break;
                case 0x09:
                    protocol = "ISO 15765-4 CAN (29 bit ID, 250 kbaud)";
                    break;
                case 0x0A:
                    protocol = "SAE J1939 CAN (29 bit ID, 250* kbaud)";
                    break;
                case 0x0B:
                    protocol = "USER1 CAN (11* bit ID, 125* kbaud)";
                    break;
                case 0x0C:
                    protocol = "USER2 CAN (11* bit ID, 50* kbaud)";
                    break;
                case 0x0D:
                    protocol = "ELD";
                    break;
                // Zero, negative codes and anything above 13 end here. The text is looked up again
                // because protocol is reassigned on every branch.
                default:
                    protocol = LanguageDictionary.Current.Translate("status.not_detected", null, "Not detected");
                    break;
            }

            return new InternalStatus(item.Name, protocol);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
