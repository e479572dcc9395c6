/*
 * Groups internal statuses into sections such as device info, GNSS, GSM, records, sockets and I/O.
 */
namespace FMB.Configurator.DeviceInternalStatuses
{
	public enum InternalStatusGroup
	{
		Internal,
		DeviceInfo,
		GnssStatus,
		SatellitesVisible,
		SatellitesInUse,
		Location,
		GsmStatus,
		GprsTraffic,
		Records,
		SmsCount,
		Sockets,
		IoInfo,
		ObdLvcanInfo,
		Maintanence
	}
}
