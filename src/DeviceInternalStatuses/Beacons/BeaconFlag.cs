/*
 * Combinable bit flags; for example, Rssi | Temperature equals 0x05.
 */
using System;

namespace FMB.Configurator.DeviceInternalStatuses.Beacons
{
	[Flags]
	public enum BeaconFlag : byte
	{
		Rssi = 0x01,
		BatteryVoltage = 0x02,
		Temperature = 0x04,
		IBeacon = 0x20
	}
}
