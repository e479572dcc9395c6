using System.Windows.Controls;

namespace FMB.Configurator.DeviceInternalStatuses.TabControl.Gsm
{
    /// <summary>
    /// Interaction logic for GsmView.xaml
    /// </summary>
    public partial class GsmView : UserControl
    {
        public GsmView()
        {
            InitializeComponent();
        }
    }
}
