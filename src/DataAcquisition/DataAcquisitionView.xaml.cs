using System.Windows.Controls;

namespace FMB.Configurator.DataAcquisition
{
    /// <summary>
    /// Interaction logic for DataAcquisitionView.xaml
    /// </summary>
    public partial class DataAcquisitionView:UserControl
    {
        /// <summary>
        /// Code-behind holds only InitializeComponent. The bindings and the data context come from
        /// the XAML and from whoever hosts the view.
        /// </summary>
        public DataAcquisitionView()
        {
            InitializeComponent();
        }
    }
}
