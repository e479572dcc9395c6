/*
 * Tries to parse one response value into a single or universal beacon and reports success.
 */
using SerialPortWrapper;

namespace FMB.Configurator.DeviceInternalStatuses.Beacons
{
	public interface IBeaconParser
	{
		bool TryParseSingle(ResponseValue response, out BeaconModelBase beacon);
		bool TryParseUniversal(ResponseValue response, out BeaconModelBase beacon);
	}
}
