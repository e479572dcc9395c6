using System.Windows.Controls;
using UI.Core.Factory.Controls;

namespace FMB.Configurator.Geofencing
{
    /// <summary>
    /// Interaction logic for GeofencingView.xaml
    /// </summary>
    public partial class GeofencingView
    {
        /// <summary>
        /// Code-behind holds no logic; map and zone editing are handled through the bound view
        /// model.
        /// </summary>
        public GeofencingView()
        {
            InitializeComponent();
        }
    }
}
