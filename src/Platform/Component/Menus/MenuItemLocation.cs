namespace Quaratia.Platform.Component.Menus
{
	/// <summary>
	/// Where a status item is placed.
	/// </summary>
	internal enum MenuItemLocation
	{
		Application
	}
}
