using System;
using System.ComponentModel;
using System.Linq;
using Configuration.Generator.Shared.XmlModels;
using Teltonika.Functional;
using Teltonika.MapControl.Shapes;
using Teltonika.WPF.Base;
using Teltonika.WPF.Base.Utils;
using UI.Core.Factory.Controls;
using UI.Core.Interfaces;

namespace FMB.Configurator.Geofencing
{
    /// <summary>
    /// Builds one zone per zone of the configuration and keeps each zone's shape on the map in
    /// step with its values.
    /// </summary>
    [DynamicContent(typeof(GeofencingView))]
    public class GeofencingViewModel : ConfigurableViewModelAbstract<GeofencingConfiguration, GeofencingModel>
    {
        /// <summary>
        /// The zone properties that the shape is drawn from.
        /// </summary>
        private static readonly string[] ShapeProperties =
            { nameof(Geozone.X1), nameof(Geozone.X2), nameof(Geozone.Y1), nameof(Geozone.Y2), nameof(Geozone.Radius), nameof(Geozone.ShapeType), nameof(Geozone.PolygonShape) };

        private readonly ShapeConstructor _shapeConstructor = new ShapeConstructor();
        private MapGeometryItem _selectedMapShape;

        public GeofencingViewModel()
        {
            Model = new GeofencingModel();
            ResetZoneCommand = new RelayCommand<Geozone>(zone => zone.Reset());
        }

        public sealed override GeofencingModel Model { get; set; }

        public RelayCommand<Geozone> ResetZoneCommand { get; }

        /// <summary>
        /// The shape picked on the map; the zone named by its "Id" attribute becomes the selected
        /// one.
        /// </summary>
        public MapGeometryItem SelectedMapShape
        {
            get { return _selectedMapShape; }
            set
            {
                SetProperty(ref _selectedMapShape, value);
                var zone = Model.Zones.FirstOrDefault(x => x.Id == GetZoneId(value));
                if (zone == null)
                {
                    return;
                }

                foreach (var item in Model.Zones)
                {
                    item.IsSelected = item == zone;
                }

                Model.SelectedZone = zone;
            }
        }

        /// <summary>
        /// Zones are numbered from 0 in the configuration's order; a zone with no shape yet (all
        /// its coordinates at zero) is drawn once it gets one.
        /// </summary>
        public Result CreateControls(GeofencingConfiguration configuration)
        {
            Model.OutputControl = Create(configuration.OutputUiControl, x => new StateSwitchControl(x));
            Model.PolygonVersion = configuration.PolygonVersion;
            Model.PolygonPointsCount = configuration.Zones.Select(x => x.PolygonPoints.Count).DefaultIfEmpty().Max();

            foreach (var zoneConfiguration in configuration.Zones)
            {
                var zone = new Geozone((ushort)Model.Zones.Count)
                {
                    Priority = Create(zoneConfiguration.PriorityUiControl, x => new StateSwitchControl(x)),
                    EventType = Create(zoneConfiguration.EventTypeUiControl, x => new StateSwitchControl(x)),
                    EventOnly = Create(zoneConfiguration.EventOnlyUiControl, x => new StateSwitchControl(x)),
                    FrameBorder = Create(zoneConfiguration.FrameBorderUiControl, x => new IntegerUpDownControl(x)),
                    Overspeeding = Create(zoneConfiguration.OverspeedingUiControl, x => new StateSwitchControl(x)),
                    ShapeType = Create(zoneConfiguration.ShapeTypeUiControl, x => new StateSwitchControl(x)),
                    Radius = Create(zoneConfiguration.RadiusUiControl, x => new IntegerUpDownControl(x)),
                    X1 = Create(zoneConfiguration.X1UiControl, x => new DoubleUpDownControl(x)),
                    Y1 = Create(zoneConfiguration.Y1UiControl, x => new DoubleUpDownControl(x)),
                    X2 = Create(zoneConfiguration.X2UiControl, x => new DoubleUpDownControl(x)),
                    Y2 = Create(zoneConfiguration.Y2UiControl, x => new DoubleUpDownControl(x)),
                    MaxAllowedSpeed = Create(zoneConfiguration.MaxAllowedSpeedUiControl, x => new IntegerUpDownControl(x)),
                    SendSmsTo = Create(zoneConfiguration.SendSmsToUiControl, x => new ComboBoxControl(x)),
                    SmsText = Create(zoneConfiguration.SmsTextUiControl, x => new TextBoxControl(x)),
                    Delay = Create(zoneConfiguration.DelayUiControl, x => new IntegerUpDownControl(x)),
                    PolygonShape = new PolygonShape(zoneConfiguration.PolygonPoints
                        .Select((x, i) => new PolygonCoordinate(Create(x.YUiControl, y => new DoubleUpDownControl(y)), Create(x.XUiControl, y => new DoubleUpDownControl(y)), i)))
                };
                Model.Zones.Add(zone);
                RedrawZone(zone);
                zone.PropertyChanged += OnZonePropertyChanged;
            }

            return Result.Ok();
        }

        private void OnZonePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (ShapeProperties.Contains(e.PropertyName))
            {
                RedrawZone((Geozone)sender);
            }
        }

        /// <summary>
        /// A zone already on the map is redrawn from its current shape, so a change of shape type
        /// converts it; a zone left with no shape is taken off the map.
        /// </summary>
        private void RedrawZone(Geozone zone)
        {
            var item = Model.MapShapes.FirstOrDefault(x => GetZoneId(x) == zone.Id);
            var mapShape = item == null
                ? _shapeConstructor.CreateMapGeometry(zone)
                : _shapeConstructor.CreateMapGeometry(zone, item, Model.PolygonVersion);

            if (mapShape == null)
            {
                Model.MapShapes.Remove(item);
            }
            else if (item == null)
            {
                Model.MapShapes.Add(new MapGeometryItem { MapShape = mapShape });
            }
            else
            {
                item.MapShape = mapShape;
            }

            Model.RefreshMapShapes();
        }

        private static int? GetZoneId(MapGeometryItem item)
        {
            var attribute = item?.MapShape.Attributes.FirstOrDefault(x => x.Name == "Id");
            return attribute == null ? (int?)null : Convert.ToInt32(attribute.Value);
        }

        /// <summary>
        /// The control joins the page's controls, whose errors keep the user on the page.
        /// </summary>
        private T Create<T>(UiControl uiControl, Func<UiControl, T> create) where T : ControlBase
        {
            if (uiControl == null)
            {
                return null;
            }

            var control = create(uiControl);
            Model.Controls.Add(control);
            return control;
        }
    }
}
