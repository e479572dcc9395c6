/*
 * Socket state Closed (0) or Open (1), with localization keys.
 */
using System.ComponentModel;

namespace FMB.Configurator.DeviceInternalStatuses.Sockets.Model
{
	public enum Status
	{
		[Description("status.closed")]Closed,
		[Description("status.open")]Open
	}
}
