/*
 * Wraps a table widget whose cells are its child widgets. Row and column counts and sizes are read
 * from the model table, while cells are found among the wrapped children by their unique
 * identifier.
 */
using System;
using System.Collections.Generic;
using Quaratia.DocumentModel.Interaction;
using Quaratia.DocumentModel.Objects;
using Quaratia.Document.Widgets;

namespace Quaratia.Document.Widgets
{
    public class RPTable : RPWidget
    {
        internal RPTable(Table t) : base(t)
        {
            // This runs after the base constructor has wrapped every child cell, so GetCellAt can
            // find each cell and tell it its own row and column. For a 2x3 table the loop visits
            // (0,0) through (1,2).
            for (int r = 0; r < t.Rows; ++r)
                for (int c = 0; c < t.Columns; ++c)
                {
                    var cell = GetCellAt(r, c);
                    cell.SetRowAndColumn(r, c);
                }
        }

        public int Rows
        { get {
                Table t = this.GetObjectTypedAs<Table>();
                return t.Rows; 
        }}

        public int Columns
        { get {
                Table t = this.GetObjectTypedAs<Table>();
                return t.Columns;
        }}


        public IEnumerable<float> RowHeights
        { get {
                Table t = this.GetObjectTypedAs<Table>();
                return t.RowHeights;
        }}

        public IEnumerable<float> ColumnWidths
        { get {
                Table t = this.GetObjectTypedAs<Table>();
                return t.ColumnWidths;
        }}

        public RPTableCell GetCellAt(int row, int col)
        {
            // Indexes are zero-based and are checked against the model's current row and column
            // counts before any lookup.
            if (row < 0 || row >= this.Rows || col < 0 || col >= this.Columns)
                throw new IndexOutOfRangeException("Invalid row or column index");
            Table t = this.GetObjectTypedAs<Table>();
            TableCell c = t.GetTableCell(row, col);
            return (RPTableCell)this.GetChildWidgetById(c.UniqueIdentifier);
        }
    }
}
