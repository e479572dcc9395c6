/*
 * Delegate type for handlers that receive SelectedMenuEventArgs.
 */
namespace FMB.Configurator.Events
{
	public delegate void SelectedMenuEventHandler(object sender, SelectedMenuEventArgs args);
}
