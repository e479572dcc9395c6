using System.Windows.Controls;

namespace FMB.Configurator.ConfiguratorWizard.Views
{
    /// <summary>
    /// Interaction logic for ConfiguratorWizardOfflineView.xaml
    /// </summary>
    public partial class ConfiguratorWizardOfflineView : UserControl
    {
        /// <summary>
        /// Konstruktorius, kurio pagalba atvaizduojamas offline kalibravimu sarasas.
        /// </summary>
        public ConfiguratorWizardOfflineView()
        {
            // Loads the XAML, creating the named scroll viewer used by the view.
            InitializeComponent();
        }
    }
}
