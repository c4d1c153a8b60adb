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
		/// <summary>
		/// Pressed by a toolbar's lists when an entry is taken, to give the focus back to the
		/// application window.
		/// </summary>
		public Commands.ButtonCommandInfo StupidFocusHackCommandInfo { get; set; }
	}
}
