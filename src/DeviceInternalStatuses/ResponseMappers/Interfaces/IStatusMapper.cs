/*
 * Maps the whole response to MappedStatuses in one call, taking I/O configurations, whether
 * dynamic Douts are supported, and a hardware-info flag.
 */
using Configuration.Generator.Shared.XmlModels;
using FMB.Configurator.DeviceInternalStatuses.ResponseMappers.Results;
using SerialPortWrapper;
using System.Collections.Generic;

namespace FMB.Configurator.DeviceInternalStatuses.ResponseMappers.Interfaces
{
	public interface IStatusMapper
	{
		MappedStatuses Map(List<ResponseValue> response, List<IoConfiguration> ioConfigurations, bool dynamicDoutsSupported, bool hardwareInfoContainsH3);
	}
}
