using System.Windows;
using System.Windows.Controls;
using Configuration.Generator;

namespace FMB.Configurator.ConfiguratorWizard.Views
{
    /// <summary>
    /// Klase, kuri realizuoja templeitu pasirinkima.
    /// </summary>
    public sealed class ConfiguratorWizardOfflineDatatemplateSelector : DataTemplateSelector
    {
        /// <summary>
        /// Templeitu ids, kurie yra aprasyti offline sarase.
        /// </summary>
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            // Anything that is not an ExistingConfigurationVersion, including null, falls through
            // to the base selector.
            var albeloOfflineConfigurationItem = item as ExistingConfigurationVersion;

            if (!(albeloOfflineConfigurationItem is null))
            {
                // Only a hardware version of exactly "home" (any letter case) gets the home
                // template; a null HardwareVersion throws here.
                return !string.Equals(albeloOfflineConfigurationItem.HardwareVersion.Version, "home", System.StringComparison.OrdinalIgnoreCase)
                    ? ConfigDatatemplate
                    : HomeDatatemplate;
            }

            // The base selector returns null, letting WPF fall back to its default template.
            return base.SelectTemplate(item, container);
        }

        /// <summary>
        /// Aprasymas sarase, kuris atvaizduotu konfiguracija.
        /// </summary>
        public DataTemplate ConfigDatatemplate { get; set; }

        /// <summary>
        /// Aprasymas sarase, kuris atvaizduotu home.
        /// </summary>
        public DataTemplate HomeDatatemplate { get; set; }
    }
}
