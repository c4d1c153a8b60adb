using System;

namespace Quaratia.Platform.Component.Menus
{
	internal delegate void MenuItemEventHandler(object sender, MenuItemEventArgs e);

	/// <summary>
	/// Carries the child item that was added to or removed from a menu item.
	/// </summary>
	internal class MenuItemEventArgs : EventArgs
	{
		public MenuItemEventArgs(MenuItem menuItem)
		{
			MenuItem = menuItem;
		}

		public MenuItem MenuItem { get; private set; }
	}
}
