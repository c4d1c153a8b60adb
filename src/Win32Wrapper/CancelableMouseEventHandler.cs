using Win32Wrapper;

namespace Win32Wrapper
{
	/// <summary>
	/// The event handler that can abort the invokation of
	/// the next event handler.
	/// </summary>
	internal delegate void CancelableMouseEventHandler(object sender, CancelableMouseEventArgs e);

	/// <summary>
	/// Mouse event data whose Cancel stops the next event handlers from being invoked.
	/// </summary>
	internal class CancelableMouseEventArgs : System.Windows.Forms.MouseEventArgs
	{
		public bool Cancel { get; set; }

		public CancelableMouseEventArgs(System.Windows.Forms.MouseButtons button, int clicks, int x, int y, int delta)
			: base(button, clicks, x, y, delta)
		{
		}
	}

}
