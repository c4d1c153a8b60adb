/*
 * Models a diagram table as a grid of cells whose positions come from two lists, one height per
 * row and one width per column, with the table's own size kept equal to their sums. Insertions,
 * deletions, border drags and resizes first change the grid or the lists, then call
 * UpdateTableCells to lay every cell out again and raise rows to their content minimum. SetSize
 * raises OnResized, which pushes any size change onto the last row and column, so resizes that
 * already match the lists are wrapped in _SuppressResizeHandler. Nested edit classes snapshot the
 * grid, lists, size and location so changes can be committed, recommitted and rolled back. The
 * table saves and loads its grid row by row and renders to HTML as per-cell markup, plus one
 * pre-drawn PNG when no cell has a state style.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml.Serialization;
using Quaratia.Platform.Drawing;

using Quaratia.Platform.Controls;
using Linq = Quaratia.Linq;
using Quaratia.Linq.Collections;
using Quaratia.Platform;
using Quaratia.DocumentModel.Edit;
using Quaratia.DocumentModel.DiagramEditor;
using Quaratia.DocumentModel.Interaction;
using Quaratia.DocumentModel.Saving;
using Quaratia.Tools;
using Quaratia.Drawing;

using Quaratia.DocumentModel.Objects;

namespace Quaratia.DocumentModel.Objects {
	internal class Table : RectangularDiagramContainer {
		[System.Runtime.InteropServices.ComVisible(true)]public enum BorderType { Row, Column }

		/// <summary>
		/// A new table starts as a single cell whose row height and column width equal the table's
		/// current size, so the sums of the two lists match Size from the start.
		/// </summary>
		public Table( PackageObject owner ) : base( owner ) {
			_TableCells = new ArrayList2D<TableCell>( 1, 1 );
			TableCell t = new TableCell( Owner );
			_TableCells[0, 0] = t;
			DiagramObjects.Add( t );
			_OldSize = Size;
			_RowHeights.Add( _OldSize.Height );
			_ColumnWidths.Add( _OldSize.Width );
		}

		/// <summary>
		/// Used when the object is restored with a known id; the grid and both lists stay empty
		/// here and are filled by LoadObjectData.
		/// </summary>
		public Table( PackageObject owner, Guid id ) : base( owner, id ) {
		}

		public event EventHandler CompositeStyleEditApplied;
		protected virtual void OnCompositeStyleEditApplied( EventArgs e ) { if( CompositeStyleEditApplied != null ) CompositeStyleEditApplied( this, e ); }

		/// <summary>
		/// Cells are laid out once loading has finished, because UpdateTableCells skips positioning
		/// while Loading is true. Each event returned by InteractionMap.GetEvents is then removed
		/// through its node before the base completion runs.
		/// </summary>
		protected override void OnLoadComplete( EventArgs e ) {
			UpdateTableCells();
			foreach( InteractionEvent ev in InteractionMap.GetEvents() ) {
				InteractionMap.RemoveNode( InteractionMap.GetNodeFromObject( ev ) );
			}
			base.OnLoadComplete( e );
		}

		//
		// Initialization
		//
		bool _Initialized;
		[System.Runtime.InteropServices.ComVisible(true)]public bool Initialized { get { return _Initialized; } private set { _Initialized = value; } }
		[System.Runtime.InteropServices.ComVisible(true)]public void Initialize() { Initialized = true; }

		/// <summary>
		/// Only indices past the last row or column return null; in a 2x3 table, (2,0) and (0,3)
		/// both give null.
		/// </summary>
		[System.Runtime.InteropServices.ComVisible(true)]public TableCell GetTableCell( int row, int column ) {
			if( row > Rows - 1 || column > Columns - 1 ) return null;
			return _TableCells[row, column];
		}

		/// <summary>
		/// Copies the references of one row into a new array of length Columns, so changing the
		/// array does not change the grid.
		/// </summary>
		[System.Runtime.InteropServices.ComVisible(true)]public TableCell[] GetRow( int index ) {
			TableCell[] tc_row = new TableCell[ Columns ];
			for( int i = 0; i < tc_row.Length; i++ ) {
				tc_row[i] = _TableCells[index, i];
			}
			return tc_row;
		}

		[System.Runtime.InteropServices.ComVisible(true)]public TableCell[] GetColumn( int index ) {
			TableCell[] tc_col = new TableCell[ Rows ];
			for( int i = 0; i < tc_col.Length; i++ ) {
				tc_col[i] = _TableCells[i, index];
			}
			return tc_col;
		}

		[System.Runtime.InteropServices.ComVisible(true)]public IEnumerable<TableCell> AllTableCells {
			get {
				return _TableCells;
			}
		}

		/// <summary>
		/// Swaps the cell in both the grid and DiagramObjects so the two stay in step; the new cell
		/// is not positioned or sized here, and the next UpdateTableCells lays it out.
		/// </summary>
		[System.Runtime.InteropServices.ComVisible(true)]public void ReplaceTableCell( int cellTargetRow, int cellTargetCol, TableCell newCell ) {
			TableCell oldCell = GetTableCell( cellTargetRow, cellTargetCol );
			this.DiagramObjects.Remove( oldCell );
			this._TableCells[cellTargetRow, cellTargetCol] = newCell;
			this.DiagramObjects.Add( newCell );
		}

		/// <summary>
		/// Places each cell at the running sum of the widths to its left and the heights above it.
		/// Example: widths [40,60] and heights [20,30] put cell (1,1) at (40,20) with size 60x30.
		/// </summary>
		void UpdateTableCells() {
			if( this._TableCells != null && !Loading ) {
				float y = 0;
				for( int row = 0; row < Rows; row++ ) {
					float x = 0;
					for( int col = 0; col < Columns; col++ ) {
						TableCell cell = this._TableCells[row, col];
						cell.Location = new AxPointF( x, y );
						cell.SetSize( new AxSizeF( _ColumnWidths[ col ], _RowHeights[ row ] ) );
						x += _ColumnWidths[ col ];
					}
					y += _RowHeights[ row ];
				}
			}

			// Runs even while loading; UpdateRowHeightsToMinimum calls back into this method with
			// _SuppressRowMinHeightCheck set, which ends the recursion after one round.
			UpdateRowHeightsToMinimum();
		}

		/// <summary>
		/// One entry per row and per column; their sums are the table's height and width, and each
		/// index must stay valid for the matching grid row or column.
		/// </summary>
		List<float> _RowHeights = new List<float>();
		List<float> _ColumnWidths = new List<float>();

		/// <summary>
		/// Set while the code itself calls SetSize with a size already derived from the lists, so
		/// OnResized does not apply the change to the last row and column a second time.
		/// </summary>
		bool _SuppressResizeHandler = false;
		/// <summary>
		/// Set when stored row heights must be applied exactly (replay and rollback), so they are
		/// not raised to content minimums along the way.
		/// </summary>
		bool _SuppressRowMinHeightCheck = false;

		/// <summary>
		/// An outside resize goes entirely to the last row and column. Example: old size 100x50,
		/// new 120x60, last column 30 becomes 50 and last row 20 becomes 30.
		/// </summary>
		protected override void OnResized( EventArgs e ) {
			if( !_SuppressResizeHandler ) {
				if( Rows > 0 && Columns > 0 ) {
					AxSizeF size = Size;
					float heightOfLastRow = _RowHeights[Rows - 1];
					float heightDifference = size.Height - _OldSize.Height;
					float totalHeight = heightOfLastRow + heightDifference;
					_RowHeights[ Rows - 1 ] = totalHeight;

					float widthOfLastColumn = _ColumnWidths[Columns - 1];
					float widthDifference = size.Width - _OldSize.Width;
					float totalWidth = widthOfLastColumn + widthDifference;
					_ColumnWidths[ Columns - 1 ] = totalWidth;
				}

				UpdateTableCells();
			}
			// Updated even when the handler is suppressed, so the next outside resize measures its
			// delta from the latest size.
			_OldSize = Size;
			base.OnResized( e );
		}

		//
		// Resizing
		//
		[System.Runtime.InteropServices.ComVisible(true)]public override string TypeName { get { return "Quaratia:DiagramObject:Table"; } }

		[System.Runtime.InteropServices.ComVisible(true)]public IEnumerable<float> RowHeights {
			get { return this._RowHeights; }
			// Copies the given heights, sets the table height to their sum without redistributing
			// it, and lays the cells out again; the width is left unchanged.
			set {
				this._RowHeights = new List<float>( value );
				float totalheight = 0;
				foreach( var item in _RowHeights ) {
					totalheight += item;
				}
				this._SuppressResizeHandler = true;
				this.SetSize( new AxSizeF( this.Size.Width, totalheight ) );
				this._SuppressResizeHandler = false;
				UpdateTableCells();
			}
		}

		[System.Runtime.InteropServices.ComVisible(true)]public float GetRowHeight( int rowIndex ) {
			return _RowHeights[rowIndex];
		}

		[System.Runtime.InteropServices.ComVisible(true)]public IEnumerable<float> ColumnWidths {
			get { return this._ColumnWidths; }
			// Same sequence as RowHeights: copy, sum into the table width with the resize handler
			// off, then relayout.
			set {
				this._ColumnWidths = new List<float>( value );
				float totalwidth = 0;
				foreach( var item in _ColumnWidths ) {
					totalwidth += item;
				}
				this._SuppressResizeHandler = true;
				this.SetSize( new AxSizeF( totalwidth, this.Size.Height ) );
				this._SuppressResizeHandler = false;
				UpdateTableCells();
			}
		}

		[System.Runtime.InteropServices.ComVisible(true)]public float GetColumnWidths( int colIndex ) {
			return _ColumnWidths[colIndex];
		}

		/// <summary>
		/// The tallest minimum cell height in the row, so every cell's content fits. Enumerable.Max
		/// throws InvalidOperationException when the row has no cells.
		/// </summary>
		[System.Runtime.InteropServices.ComVisible(true)]public float GetMinimumRowHeight( int index ) {
			return System.Linq.Enumerable.Max( System.Linq.Enumerable.Select<TableCell, float>( _TableCells.GetRow( index ), cell => cell.GetMinCellHeight() ) );
		}

		[System.Runtime.InteropServices.ComVisible(true)]public float GetMinimumNoWrapColumnWidth( int index ) {
			float max = 0;
			for(int row = 0; row < Rows; ++row){
				var cell = _TableCells[row, index];
				max = Math.Max( TableCell.GetMinNoWrapCellWidth(), max );
			}
			return max;
		}

		/// <summary>
		/// The widest minimum cell width in the column; returns 0 when there are no rows.
		/// </summary>
		float GetMinimumColumnWidth( int index ) {
			float max = 0;
			for( int row = 0; row < Rows; ++row ) {
				TableCell cell = _TableCells[row, index];
				max = Math.Max( cell.GetMinCellWidth(), max );
			}
			return max;
		}

		[System.Runtime.InteropServices.ComVisible(true)]public int Rows {
			get { return _TableCells.Rows; }
			// Shrinking deletes from the end, highest index first, so the indices still to delete
			// stay valid (5 to 3 deletes row 4, then row 3). Growing appends unstyled rows at the
			// end. An unchanged count returns before any relayout.
			set {
				var prevRows = Rows;
				if( prevRows > value ) {
					for( int i = prevRows; i > value; --i ) {
						DeleteRow( i - 1 );
					}
				} else if( prevRows < value ) {
					for( int i = prevRows; i < value; ++i ) {
						InsertRow( i );
					}
				} else return;
				UpdateTableCells();
			}
		}

		[System.Runtime.InteropServices.ComVisible(true)]public int Columns {
			get { return _TableCells.Columns; }
			// Mirrors Rows: removes trailing columns from the right, or appends new ones at the
			// end.
			set {
				var prevColumns = Columns;
				if( prevColumns > value ) {
					for( int i = prevColumns; i > value; --i ) {
						DeleteColumn( i - 1 );
					}
				} else if( prevColumns < value ) {
					for( int i = prevColumns; i < value; ++i ) {
						InsertColumn( i );
					}
				} else return;
				UpdateTableCells();
			}
		}

		/// <summary>
		/// Linear scan using Equals; both outputs stay -1 when the cell is not in the grid.
		/// </summary>
		[System.Runtime.InteropServices.ComVisible(true)]public void GetPosition( TableCell cell, out int row, out int col ) {
			row = col = -1;
			for( int r = 0; r < Rows; ++r ) {
				for( int c = 0; c < Columns; ++c ) {
					if( _TableCells[r, c].Equals( cell ) ) {
						row = r;
						col = c;
						return;
					}
				}
			}
		}

		/// <summary>
		/// Flat row-major index. In a 3-column table, cell (2,1) gives 2*3+1 = 7. Returns -1 when
		/// the cell is not found.
		/// </summary>
		[System.Runtime.InteropServices.ComVisible(true)]public int GetPosition( TableCell cell ) {
			int row, col;
			GetPosition( cell, out row, out col );
			if( row >= 0) return row * Columns + col;
			return -1;
		}

		/// <summary>
		/// With sourceIndex at -1 the new cells take no styling from any row; otherwise each new
		/// cell copies the style of the source cell in the same column.
		/// </summary>
		void InsertRow( int index, int sourceIndex = -1 ) {
			// The new row takes the height of the row above it. At index 0 it starts at 0, and
			// UpdateRowHeightsToMinimum then raises it to the cells' minimum.
			float height = index > 0 ? _RowHeights[index - 1] : 0;
			// The source row is captured before the grid shifts, so sourceIndex refers to row
			// numbering before the insertion.
			List<TableCell> source = sourceIndex < 0 ? null : new List<TableCell>( _TableCells.GetRow( sourceIndex ) );

			_TableCells.InsertRow( index );
			Hashtable model2new = new Hashtable();
			for(int col = 0; col < Columns; ++col){
				TableCell t = new TableCell( Owner );
				if( source != null ) {
					TableCell st = source[col];
					t.CopyStyleFrom( st );
					model2new[st] = t;
				}
				_TableCells[index, col] = t;
				DiagramObjects.Add( t );
			}

			// Border colours and widths are copied in a second pass, after every new cell is
			// already in the grid.
			foreach( TableCell tc in model2new.Keys ) {
				TableCell newtc = (TableCell) model2new[tc];
				newtc.CopyBorderColorsAndWidths( tc );
			}

			_RowHeights.Insert( index, height );
			UpdateTableCells();
			// The table size becomes the sum of the lists without the resize handler moving the
			// added height onto the last row.
			_SuppressResizeHandler = true;
			SetSizeFromRowsAndCols();
			_SuppressResizeHandler = false;
		}

		[System.Runtime.InteropServices.ComVisible(true)]
		public void DeleteRow( int index ) {
            // The cells to drop are captured before the grid row is removed, because afterwards
            // the index points at a different row.
            DiagramObjectCollection delList = new DiagramObjectCollection(System.Linq.Enumerable.Cast<DiagramObject>(_TableCells.GetRow(index)));
			_TableCells.RemoveRow( index );
			_RowHeights.RemoveAt( index );
			UpdateTableCells();
			_SuppressResizeHandler = true;
			SetSizeFromRowsAndCols();
			_SuppressResizeHandler = false;
            // remove AFTER SetSize, so that the renderable list (which is cached on old size) will actually be cleared
            DiagramObjects.RemoveRange(delList);
		}

		void InsertColumn( int index, int sourceIndex = -1 ) {
			AxRectangleF rect = Rectangle;
			// The new width is the current table width divided by the column count before
			// insertion. Example: 300 wide with 3 columns gives 100, and the table grows to 400.
			float width = rect.Width / Columns;
			List<TableCell> source = sourceIndex < 0 ? null : new List<TableCell>( _TableCells.GetColumn( sourceIndex ) );

			_TableCells.InsertColumn( index );
			Hashtable model2new = new Hashtable();
			for(int row = 0; row < Rows; ++row) {
				TableCell t = new TableCell( Owner );
				if( source != null ) {
					TableCell st = source[row];
					t.CopyStyleFrom( st );
					model2new[st] = t;
				}
				_TableCells[row, index] = t;
				DiagramObjects.Add( t );
			}

			foreach( TableCell tc in model2new.Keys ) {
				TableCell newtc = ( TableCell )model2new[tc];
				newtc.CopyBorderColorsAndWidths( tc );
			}

			_ColumnWidths.Insert( index, width );
			UpdateTableCells();
			_SuppressResizeHandler = true;
			SetSizeFromRowsAndCols();
			_SuppressResizeHandler = false;
		}

		[System.Runtime.InteropServices.ComVisible(true)]
		public void DeleteColumn( int index ) {
            DiagramObjectCollection delList = new DiagramObjectCollection(System.Linq.Enumerable.Cast<DiagramObject>(_TableCells.GetColumn(index)));
                UpdateTableCells();
			_TableCells.RemoveColumn( index );
			_ColumnWidths.RemoveAt( index );
			_SuppressResizeHandler = true;
			SetSizeFromRowsAndCols();
			_SuppressResizeHandler = false;
            // remove AFTER SetSize, so that the renderable list (which is cached on old size) will actually be cleared
            DiagramObjects.RemoveRange(delList);
		}

		/// <summary>
		/// Makes the table size equal to the sums of the two lists; callers wrap it in
		/// _SuppressResizeHandler.
		/// </summary>
		private void SetSizeFromRowsAndCols() {
			SetSize( new AxSizeF( System.Linq.Enumerable.Sum( _ColumnWidths ), System.Linq.Enumerable.Sum( _RowHeights ) ) );
		}

		/// <summary>
		/// Only ever grows rows, never shrinks them. Example: heights [20,10] with minimums [15,25]
		/// become [20,25], and the table gets 15 taller.
		/// </summary>
		[System.Runtime.InteropServices.ComVisible(true)]public void UpdateRowHeightsToMinimum() {
			// Checked first so the nested UpdateTableCells call below does not start another pass.
			if( _SuppressRowMinHeightCheck ) return;
			if( _TableCells == null ) return;

			float extra = 0;
			for( int i = 0; i < Rows; ++i ) {
				var height = GetMinimumRowHeight( i );
				var prev = _RowHeights[i];
				if( prev < height ) {
					_RowHeights[i] = height;
					extra += ( height - prev );
				}
			}
			// SetSize is called even when nothing grew; with the handler off, the added height is
			// not pushed onto the last row again.
			_SuppressResizeHandler = true;
			var size = Size;
			size.Height += extra;
			SetSize( size );
			_SuppressResizeHandler = false;
			_SuppressRowMinHeightCheck = true;
			UpdateTableCells();
			_SuppressRowMinHeightCheck = false;
		}

		/// <summary>
		/// Dragging the left outer border by dx changes the width of column 0, limited to that
		/// column's minimum. The table moves by the distance actually applied, so its right edge
		/// stays in place. Example: width 50, minimum 30, dx 30: the new width is clamped from 20
		/// to 30, trueDx is 20, the table moves right by 20 and loses 20 of width.
		/// </summary>
		void MoveZeroColumnBorder( float dx ) {
			float colWidth = _ColumnWidths[0];
			float newWidth = colWidth - dx;
			newWidth = Math.Max( newWidth, GetMinimumColumnWidth( 0 ) );
			float trueDx = colWidth - newWidth;

			var loc = this.Location;
			var newLoc = new AxPointF( loc.X + trueDx, loc.Y );
			this.Location = newLoc;

			var size = this.Size;
			size.Width -= trueDx;
			_ColumnWidths[0] = newWidth;
			_SuppressResizeHandler = true;
			SetSize( size );
			_SuppressResizeHandler = false;
			UpdateTableCells();
		}

		/// <summary>
		/// Border index k sits left of column k. Index Columns is the right outer edge, index 0 the
		/// left outer edge, and any other index resizes column k-1.
		/// </summary>
		[System.Runtime.InteropServices.ComVisible(true)]public void MoveColumnBorder( int index, float dx ) {
			// SetSize runs without suppression here, so OnResized adds dx to the last column.
			if( index == Columns ) {
				var size = Size;
				size.Width += dx;
				SetSize( size );
				return;
			}

			if( index == 0 ) MoveZeroColumnBorder( dx );
			else {
				float colPrevWidth = _ColumnWidths[index - 1];
				float minPrevWidth = 0;

				for( int row = 0; row < Rows; ++row ) {
					TableCell cell = _TableCells[row, index - 1];
					minPrevWidth = Math.Max( minPrevWidth, cell.GetMinCellWidth() );
				}

				// Columns to the right keep their widths and move with the border, so the table
				// width changes by the amount actually applied. Example: width 80, minimum 60, dx
				// -40: the width is clamped to 60 and the table shrinks by 20.
				float newPrevWidth = colPrevWidth + dx;

				if( newPrevWidth < minPrevWidth ) newPrevWidth = minPrevWidth;

				_ColumnWidths[index - 1] = newPrevWidth;
				UpdateTableCells();
				_SuppressResizeHandler = true;
				var size = Size;
				SetSize( new AxSizeF( size.Width + newPrevWidth - colPrevWidth, size.Height ) );
				_SuppressResizeHandler = false;
			}
		}
		/// <summary>
		/// Border index k lies above row k, so the top border (index 0) cannot be dragged and
		/// throws; index Rows is the bottom edge and resizes the last row.
		/// </summary>
		[System.Runtime.InteropServices.ComVisible(true)]public void MoveRowBorder( int index, float dy ) {
			if( index <= 0 ) throw new Exception( "Cannot move the zero border!" );

			float minPrevHeight = 0;

			for( int col = 0; col < Columns; ++col ) {
				TableCell cell = _TableCells[index - 1, col];
				minPrevHeight = Math.Max( minPrevHeight, cell.GetMinCellHeight() );
			}

			float colPrevHeight = _RowHeights[index - 1];
			float newPrevHeight = colPrevHeight + dy;
			
			if( newPrevHeight < minPrevHeight ) newPrevHeight = minPrevHeight;

			_RowHeights[index - 1] = newPrevHeight;
			UpdateTableCells();
			_SuppressResizeHandler = true;
			var size = Size;
			SetSize( new AxSizeF( size.Width, size.Height + newPrevHeight - colPrevHeight ) );
			_SuppressResizeHandler = false;
		}

		/// <summary>
		/// Selects which structural change a RowColumnEdit applies on its first commit.
		/// </summary>
		public enum RowColumnEditAction { InsertRow, InsertColumn, DeleteRow, DeleteColumn }

		/// <summary>
		/// Base for the table's undoable edits; it keeps the table so nested edits can reach its
		/// private grid and lists.
		/// </summary>
		[System.Runtime.InteropServices.ComVisible(true)]public abstract class TableEdit : DiagramObjectEdit {
			protected Table EditedTable { get; private set; }

			protected TableEdit( Table table ) : base( table ) {
				EditedTable = table;
			}
		}

		/// <summary>
		/// The first commit runs the real insert or delete and records the state before and after.
		/// Later commits restore the recorded after-state instead of running the operation again,
		/// so the same cell objects come back each time.
		/// </summary>
		[System.Runtime.InteropServices.ComVisible(true)]public class RowColumnEdit : TableEdit {
			int _NewIndex = 0;
			int _SourceIndex = 0;
			/// <summary>
			/// Used only for the delete actions; the single-index constructor leaves it null.
			/// </summary>
			ArrayList _IndicesToDelete = null;
			RowColumnEditAction _Action;
			ArrayList2D<TableCell> _TableCellsBefore;
			ArrayList2D<TableCell> _TableCellsAfter;
			List<float> _RowHeightsBefore;
			List<float> _RowHeightsAfter;
			List<float> _ColumnWidthsBefore;
			List<float> _ColumnWidthsAfter;
			AxSizeF _SizeBefore;
			AxSizeF _SizeAfter;
			Hashtable _AnnotationsBefore = new Hashtable();

			public RowColumnEdit( Table t, int index, int sourceIndex, RowColumnEditAction action )
				: base( t ) {
				_NewIndex = index;
				_SourceIndex = sourceIndex;
				_Action = action;
			}

			public RowColumnEdit( Table t, ArrayList indices, RowColumnEditAction action )
				: base( t ) {
				_IndicesToDelete = indices;
				_Action = action;
			}

			[System.Runtime.InteropServices.ComVisible(true)]public int Index { get { return _NewIndex; } }
			[System.Runtime.InteropServices.ComVisible(true)]public int SourceIndex { get { return _SourceIndex; } }
			[System.Runtime.InteropServices.ComVisible(true)]public ArrayList IndicesToDelete { get { return _IndicesToDelete; } }
			[System.Runtime.InteropServices.ComVisible(true)]public RowColumnEditAction Action { get { return _Action; } }

			/// <summary>
			/// Makes the table's children match the grid: it drops any child not in the grid
			/// (iterating a ShallowCopy because the collection changes during the loop) and adds
			/// any grid cell that is missing.
			/// </summary>
			private void SetDiagramObjects( ArrayList2D<TableCell> l ) {
				DiagramObjectCollection tList =
					new DiagramObjectCollection();
				for( int i = 0; i < l.Rows; ++i ) {
					for( int j = 0; j < l.Columns; ++j ) {
						tList.Add( l[i, j] );
					}
				}
				foreach( DiagramObject o in
				EditedTable.DiagramObjects.ShallowCopy() ) {
					if( !tList.Contains( o, false ) )
						EditedTable.DiagramObjects.Remove( o );
				}
				foreach( DiagramObject o in
					tList ) {
					if( !EditedTable.DiagramObjects.Contains( o, false ) )
						EditedTable.DiagramObjects.Add( o );
				}
			}

			void DoFirstCommit() {
				// A null _TableCellsBefore afterwards marks the first commit as done, because
				// Commit tests it to choose between the two paths.
				_TableCellsBefore = (ArrayList2D<TableCell>) EditedTable._TableCells.Clone();
				_RowHeightsBefore = new List<float>( EditedTable._RowHeights );
				_ColumnWidthsBefore = new List<float>( EditedTable._ColumnWidths );
				_SizeBefore = EditedTable.Size;

				switch( Action ) {
					case RowColumnEditAction.InsertRow: EditedTable.InsertRow( Index, SourceIndex ); break;
					case RowColumnEditAction.InsertColumn: EditedTable.InsertColumn( Index, SourceIndex ); break;
					case RowColumnEditAction.DeleteRow: {
							// Deletions run in list order and each one shifts the rows after it.
							// Example: [1,3] removes original rows 1 and 4. Giving the indices in
							// descending order keeps each one pointing at the original row.
							foreach( int i in IndicesToDelete ) {
								EditedTable.DeleteRow( i );
							}
						}
						break;
					case RowColumnEditAction.DeleteColumn: {
							foreach( int i in IndicesToDelete ) {
								EditedTable.DeleteColumn( i );
							}
						}
						break;
				}

				_SizeAfter = EditedTable.Size;
				_TableCellsAfter = (ArrayList2D<TableCell>) EditedTable._TableCells.Clone();
				_RowHeightsAfter = new List<float>( EditedTable._RowHeights );
				_ColumnWidthsAfter = new List<float>( EditedTable._ColumnWidths );

			}

			void DoReCommit() {
				// The stored grid is cloned again before use, so the snapshot stays available for
				// any later replay.
				EditedTable._TableCells = (ArrayList2D<TableCell>)_TableCellsAfter.Clone();
				EditedTable._RowHeights = new List<float>( _RowHeightsAfter );
				EditedTable._ColumnWidths = new List<float>( _ColumnWidthsAfter );
				SetDiagramObjects( _TableCellsAfter );
				// The recorded size already matches the restored lists, so the resize handler must
				// not change them.
				EditedTable._SuppressResizeHandler = true;
				EditedTable.SetSize( _SizeAfter );
				EditedTable._SuppressResizeHandler = false;
			}

			[System.Runtime.InteropServices.ComVisible(true)]public override void Commit() {
				if( _TableCellsBefore == null ) DoFirstCommit(); else DoReCommit();
				// Relays out after both paths, so replayed cells get their positions from the
				// restored lists.
				EditedTable.UpdateTableCells();
				base.Commit();
			}

			/// <summary>
			/// Assumes Commit ran first; the before-snapshots exist only after DoFirstCommit.
			/// </summary>
			[System.Runtime.InteropServices.ComVisible(true)]public override void RollBack() {
				EditedTable._TableCells = (ArrayList2D<TableCell>)_TableCellsBefore.Clone();
				EditedTable._RowHeights = new List<float>( _RowHeightsBefore );
				EditedTable._ColumnWidths = new List<float>( _ColumnWidthsBefore );
				SetDiagramObjects( _TableCellsBefore );
				EditedTable._SuppressResizeHandler = true;
				EditedTable.SetSize( _SizeBefore );
				EditedTable._SuppressResizeHandler = false;
				EditedTable.UpdateTableCells();
				base.RollBack();
			}
		}

		/// <summary>
		/// Moves one row border, one column border, or both. An index of -1 or a delta of 0 skips
		/// that axis.
		/// </summary>
		[System.Runtime.InteropServices.ComVisible(true)]public class BorderMoveEdit : TableEdit {
			int _RowIndex, _ColIndex;
			float _RowDelta, _ColDelta;
			List<float> _RowSizesBefore;
			List<float> _RowSizesAfter;
			List<float> _ColSizesBefore;
			List<float> _ColSizesAfter;
			AxSizeF _SizeBefore;
			AxSizeF _SizeAfter;
			AxPointF _LocationBefore;
			AxPointF _LocationAfter;

			public BorderMoveEdit( Table t, int rowindex, float rowdelta, int colindex, float coldelta ) : base( t ) {
				_RowIndex = rowindex; _RowDelta = rowdelta;
				_ColIndex = colindex; _ColDelta = coldelta;
			}

			void DoFirstCommit() {
				_SizeBefore = EditedTable.Size;
				_LocationBefore = EditedTable.Location;
				_RowSizesBefore = new List<float>( EditedTable._RowHeights );
				_ColSizesBefore = new List<float>( EditedTable._ColumnWidths );

				// The row move runs before the column move. Both record their results in the
				// after-snapshots taken below.
				if( _RowDelta != 0 && _RowIndex != -1 ) EditedTable.MoveRowBorder( _RowIndex, _RowDelta );
				if( _ColDelta != 0 && _ColIndex != -1 ) EditedTable.MoveColumnBorder( _ColIndex, _ColDelta );

				_RowSizesAfter = new List<float>( EditedTable._RowHeights );
				_ColSizesAfter = new List<float>( EditedTable._ColumnWidths );
				_SizeAfter = EditedTable.Size;
				// Location is recorded because dragging the left outer border moves the table.
				_LocationAfter = EditedTable.Location;
			}

			void DoReCommit() {
				EditedTable._RowHeights = new List<float>( _RowSizesAfter );
				EditedTable._ColumnWidths = new List<float>( _ColSizesAfter );
				// The stored heights already include any raise to minimum from the first commit;
				// suppressing the check applies them exactly.
				EditedTable._SuppressRowMinHeightCheck = true;
				EditedTable._SuppressResizeHandler = true;
				EditedTable.UpdateTableCells();
				EditedTable.SetSize( _SizeAfter );
				EditedTable._SuppressRowMinHeightCheck = false;
				EditedTable._SuppressResizeHandler = false;
				// Location is set last, after size and layout, to restore a move made by
				// MoveZeroColumnBorder.
				EditedTable.Location = _LocationAfter;
			}

			[System.Runtime.InteropServices.ComVisible(true)]public override void Commit() {
				if( _RowSizesAfter == null ) DoFirstCommit(); else DoReCommit();
				base.Commit();
			}

			[System.Runtime.InteropServices.ComVisible(true)]public override void RollBack() {
				// Restores the lists, the size and the location recorded before the first commit,
				// with the same suppression as the replay.
				EditedTable._RowHeights = new List<float>( _RowSizesBefore );
				EditedTable._ColumnWidths = new List<float>( _ColSizesBefore );
				EditedTable._SuppressResizeHandler = true;
				EditedTable._SuppressRowMinHeightCheck = true;
				EditedTable.UpdateTableCells();
				EditedTable.SetSize( _SizeBefore );
				EditedTable._SuppressRowMinHeightCheck = false;
				EditedTable._SuppressResizeHandler = false;
				EditedTable.Location = _LocationBefore;
				base.RollBack();
			}
		}

		/// <summary>
		/// Row-major grid of cells; its Rows and Columns give the table's dimensions.
		/// </summary>
		ArrayList2D<TableCell> _TableCells;

		/// <summary>
		/// Outside resizes change only the last row, so the minimum is the other rows at their
		/// current heights plus the last row's content minimum. Example: heights [20,30,40] with a
		/// last-row minimum of 12 give 62.
		/// </summary>
		[System.Runtime.InteropServices.ComVisible(true)]public override float MinHeight {
			get {
				float totalheight = 0;
				for( int i = 0; i < Rows-1; i++ ) totalheight += _RowHeights[i];
				totalheight += GetMinimumRowHeight( Rows-1 );
				return totalheight;
			}
		}

		/// <summary>
		/// Same rule for width: every column but the last counts at its current width, and the last
		/// counts at its content minimum.
		/// </summary>
		[System.Runtime.InteropServices.ComVisible(true)]public override float MinWidth {
			get {
				float totalwidth = 0;
				for( int i = 0; i < Columns-1; i++ ) totalwidth += _ColumnWidths[i];
				totalwidth += GetMinimumColumnWidth( Columns-1 );
				return totalwidth;
			}
		}

		/// <summary>
		/// The size seen by the last OnResized call, kept so the next call can compute its delta.
		/// </summary>
		AxSizeF _OldSize;

		[System.Runtime.InteropServices.ComVisible(true)]public override TextEditCapabilities TextEditCapabilities {
			get {
				return TextEditCapabilities.FontFamily | TextEditCapabilities.FontSize |
					TextEditCapabilities.Bold | TextEditCapabilities.Italic |
					TextEditCapabilities.Underline | TextEditCapabilities.BulletedList |
					TextEditCapabilities.FontFill |
					TextEditCapabilities.Fill |
					TextEditCapabilities.HorizontalAlignLeft | TextEditCapabilities.HorizontalAlignCenter | TextEditCapabilities.HorizontalAlignRight |
					TextEditCapabilities.VerticalAlignTop | TextEditCapabilities.VerticalAlignMiddle | TextEditCapabilities.VerticalAlignBottom |
					TextEditCapabilities.BorderFill | TextEditCapabilities.BorderWidth |
					TextEditCapabilities.StyleName | TextEditCapabilities.FillWithGradient |
					TextEditCapabilities.FillWithAlpha | TextEditCapabilities.FillWithNoFill | TextEditCapabilities.BorderFillWithAlpha |
					TextEditCapabilities.BorderFillWithNoFill | TextEditCapabilities.PaddingLeft | TextEditCapabilities.PaddingTop |
					TextEditCapabilities.PaddingRight | TextEditCapabilities.PaddingBottom | TextEditCapabilities.LineSpacing | TextEditCapabilities.MouseOver
					| TextEditCapabilities.Selected;
			}
		}

		/// <summary>
		/// Reading combines the styles of all cells; writing gives every cell the same style.
		/// </summary>
		[System.Runtime.InteropServices.ComVisible(true)]public override WidgetStyle Style {
			get {
				return System.Linq.Enumerable.Cast<DiagramObject>( AllTableCells ).CombineStyleProperties();
			}
			set {
				foreach( var elem in AllTableCells ) elem.Style = value;
			}
		}

		/// <summary>
		/// Records the row heights as they stand when the composite edit commits, before raising
		/// any row to its minimum, and keeps them under that edit.
		/// </summary>
		[System.Runtime.InteropServices.ComVisible(true)]public void CompositeEdit_Committed( object sender, EventArgs e ) {
			_ComositeEditToRowHeights[( CompositeEdit ) sender] = System.Linq.Enumerable.ToList( RowHeights );
			UpdateRowHeightsToMinimum();
			OnCompositeStyleEditApplied( EventArgs.Empty );
		}

		[System.Runtime.InteropServices.ComVisible(true)]public void CompositeEdit_RolledBack( object sender, EventArgs e ) {
			// Applies through RowHeights, which also resets the table height and lays the cells
			// out. An edit that was never recorded makes the dictionary indexer throw
			// KeyNotFoundException.
			this.RowHeights = _ComositeEditToRowHeights[( CompositeEdit ) sender];
			_ComositeEditToRowHeights.Remove( ( CompositeEdit ) sender );
			OnCompositeStyleEditApplied( EventArgs.Empty );
		}

		/// <summary>
		/// Drops the stored heights once the edit can no longer be rolled back.
		/// </summary>
		[System.Runtime.InteropServices.ComVisible(true)]public void CompositeEdit_Expired( object sender, EventArgs e ) {
			_ComositeEditToRowHeights.Remove( ( CompositeEdit ) sender );
		}

		/// <summary>
		/// Forwards the notification to every cell before the table's own base handling; the two
		/// methods below follow the same order.
		/// </summary>
		[System.Runtime.InteropServices.ComVisible(true)]public override void EditBeforeCommitted( object editor ) {
			foreach( TableCell tc in AllTableCells ) {
				tc.EditBeforeCommitted( editor );
			}
			base.EditBeforeCommitted( editor );
		}

		[System.Runtime.InteropServices.ComVisible(true)]public override void EditRolledBack( object editor ) {
			foreach( TableCell tc in AllTableCells ) {
				tc.EditRolledBack( editor );
			}
			base.EditRolledBack( editor );
		}

		[System.Runtime.InteropServices.ComVisible(true)]public override void EditExpired( object editor ) {
			foreach( TableCell tc in AllTableCells ) {
				tc.EditExpired( editor );
			}
			base.EditExpired( editor );
		}

		/// <summary>
		/// Utility dictionary to remember heights when composite edits are done.
		/// This saves some computing time that would otherwise be spent computing
		/// the correct heights for the rows
		/// </summary>
		readonly Dictionary<CompositeEdit, List<float>> _ComositeEditToRowHeights = new Dictionary<CompositeEdit, List<float>>();

		//
		// Rendering
		//

		[System.Runtime.InteropServices.ComVisible(true)]public override bool DelayRender { get { return true; } }

		/// <summary>
		/// Draws the table's own form for the given target type, then lets the base render as well.
		/// </summary>
		[System.Runtime.InteropServices.ComVisible(true)]public override void Render( DiagramRenderingContext ctx ) {
			if( ctx.Type == DiagramRenderType.Graphics )
				Render( ( IGraphics )ctx.Context );
			else if(ctx.Type == DiagramRenderType.Html )
				Render( ( HtmlRenderingContext )ctx.Context );

			base.Render( ctx );
		}

		/// <summary>
		/// Extra space added to each side of the table image; it is combined with the fixed 3-unit
		/// shift used below.
		/// </summary>
		static float _HTML_OFFSET = 3;
		private void Render( HtmlRenderingContext hrc ) {
			hrc.Html.AppendFormat( "\n<DIV id={0} class=\"{0};\">\n", hrc.CurrentScriptObjectId );
			RectangleObjectBase.AppendCss( hrc, "#" + hrc.CurrentScriptObjectId, GetTableOffsetStyles( hrc.ReferenceOffset ) );

			// Stops scanning at the first cell that has a state style.
			bool anyStates = false;
			for( int row = 0; row < Rows; row++ ) {
				if( anyStates ) break;
				for( int col = 0; col < Columns; col++ ) {
					TableCell cell = _TableCells[row, col];
					if( cell.HasStateStyle ) {
						anyStates = true;
						break;
					}
				}
			}

			// With no state styles, the cells are drawn once into a PNG that the HTML shows as a
			// background; GetImagePath reports whether the file already exists, so it is drawn
			// only when missing.
			if( !anyStates )
			{
				hrc.ParentRenderedImage = true;
				var objImageId = hrc.CurrentScriptObjectId + "_table";
				bool imageCached;
				var objImagePath = RectangleObjectBase.GetImagePath( hrc, hrc.ResourcePath, objImageId, ".png", true, "table", out imageCached );

				if( !imageCached ) {
					SaveImageToFile( hrc.FullResourcePath, objImageId, hrc.PageStyle );
				}

				hrc.Html.AppendFormat( String.Format( "\r\n<DIV id={0} class=\"{0}\"></DIV>\r\n", objImageId ) );
				RectangleObjectBase.AppendImageCss( hrc, objImageId, objImagePath, "" );
				RectangleObjectBase.AppendCss( hrc, "." + objImageId, GetBaseStylesNoBorderOffsetNoLocation( hrc.ReferenceOffset, hrc.PositionType ) );
			}
			hrc.Html.Append( "\r\n</DIV>\r\n" );



			// The cells are always written into a second container placed at the same offset as
			// the outer DIV.
			hrc.Html.AppendFormat( String.Format( "\r\n<DIV id={0}container style=\"{1}; overflow:visible\">\r\n", hrc.CurrentScriptObjectId, GetTableOffsetStyles( hrc.ReferenceOffset ) ) );

			var oldRef = hrc.ReferenceOffset;
			// With ReferenceOffset set to the origin, each cell is positioned relative to this
			// container instead of the page; the old offset is restored afterwards.
			hrc.ReferenceOffset = new AxRectangleF( 0, 0, 1, 1 );
			for( int row = 0; row < Rows; row++ ) {
				for( int col = 0; col < Columns; col++ ) {
					TableCell cell = _TableCells[row, col];
					hrc.CurrentObject = cell;
					cell.Render( new DiagramRenderingContext( hrc, DiagramRenderType.Html ) );
				}
			}
			hrc.ParentRenderedImage = false;
			hrc.CurrentObject = this;
			hrc.ReferenceOffset = oldRef;
			hrc.Html.Append( "\r\n</DIV>" );
		}

		/// <summary>
		/// Places the image DIV at -3,-3 with size Rectangle plus _HTML_OFFSET plus 6, matching the
		/// bitmap from SaveImageToFile and its 3-unit drawing shift. Example: width 200 gives 209.
		/// </summary>
		private string GetBaseStylesNoBorderOffsetNoLocation( AxRectangleF refOffsetRect, string positionType ) {
			string unitName = Quaratia.Drawing.UnitFunctions.HtmlUnits( this.ParentDocument.MeasurementUnits );
			return System.String.Format( DiagramObject._BaseCulture, "position:" + positionType + "; left:{0}" + unitName + "; top:{1}" + unitName + "; width:{2}" + unitName + "; height:{3}" + unitName + ";",
				RoundSingle( -3 ),
				RoundSingle( -3 ),
				RoundSingle( Rectangle.Width + _HTML_OFFSET + 6 ),
				RoundSingle( Rectangle.Height + _HTML_OFFSET + 6 )
			);
		}



		private string SaveImageToFile( string path, string name, PageStyle style ) {
			string filename = path + System.IO.Path.DirectorySeparatorChar + name + ".png";
			try {
				var imgsvc = AxPlatform.DrawingServices;
				IGraphics img;
				// The bitmap is 9 units larger than the table in each direction, so borders drawn
				// past the table's edges still fit.
				IImage im = imgsvc.CreateBitmapWithGraphics( ( int )( Rectangle.Width + _HTML_OFFSET + 6 ), ( int )( Rectangle.Height + _HTML_OFFSET + 6 ), out img );

				{
					var brush = new AxSolidBrush( AxColor.Transparent );
					img.FillRectangle( brush, 0, 0, im.Width, im.Height );
					brush.Dispose();
					// Shifts all drawing by 3 in both directions, matching the -3 left and top of
					// the image DIV.
					img.TranslateTransform( 3, 3 );
				}

				for( int row = 0; row < Rows; row++ ) {
					for( int col = 0; col < Columns; col++ ) {

						TableCell cell = _TableCells[row, col];
						cell.Render( new DiagramRenderingContext( SketchyGraphics.Get( img, style ), DiagramRenderType.Graphics ) );
					}
				}

				img.Dispose();
				im.Save( filename, AxImageFormat.Png );
				im.Dispose();
			} catch { }

			return filename;
		}

		/// <summary>
		/// Absolute position is the table's rectangle plus the reference offset; width and height
		/// get 5 extra units. The unit name is shared by all four values as argument {4}.
		/// </summary>
		[System.Runtime.InteropServices.ComVisible(true)]public string GetTableOffsetStyles( AxRectangleF refOffsetRect ) {
			string unitName = Quaratia.Drawing.UnitFunctions.HtmlUnits( this.ParentDocument.MeasurementUnits );
			return System.String.Format( DiagramObject._BaseCulture, "position:absolute; left:{0}{4}; top:{1}{4}; width:{2}{4}; height:{3}{4}",

										 RoundSingle( Rectangle.Left + refOffsetRect.Left ),
										 RoundSingle( Rectangle.Top + refOffsetRect.Top ),
										 RoundSingle( Rectangle.Width + 5 ),
										 RoundSingle( Rectangle.Height + 5 ),
										 unitName
			);
		}

		private void Render( IGraphics gfx ) {
			Render( gfx, Rectangle );
		}

		private void Render( IGraphics gfx, AxRectangleF rect ) {
		}

		//
		// Loading/Saving
		//
		[System.Runtime.InteropServices.ComVisible(true)]public override void LoadObjectData() {
			base.LoadObjectData();
			
			// Stored as text by CommitObjectData and parsed back here.
			this.Initialized = bool.Parse( ((Scalar)this.AssociatedContext.GetEntry("initialized")).Value.ToString() );

			int rows = ( int ) ( ( Saving.Scalar ) AssociatedContext.GetEntry( "rows" ) ).Value;
			int cols = ( int ) ( ( Saving.Scalar ) AssociatedContext.GetEntry( "columns" ) ).Value;
			_TableCells = new ArrayList2D<TableCell>( rows, cols );
			OrderedList tc = ( OrderedList ) AssociatedContext.GetEntry( "cells" );
			int i_row = 0, i_col = 0;
			// Cells are stored row-major, and the column counter wraps at cols. Example with 2
			// columns: references 0 to 3 fill (0,0), (0,1), (1,0), (1,1).
			foreach( ObjectReference i in tc ) {
				_TableCells[i_row, i_col] = ( TableCell ) i.ReferredObject;
				if( ++i_col == cols ) {
					i_col = 0; ++i_row;
				}
			}
			// Appended to lists that the id constructor left empty, so their order follows the
			// saved order.
			OrderedList rh = ( OrderedList ) AssociatedContext.GetEntry( "row-heights" );
			foreach( Scalar s in rh ) {
				_RowHeights.Add( ( float ) s.Value );
			}
			OrderedList cw = ( OrderedList ) AssociatedContext.GetEntry( "column-widths" );
			foreach( Scalar s in cw ) {
				_ColumnWidths.Add( ( float ) s.Value );
			}
			// Taken after loading so the first outside resize measures its delta from the loaded
			// size.
			_OldSize = this.Size;
		}

		[System.Runtime.InteropServices.ComVisible(true)]public override void CommitObjectData() {
			base.CommitObjectData();
			// Entries are written in the order and under the keys that LoadObjectData reads back.
			this.AssociatedContext.SaveEntry( "initialized", Initialized.ToString() );
			this.AssociatedContext.SaveEntry( "rows", new Scalar( Rows ) );
			this.AssociatedContext.SaveEntry( "columns", new Scalar( Columns ) );
			OrderedList tc = new OrderedList();
			this.AssociatedContext.SaveEntry( "cells", tc );
			// Row-major order, matching the column wrap in LoadObjectData.
			for( int row = 0; row < Rows; row++ ) {
				for( int col = 0; col < Columns; col++ ) {
					tc.SaveEntry( new InternalObjectReference( _TableCells[row, col] ) );
				}
			}
			OrderedList rh = new OrderedList();
			this.AssociatedContext.SaveEntry( "row-heights", rh );
			foreach( float f in _RowHeights ) {
				rh.SaveEntry( new Scalar( f ) );
			}
			OrderedList cw = new OrderedList();
			this.AssociatedContext.SaveEntry( "column-widths", cw );
			foreach( float f in _ColumnWidths ) {
				cw.SaveEntry( new Scalar( f ) );
			}
		}

		/// <summary>
		/// Clears the text of the selected cells and can restore it. Each cell's first child must
		/// be a RichTextPanel, or the cast throws InvalidCastException.
		/// </summary>
		public class DeleteCellEdit : TableEdit {
			private TypedHashtable<TableCell, AxAttributedString> _CellsToRtf;

			/// <summary>
			/// The text of each cell is captured when the edit is built, not at commit, so rollback
			/// returns the text from that moment.
			/// </summary>
			public DeleteCellEdit( Table t, DiagramObjectCollection cells ) : base( t ) {
				_CellsToRtf = new TypedHashtable<TableCell, AxAttributedString>();
				foreach( TableCell tableCell in cells ) {
					RichTextPanel panel = ( RichTextPanel )tableCell.DiagramObjects[0];
					_CellsToRtf[tableCell] = panel.AttributedString.Clone();
					
				}
			}

			[System.Runtime.InteropServices.ComVisible(true)]public override void Commit() {
				foreach( TableCell tableCell in _CellsToRtf.Keys ) {
					RichTextPanel panel = ( RichTextPanel )tableCell.DiagramObjects[0];
					panel.Text = "";
				}

				base.Commit();
			}

			/// <summary>
			/// Each panel receives a Clone of its saved string, so the stored copy stays available
			/// for repeated rollbacks.
			/// </summary>
			[System.Runtime.InteropServices.ComVisible(true)]public override void RollBack() {
				foreach( TableCell tableCell in _CellsToRtf.Keys ) {
					RichTextPanel panel = ( RichTextPanel )tableCell.DiagramObjects[0];
					panel.AttributedString = _CellsToRtf[tableCell].Clone();
				}

				base.RollBack();
			}

		}
		
	}
}
