// Stand-in for the vendor MapControl library: the items of the map and the factory of their
// shapes. No map is drawn; the shapes hold what the factory was given.
using System;
using DevExpress.Xpf.Map;

namespace Teltonika.MapControl.Shapes
{
    /// <summary>
    /// One item on the map, drawn as its shape.
    /// </summary>
    public class MapGeometryItem
    {
        public MapShape MapShape { get; set; }
    }
}

namespace Teltonika.MapControl.MapControlWpf
{
    /// <summary>
    /// Builds shapes from longitudes and latitudes in degrees and sizes in kilometres, one degree
    /// of latitude taken as 111.32 km.
    /// </summary>
    public static class MapItemsFactory
    {
        private const double KilometresPerDegree = 111.32;

        /// <summary>
        /// The rectangle between two corners.
        /// </summary>
        public static MapRectangle GetMapRectangle(double longitude1, double latitude1, double longitude2, double latitude2)
        {
            return new MapRectangle
            {
                Location = new GeoPoint(Math.Max(latitude1, latitude2), Math.Min(longitude1, longitude2)),
                Width = Math.Abs(longitude2 - longitude1) * KilometresPerDegree * Math.Cos((latitude1 + latitude2) / 2 * Math.PI / 180),
                Height = Math.Abs(latitude2 - latitude1) * KilometresPerDegree
            };
        }

        /// <summary>
        /// The square of the given side around a centre.
        /// </summary>
        public static MapRectangle GetMapRectangle(double longitude, double latitude, double side)
        {
            var halfLatitude = side / 2 / KilometresPerDegree;
            var halfLongitude = halfLatitude / Math.Cos(latitude * Math.PI / 180);
            return GetMapRectangle(longitude - halfLongitude, latitude - halfLatitude, longitude + halfLongitude, latitude + halfLatitude);
        }

        public static MapEllipse GetMapEllipse(double longitude, double latitude, double radius)
        {
            return new MapEllipse { Center = new GeoPoint(latitude, longitude), Radius = radius };
        }

        public static MapPolygon GetMapPolygon(CoordPointCollection points)
        {
            return new MapPolygon { Points = points };
        }
    }
}
