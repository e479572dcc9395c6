/*
 * Maps response values to internal statuses keyed by unsigned id, given a hardware-info flag.
 */
using SerialPortWrapper;
using System.Collections.Generic;

namespace FMB.Configurator.DeviceInternalStatuses.ResponseMappers.Interfaces
{
	public interface IInternalStatusesMapper
	{
		Dictionary<uint, InternalStatus> Map(IEnumerable<ResponseValue> response, bool hardwareInfoContainsH3);
	}
}
