/*
 * Stores a generic grid in a rectangular array that can grow or shrink by whole rows or columns.
 * Each insert or remove builds a new array of the new size. It then copies every old cell into it
 * through an index transform that maps an old (row, column) to its new place, or to -1 if the cell
 * is dropped. Enumeration runs row by row, left to right.
 */
namespace Quaratia.Tools {
    using System;
    using System.Collections.Generic;
    using System.Collections;
    using System.Runtime.InteropServices;

    internal class ArrayList2D<T> : ICloneable, IEnumerable<T>
    {
        private T[,] _ObjectTable;

        /// <summary>
        /// A new grid starts as 1x1, so Rows and Columns are 1 before anything is set, and that
        /// cell holds default(T).
        /// </summary>
        public ArrayList2D()
            : this(1, 1)
        {
        }

        public ArrayList2D(int rows, int columns)
        {
            _ObjectTable = new T[rows, columns];
        }

        [ComVisible(true)]
        public T this[int row, int column]
        {
            [ComVisible(true)]
            get
            {
                return _ObjectTable[row, column];
            }
            [ComVisible(true)]
            set
            {
                _ObjectTable[row, column] = value;
            }
        }

        [ComVisible(true)]
        public object Clone()
        {
            ArrayList2D<T> ret = (ArrayList2D<T>)MemberwiseClone();
            // MemberwiseClone would leave both grids sharing one array, so the array is cloned as
            // well. Elements of a reference type are still shared between the two grids.
            ret._ObjectTable = (T[,])_ObjectTable.Clone();
            return ret;
        }

        [ComVisible(true)]
        public int Rows
        {
            [ComVisible(true)]
            get
            {
                return _ObjectTable.GetLength(0);
            }
        }

        [ComVisible(true)]
        public int Columns
        {
            [ComVisible(true)]
            get
            {
                return _ObjectTable.GetLength(1);
            }
        }

        private class InsertRowTransform : IArrayTransform2D
        {
            int index;
            public InsertRowTransform(int index)
            {
                this.index = index;
            }

            [ComVisible(true)]
            public void GetNewIndex(int oldRow, int oldCol, out int newRow, out int newCol)
            {
                // Rows at or after the insertion point move down one. For example, InsertRow(1) on
                // 3 rows maps 0→0, 1→2 and 2→3, which leaves new row 1 at default(T).
                newRow = (oldRow >= index) ? oldRow + 1 : oldRow;
                newCol = oldCol;
            }
        }

        [ComVisible(true)]
        public void InsertRow(int index)
        {
            // The index is not checked here. Passing Rows leaves every row in place and adds a
            // default row at the end.
            int oldRows = _ObjectTable.GetLength(0);
            int newRows = oldRows + 1;
            int columns = _ObjectTable.GetLength(1);
            T[,] newArray = new T[newRows, columns];
            Copy(this._ObjectTable, newArray, new InsertRowTransform(index));
            _ObjectTable = newArray;
        }

        private class InsertColumnTransform : IArrayTransform2D
        {
            int index;
            public InsertColumnTransform(int index)
            {
                this.index = index;
            }

            [ComVisible(true)]
            public void GetNewIndex(int oldRow, int oldCol, out int newRow, out int newCol)
            {
                newRow = oldRow;
                newCol = (oldCol >= index) ? oldCol + 1 : oldCol;
            }
        }

        [ComVisible(true)]
        public void InsertColumn(int index)
        {
            int oldColumns = _ObjectTable.GetLength(1);
            int rows = _ObjectTable.GetLength(0);
            int newColumns = oldColumns + 1;
            T[,] newArray = new T[rows, newColumns];
            Copy(this._ObjectTable, newArray, new InsertColumnTransform(index));
            _ObjectTable = newArray;
        }

        [ComVisible(true)]
        public IEnumerable<T> GetRow(int index)
        {
            // The method is a lazy iterator, so a bad index only throws when the enumeration is
            // first advanced. Columns is read again on each step.
            for (int i = 0; i < Columns; i++)
            {
                yield return this[index, i];
            }
        }

        [ComVisible(true)]
        public IEnumerable<T> GetColumn(int index)
        {
            for (int i = 0; i < Rows; i++)
            {
                yield return this[i, index];
            }
        }

        private class RemoveRowTransform : IArrayTransform2D
        {
            int index;
            public RemoveRowTransform(int index)
            {
                this.index = index;
            }

            [ComVisible(true)]
            public void GetNewIndex(int oldRow, int oldCol, out int newRow, out int newCol)
            {
                newCol = oldCol;
                // Rows before the removed one keep their place, the removed row is marked -1, and
                // later rows move up one. For example, RemoveRow(1) on 3 rows maps 0→0, drops 1
                // and maps 2→1.
                if (oldRow < index)
                    newRow = oldRow;
                else if (oldRow == index)
                {
                    // Setting both outputs to -1 makes Copy skip this cell.
                    newRow = newCol = -1;
                }
                else
                    newRow = oldRow - 1;
            }
        }

        [ComVisible(true)]
        public void RemoveRow(int index)
        {
            int oldRows = _ObjectTable.GetLength(0);
            // Removing the last row of a 1-row grid leaves a 0-row array, and the column count
            // stays the same.
            int newRows = oldRows - 1;
            int columns = _ObjectTable.GetLength(1);
            T[,] newArray = new T[newRows, columns];
            Copy(this._ObjectTable, newArray, new RemoveRowTransform(index));
            _ObjectTable = newArray;
        }

        private class RemoveColumnTransform : IArrayTransform2D
        {
            int index;
            public RemoveColumnTransform(int index)
            {
                this.index = index;
            }

            [ComVisible(true)]
            public void GetNewIndex(int oldRow, int oldCol, out int newRow, out int newCol)
            {
                newRow = oldRow;
                if (oldCol < index)
                    newCol = oldCol;
                else if (oldCol == index)
                {
                    newCol = newRow = -1;
                }
                else
                    newCol = oldCol - 1;
            }
        }

        [ComVisible(true)]
        public void RemoveColumn(int index)
        {
            int oldColumns = _ObjectTable.GetLength(1);
            int rows = _ObjectTable.GetLength(0);
            int newColumns = oldColumns - 1;
            T[,] newArray = new T[rows, newColumns];
            Copy(this._ObjectTable, newArray, new RemoveColumnTransform(index));
            _ObjectTable = newArray;
        }

        private void Copy(T[,] from, T[,] to, IArrayTransform2D transform)
        {
            // The loops run over the source size, and each cell goes to whatever position the
            // transform returns. Target cells that no source cell maps to keep default(T).
            for (int rowIdx = 0; rowIdx < from.GetLength(0); rowIdx++)
            {
                for (int colIdx = 0; colIdx < from.GetLength(1); colIdx++)
                {
                    int newrIdx, newcIdx;
                    transform.GetNewIndex(rowIdx, colIdx, out newrIdx, out newcIdx);
                    // Negative coordinates are the transforms' way of saying the cell is not kept.
                    if (newrIdx >= 0 && newcIdx >= 0) 
                    {
                        to[newrIdx, newcIdx] = from[rowIdx, colIdx];
                    }
                }
            }
        }

        private interface IArrayTransform2D
        {
            [ComVisible(true)]
            void GetNewIndex(int oldRow, int oldCol, out int newRow, out int newCol);
        }

        #region IEnumerable<T> Members

        [ComVisible(true)]
        public IEnumerator<T> GetEnumerator()
        {
            // Rows and Columns are read again on each pass, so the loops follow the current array.
            for (int i = 0; i < this.Rows; i++)
            {
                for (int j = 0; j < this.Columns; j++)
                {
                    yield return this[i, j];
                }
            }
        }

        #endregion

        #region IEnumerable Members

        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }

        #endregion
    }
}
