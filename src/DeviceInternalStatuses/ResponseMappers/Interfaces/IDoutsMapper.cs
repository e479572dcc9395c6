/*
 * Builds the Dout list from dynamic and default data, given whether dynamic Douts are supported.
 */
using FMB.Configurator.DeviceInternalStatuses.Douts;
using System.Collections.Generic;

namespace FMB.Configurator.DeviceInternalStatuses.ResponseMappers.Interfaces
{
	public interface IDoutsMapper
	{
		ICollection<Dout> Map(bool dynamicDoutsSupported, object dynamicDouts, object defaultDouts);
	}
}
