// Stand-in for the DevExpress.Xpf.Map shapes: no map is drawn; each shape holds what it was
// made from, as geographic points and kilometres, and its attributes.
using System;
using System.Collections.Generic;

namespace DevExpress.Xpf.Map
{
    public class GeoPoint
    {
        public GeoPoint(double latitude, double longitude)
        {
            Latitude = latitude;
            Longitude = longitude;
        }

        public double Latitude { get; }

        public double Longitude { get; }
    }

    public class CoordPointCollection : List<GeoPoint>
    {
    }

    public class MapItemAttribute
    {
        public string Name { get; set; }

        public Type Type { get; set; }

        public object Value { get; set; }
    }

    public abstract class MapShape
    {
        public List<MapItemAttribute> Attributes { get; } = new List<MapItemAttribute>();
    }

    /// <summary>
    /// Location is the north-west corner; Width and Height are in kilometres.
    /// </summary>
    public class MapRectangle : MapShape
    {
        public GeoPoint Location { get; set; }

        public double Width { get; set; }

        public double Height { get; set; }
    }

    /// <summary>
    /// A circle: its centre and its radius in kilometres.
    /// </summary>
    public class MapEllipse : MapShape
    {
        public GeoPoint Center { get; set; }

        public double Radius { get; set; }
    }

    public class MapPolygon : MapShape
    {
        public CoordPointCollection Points { get; set; }
    }
}
