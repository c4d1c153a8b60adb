namespace Quaratia.Legacy.Version3_1.DocumentModel
{
	/// <summary>
	/// A cell of the grid Node.BuildQuadrant lays a tree out on.
	/// </summary>
	internal struct Position
	{
		private short _RowPosition;
		private short _ColumnPosition;

		public Position(short row, short column)
		{
			_RowPosition = row;
			_ColumnPosition = column;
		}

		public short RowPosition
		{
			get { return _RowPosition; }
		}

		public short ColumnPosition
		{
			get { return _ColumnPosition; }
		}
	}
}
