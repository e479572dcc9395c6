namespace FMB.Configurator.Converters.DeviceStatusConverters
{
    /// <summary>
    /// Shows the longitude in degrees as LatitudeConverter shows the latitude, within -180..180.
    /// </summary>
    public class LongitudeConverter : LatitudeConverter
    {
        protected override double Limit => 180;
    }
}
