using System;
using UI.Core.Controls;

namespace FMB.Configurator.Events
{
	/// <summary>
	/// The menu item selected, and the menu it belongs to.
	/// </summary>
	public class SelectedMenuEventArgs : EventArgs
	{
		public SelectedMenuEventArgs(MenuItem menuItem, MenuType menuType)
		{
			MenuItem = menuItem;
			MenuType = menuType;
		}

		public MenuItem MenuItem { get; }

		public MenuType MenuType { get; }
	}
}
