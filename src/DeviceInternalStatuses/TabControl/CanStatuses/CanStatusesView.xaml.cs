/*
 * Code-behind for the CAN statuses view; its constructor only loads the XAML-defined layout.
 */
using System.Windows.Controls;

namespace FMB.Configurator.DeviceInternalStatuses.TabControl.CanStatuses
{
    /// <summary>
    /// Interaction logic for CanStatusesView.xaml
    /// </summary>
    public partial class CanStatusesView : UserControl
    {
        public CanStatusesView()
        {
            InitializeComponent();
        }
    }
}
