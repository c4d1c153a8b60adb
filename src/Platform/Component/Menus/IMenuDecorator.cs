namespace Quaratia.Platform.Component.Menus
{
	/// <summary>
	/// A platform's menu bar and toolbars, built from the menu model. No caller goes through this
	/// interface yet, so it declares no members.
	/// </summary>
	internal interface IMenuDecorator
	{
	}
}
