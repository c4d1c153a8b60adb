namespace Quaratia.Platform.Win32
{
	/// <summary>
	/// The native hooks of the Windows platform; the interface asks for no members.
	/// </summary>
	internal class W32HooksAdapter : IHooksAdapter
	{
	}
}
