/*
 * Checks how the geofencing view model turns zone configurations into map shapes and keeps them in
 * step with edits. Value gives each control a new parameter id, and Zone assembles a zone from
 * such controls. The constructor builds four zones: an ellipse, a rectangle, a polygon, and a
 * rectangle whose coordinates are all zero. ShapeOf finds a drawn shape by the zone id in its "Id"
 * attribute and returns null when the zone has no shape.
 */
using System;
using System.Linq;
using Configuration.Generator.Shared.XmlModels;
using DevExpress.Xpf.Map;
using FMB.Configurator.Geofencing;
using Xunit;

namespace FMB.Configurator.Tests
{
    [Collection("Global state")]
    public class GeofencingTests
    {
        private readonly GeofencingViewModel _viewModel = new GeofencingViewModel();
        private int _parameterId;

        private UiControl Value(object defaultValue)
        {
            // The invariant culture writes 54.5 as "54.5" whatever the machine's culture; ids
            // count up from 1 in each test instance.
            return new UiControl { ParameterId = ++_parameterId, DefaultValue = Convert.ToString(defaultValue, System.Globalization.CultureInfo.InvariantCulture) };
        }

        /// <summary>
        /// A zone of the shape type, its corners or centre (latitude x, longitude y) and radius, and
        /// polygon points of latitude y and longitude x.
        /// </summary>
        private GeozoneConfiguration Zone(ShapeType shapeType, double x1, double y1, double x2, double y2, int radius, params (double Y, double X)[] points)
        {
            var zone = new GeozoneConfiguration
            {
                ShapeTypeUiControl = Value((int)shapeType), PriorityUiControl = Value(1), SmsTextUiControl = Value("zone"),
                X1UiControl = Value(x1), Y1UiControl = Value(y1), X2UiControl = Value(x2), Y2UiControl = Value(y2), RadiusUiControl = Value(radius)
            };
            zone.PolygonPoints.AddRange(points.Select(p => new PolygonPointConfiguration { YUiControl = Value(p.Y), XUiControl = Value(p.X) }));
            return zone;
        }

        public GeofencingTests()
        {
            // PolygonVersion 2 is what makes a polygon zone switched to a rectangle be drawn from
            // its corners in the conversion test.
            _viewModel.CreateControls(new GeofencingConfiguration
            {
                OutputUiControl = Value(0),
                PolygonVersion = 2,
                Zones =
                {
                    Zone(ShapeType.Ellipse, 54.5, 25.2, 0, 0, 500, (0, 0), (0, 0), (0, 0)),
                    Zone(ShapeType.Rectangle, 54, 25, 55, 26, 5, (0, 0), (0, 0), (0, 0)),
                    Zone(ShapeType.Polygon, 54, 25, 55, 26, 5, (54, 25), (55, 25), (0, 0)),
                    Zone(ShapeType.Rectangle, 0, 0, 0, 0, 5)
                }
            });
        }

        private MapShape ShapeOf(int zoneId)
        {
            return _viewModel.Model.MapShapes
                .SingleOrDefault(x => Convert.ToInt32(x.MapShape.Attributes.Single(a => a.Name == "Id").Value) == zoneId)?.MapShape;
        }

        [Fact]
        public void EachZoneIsDrawnInItsShape()
        {
            var ellipse = Assert.IsType<MapEllipse>(ShapeOf(0));
            // A radius of 500 is drawn as 0.5, a thousandth of the configured value.
            Assert.Equal((54.5, 25.2, 0.5), (ellipse.Center.Latitude, ellipse.Center.Longitude, ellipse.Radius));
            var rectangle = Assert.IsType<MapRectangle>(ShapeOf(1));
            // The location takes the larger latitude with the smaller longitude, x2 = 55 and y1 =
            // 25; its one degree of latitude is drawn 111.32 high.
            Assert.Equal((55, 25), (rectangle.Location.Latitude, rectangle.Location.Longitude));
            Assert.Equal(111.32, rectangle.Height, 2);
            var polygon = Assert.IsType<MapPolygon>(ShapeOf(2));
            // Only the two nonzero points are drawn; the (0, 0) point is left out.
            Assert.Equal(new[] { (54.0, 25.0), (55.0, 25.0) }, polygon.Points.Select(x => (x.Latitude, x.Longitude)));
            // A zone with every coordinate at zero has no shape.
            Assert.Null(ShapeOf(3));
            Assert.Equal(3, _viewModel.Model.MapShapes.Count);
            // 3 is the point count each zone was configured with, not the 9 points of all zones or
            // the 2 drawn ones.
            Assert.Equal(3, _viewModel.Model.PolygonPointsCount);
            Assert.NotNull(_viewModel.Model.OutputControl);
        }

        [Fact]
        public void ChangingTheShapeTypeConvertsTheZonesShape()
        {
            var zones = _viewModel.Model.Zones;
            zones[2].PolygonShape.Coordinates[0].yCoordinate.UpdateValue(56);
            Assert.Equal(56, ((MapPolygon)ShapeOf(2)).Points[0].Latitude);

            zones[0].ShapeType.UpdateValue(ShapeType.Rectangle);
            zones[1].ShapeType.UpdateValue(ShapeType.Ellipse);
            zones[2].ShapeType.UpdateValue(ShapeType.Rectangle);

            // The rectangle is the square whose diagonal spans the circle.
            var rectangle = Assert.IsType<MapRectangle>(ShapeOf(0));
            // The circle's radius is 0.5, so its diameter of 1 is the square's diagonal and each
            // side is 1 / √2 = √0.5 ≈ 0.7071.
            Assert.Equal(Math.Sqrt(0.5), rectangle.Height, 6);
            // The circle passes through the rectangle's corners.
            var ellipse = Assert.IsType<MapEllipse>(ShapeOf(1));
            Assert.Equal((54.5, 25.5), (ellipse.Center.Latitude, ellipse.Center.Longitude));
            // The corners span one degree each way around (54.5, 25.5): about 111.32 · cos 54.5° ≈
            // 64.6 wide and 111.32 high, so the radius is half the diagonal, about 64.4.
            Assert.Equal(Math.Sqrt(Math.Pow(111.32 * Math.Cos(54.5 * Math.PI / 180), 2) + Math.Pow(111.32, 2)) / 2, ellipse.Radius, 6);
            // A polygon of a version other than 1 is drawn from the corners, its points reset.
            Assert.IsType<MapRectangle>(ShapeOf(2));
            // The first point's latitude, set to 56 above, is back at its configured 54.
            Assert.Equal(54.0, zones[2].PolygonShape.Coordinates[0].yCoordinate.GetModelValue());
        }

        [Fact]
        public void ResetReturnsTheZoneToItsDefaultsAndRedrawsIt()
        {
            var zone = _viewModel.Model.Zones[1];
            zone.X1.UpdateValue("56");
            zone.SmsText.UpdateValue("left the yard");
            // X1 = 56 is now larger than x2 = 55, so it becomes the location's latitude.
            Assert.Equal(56, ((MapRectangle)ShapeOf(1)).Location.Latitude);

            _viewModel.ResetZoneCommand.Execute(zone);

            Assert.Equal((54.0, "zone"), (zone.X1.GetModelValue(), zone.SmsText.GetModelValue()));
            Assert.Equal(55, ((MapRectangle)ShapeOf(1)).Location.Latitude);
        }

        [Fact]
        public void AZoneValueOrPolygonPointOutOfItsRangeKeepsTheUserOnThePage()
        {
            var viewModel = new GeofencingViewModel();
            var zoneConfiguration = Zone(ShapeType.Polygon, 0, 0, 0, 0, 100, (54, 25));
            // The radius may not fall below 5, and the first polygon point's latitude may not
            // exceed 90.
            zoneConfiguration.RadiusUiControl.Min = 5;
            zoneConfiguration.PolygonPoints[0].YUiControl.Max = 90;
            viewModel.CreateControls(new GeofencingConfiguration { Zones = { zoneConfiguration } });
            var zone = viewModel.Model.Zones[0];
            Assert.False(viewModel.HasErrors);

            zone.Radius.UpdateValue(4);
            Assert.True(viewModel.HasErrors);

            zone.Radius.UpdateValue(5);
            zone.PolygonShape.Coordinates[0].yCoordinate.UpdateValue(91);
            // Bringing the radius back into range does not hide the point's error.
            Assert.True(viewModel.HasErrors);
        }

        [Fact]
        public void PickingAShapeSelectsItsZone()
        {
            // MapShapes holds only drawn zones; index 1 is zone 1 here because zones 0 to 2 are
            // all drawn.
            _viewModel.SelectedMapShape = _viewModel.Model.MapShapes[1];

            Assert.Same(_viewModel.Model.Zones[1], _viewModel.Model.SelectedZone);
            Assert.Equal(new[] { false, true, false, false }, _viewModel.Model.Zones.Select(x => x.IsSelected));
        }
    }
}
