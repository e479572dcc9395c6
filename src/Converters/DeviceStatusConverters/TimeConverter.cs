using System;
using System.Globalization;

namespace FMB.Configurator.Converters.DeviceStatusConverters
{
    /// <summary>
    /// Shows a count of seconds as a duration, days first when there are any: 90061 gives
    /// "1.01:01:01".
    /// </summary>
    public class TimeConverter : WholeNumberStatusConverter
    {
        protected override string Format(long seconds)
        {
            return TimeSpan.FromSeconds(seconds).ToString("c", CultureInfo.InvariantCulture);
        }
    }
}
