using System;
using System.Globalization;

namespace FMB.Configurator.Converters.DeviceStatusConverters
{
    /// <summary>
    /// Shows seconds since 1970-01-01 UTC as "yyyy-MM-dd HH:mm:ss" UTC.
    /// </summary>
    public class RtcTimeConverter : WholeNumberStatusConverter
    {
        protected override string Format(long seconds)
        {
            return DateTimeOffset.FromUnixTimeSeconds(seconds).ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
        }
    }
}
