/*
 * Supplies ModuleStatusConverter with translation keys and fallback English texts for the zero and
 * one states of a GPRS status.
 */
namespace FMB.Configurator.Converters.DeviceStatusConverters
{
    public class GprsStatusConverter : ModuleStatusConverter
    {
        protected override string ZeroKey => "status.deactivated";
        protected override string ZeroText => "Deactivated";
        protected override string OneKey => "status.activated";
        protected override string OneText => "Activated";
    }
}
