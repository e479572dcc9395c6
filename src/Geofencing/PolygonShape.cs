using System.Collections.Generic;
using System.Collections.ObjectModel;
using Teltonika.WPF.Base;

namespace FMB.Configurator.Geofencing
{
    /// <summary>
    /// A zone's polygon; a new value of any of its coordinates is raised as a change of
    /// Coordinates.
    /// </summary>
    public class PolygonShape : Model
    {
        public PolygonShape(IEnumerable<PolygonCoordinate> coordinates)
        {
            Coordinates = new ObservableCollection<PolygonCoordinate>(coordinates);
            foreach (var coordinate in Coordinates)
            {
                coordinate.xCoordinate.Property.PropertyChanged += (s, a) => OnPropertyChanged(nameof(Coordinates));
                coordinate.yCoordinate.Property.PropertyChanged += (s, a) => OnPropertyChanged(nameof(Coordinates));
            }
        }

        public ObservableCollection<PolygonCoordinate> Coordinates { get; }

        public void ResetToDefault()
        {
            foreach (var coordinate in Coordinates)
            {
                coordinate.ResetToDefault();
            }
        }
    }
}
