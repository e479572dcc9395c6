using Teltonika.WPF.Base;

namespace FMB.Configurator.Models
{
    /// <summary>
    /// The main window's view model.
    /// </summary>
    public class MainWindowViewModel : ViewModel
    {
        private bool _isEnabled = true;

        /// <summary>
        /// False locks the window while a device operation or a dialog runs.
        /// </summary>
        public bool IsEnabled
        {
            get => _isEnabled;
            set => SetProperty(ref _isEnabled, value);
        }
    }
}
