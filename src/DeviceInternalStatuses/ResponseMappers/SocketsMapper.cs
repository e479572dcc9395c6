/*
 * Turns raw socket status responses into socket models for up to six sockets. The constructor
 * seeds a dictionary that maps status IDs to named InternalStatus entries. Map overwrites the
 * matching entries with response values, passes each socket's entries to a per-socket method, and
 * keeps the non-null results in socket order. Sockets 0 and 1 may carry a usage, sockets 2 and 3
 * need one, and sockets 4 and 5 have none. The dictionary is instance state, so values from an
 * earlier Map call remain for IDs missing from a later response.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using FMB.Configurator.DeviceInternalStatuses.ResponseMappers.Interfaces;
using FMB.Configurator.DeviceInternalStatuses.Sockets.Model;
using SerialPortWrapper;
using UI.Core.Communication.Responses.AdvancedResponses;

namespace FMB.Configurator.DeviceInternalStatuses.ResponseMappers
{
	public class SocketsMapper : ISocketsMapper
	{
		/// <summary>
		/// Every ID that Map looks up must stay in this dictionary, or the indexer throws
		/// KeyNotFoundException.
		/// </summary>
		private readonly Dictionary<uint, InternalStatus> _socketStatuses;

		public SocketsMapper()
		{
			// Entries are seeded with a name and group only. The usage IDs are not contiguous: 548
			// and 549 belong to sockets 0 and 1, 554 and 555 to sockets 2 and 3.
			_socketStatuses = new Dictionary<uint, InternalStatus>
			{
				// Socket 0
				{ 517, new InternalStatus("status.sock_0_status", InternalStatusGroup.Sockets) },
				{ 518, new InternalStatus("status.sock_0_type", InternalStatusGroup.Sockets) },
				{ 519, new InternalStatus("status.sock_0_IP", InternalStatusGroup.Sockets) },
				{ 520, new InternalStatus("status.sock_0_port", InternalStatusGroup.Sockets) },
				{ 548, new InternalStatus("status.sock_0_usage type", InternalStatusGroup.Sockets) },

				// Socket 1
				{ 521, new InternalStatus("status.sock_1_status", InternalStatusGroup.Sockets) },
				{ 522, new InternalStatus("status.sock_1_type", InternalStatusGroup.Sockets) },
				{ 523, new InternalStatus("status.sock_1_IP", InternalStatusGroup.Sockets) },
				{ 524, new InternalStatus("status.sock_1_port", InternalStatusGroup.Sockets) },
				{ 549, new InternalStatus("status.sock_1_usage type", InternalStatusGroup.Sockets) },

				// Socket 2
				{ 525, new InternalStatus("status.sock_2_status", InternalStatusGroup.Sockets) },
				{ 526, new InternalStatus("status.sock_2_type", InternalStatusGroup.Sockets) },
				{ 527, new InternalStatus("status.sock_2_IP", InternalStatusGroup.Sockets) },
				{ 528, new InternalStatus("status.sock_2_port", InternalStatusGroup.Sockets) },

				// Socket 3
				{ 529, new InternalStatus("status.sock_3_status", InternalStatusGroup.Sockets) },
				{ 530, new InternalStatus("status.sock_3_type", InternalStatusGroup.Sockets) },
				{ 531, new InternalStatus("status.sock_3_IP", InternalStatusGroup.Sockets) },
				{ 532, new InternalStatus("status.sock_3_port", InternalStatusGroup.Sockets) },

				// Socket 4
				{ 533, new InternalStatus("status.sock_4_status", InternalStatusGroup.Sockets) },
				{ 534, new InternalStatus("status.sock_4_type", InternalStatusGroup.Sockets) },
				{ 535, new InternalStatus("status.sock_4_IP", InternalStatusGroup.Sockets) },
				{ 536, new InternalStatus("status.sock_4_port", InternalStatusGroup.Sockets) },
				
				// Socket 5
				{ 537, new InternalStatus("status.sock_5_status", InternalStatusGroup.Sockets) },
				{ 538, new InternalStatus("status.sock_5_type", InternalStatusGroup.Sockets) },
				{ 539, new InternalStatus("status.sock_5_IP", InternalStatusGroup.Sockets) },
				{ 540, new InternalStatus("status.sock_5_port", InternalStatusGroup.Sockets) },

				{ 554, new InternalStatus("status.sock_2_usage type", InternalStatusGroup.Sockets) },
				{ 555, new InternalStatus("status.sock_3_usage type", InternalStatusGroup.Sockets) },
			};
		}

		public ICollection<SocketsModelBase> Map(IEnumerable<ResponseValue> response)
		{
			// This is an inner join on ID, so response keys not in the dictionary are dropped. A
			// value that is not StatusData throws InvalidCastException. ToList materialises the
			// join before any entry is replaced, so the dictionary is not modified while the join
			// still enumerates it. If the response repeats a key, the later value wins.
			_socketStatuses.Join(response, x => x.Key, y => (uint)y.Key,
					(x, y) =>
						new
						{
							x.Key,
							Status = new InternalStatus(x.Value.Name,
								((StatusData)y.Value).ConvertedValue, x.Value.Group)
						}).ToList().ForEach(x => _socketStatuses[x.Key] = x.Status);

			var socketsStatus = new List<SocketsModelBase>();

			var socket0 = MapSocket0(_socketStatuses[517], _socketStatuses[518],
				_socketStatuses[519], _socketStatuses[520], _socketStatuses[548]);
				
			var socket1 = MapSocket1(_socketStatuses[521], _socketStatuses[522],
				_socketStatuses[523], _socketStatuses[524], _socketStatuses[549]);

			var socket2 = MapSocket2_3(_socketStatuses[525], _socketStatuses[526],
				_socketStatuses[527], _socketStatuses[528], _socketStatuses[554]);

			var socket3 = MapSocket2_3(_socketStatuses[529], _socketStatuses[530],
				_socketStatuses[531], _socketStatuses[532], _socketStatuses[555]);

			var socket4 = MapSocket(_socketStatuses[533], _socketStatuses[534],
				_socketStatuses[535], _socketStatuses[536], SocketNumber.Four);

			var socket5 = MapSocket(_socketStatuses[537], _socketStatuses[538],
				_socketStatuses[539], _socketStatuses[540], SocketNumber.Five);

			// Sockets that map to null are skipped, so a position in the list does not match the
			// socket number.
			if (socket0 != null)
				socketsStatus.Add(socket0);

			if (socket1 != null)
				socketsStatus.Add(socket1);

			if (socket2 != null)
				socketsStatus.Add(socket2);

			if (socket3 != null)
				socketsStatus.Add(socket3);

			if (socket4 != null)
				socketsStatus.Add(socket4);

			if (socket5 != null)
				socketsStatus.Add(socket5);

			return socketsStatus;
		}

		/// <summary>
		/// Returns null for a missing or closed status. Otherwise it builds an open model whose IP,
		/// type and port may each be null when unparsable.
		/// </summary>
		private SocketsModelBase MapSocket(
			InternalStatus status, InternalStatus type,
			InternalStatus ip, InternalStatus port, SocketNumber number)
		{
			if (status.Value == null
				|| IsStatusClosed(status))
			{
				return null;
			}

			var localIp = ParseIp(ip);
			var networkType = ParseNetworkType(type);
			var localPort = ParsePort(port);
			return new SocketsModelWithoutUsage(localIp, networkType, localPort, Status.Open, number);
		}

		/// <summary>
		/// Calls that pass SocketNumber bind to the other overload through an identity conversion.
		/// Any other enum argument lands here and is stored as the usage.
		/// </summary>
		private SocketsModelBase MapSocket(
			InternalStatus status, InternalStatus type,
			InternalStatus ip, InternalStatus port, Enum usage)
		{
			if (status.Value == null
				|| IsStatusClosed(status))
			{
				return null;
			}

			var localIp = ParseIp(ip);
			var networkType = ParseNetworkType(type);
			var localPort = ParsePort(port);
			return new SocketsModelWithUsage(localIp, networkType, localPort, Status.Open, usage);
		}

		private static string ParsePort(InternalStatus port)
		{
			// The port is the value's text unchanged, so 8080 gives "8080", and a missing value
			// gives null.
			return port?.Value?.ToString();
		}

		private static NetworkType? ParseNetworkType(InternalStatus type)
		{
			// Enum.TryParse accepts member names or numeric text, and numeric text parses even
			// when it matches no defined member.
			if (type.Value == null
				|| !Enum.TryParse(type.Value.ToString(), out NetworkType networkType))
			{
				return null;
			}

			return networkType;
		}

		public string ParseIp(InternalStatus ip)
		{
			if (ip.Value != null
				 && uint.TryParse(ip.Value.ToString(), out uint uIpRepresentation))
			{
				return new IPAddress(uIpRepresentation).ToString();
			}

			return null;
		}

		private SocketsModelBase MapSocket1(
			InternalStatus status, InternalStatus type,
			InternalStatus ip, InternalStatus port, InternalStatus usage)
		{
			// Usage is parsed before the status check but only matters when the socket is open. A
			// closed or missing socket 1 gives null.
			Sock1Usage? socket1Usage = null;
			if (usage.Value != null
				&& Enum.TryParse(usage.Value.ToString(), out Sock1Usage sock1Usage))
			{
				socket1Usage = sock1Usage;
			}

			if (status.Value == null)
			{
				return null;
			}

			if (!IsStatusClosed(status))
			{
				// When usage is missing or unparsable, the model is built with SocketNumber.One.
				return socket1Usage == null
					? MapSocket(status, type, ip, port, SocketNumber.One)
					: MapSocket(status, type, ip, port, socket1Usage.Value);
			}
			return null;
		}

		private SocketsModelBase MapSocket0(
			InternalStatus status, InternalStatus type,
			InternalStatus ip, InternalStatus port, InternalStatus usage)
		{
			Sock0Usage? socket0Usage = null;
			if (usage.Value != null
				&& Enum.TryParse(usage.Value.ToString(), out Sock0Usage sock0Usage))
			{
				socket0Usage = sock0Usage;
			}

			if (status.Value == null)
			{
				return null;
			}

			if (!IsStatusClosed(status))
			{
				return !socket0Usage.HasValue
					? MapSocket(status, type, ip, port, SocketNumber.Zero)
					: MapSocket(status, type, ip, port, socket0Usage.Value);
			}

			// Unlike socket 1, a closed socket 0 is still reported, with no IP, type or port,
			// under its usage when one is known.
			return socket0Usage.HasValue
				? new SocketsModelWithUsage(null, null, null, Status.Closed, socket0Usage.Value)
				: new SocketsModelWithoutUsage(null, null, null, Status.Closed, SocketNumber.Zero);
		}

		private SocketsModelBase MapSocket2_3(
			InternalStatus status, InternalStatus type,
			InternalStatus ip, InternalStatus port, InternalStatus usage)
		{
			Sock23Usage? sock23Usage = null;
			if (usage.Value != null
				&& Enum.TryParse(usage.Value.ToString(), out Sock23Usage sock2and3Usage))
			{
				sock23Usage = sock2and3Usage;
			}

			if (status.Value == null)
			{
				return null;
			}

			// Sockets 2 and 3 are reported only when their usage parses to something other than
			// Disabled. Without one they are dropped, even when open.
			if (!sock23Usage.HasValue)
				return null;

			if (sock23Usage == Sock23Usage.Disabled)
				return null;

			if (!IsStatusClosed(status))
			{
				return MapSocket(status, type, ip, port, sock23Usage.Value);
			}
			// A closed socket with a usage is kept as a Closed entry with no address details.
			return new SocketsModelWithUsage(null, null, null, Status.Closed, sock23Usage.Value);
		}

		private static bool IsStatusClosed(InternalStatus status)
		{
			// The parse result is ignored, so unparsable text leaves default(Status). Callers
			// check status.Value for null first, because ToString on null would throw.
			Enum.TryParse(status.Value.ToString(), out Status parsedStatus);
			return parsedStatus == Status.Closed;
		}
	}
}
