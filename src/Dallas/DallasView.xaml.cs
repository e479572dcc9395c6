using System.Windows.Controls;

namespace FMB.Configurator.Dallas
{
	/// <summary>
	/// Interaction logic for DallasView.xaml
	/// </summary>
	public partial class DallasView : UserControl
	{
		/// <summary>
		/// The view only holds an empty ScrollViewer.
		/// </summary>
		public DallasView()
		{
			InitializeComponent();
		}
	}
}
