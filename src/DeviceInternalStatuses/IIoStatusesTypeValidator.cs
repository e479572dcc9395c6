/*
 * Derives an IoStatusesType from internal statuses keyed by id and a presence-support flag.
 */
using System.Collections.Generic;

namespace FMB.Configurator.DeviceInternalStatuses
{
	public interface IIoStatusesTypeValidator
	{
		IoStatusesType Validate(Dictionary<uint, InternalStatus> internalStatuses, bool lvCanObdPresenceSupported);
	}
}
