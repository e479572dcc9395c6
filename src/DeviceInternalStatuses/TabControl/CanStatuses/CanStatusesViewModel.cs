/*
 * Bindable holder for CAN adapter details (program number, software version, adapter name and id)
 * plus a collection of external IO statuses. It does no work of its own: code outside this class
 * assigns each property, and every setter passes through SetProperty.
 */
using System.Collections.Generic;
using Teltonika.WPF.Base;

namespace FMB.Configurator.DeviceInternalStatuses.TabControl.CanStatuses
{
    public class CanStatusesViewModel : ViewModel
    {
        private InternalStatus _programNumber;
        private InternalStatus _softwareVersion;
        private InternalStatus _adapterName;
        private InternalStatus _adapterId;
        private ICollection<InternalStatus> _ioItemExternalStatuses;

        public InternalStatus ProgramNumber
        {
            get => _programNumber;
            set => SetProperty(ref _programNumber, value);
        }

        public InternalStatus SoftwareVersion
        {
            get => _softwareVersion;
            set => SetProperty(ref _softwareVersion, value);
        }

        public InternalStatus AdapterName
        {
            get => _adapterName;
            set => SetProperty(ref _adapterName, value);
        }

        public InternalStatus AdapterId
        {
            get => _adapterId;
            set => SetProperty(ref _adapterId, value);
        }

        /// <summary>
        /// Only replacing the whole collection goes through SetProperty; edits made inside the
        /// collection do not.
        /// </summary>
        public ICollection<InternalStatus> IoItemExternalStatuses
        {
            get => _ioItemExternalStatuses;
            set => SetProperty(ref _ioItemExternalStatuses, value);
        }
    }
}
