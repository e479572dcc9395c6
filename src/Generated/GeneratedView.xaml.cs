using System.Windows.Controls;

namespace FMB.Configurator.Generated
{
	/// <summary>
	/// Interaction logic for GeneratedView.xaml
	/// </summary>
	public partial class GeneratedView : UserControl
	{
		/// <summary>
		/// Loads the XAML markup for the generated view.
		/// </summary>
		public GeneratedView()
		{
			InitializeComponent();
		}
    }
}
