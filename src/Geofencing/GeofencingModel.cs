/*
 * Holds the bindable state of the geofencing page. PolygonCoordinate pairs two numeric editor
 * controls with an id and can reset both. GeofencingModel carries the zone list, the shapes drawn
 * on the map, the chosen zone and two polygon counters. Every setter goes through SetProperty, so
 * views bound to these properties are notified when a value is replaced.
 */
using System.Collections.ObjectModel;
using Teltonika.MapControl.Shapes;
using Teltonika.WPF.Base;
using UI.Core.Factory.Controls;
using UI.Core.Interfaces;

namespace FMB.Configurator.Geofencing
{
    public class PolygonCoordinate : Model
    {
        private DoubleUpDownControl _xCoordinate;
        private DoubleUpDownControl _yCoordinate;

        private int _id;

        public DoubleUpDownControl xCoordinate
        {
            get { return _xCoordinate; }
            set { SetProperty(ref _xCoordinate, value); }
        }

        public DoubleUpDownControl yCoordinate
        {
            get { return _yCoordinate; }
            set { SetProperty(ref _yCoordinate, value); }
        }

        public int Id
        {
            get { return _id; }
            set { SetProperty(ref _id, value); }
        }

        /// <summary>
        /// Takes the y control before the x control, the reverse of the property order, so
        /// positional callers must keep that order; id defaults to 0.
        /// </summary>
        public PolygonCoordinate(DoubleUpDownControl yCoordinate, DoubleUpDownControl xCoordinate, int id = 0)
        {
            _yCoordinate = yCoordinate;
            _xCoordinate = xCoordinate;
            _id = id;
        }

        /// <summary>
        /// Both controls must be assigned, since neither is checked for null here.
        /// </summary>
        public void ResetToDefault()
        {
            yCoordinate.ResetToDefault();
            xCoordinate.ResetToDefault();
        }
    }

    public class GeofencingModel : ConfigurableModelAbstract
    {
        private StateSwitchControl _outputControl;
        private ObservableCollection<Geozone> _zones;
        private ObservableCollection<MapGeometryItem> _mapShapes;
        private Geozone _selectedZone;
        private int _polygonPointsCount;
        private int _polygonVersion;

        /// <summary>
        /// Both collections start empty rather than null, so bindings and code adding zones or
        /// shapes can use them right after construction.
        /// </summary>
        public GeofencingModel()
        {
            Zones = new ObservableCollection<Geozone>();
            MapShapes = new ObservableCollection<MapGeometryItem>();
        }

        public StateSwitchControl OutputControl
        {
            get { return _outputControl; }
            set { SetProperty(ref _outputControl, value); }
        }

        public ObservableCollection<Geozone> Zones
        {
            get { return _zones; }
            set { SetProperty(ref _zones, value); }
        }

        public ObservableCollection<MapGeometryItem> MapShapes
        {
            get { return _mapShapes; }
            set { SetProperty(ref _mapShapes, value); }
        }

        public Geozone SelectedZone
        {
            get { return _selectedZone; }
            set { SetProperty(ref _selectedZone, value); }
        }

        public int PolygonPointsCount
        {
            get { return _polygonPointsCount; }
            set { SetProperty(ref _polygonPointsCount, value); }
        }

        public int PolygonVersion
        {
            get { return _polygonVersion; }
            set { SetProperty(ref _polygonVersion, value); }
        }

        /// <summary>
        /// Raises a change for MapShapes without replacing the collection, which makes bindings
        /// re-read it after its contents were changed in place.
        /// </summary>
        public void RefreshMapShapes()
        {
            OnPropertyChanged("MapShapes");
        }
    }
}
