using System.Windows;
using System.Windows.Controls;

namespace FMB.Configurator.ConfiguratorWizard.Views
{
    /// <summary>
    /// Klase atvaizduojanti tipo kategorijos pasirinkima.
    /// </summary>
    public sealed class ConfiguratorWizardOfflineGroupTemplateSelector : DataTemplateSelector
    {
        /// <summary>
        /// Templeitu pasirinkimo funkcija.
        /// </summary>
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            // Only OfflineConfigurationGroup items are handled; other items and null go to the
            // base selector.
            var albeloOfflineConfigurationItem = item as OfflineConfigurationGroup;

            if (!(albeloOfflineConfigurationItem is null))
            {
                // A null Type is not equal to "home", so it gets the configuration template.
                return !string.Equals(albeloOfflineConfigurationItem.Type, "home", System.StringComparison.OrdinalIgnoreCase)
                    ? ConfigDatatemplate
                    : HomeDatatemplate;
            }

            return base.SelectTemplate(item, container);
        }

        /// <summary>
        /// Aprasymas pagal kuri atvaizduojama konfiguracija.
        /// </summary>
        public DataTemplate ConfigDatatemplate { get; set; }

        /// <summary>
        /// Aprasymas pagal kuri atvaizduojamas home.
        /// </summary>
        public DataTemplate HomeDatatemplate { get; set; }
    }
}
