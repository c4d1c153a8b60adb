namespace Quaratia.Platform
{
	/// <summary>
	/// How the diagram grid is drawn; the settings store the member name.
	/// </summary>
	public enum GridStyle
	{
		Dots,
		Lines,
		None
	}
}
