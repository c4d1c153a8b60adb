namespace Quaratia.Platform.Controls
{
	/// <summary>
	/// Which arrow a scroll button shows; Min is the up arrow at the start of a vertical bar.
	/// </summary>
	internal enum AxScrollButton
	{
		Min,
		Down,
		Left,
		Right
	}
}
