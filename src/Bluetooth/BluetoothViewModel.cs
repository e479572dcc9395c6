using Configuration.Generator.Shared.XmlModels;
using Teltonika.Functional;
using Teltonika.WPF.Base.Utils;
using UI.Core.Factory.Controls;
using UI.Core.Interfaces;

namespace FMB.Configurator.Bluetooth
{
	/// <summary>
	/// The Bluetooth settings page; its controls come from the configuration.
	/// </summary>
	[DynamicContent(typeof(BluetoothView))]
	public class BluetoothViewModel : ConfigurableViewModelAbstract<BluetoothConfiguration, BluetoothModel>
	{
		public BluetoothViewModel()
		{
			Model = new BluetoothModel();
		}

		public sealed override BluetoothModel Model { get; set; }

		/// <summary>
		/// Replaces any earlier controls; it always reports success.
		/// </summary>
		public Result CreateControls(BluetoothConfiguration configuration)
		{
			Model.Controls = Generators.GenerateControls(configuration.UiControls);
			return Result.Ok();
		}
	}
}
