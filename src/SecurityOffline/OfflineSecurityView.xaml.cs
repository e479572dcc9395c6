/*
 * Code-behind for the offline security view. It only loads its XAML markup.
 */
using System.Windows.Controls;

namespace FMB.Configurator.SecurityOffline
{
	public partial class OfflineSecurityView : UserControl
	{
		public OfflineSecurityView()
		{
			InitializeComponent();
		}

	}

}
