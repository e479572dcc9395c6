using System;

namespace FMB.Configurator.Events
{
	/// <summary>
	/// Firmware update progress or result.
	/// </summary>
	public class FirmwareUpdateEventArgs : EventArgs
	{
	}
}
