using FMB.Configurator.Models;

namespace FMB.Configurator
{
    /// <summary>
    /// Hands the views their view models; registered with the ResourceLocator at start.
    /// </summary>
    public class ViewModelLocator
    {
        public MainWindowViewModel MainViewModel { get; } = new MainWindowViewModel();
    }
}
