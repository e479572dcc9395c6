using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace FMB.Configurator.Converters
{
    /// <summary>
    /// Class for converting the integer value to hex format string representation.
    /// </summary>
    /// <seealso cref="System.Windows.Data.IValueConverter" />
    public class IntegerToHexConverter
        : IValueConverter
    {
        /// <summary>
        /// Converts a value.
        /// </summary>
        /// <param name="value">The value produced by the binding source.</param>
        /// <param name="targetType">The type of the binding target property.</param>
        /// <param name="parameter">The converter parameter to use.</param>
        /// <param name="culture">The culture to use in the converter.</param>
        /// <returns>
        /// A converted value. If the method returns null, the valid null value is used.
        /// </returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Output is zero-padded to the full width of the type, e.g. int 255 gives "000000FF";
            // negatives show in two's complement, so int -1 gives "FFFFFFFF" and sbyte -1 gives
            // "FF".
            switch (value)
            {
                case long valueLong:
                    return valueLong.ToString("X16");
                case ulong valueUlong:
                    return valueUlong.ToString("X16");
                case int valueInt:
                    return valueInt.ToString("X8");
                case uint valueUint:
                    return valueUint.ToString("X8");
                case short valueShort:
                    return valueShort.ToString("X4");
                case ushort valueUshort:
                    return valueUshort.ToString("X4");
                case byte valueByte:
                    return valueByte.ToString("X2");
                case sbyte valueSbyte:
                    return valueSbyte.ToString("X2");
                default:
                    // UnsetValue makes the binding use its fallback value for unsupported types
                    // and null.
                    return DependencyProperty.UnsetValue;
            }
        }

        /// <summary>
        /// Converts a value.
        /// </summary>
        /// <param name="value">The value that is produced by the binding target.</param>
        /// <param name="targetType">The type to convert to.</param>
        /// <param name="parameter">The converter parameter to use.</param>
        /// <param name="culture">The culture to use in the converter.</param>
        /// <returns>
        /// A converted value. If the method returns null, the valid null value is used.
        /// </returns>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Non-string input and blank text leave the source value unchanged.
            if (!(value is string hexString))
            {
                return DependencyProperty.UnsetValue;
            }

            if (string.IsNullOrWhiteSpace(hexString))
            {
                return DependencyProperty.UnsetValue;
            }

            // Parsing uses the binding target type, so "FF" becomes 255 for int but -1 for sbyte;
            // digits that overflow the type, or text that is not hex, throw instead of returning
            // UnsetValue.
            if (targetType != null)
            {
                if (targetType == typeof(long))
                {
                    // HexNumber does not accept a "0x" prefix, so "0xFF" throws.
                    return long.Parse(hexString, NumberStyles.HexNumber);
                }

                if (targetType == typeof(ulong))
                {
                    return ulong.Parse(hexString, NumberStyles.HexNumber);
                }

                if (targetType == typeof(int))
                {
                    return int.Parse(hexString, NumberStyles.HexNumber);
                }

                if (targetType == typeof(uint))
                {
                    return uint.Parse(hexString, NumberStyles.HexNumber);
                }

                if (targetType == typeof(short))
                {
                    return short.Parse(hexString, NumberStyles.HexNumber);
                }

                if (targetType == typeof(ushort))
                {
                    return ushort.Parse(hexString, NumberStyles.HexNumber);
                }

                if (targetType == typeof(byte))
                {
                    return byte.Parse(hexString, NumberStyles.HexNumber);
                }

                if (targetType == typeof(sbyte))
                {
                    return sbyte.Parse(hexString, NumberStyles.HexNumber);
                }
            }

            // Reached for a null or unsupported target type.
            return DependencyProperty.UnsetValue;
        }
    }
}
