/*
 * Code-behind for the floating view; its constructor only loads the XAML markup through
 * InitializeComponent.
 */
using FMB.Configurator.Tooltip.CustomControl;
using System.Windows.Controls;
using UI.Core.EventMessenger;

namespace FMB.Configurator.FloatingView
{
    /// <summary>
    /// Floating view functions.
    /// </summary>
    public partial class FloatingViewView
    {
        public FloatingViewView()
        {
            InitializeComponent();
        }
    }
}
