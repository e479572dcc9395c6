using UI.Core;

namespace FMB.Configurator
{
    /// <summary>
    /// The main window; its view model is the ViewModelLocator's, started before the window binds
    /// to it.
    /// </summary>
    public partial class MainWindow
    {
        public MainWindow()
        {
            var mainViewModel = ResourceLocator.Find<ViewModelLocator>(nameof(ViewModelLocator)).MainViewModel;
            mainViewModel.Start();
            DataContext = mainViewModel;
            InitializeComponent();
        }
    }
}
