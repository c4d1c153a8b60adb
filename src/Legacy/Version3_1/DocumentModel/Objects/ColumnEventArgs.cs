using System;

namespace Quaratia.Legacy.Version3_1.DocumentModel.Objects
{
	/// <summary>
	/// Raised by Table.OnColumnInserted; it carries no data.
	/// </summary>
	internal class ColumnEventArgs : EventArgs
	{
	}
}
