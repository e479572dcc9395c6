/*
 * Code-behind for the settings panel; its constructor only loads the XAML markup through
 * InitializeComponent.
 */
using System.Windows.Controls;

namespace FMB.Configurator.FloatingComponents.Components.Settings
{
    /// <summary>
    /// Interaction logic for SettingsView.xaml
    /// </summary>
    public partial class SettingsView : UserControl
    {
        public SettingsView()
        {
            InitializeComponent();
        }
    }
}
