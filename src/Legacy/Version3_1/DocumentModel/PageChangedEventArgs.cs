using System;

namespace Quaratia.Legacy.Version3_1.DocumentModel
{
	/// <summary>
	/// Raised by TreeMap.OnPageChanged; it carries no data.
	/// </summary>
	internal class PageChangedEventArgs : EventArgs
	{
	}
}
