namespace FMB.Configurator.Geofencing
{
    /// <summary>
    /// The values of a zone's shape type control.
    /// </summary>
    public enum ShapeType
    {
        Ellipse,
        Rectangle,
        Polygon
    }
}
