using System.Windows.Controls;

namespace FMB.Configurator.DynamicTable.Presets
{
    public partial class PresetsView : UserControl
    {
        /// <summary>
        /// Layout is defined in XAML. The constructor only loads it.
        /// </summary>
        public PresetsView()
        {
            InitializeComponent();
        }
    }
}
