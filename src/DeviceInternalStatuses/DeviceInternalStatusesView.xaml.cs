/*
 * Code-behind for a user control that does nothing beyond loading its XAML-defined content when it
 * is constructed.
 */
using System.Windows.Controls;

namespace FMB.Configurator.DeviceInternalStatuses
{
    /// <summary>
    /// Interaction logic for DeviceInternalStatusesView.xaml
    /// </summary>
    public partial class DeviceInternalStatusesView : UserControl
    {
        public DeviceInternalStatusesView()
        {
            InitializeComponent();
        }
    }
}
