/*
 * Turns a geozone's stored values into a map shape. An ellipse comes from a centre point and
 * radius, a rectangle from two corner points and a polygon from a coordinate list. Each shape is
 * tagged with an Id attribute holding the geozone's Id. X1 and X2 are read as latitude, and Y1 and
 * Y2 as longitude. The overload taking the current map item handles a change of shape type by
 * deriving the new shape from the old shape's fields; otherwise it falls back to the plain
 * overload. A point whose coordinates are both within 0.000001 of zero is treated as unset.
 */
using System;
using System.Windows.Shapes;
using DevExpress.Xpf.Map;
using log4net.Repository.Hierarchy;
using Mono.Options;
using Newtonsoft.Json.Linq;
using Teltonika.MapControl;
using Teltonika.MapControl.Shapes;
using Teltonika.MapControl.MapControlWpf;
using Unity.Injection;
using UI.Core.Conventions;
using UI.Core.Factory.Controls;
using Configuration.Generator.Shared.XmlModels;
using System.Linq;

namespace FMB.Configurator.Geofencing
{
    /// <summary>
    /// Used to construct map shapes from geofences.
    /// </summary>
    class ShapeConstructor
    {
		/// <summary>
		/// Creates map geometry from the values of given geozone.
		/// </summary>
		/// <param name="geozone"></param>
		/// <returns>MapShape, which can be either rectangle, ellipse or polygon.</returns>
		public MapShape CreateMapGeometry(Geozone geozone)
		{
			// A shape value outside the three known types yields null, as do unset coordinates in
			// the ellipse and rectangle builders.
			switch ((ShapeType)geozone.ShapeType.GetModelValue())
			{
				case ShapeType.Ellipse:
					{
						return CreateEllipse(geozone);
					}

				case ShapeType.Rectangle:
					{
						return CreateRectangle(geozone);
					}

				case ShapeType.Polygon:
					{
						return CreatePolygon(geozone);
					}
				default:
					return null;
			}

		}

		/// <summary>
		/// Creates map geometry from the values of given geozone with shapetype conflict handling.
		/// </summary>
		/// <param name="geozone"></param>
		/// <param name="mapShape">Current map geometry. Ex. rectangle</param>
		/// <param name="version"></param>
		/// <returns>MapShape, which can be either rectangle, ellipse or polygon.</returns>
        public MapShape CreateMapGeometry(Geozone geozone, MapGeometryItem mapShape, int version)
		{
			// Ellipse replacing a rectangle: the circle is built from the stored corner fields
			// X1/Y1 and X2/Y2 instead of the centre and radius.
			if ((ShapeType)geozone.ShapeType.GetModelValue() == ShapeType.Ellipse && mapShape.MapShape is MapRectangle)
            {
                return CreateEllipseFromRectangle(geozone);
            }

            // Rectangle replacing an ellipse: the rectangle is derived from the stored centre and
            // radius.
            if ((ShapeType)geozone.ShapeType.GetModelValue() == ShapeType.Rectangle && mapShape.MapShape is MapEllipse)
            {
                return CreateRectangleFromEllipse(geozone);
            }

            if ((ShapeType)geozone.ShapeType.GetModelValue() == ShapeType.Rectangle && mapShape.MapShape is MapPolygon)
            {
                if (version == 1)
                {
                    // Version 1 with Radius equal to 5 builds from the stored corners; any other
                    // radius is treated as centre and radius.
                    if (Math.Abs(Convert.ToDouble(geozone.Radius.GetModelValue()) - 5) < 0.000001)
                    {
                        return CreateRectangle(geozone);
                    }
                    return CreateRectangleFromEllipse(geozone);
                }
                // For other versions the stale polygon data is reset, and the plain path below
                // then builds the new shape from its own fields.
                geozone.PolygonShape.ResetToDefault();
            }

            if ((ShapeType)geozone.ShapeType.GetModelValue() == ShapeType.Ellipse && mapShape.MapShape is MapPolygon)
            {
                if (version == 1)
                {
                    if (Math.Abs(Convert.ToDouble(geozone.Radius.GetModelValue()) - 5) < 0.000001)
                    {
                        return CreateEllipseFromRectangle(geozone);
                    }
                    return CreateEllipse(geozone);
                }
                geozone.PolygonShape.ResetToDefault();
            }
            // Same-type updates, a polygon target and every case not matched above end here.
            return CreateMapGeometry(geozone);
        }
        
        private MapRectangle CreateRectangle(Geozone geozone)
        {
            var lat1 = Convert.ToDouble(geozone.X1.GetModelValue());
            var lon1 = Convert.ToDouble(geozone.Y1.GetModelValue());
            var lat2 = Convert.ToDouble(geozone.X2.GetModelValue());
            var lon2 = Convert.ToDouble(geozone.Y2.GetModelValue());

            if ((Math.Abs(lat1) < 0.000001) && (Math.Abs(lon1) < 0.000001) && (Math.Abs(lat2) < 0.000001) && (Math.Abs(lon2) < 0.000001))
                return null;

            // The factory takes longitude first, so each X/Y pair is passed as (Y, X).
            var mapRectangle = MapItemsFactory.GetMapRectangle(lon1, lat1, lon2, lat2);

            mapRectangle.Attributes.Add(new MapItemAttribute
            {
                Name = "Id",
                Type = typeof(int),
                Value = geozone.Id,
            });

            return mapRectangle;
        }

        private MapPolygon CreatePolygon(Geozone geozone)
        {
            var locations = new CoordPointCollection();

            foreach (var coordinate in geozone.PolygonShape.Coordinates)
            {
                // Unlike the geozone's X1 and Y1, polygon points take latitude from yCoordinate
                // and longitude from xCoordinate.
                var latitude = Convert.ToDouble(coordinate.yCoordinate.GetModelValue());
                var longitude = Convert.ToDouble(coordinate.xCoordinate.GetModelValue());
                // Unset points are dropped; if all are unset the polygon is still created, with no
                // points.
                if ((Math.Abs(latitude) < 0.000001) && (Math.Abs(longitude) < 0.000001))
                {
                    continue;
                }
                locations.Add(new GeoPoint(latitude, longitude));
            }

            var mapPolygon = MapItemsFactory.GetMapPolygon(locations);

            mapPolygon.Attributes.Add(new MapItemAttribute
            {
                Name = "Id",
                Type = typeof(int),
                Value = geozone.Id,
            });

            return mapPolygon;
        }

        private MapRectangle CreateRectangleFromEllipse(Geozone geozone)
        {
            // Unlike CreateEllipse, a zero centre is not rejected here.
            var lat = Convert.ToDouble(geozone.X1.GetModelValue());
            var lon = Convert.ToDouble(geozone.Y1.GetModelValue());
            var radius = Convert.ToDouble(geozone.Radius.GetModelValue()) / 1000.0;

            // Radius 1000 becomes 1.0 and height sqrt(2) ≈ 1.414, the side of a square whose
            // diagonal is the circle's diameter.
            var height = Math.Sqrt(radius * radius * 2);

            var mapRectangle = MapItemsFactory.GetMapRectangle(lon, lat, height);

            mapRectangle.Attributes.Add(new MapItemAttribute
            {
                Name = "Id",
                Type = typeof(int),
                Value = geozone.Id,
            });

            return mapRectangle;
        }

        private MapEllipse CreateEllipse(Geozone geozone)
        {
            var lat = Convert.ToDouble(geozone.X1.GetModelValue());
            var lon = Convert.ToDouble(geozone.Y1.GetModelValue());
            var radius = Convert.ToDouble(geozone.Radius.GetModelValue()) / 1000.0;

            // Only the centre is checked; a zero radius still creates an ellipse.
            if ((Math.Abs(lat) < 0.000001) && (Math.Abs(lon) < 0.000001))
                return null;

            var mapEllipse = MapItemsFactory.GetMapEllipse(lon, lat, radius);

            mapEllipse.Attributes.Add(new MapItemAttribute
            {
                Name = "Id",
                Type = typeof(int),
                Value = geozone.Id,
            });

            return mapEllipse;
        }  

        private MapEllipse CreateEllipseFromRectangle(Geozone geozone)
        {
            var lat1 = Convert.ToDouble(geozone.X1.GetModelValue());
            var lon1 = Convert.ToDouble(geozone.Y1.GetModelValue());
            var lat2 = Convert.ToDouble(geozone.X2.GetModelValue());
            var lon2 = Convert.ToDouble(geozone.Y2.GetModelValue());

            // Midpoints of the corners, e.g. latitudes 54 and 56 give 55.
            var centerX = lat1 + (lat2 - lat1) / 2;
            var centerY = lon1 + (lon2 - lon1) / 2;

            // Built only to measure its Width and Height; the radius is half the diagonal, e.g. a
            // width of 3 and a height of 4 give 2.5.
            var mapRectangle = MapItemsFactory.GetMapRectangle(lon1, lat1, lon2, lat2);
            var radius = Math.Sqrt(mapRectangle.Width * mapRectangle.Width + mapRectangle.Height * mapRectangle.Height) / 2;

            var mapEllipse = MapItemsFactory.GetMapEllipse(centerY, centerX, radius);

            mapEllipse.Attributes.Add(new MapItemAttribute
            {
                Name = "Id",
                Type = typeof(int),
                Value = geozone.Id,
            });

            return mapEllipse;
        }
    }
}
