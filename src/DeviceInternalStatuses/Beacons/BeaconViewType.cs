/*
 * Selects which beacon view to show: none, single beacons or universal beacons.
 */
namespace FMB.Configurator.DeviceInternalStatuses.Beacons
{
	public enum BeaconViewType
	{
		None,
		SingleBeacons,
		UniversalBeacons
	}
}
