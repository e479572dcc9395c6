using System.Windows.Controls;

namespace FMB.Configurator.Bluetooth40
{
	/// <summary>
	/// Interaction logic for Bluetooth40View.xaml
	/// </summary>
	public partial class Bluetooth40View : UserControl
	{
		public Bluetooth40View()
		{
			InitializeComponent();
		}
	}
}
