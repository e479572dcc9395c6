using System.Globalization;

namespace FMB.Configurator.Converters.DeviceStatusConverters
{
    /// <summary>
    /// Shows a voltage the device reports in millivolts with its unit, e.g. 12500 gives "12500 mV".
    /// </summary>
    public class StatusesFormatterToMv : WholeNumberStatusConverter
    {
        protected override string Format(long millivolts)
        {
            return string.Format(CultureInfo.InvariantCulture, "{0} mV", millivolts);
        }
    }
}
