using System.Windows.Controls;

namespace FMB.Configurator.IO
{
	/// <summary>
	/// Interaction logic for IoView.xaml
	/// </summary>
	public partial class IoView : UserControl
	{
		public IoView()
		{
			InitializeComponent();
		}
	}
}
