/*
 * Exposes the FMS IO statuses as one collection for binding; assigning a new collection goes
 * through SetProperty.
 */
using System.Collections.Generic;
using Teltonika.WPF.Base;

namespace FMB.Configurator.DeviceInternalStatuses.TabControl.FmsStatuses
{
    public class FmsStatusesViewModel : ViewModel
    {
        private ICollection<InternalStatus> _fmsIoItemStatuses;

        public ICollection<InternalStatus> FmsIoItemStatuses
        {
            get => _fmsIoItemStatuses;
            set => SetProperty(ref _fmsIoItemStatuses, value);
        }
    }
}
