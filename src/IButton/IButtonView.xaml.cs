/*
 * WPF user control code-behind, with its layout defined in XAML.
 */
using System.Windows.Controls;

namespace FMB.Configurator.IButton {

    public partial class IButtonView : UserControl {

        public IButtonView() {
            // Builds the control's content from its XAML markup.
            InitializeComponent();
        }
    }
}
