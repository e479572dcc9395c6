/*
 * Lists the beacon kinds: EddyStone, IBeacon and Universal.
 */
namespace FMB.Configurator.DeviceInternalStatuses.Beacons
{
	public enum BeaconType
	{
		EddyStone,
		IBeacon,
		Universal
	}
}
