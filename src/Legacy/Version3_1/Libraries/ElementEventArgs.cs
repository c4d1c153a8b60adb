using System;
using System.Runtime.InteropServices;

namespace Quaratia.Legacy.Version3_1.Libraries
{
	/// <summary>
	/// Names the library element that was added, renamed or removed.
	/// </summary>
	internal class ElementEventArgs : EventArgs
	{
		private ILibraryElement _Element;

		public ElementEventArgs(ILibraryElement element)
		{
			_Element = element;
		}

		[ComVisible(true)]
		public ILibraryElement Element
		{
			[ComVisible(true)]
			get { return _Element; }
		}
	}
}
