namespace Quaratia.Platform.Controls
{
	/// <summary>
	/// A native text editor that a TextEditController drives.
	/// </summary>
	internal interface IControlledEditor
	{
		void Focus();
	}
}
