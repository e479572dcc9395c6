// Stand-in for UI.Core.Controls: the items of the configurator's menu, and the rules that make
// an item depend on what the configuration's view says.
using System.Windows;
using Configuration.Generator.Shared.XmlModels;
using Teltonika.WPF.Base;
using UI.Core.Conventions;

namespace UI.Core.Controls
{
    /// <summary>
    /// One page of the menu: its caption, its view model, whether it is shown and selected, and
    /// what it depends on. The visibility is kept as the number of the System.Windows.Visibility
    /// value, so an item made without one loads where WPF does not.
    /// </summary>
    public class MenuItem : Model
    {
        private int _visibility;
        private bool _isSelected;

        public MenuItem(string defaultCaption, ViewModel viewModel)
        {
            DefaultCaption = defaultCaption;
            ViewModel = viewModel;
        }

        public MenuItem(string defaultCaption, ViewModel viewModel, Visibility visibility, DependOn dependOn)
            : this(defaultCaption, viewModel)
        {
            Visibility = visibility;
            DependOn = dependOn;
        }

        public string DefaultCaption { get; }

        public ViewModel ViewModel { get; }

        public DependOn DependOn { get; set; }

        public bool IsSelected
        {
            get => _isSelected;
            set => SetProperty(ref _isSelected, value);
        }

        public Visibility Visibility
        {
            get => (Visibility)_visibility;
            set => SetProperty(ref _visibility, (int)value);
        }
    }
}

namespace UI.Core.Controls.Dependencies
{
    public interface IVisibilityDependence
    {
        void OnMenuItem(IVisibilityConfiguration configuration, MenuItem menuItem);
    }

    /// <summary>
    /// The item of a view that needs a device depends on the device, so it is hidden offline.
    /// </summary>
    public class VisibilityDependence : IVisibilityDependence
    {
        public void OnMenuItem(IVisibilityConfiguration configuration, MenuItem menuItem)
        {
            if (configuration.DeviceDependent)
            {
                menuItem.DependOn = DependOn.Device;
            }
        }
    }
}
