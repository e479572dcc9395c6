using UI.Core.Interfaces;

namespace FMB.Configurator.Bluetooth
{
	/// <summary>
	/// No members of its own; the controls come from the configuration.
	/// </summary>
	public class BluetoothModel : ConfigurableModelAbstract
	{
	}
}
