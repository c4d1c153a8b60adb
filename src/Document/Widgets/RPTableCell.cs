/*
 * Wraps a table cell widget and holds its row and column, which stay 0 until SetRowAndColumn is
 * called.
 */
using Quaratia.DocumentModel.Objects;

namespace Quaratia.Document.Widgets
{
    public class RPTableCell : RPWidget
    {
        private int _Row;
        private int _Column;

        internal RPTableCell(TableCell tc)
            : base(tc)
        {
        }

        /// <summary>
        /// The grid position is not read from the model; it is stored only when this is called.
        /// </summary>
        internal void SetRowAndColumn(int row, int col)
        {
            _Row = row;
            _Column = col;
        }

        public int Row
        {
            get
            {
                return _Row;
            }
        }

        public int Column
        {
            get
            {
                return _Column;
            }
        }
    }
}
