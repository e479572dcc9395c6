namespace FMB.Configurator.IButtonLogScenario
{
    /// <summary>
    /// Interaction logic for IbuttonLogScenarioView.xaml
    /// </summary>
    public partial class IbuttonLogScenarioView
    {
        /// <summary>
        /// Code-behind holds no logic; behaviour comes from the bound view model and the XAML.
        /// </summary>
        public IbuttonLogScenarioView()
        {
            InitializeComponent();
        }
    }
}
