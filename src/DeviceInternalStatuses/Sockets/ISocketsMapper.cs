/*
 * Contract for mapping socket status responses into socket models and for formatting an IP status
 * value.
 */
using System.Collections.Generic;
using FMB.Configurator.DeviceInternalStatuses.Sockets.Model;
using SerialPortWrapper;

namespace FMB.Configurator.DeviceInternalStatuses.Sockets
{
    public interface ISocketsMapper
    {
        ICollection<SocketsModelBase> Map(List<ResponseValue> responses);
        string ParseIp(InternalStatus ip);
    }
}
