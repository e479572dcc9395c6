using System.Windows.Controls;

namespace FMB.Configurator.DeviceInternalStatuses.TabControl.Maintenance
{
    public partial class MaintenanceView : UserControl
    {
        public MaintenanceView()
        {
            InitializeComponent();
        }

    }
}
