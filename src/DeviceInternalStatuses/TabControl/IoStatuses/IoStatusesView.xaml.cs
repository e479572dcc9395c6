/*
 * Code-behind for a WPF user control whose constructor only loads its XAML-defined layout.
 */
using System.Windows.Controls;

namespace FMB.Configurator.DeviceInternalStatuses.TabControl.IoStatuses
{
	public partial class IoStatusesView : UserControl
	{
		public IoStatusesView()
		{
			InitializeComponent();
		}
	}
}
