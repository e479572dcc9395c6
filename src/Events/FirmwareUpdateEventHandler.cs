/*
 * Delegate type for handlers of firmware update events.
 */
namespace FMB.Configurator.Events
{
	public delegate void FirmwareUpdateEventHandler(object sender, FirmwareUpdateEventArgs args);
}
