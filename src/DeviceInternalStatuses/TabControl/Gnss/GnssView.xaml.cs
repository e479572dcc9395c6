using System.Windows.Controls;

namespace FMB.Configurator.DeviceInternalStatuses.TabControl.Gnss
{
    /// <summary>
    /// Interaction logic for GnssView.xaml
    /// </summary>
    public partial class GnssView : UserControl
    {
        public GnssView()
        {
            InitializeComponent();
        }
    }
}
