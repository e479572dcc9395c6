/*
 * Turns a collection of device response values into one BeaconsModel.
 */
using System.Collections.Generic;
using FMB.Configurator.DeviceInternalStatuses.Beacons;
using SerialPortWrapper;

namespace FMB.Configurator.DeviceInternalStatuses.ResponseMappers.Interfaces
{
	public interface IBeaconsMapper
	{
		BeaconsModel Map(ICollection<ResponseValue> responseValues);
	}
}
