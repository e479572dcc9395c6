/*
 * Plain result containers for mapped device statuses. MappedIoStatuses creates its five lists up
 * front, so callers can add I/O, external, FMS, tachograph and LLS sensor statuses without null
 * checks. Its fields are readonly references, but the lists themselves can still change.
 * MappedStatuses only has public fields with no initialisation, so every member is null until
 * assigned.
 */
using System.Collections.Generic;
using FMB.Configurator.DeviceInternalStatuses.Beacons;
using FMB.Configurator.DeviceInternalStatuses.Douts;
using FMB.Configurator.DeviceInternalStatuses.Sockets.Model;

namespace FMB.Configurator.DeviceInternalStatuses.ResponseMappers.Results
{
	public class MappedIoStatuses
	{
		public readonly ICollection<InternalStatus> IoItemStatuses;
		public readonly ICollection<InternalStatus> IoExternalStatuses;
		public readonly ICollection<InternalStatus> FmsIoStatuses;
		public readonly ICollection<InternalStatus> TachographIoStatuses;
		public readonly ICollection<LlsSensor> LlsSensorsStatuses;

		public MappedIoStatuses()
		{
			IoItemStatuses = new List<InternalStatus>();
			IoExternalStatuses = new List<InternalStatus>();
			FmsIoStatuses = new List<InternalStatus>();
			TachographIoStatuses = new List<InternalStatus>();
			LlsSensorsStatuses = new List<LlsSensor>();
		}
	}

	public class MappedStatuses
	{
		public Dictionary<uint, InternalStatus> InternalStatuses;
		public MappedIoStatuses IoStatuses;
		public ICollection<SocketsModelBase> SocketsStatuses;
		public BeaconsModel BeaconsStatuses;
		public ICollection<Dout> DoutsStatuses;
	}
}
