/*
 * Socket numbers Zero to Five, with values 0 to 5, each carrying a localization key in its
 * Description attribute.
 */
using System.ComponentModel;

namespace FMB.Configurator.DeviceInternalStatuses.Sockets.Model
{
	public enum SocketNumber
	{
		[Description("status.socket_0")]Zero,
		[Description("status.socket 1")]One,
		[Description("status.socket 2")]Two,
		[Description("status.socket 3")]Three,
		[Description("status.socket 4")]Four,
		[Description("status.socket 5")]Five
	}
}
