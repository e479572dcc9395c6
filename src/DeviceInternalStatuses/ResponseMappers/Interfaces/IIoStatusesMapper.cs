/*
 * Maps raw response values to MappedIoStatuses using I/O configurations and the internal statuses,
 * so the internal statuses have to be mapped first.
 */
using Configuration.Generator.Shared.XmlModels;
using FMB.Configurator.DeviceInternalStatuses.ResponseMappers.Results;
using SerialPortWrapper;
using System.Collections.Generic;

namespace FMB.Configurator.DeviceInternalStatuses.ResponseMappers.Interfaces
{
	public interface IIoStatusesMapper
	{
		MappedIoStatuses Map(List<ResponseValue> response, IEnumerable<IoConfiguration> ioConfigurations, Dictionary<uint, InternalStatus> internalStatuses);
	}
}
