/*
 * Contract for building digital output states from bitmask or string status data.
 */
using System.Collections.Generic;
using UI.Core.Conventions;

namespace FMB.Configurator.DeviceInternalStatuses.Douts
{
    public interface IDoutMapper
    {
        ICollection<Dout> Map(StatusProtocolFeatures statusProtocolFeatures, object dynamicDouts, object defaultDouts);
    }
}
