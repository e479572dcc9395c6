/*
 * View model exposing a single BeaconsModel for binding; replacing it goes through SetProperty.
 */
using Teltonika.WPF.Base;

namespace FMB.Configurator.DeviceInternalStatuses.TabControl.BeaconStatuses
{
    public class BeaconStatusesViewModel : ViewModel
    {
        private Beacons.BeaconsModel _beaconsModel;
        
        public Beacons.BeaconsModel BeaconsModel
        {
            get => _beaconsModel;
            set => SetProperty(ref _beaconsModel, value);
        }
    }
}
