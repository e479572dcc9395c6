using System.Windows.Controls;
using FMB.Configurator.DeviceInternalStatuses.TabControl.IoStatuses.Views;
using FMB.Configurator.Utils;

namespace FMB.Configurator.DeviceInternalStatuses.TabControl.IoStatuses
{
	public partial class IoStatusesView : UserControl
	{
		/// <summary>
		/// Code-behind for the I/O statuses tab, which only loads its XAML.
		/// </summary>
		public IoStatusesView()
		{
			InitializeComponent();
		}
	}
}
