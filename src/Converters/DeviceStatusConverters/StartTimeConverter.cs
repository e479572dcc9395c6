using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using FMB.Configurator.DeviceInternalStatuses;

namespace FMB.Configurator.Converters.DeviceStatusConverters
{
    /// <summary>
    /// Expects [RTC time, uptime]: the device started at the RTC time (seconds since 1970-01-01
    /// UTC) less the uptime (seconds), shown as "yyyy-MM-dd HH:mm:ss" UTC.
    /// </summary>
    public class StartTimeConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // The order matters: RTC first, uptime second. If they are swapped, the time is wrong
            // but no error is raised.
            if (values == null || (values.Length != 2))
                return DependencyProperty.UnsetValue;

            if (!(values[0] is InternalStatus rtcStatus && values[1] is InternalStatus uptimeStatus))
                return DependencyProperty.UnsetValue;

            // Both values must parse as whole numbers. If either fails, the result is a null value
            // rather than a partial time.
            if (rtcStatus.Value == null || uptimeStatus.Value == null
                || !long.TryParse(rtcStatus.Value.ToString(), out var rtc)
                || !long.TryParse(uptimeStatus.Value.ToString(), out var uptime))
                return new InternalStatus("status.start_time", null);

            // For example, RTC 1700000000 with uptime 3600 gives 1699996400, one hour earlier.
            return new InternalStatus("status.start_time", DateTimeOffset.FromUnixTimeSeconds(rtc - uptime).ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture));
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
