/*
 * Exposes the WinForms message-loop timer through ITimer and adds only a Repeats flag kept in a
 * field. Ticking and intervals come from the base Timer.
 */
using System.Windows.Forms;
using Quaratia.Platform.WindowlessControls;
using System.Drawing.Text;
using Quaratia.Platform.Win32;

namespace Quaratia.Platform.Win32
{
	internal class WinFormTimer : System.Windows.Forms.Timer, Quaratia.Platform.WindowlessControls.ITimer
	{
		private bool _Repeats;
		[System.Runtime.InteropServices.ComVisible(true)]
		public bool Repeats { get { return _Repeats; } set { _Repeats = value; } }

		public WinFormTimer()
		{
		}
	}
}
