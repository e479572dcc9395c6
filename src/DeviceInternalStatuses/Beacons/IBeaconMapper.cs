/*
 * Contract for turning status responses into beacon models.
 */
using System.Collections.Generic;
using SerialPortWrapper;

namespace FMB.Configurator.DeviceInternalStatuses.Beacons
{
    public interface IBeaconMapper
    {
        ICollection<BeaconModelBase> Map(IEnumerable<ResponseValue> responses);
    }
}
