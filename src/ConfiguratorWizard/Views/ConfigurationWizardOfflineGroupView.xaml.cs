using System.Windows.Controls;

namespace FMB.Configurator.ConfiguratorWizard.Views
{
    /// <summary>
    /// Interaction logic for ConfigurationWizardOfflineGroupView.xaml
    /// </summary>
    public partial class ConfigurationWizardOfflineGroupView : UserControl
    {
        /// <summary>
        /// Konstruktorius, kurio pagrinde sukuriamas objektas.
        /// </summary>
        public ConfigurationWizardOfflineGroupView()
        {
            // Loads the XAML, which creates the named scroll viewer; it must run before that field
            // is used.
            InitializeComponent();
        }
    }
}
