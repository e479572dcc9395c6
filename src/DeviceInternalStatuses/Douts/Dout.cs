/*
 * Bindable model of one digital output: a zero-based index and an ON/OFF state, both set through
 * the base SetProperty.
 */
using Teltonika.WPF.Base;

namespace FMB.Configurator.DeviceInternalStatuses.Douts
{
    public class Dout : Model
    {
        private int _id;
        private DoutState _state;

        public int Id
        {
            get => _id;
            set => SetProperty(ref _id, value);
        }

        /// <summary>
        /// One-based number for display, so Id 0 shows as 1.
        /// </summary>
        public int DisplayId => _id + 1;

        public DoutState State
        {
            get => _state;
            set => SetProperty(ref _state, value);
        }
    }
}
