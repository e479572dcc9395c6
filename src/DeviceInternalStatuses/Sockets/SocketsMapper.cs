/*
 * Maps device status responses for up to six network sockets into socket models. A dictionary
 * keyed by status id holds each socket's status, type, IP and port, plus a usage entry for sockets
 * 0 to 3. Map overwrites the entries whose ids appear in the responses and then hands each
 * socket's entries to that socket's rule. The dictionary lives as long as the mapper, so an id
 * missing from a later response keeps its earlier value. Sockets 0 and 1 fall back to a model
 * without usage when usage won't parse, sockets 2 and 3 need a usage other than Disabled, and
 * sockets 4 and 5 never carry one.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net;
using FMB.Configurator.DeviceInternalStatuses.Sockets.Model;
using SerialPortWrapper;
using UI.Core.Communication.Responses.AdvancedResponses;

namespace FMB.Configurator.DeviceInternalStatuses.Sockets
{
    public class SocketsMapper : ISocketsMapper
    {
        /// <summary>
        /// Map writes back into this field, so it is state shared across calls.
        /// </summary>
        private readonly Dictionary<uint, InternalStatus> _socketStatuses;

        public SocketsMapper()
        {
            // Every id that Map reads must be present here, or the indexer throws
            // KeyNotFoundException. The usage ids for sockets 2 and 3 are 554 and 555, apart from
            // 548 and 549.
            _socketStatuses = new Dictionary<uint, InternalStatus>
            {
                { 517, new InternalStatus("status.sock_0_status", InternalStatusGroup.Sockets) },
                { 518, new InternalStatus("status.sock_0_type", InternalStatusGroup.Sockets) },
                { 519, new InternalStatus("status.sock_0_IP", InternalStatusGroup.Sockets) },
                { 520, new InternalStatus("status.sock_0_port", InternalStatusGroup.Sockets) },
                { 548, new InternalStatus("status.sock_0_usage type", InternalStatusGroup.Sockets) },

                { 521, new InternalStatus("status.sock_1_status", InternalStatusGroup.Sockets) },
                { 522, new InternalStatus("status.sock_1_type", InternalStatusGroup.Sockets) },
                { 523, new InternalStatus("status.sock_1_IP", InternalStatusGroup.Sockets) },
                { 524, new InternalStatus("status.sock_1_port", InternalStatusGroup.Sockets) },
                { 549, new InternalStatus("status.sock_1_usage type", InternalStatusGroup.Sockets) },

                { 525, new InternalStatus("status.sock_2_status", InternalStatusGroup.Sockets) },
                { 526, new InternalStatus("status.sock_2_type", InternalStatusGroup.Sockets) },
                { 527, new InternalStatus("status.sock_2_IP", InternalStatusGroup.Sockets) },
                { 528, new InternalStatus("status.sock_2_port", InternalStatusGroup.Sockets) },

                { 529, new InternalStatus("status.sock_3_status", InternalStatusGroup.Sockets) },
                { 530, new InternalStatus("status.sock_3_type", InternalStatusGroup.Sockets) },
                { 531, new InternalStatus("status.sock_3_IP", InternalStatusGroup.Sockets) },
                { 532, new InternalStatus("status.sock_3_port", InternalStatusGroup.Sockets) },

                { 533, new InternalStatus("status.sock_4_status", InternalStatusGroup.Sockets) },
                { 534, new InternalStatus("status.sock_4_type", InternalStatusGroup.Sockets) },
                { 535, new InternalStatus("status.sock_4_IP", InternalStatusGroup.Sockets) },
                { 536, new InternalStatus("status.sock_4_port", InternalStatusGroup.Sockets) },

                { 537, new InternalStatus("status.sock_5_status", InternalStatusGroup.Sockets) },
                { 538, new InternalStatus("status.sock_5_type", InternalStatusGroup.Sockets) },
                { 539, new InternalStatus("status.sock_5_IP", InternalStatusGroup.Sockets) },
                { 540, new InternalStatus("status.sock_5_port", InternalStatusGroup.Sockets) },

                { 554, new InternalStatus("status.sock_2_usage type", InternalStatusGroup.Sockets) },
                { 555, new InternalStatus("status.sock_3_usage type", InternalStatusGroup.Sockets) }
            };
        }

        public ICollection<SocketsModelBase> Map(List<ResponseValue> responses)
        {
            // Join keeps only responses whose key matches a known id. Each replacement keeps the
            // entry's name and group and takes the response's converted value. ToList completes
            // the join before ForEach writes into the dictionary that the join reads.
            _socketStatuses
                .Join(responses, x => x.Key, y => (uint) y.Key, (x, y) => new { x.Key, Status = new InternalStatus(x.Value.Name, ((StatusData) y.Value).ConvertedValue, x.Value.Group) })
                .ToList()
                .ForEach(x => _socketStatuses[x.Key] = x.Status);

            var results = new List<SocketsModelBase>();

            var socket0 = MapSocket0(_socketStatuses[517], _socketStatuses[518], _socketStatuses[519], _socketStatuses[520], _socketStatuses[548]);
            var socket1 = MapSocket1(_socketStatuses[521], _socketStatuses[522], _socketStatuses[523], _socketStatuses[524], _socketStatuses[549]);
            // Sockets 2 and 3 share one rule and differ only in their ids.
            var socket2 = MapSocket2_3(_socketStatuses[525], _socketStatuses[526], _socketStatuses[527], _socketStatuses[528], _socketStatuses[554]);
            var socket3 = MapSocket2_3(_socketStatuses[529], _socketStatuses[530], _socketStatuses[531], _socketStatuses[532], _socketStatuses[555]);
            var socket4 = MapSocket(_socketStatuses[533], _socketStatuses[534], _socketStatuses[535], _socketStatuses[536], SocketNumber.Four);
            var socket5 = MapSocket(_socketStatuses[537], _socketStatuses[538], _socketStatuses[539], _socketStatuses[540], SocketNumber.Five);

            // Sockets are added in the fixed order 0 to 5, and any socket whose rule returned null
            // is left out.
            if (socket0 != null) results.Add(socket0);
            if (socket1 != null) results.Add(socket1);
            if (socket2 != null) results.Add(socket2);
            if (socket3 != null) results.Add(socket3);
            if (socket4 != null) results.Add(socket4);
            if (socket5 != null) results.Add(socket5);

            return results;
        }

        private SocketsModelBase MapSocket(InternalStatus status, InternalStatus type, InternalStatus ip, InternalStatus port, SocketNumber number)
        {
            // A null or closed status drops the socket, so every model built here is labelled
            // Status.Open.
            if (status.Value == null || IsStatusClosed(status)) return null;
            var socketIp = ParseIp(ip);
            var networkType = ParseNetworkType(type);
            var socketPort = ParsePort(port);

            return new SocketsModelWithoutUsage(socketIp, networkType, socketPort, Status.Open, number);
        }

        /// <summary>
        /// Callers pass a nullable usage, which boxes to its enum value and binds here. A
        /// SocketNumber argument binds to the overload above, because that overload takes its exact
        /// type.
        /// </summary>
        private SocketsModelBase MapSocket(InternalStatus status, InternalStatus type, InternalStatus ip, InternalStatus port, System.Enum usage)
        {
            if (status.Value == null || IsStatusClosed(status)) return null;

            var socketIp = ParseIp(ip);
            var networkType = ParseNetworkType(type);
            var socketPort = ParsePort(port);

            return new SocketsModelWithUsage(socketIp, networkType, socketPort, Status.Open, usage);
        }

        private static string ParsePort(InternalStatus port)
        {
            // Returns null when the entry or its value is null; otherwise it returns the value's
            // text as is, with no range check.
            return port?.Value?.ToString();
        }

        private static NetworkType? ParseNetworkType(InternalStatus type)
        {
            // Enum.TryParse accepts member names and also any numeric text, defined or not. Text
            // that fails to parse gives null rather than a default member.
            return type.Value != null && System.Enum.TryParse(type.Value.ToString(), out NetworkType networkType) ? networkType : (NetworkType?) null;
        }

        public string ParseIp(InternalStatus ip)
        {
            // The value is read as a uint and given to IPAddress(long), which uses its in-memory
            // byte order. On a little-endian machine, 16777343 (0x0100007F) prints as 127.0.0.1.
            // Text that isn't a uint gives null.
            if (ip.Value != null && uint.TryParse(ip.Value.ToString(), out uint intIp)) return new IPAddress(intIp).ToString();
            return null;
        }

        private SocketsModelBase MapSocket1(InternalStatus status, InternalStatus type, InternalStatus ip, InternalStatus port, InternalStatus usage)
        {
            // An unparsable usage falls back to a model without usage, labelled SocketNumber.One.
            Sock1Usage? socket1Usage = null;
            // Usage is parsed before the status check, but it only matters when the status is
            // open.
            if (usage.Value != null && System.Enum.TryParse(usage.Value.ToString(), out Sock1Usage sock1Usage)) socket1Usage = sock1Usage;

            if (status.Value == null) return null;

            if (!IsStatusClosed(status))
            {
                return socket1Usage == null
                    ? MapSocket(status, type, ip, port, SocketNumber.One)
                    : MapSocket(status, type, ip, port, socket1Usage);
            }

            // A closed socket 1 is left out entirely, unlike socket 0.
            return null;
        }

        private SocketsModelBase MapSocket0(InternalStatus status, InternalStatus type, InternalStatus ip, InternalStatus port, InternalStatus usage)
        {
            Sock0Usage? socket0Usage = null;
            // A usage that won't parse leaves this null, which selects the SocketNumber.Zero
            // labelling.
            if (usage.Value != null && System.Enum.TryParse(usage.Value.ToString(), out Sock0Usage sock0Usage)) socket0Usage = sock0Usage;

            if (status.Value == null) return null;

            if (!IsStatusClosed(status))
            {
                return socket0Usage == null
                    ? MapSocket(status, type, ip, port, SocketNumber.Zero)
                    : MapSocket(status, type, ip, port, socket0Usage);
            }

            // A closed socket 0 still yields a model with Status.Closed and no address, type or
            // port, so it stays listed. A null status drops it.
            return socket0Usage == null ? (SocketsModelBase) new SocketsModelWithoutUsage(null, null, null, Status.Closed, SocketNumber.Zero) : new SocketsModelWithUsage(null, null, null, Status.Closed, socket0Usage);
        }

        private SocketsModelBase MapSocket2_3(InternalStatus status, InternalStatus type, InternalStatus ip, InternalStatus port, InternalStatus usage)
        {
            Sock23Usage? socket23Usage = null;
            if (usage.Value != null && System.Enum.TryParse(usage.Value.ToString(), out Sock23Usage sock23Usage)) socket23Usage = sock23Usage;
            if (status.Value == null) return null;
            // With no parsable usage, or with Disabled, sockets 2 and 3 are dropped whatever their
            // status.
            if (socket23Usage == null) return null;
            if (socket23Usage == Sock23Usage.Disabled) return null;

            if (!IsStatusClosed(status)) return MapSocket(status, type, ip, port, socket23Usage);

            // A closed socket with an enabled usage is still listed, as Closed.
            return new SocketsModelWithUsage(null, null, null, Status.Closed, socket23Usage);
        }

        private static bool IsStatusClosed(InternalStatus status)
        {
            // Callers check status.Value for null first. The parse result is ignored, so only text
            // that parses to Status.Closed, or a failed parse if Closed is the enum's zero value,
            // counts as closed.
            System.Enum.TryParse(status.Value.ToString(), out Status socketStatus);
            return socketStatus == Status.Closed;
        }
    }
}
