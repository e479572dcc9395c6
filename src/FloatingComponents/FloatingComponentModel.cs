/*
 * Holds the floating panel's state: the component type now open, its translated title and a view
 * model offered as the floating window's data context; each setter goes through SetProperty.
 */
using FMB.Configurator.Events;
using Teltonika.WPF.Base;

namespace FMB.Configurator.FloatingComponents
{
    public class FloatingComponentModel : Model
    {
        private ViewModel _floatingWindowDataContext;
        private FloatingComponentType _currentComponentType;
        private string _currentFloatingComponentName;
        public ViewModel FloatingWindowDataContext
        {
            get => _floatingWindowDataContext;
            set => SetProperty(ref _floatingWindowDataContext, value);
        }
        public FloatingComponentType CurrentComponentType
        {
            get => _currentComponentType;
            set => SetProperty(ref _currentComponentType, value);
        }

        /// <summary>
        /// Cleared only when OnViewChanged handles None; other ways of closing keep the last title.
        /// </summary>
        public string CurrentFloatingComponentName
        {
            get => _currentFloatingComponentName;
            set => SetProperty(ref _currentFloatingComponentName, value);
        }
    }
}
