/*
 * Exposes the IO item statuses as one collection for binding; assigning a new collection goes
 * through SetProperty.
 */
using System.Collections.Generic;
using Teltonika.WPF.Base;

namespace FMB.Configurator.DeviceInternalStatuses.TabControl.IoStatuses
{
    public class IoStatusesViewModel : ViewModel
    {
        private ICollection<InternalStatus> _ioItemStatuses;

        public ICollection<InternalStatus> IoItemStatuses
        {
            get => _ioItemStatuses;
            set => SetProperty(ref _ioItemStatuses, value);
        }
    }
}
