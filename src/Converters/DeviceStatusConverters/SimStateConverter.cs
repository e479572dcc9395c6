namespace FMB.Configurator.Converters.DeviceStatusConverters
{
    /// <summary>
    /// The SIM reads as the GNSS module does, with its own texts: 0 "Not inserted", 1 "Inserted",
    /// anything else "Unknown".
    /// </summary>
    public class SimStateConverter : ModuleStatusConverter
    {
        protected override string ZeroKey => "status.sim_not_inserted";
        protected override string ZeroText => "Not inserted";
        protected override string OneKey => "status.sim_inserted";
        protected override string OneText => "Inserted";
    }
}
