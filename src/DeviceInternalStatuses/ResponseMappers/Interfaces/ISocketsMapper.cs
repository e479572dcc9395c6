/*
 * Maps response values to socket models and formats an IP address held in an internal status as a
 * string.
 */
using FMB.Configurator.DeviceInternalStatuses.Sockets.Model;
using SerialPortWrapper;
using System.Collections.Generic;

namespace FMB.Configurator.DeviceInternalStatuses.ResponseMappers.Interfaces
{
	public interface ISocketsMapper
	{
		ICollection<SocketsModelBase> Map(IEnumerable<ResponseValue> response);
		string ParseIp(InternalStatus ip);
	}
}
