/*
 * The two states of a Dout: ON (0) and OFF (1).
 */
namespace FMB.Configurator.DeviceInternalStatuses.Douts
{
	public enum DoutState
	{
		ON,
		OFF
	}
}
