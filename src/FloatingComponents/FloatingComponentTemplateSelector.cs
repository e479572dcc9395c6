/*
 * Chooses the DataTemplate for the floating panel from a FloatingComponentType item, with one
 * template property per panel type, each expected to be set from XAML. A null item is passed to
 * the base selector, and None or an unknown value gets a null template.
 */
using System.Windows;
using System.Windows.Controls;
using FMB.Configurator.Events;
using FMB.Configurator.FloatingComponents.Components.Help;
using FMB.Configurator.FloatingComponents.Components.Info;
using FMB.Configurator.FloatingComponents.Components.Language;
using FMB.Configurator.FloatingComponents.Components.Settings;
using Teltonika.WPF.Base;

namespace FMB.Configurator.FloatingComponents
{
    /// <summary>
    /// Selects data template based on a floating component value.
    /// </summary>
    public class FloatingComponentTemplateSelector : DataTemplateSelector
    {
        public DataTemplate HelpDatatemplate { get; set; }
        public DataTemplate InfoDatatemplate { get; set; }
        public DataTemplate SettingsDataTemplate { get; set; }
        public DataTemplate LanguageDataTemplate { get; set; }
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            if (item == null) return base.SelectTemplate(item, container);
            // A non-null item of another type throws InvalidCastException rather than reaching the
            // default branch.
            switch ((FloatingComponentType)item)
            {
                // Each case returns its property as it is, so an unset property gives null just
                // like the default branch.
                case FloatingComponentType.Help:
                    return HelpDatatemplate;
                case FloatingComponentType.Info:
                    return InfoDatatemplate;
                case FloatingComponentType.Settings:
                    return SettingsDataTemplate;
                case FloatingComponentType.Language:
                    return LanguageDataTemplate;
                default:
                    return null;
            }
        }
    }
}
