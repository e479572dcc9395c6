namespace FMB.Configurator.Converters.DeviceStatusConverters
{
    /// <summary>
    /// The GSM modem reads as the GNSS module does: 0 "Off", 1 "On", anything else "Unknown".
    /// </summary>
    public class ModemStatusConverter : ModuleStatusConverter
    {
    }
}
