/*
 * Code-behind that only loads the XAML layout of the beacon statuses view.
 */
using System.Windows.Controls;

namespace FMB.Configurator.DeviceInternalStatuses.TabControl.BeaconStatuses
{
    public partial class BeaconStatusesView : UserControl
    {
        public BeaconStatusesView()
        {
            InitializeComponent();
        }
    }
}
