/*
 * Code-behind for the FMS statuses view; its constructor only loads its XAML layout.
 */
using System.Windows.Controls;

namespace FMB.Configurator.DeviceInternalStatuses.TabControl.FmsStatuses
{
    /// <summary>
    /// Interaction logic for FmsStatusesView.xaml
    /// </summary>
    public partial class FmsStatusesView : UserControl
    {
        public FmsStatusesView()
        {
            InitializeComponent();
        }
    }
}
