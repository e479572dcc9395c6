/*
 * Socket network type with localization keys; NotOpen is -1, so Tcp is 0 and Udp is 1.
 */
using System.ComponentModel;

namespace FMB.Configurator.DeviceInternalStatuses.Sockets.Model
{
	public enum NetworkType
	{
		[Description("status.not_open")]NotOpen = -1,
		[Description("status.tcp")]Tcp,
		[Description("status.udp")]Udp
	}
}
