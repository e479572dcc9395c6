using System.Windows.Controls;

namespace FMB.Configurator.DeviceInternalStatuses.TabControl.ObdStatuses
{
    public partial class ObdStatusesView : UserControl
    {
        public ObdStatusesView()
        {
            InitializeComponent();
        }

    }
}
