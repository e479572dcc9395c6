using System.Windows.Controls;

namespace FMB.Configurator.DeviceInternalStatuses.TabControl.TachographStatuses
{
    public partial class TachographStatusesView : UserControl
    {
        public TachographStatusesView()
        {
            InitializeComponent();
        }

    }
}
