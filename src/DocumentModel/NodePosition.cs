/*
 * Immutable COM-visible pair of 16-bit row and column positions; the constructor takes the row
 * first, though the fields are declared column first.
 */
using System.Runtime.InteropServices;

namespace Quaratia.DocumentModel
{
	[ComVisible(true)]
	internal struct NodePosition
	{
		private readonly short _ColumnPosition, _RowPosition;

		public NodePosition(short rowPosition, short columnPosition)
		{
			_RowPosition = rowPosition;
			_ColumnPosition = columnPosition;
		}

		[ComVisible(true)]
		public short RowPosition
		{
			get
			{
				return _RowPosition;
			}
		}

		[ComVisible(true)]
		public short ColumnPosition
		{
			get
			{
				return _ColumnPosition;
			}
		}
	}
}
