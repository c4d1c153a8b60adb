namespace Quaratia.Platform.Component.Menus
{
	/// <summary>
	/// A toolbar whose items are its MenuItems. DockRow and DockCol place it in the toolbar tray;
	/// toolbars without ShowDX are not shown.
	/// </summary>
	internal class ToolBar : MenuItem
	{
		public bool ShowDX { get; set; }
		public int DockRow { get; set; }
		public int DockCol { get; set; }
	}
}
