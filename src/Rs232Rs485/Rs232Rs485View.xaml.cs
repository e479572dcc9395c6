/*
 * Code-behind for the RS232/RS485 view. It only loads its XAML markup.
 */
using System.Windows.Controls;

namespace FMB.Configurator.Rs232Rs485
{

	public partial class Rs232Rs485View : UserControl
	{
		public Rs232Rs485View()
		{
			InitializeComponent();
		}
	}
}
