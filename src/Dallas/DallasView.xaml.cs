using System.Windows.Controls;

namespace FMB.Configurator.Dallas
{
	/// <summary>
	/// Interaction logic for DallasView.xaml
	/// </summary>
	public partial class DallasView : UserControl
	{
		/// <summary>
		/// The view holds the page's controls in a ScrollViewer.
		/// </summary>
		public DallasView()
		{
			InitializeComponent();
		}
	}
}
