using System.Collections.ObjectModel;

namespace FMB.Configurator.Bluetooth40
{
	/// <summary>
	/// One connection of the copy menu: the parameter that holds its address, and its service and
	/// characteristic pairs.
	/// </summary>
	public class Bluetooth40ContextMenu
	{
		public int ConnectionId { get; set; }

		public int AddressId { get; set; }

		public ObservableCollection<Bluetooth40ContextSubMenu> SubMenus { get; set; }
	}

	/// <summary>
	/// A service parameter and a characteristic parameter of one connection, paired by the text
	/// they share, which is the entry's name.
	/// </summary>
	public class Bluetooth40ContextSubMenu
	{
		public string ConnectionType { get; set; }

		public int ServiceId { get; set; }

		public int CharacteristicId { get; set; }
	}
}
