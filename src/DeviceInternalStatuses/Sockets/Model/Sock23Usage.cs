/*
 * Server roles Disabled (0), Backup (1) and Duplicate (2), each with a localization key.
 */
using System.ComponentModel;

namespace FMB.Configurator.DeviceInternalStatuses.Sockets.Model
{
	public enum Sock23Usage
	{
		[Description("status.disabled_server")]Disabled,
		[Description("status.backup_server")]Backup,
		[Description("status.duplicate_server")]Duplicate
	}
}
