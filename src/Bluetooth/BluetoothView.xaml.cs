using System.Windows.Controls;

namespace FMB.Configurator.Bluetooth
{
	/// <summary>
	/// Interaction logic for BluetoothView.xaml
	/// </summary>
	public partial class BluetoothView : UserControl
	{
		public BluetoothView()
		{
			InitializeComponent();
		}
	}
}
