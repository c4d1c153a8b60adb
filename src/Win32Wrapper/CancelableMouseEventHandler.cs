using Win32Wrapper;

namespace Win32Wrapper
{
	/// <summary>
	/// The event handler that can abort the invokation of
	/// the next event handler.
	/// </summary>
	internal delegate void CancelableMouseEventHandler(object sender, CancelableMouseEventArgs e);

}
