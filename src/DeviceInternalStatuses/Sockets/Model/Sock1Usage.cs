/*
 * Usage values with localization keys: None is 0, followed by two firmware download modes and
 * DeviceConfiguration, which is 3.
 */
using System.ComponentModel;

namespace FMB.Configurator.DeviceInternalStatuses.Sockets.Model
{
	public enum Sock1Usage
	{
		[Description("status.none")]None,
		[Description("status.firmware_download_old")]FirmwareDownloadOld,
		[Description("status.firmware_download_new")]FirmwareDownloadNew,
		[Description("status.device_configuration")]DeviceConfiguration
	}
}
