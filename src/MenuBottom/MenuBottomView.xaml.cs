using System.Windows.Controls;

namespace FMB.Configurator.MenuBottom
{
    /// <summary>
    /// Interaction logic for MenuBottomView.xaml
    /// </summary>
    public partial class MenuBottomView : UserControl
    {
        /// <summary>
        /// Code-behind only loads the XAML; all logic sits in the bound view model.
        /// </summary>
        public MenuBottomView()
        {
            InitializeComponent();
        }
    }
}
