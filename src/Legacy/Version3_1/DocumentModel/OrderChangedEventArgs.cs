using System;

namespace Quaratia.Legacy.Version3_1.DocumentModel
{
	/// <summary>
	/// Raised when a DiagramObjectCollection reorders its objects; it carries no data.
	/// </summary>
	internal class OrderChangedEventArgs : EventArgs
	{
	}
}
