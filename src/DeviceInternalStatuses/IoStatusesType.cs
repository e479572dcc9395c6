/*
 * Which I/O status kind applies: None, Can or Obd.
 */
namespace FMB.Configurator.DeviceInternalStatuses
{
	public enum IoStatusesType
	{
		None,
		Can,
		Obd
	}
}
