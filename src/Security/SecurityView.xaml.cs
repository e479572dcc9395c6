/*
 * Code-behind for the security view; it only loads the XAML layout.
 */
using System.Windows.Controls;

namespace FMB.Configurator.Security
{
    public partial class SecurityView : UserControl
    {
        public SecurityView()
        {
            InitializeComponent();
        }
    }
}
