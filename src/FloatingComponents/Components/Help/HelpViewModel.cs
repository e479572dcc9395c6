using System.Windows;
using Teltonika.WPF.Base;
using UI.Core.Localization;

namespace FMB.Configurator.FloatingComponents.Components.Help
{
    /// <summary>
    /// Exposes one HelpObject for display. Any element can set the HelpObject attached property,
    /// and whichever element changed it last decides what is shown.
    /// </summary>
    public class HelpViewModel : ViewModel
    {
        public static readonly DependencyProperty HelpObjectProperty =
            DependencyProperty.RegisterAttached("HelpObject", typeof(HelpObject), typeof(HelpViewModel),
                                                new PropertyMetadata(null, OnChange));

        /// <summary>
        /// Changes are routed through _me, so a HelpViewModel must be constructed before any
        /// element sets HelpObject. Clearing the property, or setting a non-HelpObject, shows null.
        /// </summary>
        private static void OnChange(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            _me.VisibleHelpObject = e.NewValue as HelpObject;
        }

        public static void SetHelpObject(DependencyObject element, HelpObject value)
        {
            element.SetValue(HelpObjectProperty, value);
        }

        public static HelpObject GetHelpObject(DependencyObject element)
        {
            return (HelpObject)element.GetValue(HelpObjectProperty);
        }

        /// <summary>
        /// Holds only the most recently constructed instance. Earlier instances stop receiving help
        /// changes.
        /// </summary>
        private static HelpViewModel _me = null;
        private HelpObject _visibleHelpObject;
        public HelpObject VisibleHelpObject
        {
            get { return _visibleHelpObject; }
            set { SetProperty(ref _visibleHelpObject, value, () => VisibleHelpObject); }
        }
        public HelpViewModel()
        {
            _me = this;
        }
    }
}
