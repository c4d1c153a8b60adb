using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;

using Quaratia.Legacy.Version3_1.DocumentModel.DiagramEditor;
using Quaratia.Legacy.Version3_1.DocumentModel.Edit;
using Quaratia.Legacy.Version3_1.DocumentModel.Saving;
using Quaratia.Legacy.Version3_1.Drawing;
using Quaratia.Tools;

namespace Quaratia.Legacy.Version3_1.DocumentModel.Objects
{
	/// <summary>
	/// Diagram object containing a table.
	/// </summary>
	[ComVisible(true)]
	internal class Table: RectangularDiagramContainer
	{
		/// <summary>
		/// An edit holding information about a table.
		/// </summary>
		[ComVisible(true)]
		internal class TableEdit: DiagramObjectEdit
		{
			private Table _EditedTable;

			/// <summary>
			/// Creates and initializes a new TableEdit instance.
			/// </summary>
			public TableEdit(Table t): base(t)
			{
				_EditedTable=t;
			}

			/// <summary>
			/// The edited diagram object.
			/// </summary>
			[ComVisible(true)]
			public Table EditedTable
			{
				[ComVisible(true)]
				get{return _EditedTable;}
			}
		}

		/// <summary>
		/// An edit holding information about a row or column edit.
		/// </summary>
		[ComVisible(true)]
		internal class RowColumnEdit: TableEdit
		{
			private int _Index;
			private RowColumnEditAction _Action;

			private ArrayList2D<object> _TableCellsBefore;
			private ArrayList2D<object> _TableCellsAfter;
			private ArrayList _RowHeightsBefore;
			private ArrayList _RowHeightsAfter;
			private ArrayList _ColumnWidthsBefore;
			private ArrayList _ColumnWidthsAfter;
			private DualSize _SizeBefore;
			private DualSize _SizeAfter;

			private Hashtable _AnnotationsBefore=new Hashtable();
			
			
			/// <summary>
			/// Creates and initializes a new RowColumnEdit instance.
			/// </summary>
			public RowColumnEdit(Table t, int index, RowColumnEditAction action): base(t)
			{
				_Index=index;
				_Action=action;
			}

			/// <summary>
			/// The row or column index.
			/// </summary>
			public int Index
			{
				[ComVisible(true)]
				get{return _Index;}
			}

			/// <summary>
			/// The row or column Action.
			/// </summary>
			[ComVisible(true)]
			public RowColumnEditAction Action
			{
				[ComVisible(true)]
				get{return _Action;}
			}

			/// <summary>
			/// Normalize the diagram object collection so it only contains the specified array.
			/// </summary>
			private void SetDiagramObjects(ArrayList2D<object> l)
			{
				// Set updated list of table cells
				DiagramObjectCollection newCollection=new DiagramObjectCollection();
				for(int row=0; row<l.Rows; row++)
				{
					for(int col=0; col<l.Columns; col++)
					{
						newCollection.Add((DiagramObject)l[row, col]);
					}
				}

				// Delete the table cells that no longer are present
				foreach(DiagramObject o in EditedTable.DiagramObjects.ShallowCopy())
				{
					// The outer loop walks a shallow copy because this removes from the live
					// collection. Any child not in the given grid is removed, so the table's
					// children must be its cells only.
					if(!newCollection.Contains(o))
					{
						EditedTable.DiagramObjects.Remove(o);
					}
				}

				// Add table cells that previously wasn't there
				foreach(DiagramObject o in newCollection)
				{
					if(!EditedTable.DiagramObjects.Contains(o))
					{
						EditedTable.DiagramObjects.Add(o);
					}
				}
			}

			private void DoFirstCommit()
			{
				// The before state is captured ahead of the action so RollBack can restore the
				// exact grid, sizes and cell objects.
				_TableCellsBefore=(ArrayList2D<object>)EditedTable._TableCells.Clone();
				_RowHeightsBefore=(ArrayList)EditedTable._RowHeights.Clone();
				_ColumnWidthsBefore=(ArrayList)EditedTable._ColumnWidths.Clone();
				_SizeBefore=EditedTable.Size;

				switch(Action)
				{
					case RowColumnEditAction.InsertRow:
						EditedTable.InsertRow(Index);
						break;

					case RowColumnEditAction.InsertColumn:
						EditedTable.InsertColumn(Index);
						break;

					case RowColumnEditAction.DeleteRow:
						for(int i=0; i<EditedTable.Columns; i++)
						{
							// Annotations of the cells about to be removed are recorded while the
							// cells are still in the grid, so RollBack can attach them again.
							TableCell tc=(TableCell)EditedTable._TableCells[Index, i];
							if(tc.Annotation!=null)
							{
								_AnnotationsBefore[tc]=tc.Annotation;
							}
						}
						EditedTable.DeleteRow(Index);
						break;
					
					case RowColumnEditAction.DeleteColumn:
						for(int i=0; i<EditedTable.Rows; i++)
						{
							TableCell tc=(TableCell)EditedTable._TableCells[i, Index];
							if(tc.Annotation!=null)
							{
								_AnnotationsBefore[tc]=tc.Annotation;
							}
						}
						EditedTable.DeleteColumn(Index);
						break;
				}

				_SizeAfter=EditedTable.Size;
				_TableCellsAfter=(ArrayList2D<object>)EditedTable._TableCells.Clone();
				_RowHeightsAfter=(ArrayList)EditedTable._RowHeights.Clone();
				_ColumnWidthsAfter=(ArrayList)EditedTable._ColumnWidths.Clone();
			}

			private void DoReCommit()
			{
				// Each restore assigns a fresh clone, so later edits to the live lists cannot
				// change the stored snapshot that a further undo or redo needs.
				EditedTable._TableCells=(ArrayList2D<object>)_TableCellsAfter.Clone();
				EditedTable._RowHeights=(ArrayList)_RowHeightsAfter.Clone();
				EditedTable._ColumnWidths=(ArrayList)_ColumnWidthsAfter.Clone();
				// Suppressed because the restored lists already hold the final sizes; OnResized
				// would otherwise add the size change to the last row and column again.
				EditedTable._SuppressResizeHandler=true;
				EditedTable.SetSize(_SizeAfter);
				EditedTable._SuppressResizeHandler=false;

				// Cell objects are synced after the grid is restored, so DiagramObjects holds
				// exactly the cells of the grid.
				SetDiagramObjects(_TableCellsAfter);
			}

			/// <summary>
			/// Commit the change.
			/// </summary>
			[ComVisible(true)]
			public override void Commit()
			{
				// Only the first commit runs the real insert or delete. A redo restores the
				// recorded after state instead, so it reuses the same TableCell objects rather
				// than creating new ones.
				if(_TableCellsBefore==null)
				{
					DoFirstCommit();
				}
				else
				{
					DoReCommit();
				}

				EditedTable.UpdateTableCells();
				base.Commit ();
			}

			/// <summary>
			/// Roll back the row or column edit.
			/// </summary>
			[ComVisible(true)]
			public override void RollBack()
			{
				EditedTable._TableCells=(ArrayList2D<object>)_TableCellsBefore.Clone();
				EditedTable._RowHeights=(ArrayList)_RowHeightsBefore.Clone();
				EditedTable._ColumnWidths=(ArrayList)_ColumnWidthsBefore.Clone();
				EditedTable._SuppressResizeHandler=true;
				EditedTable.SetSize(_SizeBefore);
				EditedTable._SuppressResizeHandler=false;

				EditedTable.UpdateTableCells();
				SetDiagramObjects(_TableCellsBefore);

				// Restore annotations if this was a delete row or column edit one.
				foreach(TableCell tc in _AnnotationsBefore.Keys)
				{
					// Only delete edits fill this table, so for inserts the loop does nothing.
					EditedTable.ContainingDocument.AddAnnotation(tc, (Annotation)_AnnotationsBefore[tc]);
				}

				base.RollBack ();
			}
		}

		#region Delete cell edit.

		/// <summary>
		/// A diagram editing action that delets the contents in a table cell in a table.
		/// </summary>
		[ComVisible(true)]
		internal class DeleteCellEdit: TableEdit
		{
			private Hashtable _CellsToRtf;

			/// <summary>
			/// Creates and initializes a new DeleteCellEdit instance.
			/// </summary>
			public DeleteCellEdit(Table t, DiagramObjectCollection cells): base(t)
			{
				// The text is recorded when the edit is created, not at commit, so the edit must
				// be made before the cells are cleared. Each cell's first child is taken to be its
				// RichTextPanel.
				_CellsToRtf=new Hashtable(cells.Count);

				foreach(TableCell tc in cells)
				{
					RichTextPanel rtp=((RichTextPanel)tc.DiagramObjects[0]);
					_CellsToRtf[tc]=rtp.Rtf;
				}
			}

			/// <summary>
			/// Commit the change.
			/// </summary>
			[ComVisible(true)]
			public override void Commit()
			{
				foreach(TableCell tc in _CellsToRtf.Keys)
				{
					RichTextPanel rtp=((RichTextPanel)tc.DiagramObjects[0]);
					// Only the plain text is cleared; RollBack restores the full RTF, formatting
					// included.
					rtp.Text="";
				}
				
				base.Commit();
			}

			/// <summary>
			/// Roll back the change.
			/// </summary>
			[ComVisible(true)]
			public override void RollBack()
			{
				foreach(TableCell tc in _CellsToRtf.Keys)
				{
					RichTextPanel rtp=((RichTextPanel)tc.DiagramObjects[0]);
					rtp.Rtf=(string)_CellsToRtf[tc];
				}
				
				base.RollBack();
			}
		}

		#endregion

		#region Border move edit.

		/// <summary>
		/// The type of border that is being moved.
		/// </summary>
		[ComVisible(true)]
		internal enum BorderType
		{
			/// <summary>
			/// The border is a row border.
			/// </summary>
			[ComVisible(true)]
			Row,

			/// <summary>
			/// The border is a column border.
			/// </summary>
			[ComVisible(true)]
			Column
		}

		/// <summary>
		/// A diagram editing action that changes the size of a table border.
		/// </summary>
		[ComVisible(true)]
		internal class BorderMoveEdit: TableEdit
		{
			private int _Index;
			private float _Delta;
			private BorderType _BorderType;

			private ArrayList _RowSizesBefore;
			private ArrayList _RowSizesAfter;
			private ArrayList _ColSizesBefore;
			private ArrayList _ColSizesAfter;
			private DualSize _SizeBefore;
			private DualSize _SizeAfter;
			private DualPoint _LocationBefore;
			private DualPoint _LocationAfter;

			/// <summary>
			/// Creates and initializes a new BorderMoveEdit instance.
			/// </summary>
			public BorderMoveEdit(Table t, int index, float delta, BorderType type):
				base(t)
			{
				_Index=index;
				_Delta=delta;
				_BorderType=type;
			}

			private void DoFirstCommit()
			{
				_SizeBefore=EditedTable.Size;
				_LocationBefore=EditedTable.Location;
				_RowSizesBefore=(ArrayList)EditedTable._RowHeights.Clone();
				_ColSizesBefore=(ArrayList)EditedTable._ColumnWidths.Clone();

				if(_BorderType==BorderType.Row)
				{
					EditedTable.MoveRowBorder(_Index, _Delta);
				}
				else
				{
					EditedTable.MoveColumnBorder(_Index, _Delta);
				}

				_RowSizesAfter=(ArrayList)EditedTable._RowHeights.Clone();
				_ColSizesAfter=(ArrayList)EditedTable._ColumnWidths.Clone();
				_SizeAfter=EditedTable.Size;
				_LocationAfter=EditedTable.Location;
			}

			private void DoReCommit()
			{
				EditedTable._RowHeights=(ArrayList)_RowSizesAfter.Clone();
				EditedTable._ColumnWidths=(ArrayList)_ColSizesAfter.Clone();
				// On redo the recorded heights are replayed as they are, without clamping to cell
				// minimums and without handing the size change to the last row and column.
				EditedTable._SuppressRowMinHeightCheck=true;
				EditedTable._SuppressResizeHandler=true;
				EditedTable.UpdateTableCells();
				EditedTable.SetSize(_SizeAfter);
				EditedTable._SuppressRowMinHeightCheck=false;
				EditedTable._SuppressResizeHandler=false;
				// Location is restored too, because moving the left border of the first column
				// shifts the table. It is set after the flags are cleared.
				EditedTable.Location=_LocationAfter;
			}

			/// <summary>
			/// Commit the edit.
			/// </summary>
			[ComVisible(true)]
			public override void Commit()
			{
				// The after-state row list doubles as the marker that the first commit has run.
				if(_RowSizesAfter==null)
				{
					DoFirstCommit();
				}
				else
				{
					DoReCommit();
				}

				base.Commit ();
			}
			
			/// <summary>
			/// Roll back the edit.
			/// </summary>
			[ComVisible(true)]
			public override void RollBack()
			{
				EditedTable._RowHeights=(ArrayList)_RowSizesBefore.Clone();
				EditedTable._ColumnWidths=(ArrayList)_ColSizesBefore.Clone();
				EditedTable._SuppressResizeHandler=true;
				EditedTable._SuppressRowMinHeightCheck=true;
				EditedTable.UpdateTableCells();
				EditedTable.SetSize(_SizeBefore);
				EditedTable._SuppressRowMinHeightCheck=false;
				EditedTable._SuppressResizeHandler=false;
				EditedTable.Location=_LocationBefore;

				base.RollBack ();
			}
		}

		#endregion

		#region Row and column edit actions.
		
		/// <summary>
		/// The kinds of row and column edits.
		/// </summary>
		internal enum RowColumnEditAction
		{
			/// <summary>
			/// Insert a row.
			/// </summary>
			[ComVisible(true)]
			InsertRow,
			/// <summary>
			/// Insert a column.
			/// </summary>
			[ComVisible(true)]
			InsertColumn,
			/// <summary>
			/// Delete a row.
			/// </summary>
			[ComVisible(true)]
			DeleteRow,
			/// <summary>
			/// Delete a column.
			/// </summary>
			[ComVisible(true)]
			DeleteColumn
		}

		/// <summary>
		/// An action where a column has been inserted.
		/// </summary>
		public event ColumnEventHandler ColumnInserted;

		/// <summary>
		/// Called when a column has been inserted.
		/// </summary>
		private void OnColumnInserted(ColumnEventArgs e)
		{
			if(ColumnInserted!=null)
			{
				ColumnInserted(this, e);
			}
		}

		/// <summary>
		/// An action where a row has been inserted.
		/// </summary>
		public event RowEventHandler RowInserted;

		/// <summary>
		/// Called when a row has been inserted.
		/// </summary>
		private void OnRowInserted(RowEventArgs e)
		{
			if(RowInserted!=null)
			{
				RowInserted(this, e);
			}
		}
		#endregion

		private bool _SuppressResizeHandler = false;
		private bool _SuppressRowMinHeightCheck=false;
		private ArrayList2D<object> _TableCells;
		private ArrayList _RowHeights;
		private ArrayList _ColumnWidths;

		private bool _Initialized=false;
		private DualSize _OldSize;

		/// <summary>
		/// Creates a new table in the specified document.
		/// </summary>
		/// <param name="doc">The document in which to create the table.</param>
		public Table(PersistableDocument doc): base(doc)
		{
			_RowHeights=new ArrayList();
			_ColumnWidths=new ArrayList();

			// A new table starts as one cell whose row height and column width equal the whole
			// table size.
			_TableCells=new ArrayList2D<object>(1, 1);

			TableCell c=new TableCell(ContainingDocument);
			_TableCells[0, 0]=c;
			DiagramObjects.Add(c);

			// OnResized gives every size change to the last row and column. Only the right, bottom
			// and bottom-right handles stay movable, since the others would move the top or left
			// edge.
			ResizeBoxes[ResizeBoxPosition.TopLeft].AllowUserMove=false;
			ResizeBoxes[ResizeBoxPosition.Left].AllowUserMove=false;
			ResizeBoxes[ResizeBoxPosition.Top].AllowUserMove=false;
			ResizeBoxes[ResizeBoxPosition.BottomLeft].AllowUserMove=false;
			ResizeBoxes[ResizeBoxPosition.TopRight].AllowUserMove=false;

			// Baseline for the first size change seen by OnResized.
			_OldSize=Size;

			_RowHeights.Add(_OldSize.Height);
			_ColumnWidths.Add(_OldSize.Width);

			doc.MeasurementUnitsChanged+=new MeasurementUnitsChangedEventHandler(Document_MeasurementUnitsChanged);
		}

		/// <summary>
		/// Creates a new table with the specified id.
		/// </summary>
		/// <param name="doc">The document in which to create the table.</param>
		/// <param name="id">The id of the table.</param>
		public Table(PersistableDocument doc, Guid id): base(doc, id)
		{
			// The grid is left null here; LoadObjectData creates it and appends the saved sizes to
			// these empty lists.
			_RowHeights=new ArrayList();
			_ColumnWidths=new ArrayList();

			doc.MeasurementUnitsChanged+=new MeasurementUnitsChangedEventHandler(Document_MeasurementUnitsChanged);
		}

		/// <summary>
		/// Copies the table into a new document.
		/// </summary>
		/// <param name="newDoc">The document into which to make the copy.</param>
		/// <returns>The copy.</returns>
		[ComVisible(true)]
		public override DiagramObject Copy(PersistableDocument newDoc)
		{
			Table t=(Table)base.Copy (newDoc);

			// Listen for measurement unit changes.
			newDoc.MeasurementUnitsChanged+=new MeasurementUnitsChangedEventHandler(t.Document_MeasurementUnitsChanged);

			t._TableCells=new ArrayList2D<object>(Rows, Columns);

			for(int row=0; row<Rows; row++)
			{
				for(int col=0; col<Columns; col++)
				{
					TableCell tc=(TableCell)_TableCells[row, col];
					// Cells are found in the copy by their index in DiagramObjects, which relies
					// on base.Copy keeping the children in the same order.
					int tcIndex=DiagramObjects.IndexOf(tc);
					t._TableCells[row, col]=t.DiagramObjects[tcIndex];
				}
			}

			t._RowHeights=(ArrayList)_RowHeights.Clone();
			t._ColumnWidths=(ArrayList)_ColumnWidths.Clone();

			// Sizes are converted from this document's units into the new document's units. The
			// target units come first, as in Document_MeasurementUnitsChanged where the current
			// units precede e.OldUnits.
			for(int i=0; i<_RowHeights.Count; i++)
			{
				t._RowHeights[i]=(float)Quaratia.Legacy.Version3_1.Drawing.UnitFunctions.Convert
					(newDoc.MeasurementUnits, ContainingDocument.MeasurementUnits,
					(float)t._RowHeights[i]);
			}

			for(int i=0; i<_ColumnWidths.Count; i++)
			{
				t._ColumnWidths[i]=(float)Quaratia.Legacy.Version3_1.Drawing.UnitFunctions.Convert
					(newDoc.MeasurementUnits, ContainingDocument.MeasurementUnits,
					(float)t._ColumnWidths[i]);
			}

			return t;
		}

		/// <summary>
		/// Whether the table has been initialized or not.
		/// </summary>
		[ComVisible(true)]
		public bool Initialized
		{
			[ComVisible(true)]
			get{return _Initialized;}
		}

		/// <summary>
		/// Initialize the table.
		/// </summary>
		[ComVisible(true)]
		public void Initialize()
		{
			_Initialized=true;
		}

		/// <summary>
		/// Stored sizes are converted to the new units so the table keeps its size; the cells are
		/// not laid out again here.
		/// </summary>
		private void Document_MeasurementUnitsChanged(object sender, MeasurementUnitsChangedEventArgs e)
		{
			for(int i=0; i<_RowHeights.Count; i++)
			{
				_RowHeights[i]=(float)Quaratia.Legacy.Version3_1.Drawing.UnitFunctions.Convert
					(ContainingDocument.MeasurementUnits, e.OldUnits,
					(float)_RowHeights[i]);
			}

			for(int i=0; i<_ColumnWidths.Count; i++)
			{
				_ColumnWidths[i]=(float)Quaratia.Legacy.Version3_1.Drawing.UnitFunctions.Convert
					(ContainingDocument.MeasurementUnits, e.OldUnits,
					(float)_ColumnWidths[i]);
			}
		}

		/// <summary>
		/// Called when the parent diagram object is changed.
		/// </summary>
		protected override void OnParentChanged(EventArgs e)
		{
			// Layout is skipped while there is no parent, so cells are laid out once the table is
			// attached.
			UpdateTableCells();
			base.OnParentChanged (e);
		}

		/// <summary>
		/// Get the specified table cell.
		/// </summary>
		/// <param name="row">The zero based row of the cell.</param>
		/// <param name="column">The zero based column of the cell.</param>
		/// <returns>The requested table cell.</returns>
		[ComVisible(true)]
		public TableCell GetTableCell(int row, int column)
		{
			return (TableCell)_TableCells[row, column];
		}

		/// <summary>
		/// Get the specified row in the table.
		/// </summary>
		/// <param name="index">The zero based index of the row.</param>
		/// <returns>The row.</returns>
		[ComVisible(true)]
		public TableCell[] GetRow(int index)
		{
			TableCell[] l=new TableCell[Columns];
			for(int i=0; i<l.Length; i++)
			{
				l[i]=(TableCell)_TableCells[index, i];
			}
			return l;
		}

		/// <summary>
		/// Get the specified column in the table.
		/// </summary>
		/// <param name="index">The zero based index of the column.</param>
		/// <returns>The column.</returns>
		[ComVisible(true)]
		public TableCell[] GetColumn(int index)
		{
			TableCell[] l=new TableCell[Rows];
			for(int i=0; i<l.Length; i++)
			{
				l[i]=(TableCell)_TableCells[i, index];
			}
			return l;
		}

		/// <summary>
		/// An enumeration of all the table cells.
		/// </summary>
		[ComVisible(true)]
		public IList TableCellsList
		{
			[ComVisible(true)]
			get{
				// A new row-major list is built on each read.
				ArrayList l=new ArrayList(Rows*Columns);
				
				for(int row=0; row<Rows; row++)
				{
					for(int col=0; col<Columns; col++)
					{
						l.Add(_TableCells[row, col]);
					}
				}

				return l;
			}
		}

		/// <summary>
		/// Lays out every cell from the stored widths and heights, at offsets relative to the
		/// table: with widths 30 and 50 the second column starts at x=30. Layout is skipped while
		/// the table has no parent, has no grid yet, or the document is loading, but the minimum
		/// height check below still runs.
		/// </summary>
		private void UpdateTableCells()
		{
			if(Parent!=null && _TableCells!=null && !ContainingDocument.Loading)
			{
				// Update size of all table cells
				float top=0;
				for(int row=0; row<Rows; row++)
				{
					float left=0;
					for(int col=0; col<Columns; col++)
					{
						TableCell c=(TableCell)_TableCells[row, col];
						c.Location=new DualPoint(left, top);
						c.SetSize(new DualSize((float)_ColumnWidths[col], (float)_RowHeights[row]));
						left+=(float)_ColumnWidths[col];
					}
					top+=(float)_RowHeights[row];
				}

			}

			// UpdateRowHeightsToMinimum calls back into this method with its own check suppressed,
			// so the two calls nest only one level deep.
			UpdateRowHeightsToMinimum();
		}

		/// <summary>
		/// Called when the table has been resized.
		/// </summary>
		protected override void OnResized(EventArgs e)
		{
			// Code that sets the size from values already stored in the row and column lists
			// raises this flag. That keeps the size change from being added to the last row and
			// column a second time.
			if(!_SuppressResizeHandler)
			{
				if(Rows>0 && Columns>0)
				{
					// Calculate new height of the last row.
					DualSize dSize=Size;
					// Any size change goes entirely to the last row and column. With an old height
					// of 100, a new height of 120 and a last row of 40, that row becomes 60. A
					// shrink can leave the row smaller than its cells need; UpdateTableCells then
					// raises it back to the minimum and grows the table.
					float deltaH=(float)_RowHeights[Rows-1];
					float heightDifference=dSize.Height-_OldSize.Height;
					float newHeight=deltaH+heightDifference;
					_RowHeights[Rows-1]=newHeight;

					// Calculate new width of the last column.
					float deltaW=(float)_ColumnWidths[Columns-1];
					float widthDifference=dSize.Width-_OldSize.Width;
					float newWidth=deltaW+widthDifference;
					_ColumnWidths[Columns-1]=newWidth;
				}
				
				UpdateTableCells();
			}

			// Updated even when the handler is suppressed, so a suppressed SetSize never shows up
			// later as a delta on the last row or column.
			_OldSize=Size;

			base.OnResized (e);
		}

		/// <summary>
		/// Get the type name of the table.
		/// </summary>
		[ComVisible(true)]
		public override string TypeName
		{
			[ComVisible(true)]
			get{return "Quaratia:DiagramObject:Table";}
		}

		/// <summary>
		/// The row heights.
		/// </summary>
		[ComVisible(true)]
		public float[] RowHeights
		{
			[ComVisible(true)]
			get{return (float[])_RowHeights.ToArray(typeof(float));}
		}

		/// <summary>
		/// The column widths.
		/// </summary>
		[ComVisible(true)]
		public float[] ColumnWidths
		{
			[ComVisible(true)]
			get{return (float[])_ColumnWidths.ToArray(typeof(float));}
		}

		/// <summary>
		/// Get the minimum height of the specified row.
		/// </summary>
		[ComVisible(true)]
		public float GetMinimumRowHeight(int index)
		{
			float f=0;
			for(int col=0; col<Columns; col++)
			{
				TableCell tc=(TableCell)_TableCells[index, col];
				f=Math.Max(tc.GetMinCellHeight(), f);
			}
			return f;
		}

		/// <summary>
		/// Get the minimum width of the specified column.
		/// </summary>
		[ComVisible(true)]
		public float GetMinimumColumnWidth(int index)
		{
			float f=0;
			for(int row=0; row<Rows; row++)
			{
				TableCell tc=(TableCell)_TableCells[row, index];
				f=Math.Max(tc.GetMinCellWidth(), f);
			}
			return f;
		}

		/// <summary>
		/// The number of rows.
		/// </summary>
		[ComVisible(true)]
		public int Rows
		{
			[ComVisible(true)]
			get{return _TableCells.Rows;}
			[ComVisible(true)]
			set
			{
				int ct=Rows;
				
				// Rows are removed from or added at the end only; an unchanged count returns
				// without a layout.
				if(ct>value)
				{
					// Remove rows
					for(int i=ct; i>value; i--)
					{
						DeleteRow(i-1);
					}
				}
				else if(ct<value)
				{
					// Add rows to end
					for(int i=ct; i<value; i++)
					{
						InsertRow(i);
					}
				}
				else // ct==value
				{
					return;
				}

				UpdateTableCells();
			}
		}

		/// <summary>
		/// The number of columns.
		/// </summary>
		[ComVisible(true)]
		public int Columns
		{
			[ComVisible(true)]
			get{return _TableCells.Columns;}
			[ComVisible(true)]
			set
			{
				int ct=Columns;
				if(ct>value)
				{
					// Remove columns
					for(int i=ct; i>value; i--)
					{
						DeleteColumn(i-1);
					}
				}
				else if(ct<value)
				{
					// Add columns to end
					for(int i=ct; i<value; i++)
					{
						InsertColumn(i);
					}
				}
				else // ct==value
				{
					return;
				}

				UpdateTableCells();
			}
		}

		/// <summary>
		/// Get the position of the specified table cell.
		/// </summary>
		/// <param name="c">The table cell whose position should be found.</param>
		/// <param name="row">The row at which the specified table cell is located.</param>
		/// <param name="col">The column at which the specified table cell is located.</param>
		[ComVisible(true)]
		public void GetPosition(TableCell c, out int row, out int col)
		{
			for(int i=0; i<Rows; i++)
			{
				for(int j=0; j<Columns; j++)
				{
					if(_TableCells[i, j].Equals(c))
					{
						row=i;
						col=j;
						return;
					}
				}
			}
			// -1, -1 means the cell is not in this table.
			row=-1;
			col=-1;
		}

		/// <summary>
		/// Insert a new row into the table at the specified location.
		/// </summary>
		/// <param name="index">The location to insert the row at.</param>
		[ComVisible(true)]
		public void InsertRow(int index)
		{
			DualRectangle oldSize=Rectangle;

			// New rows start with zero height
			float height=0;

			// Existing rows from index on shift down; an index equal to Rows appends, as the Rows
			// setter does.
			_TableCells.InsertRow(index);

			// Create and add cells
			for(int i=0; i<Columns; i++)
			{
				TableCell tc=new TableCell(ContainingDocument);
				_TableCells[index, i]=tc;
				DiagramObjects.Add(tc);
			}

			// The zero-height row adds nothing to the table size here. The UpdateTableCells call
			// at the end raises it to its cells' minimum height and grows the table by that
			// amount.
			_RowHeights.Insert(index, height);
			oldSize.Height=oldSize.Height+height;

			_SuppressResizeHandler=true;
			SetSize(oldSize.Size);
			_SuppressResizeHandler=false;

			UpdateTableCells();
		}

		/// <summary>
		/// Delete the specified row from the table.
		/// </summary>
		/// <param name="index">The row the delete.</param>
		[ComVisible(true)]
		public void DeleteRow(int index)
		{
			// Read before the row is removed, so the table can shrink by exactly that height.
			float height=(float)_RowHeights[index];

			for(int i=0; i<Columns; i++)
			{
				TableCell tc=(TableCell)_TableCells[index, i];
				DiagramObjects.Remove(tc);
			}

			// Suppressed so the shrink is not also taken off the last row.
			_SuppressResizeHandler=true;
			_TableCells.RemoveRow(index);
			_RowHeights.RemoveAt(index);
			DualSize newSize=Size;
			SetSize(new DualSize(newSize.Width, newSize.Height-height));

			_SuppressResizeHandler=false;

			UpdateTableCells();
		}

		/// <summary>
		/// Insert a new column into the table at the specified location.
		/// </summary>
		/// <param name="index">The location to insert the column at.</param>
		[ComVisible(true)]
		public void InsertColumn(int index)
		{
			// The new width divides the current table width by the column count before insertion,
			// so that line must stay above the grid change. A table 300 wide with 3 columns gets a
			// column 100 wide and grows to 400.
			DualRectangle oldSize=Rectangle;

			// Compute correct width
			float width=oldSize.Width/Columns;

			_TableCells.InsertColumn(index);

			// Create and add cells
			for(int i=0; i<Rows; i++)
			{
				TableCell tc=new TableCell(ContainingDocument);
				_TableCells[i, index]=tc;
				DiagramObjects.Add(tc);
			}

			_ColumnWidths.Insert(index, width);
			oldSize.Width=oldSize.Width+width;

			_SuppressResizeHandler=true;
			SetSize(oldSize.Size);
			_SuppressResizeHandler=false;

			UpdateTableCells();
		}

		/// <summary>
		/// Delete the specified column from the table.
		/// </summary>
		/// <param name="index">The column to delete.</param>
		[ComVisible(true)]
		public void DeleteColumn(int index)
		{
			float width=(float)_ColumnWidths[index];

			for(int i=0; i<Rows; i++)
			{
				TableCell tc=(TableCell)_TableCells[i, index];
				DiagramObjects.Remove(tc);
			}

			_SuppressResizeHandler=true;
			_TableCells.RemoveColumn(index);
			_ColumnWidths.RemoveAt(index);
			DualSize newSize=Size;
			SetSize(new DualSize(newSize.Width-width, newSize.Height));
			_SuppressResizeHandler=false;

			UpdateTableCells();
		}

		/// <summary>
		/// Update all row heights to not be smaller than the minimum
		/// row height.
		/// </summary>
		[ComVisible(true)]
		public void UpdateRowHeightsToMinimum()
		{
			if(_SuppressRowMinHeightCheck)
			{
				return;
			}
			// Tables made with the id constructor have no grid until LoadObjectData runs.
			if(_TableCells==null)
			{
				return;
			}
			// Rows are only ever raised here, never lowered. With row heights 10 and 5 and cell
			// minimums 12 and 5, the first row becomes 12 and the table grows by 2.
			float heightChange=0;

			for(int row=0; row<Rows; row++)
			{
				float minH=GetMinimumRowHeight(row);
				float rowH=(float)_RowHeights[row];

				if(rowH<minH)
				{
					_RowHeights[row]=minH;

					heightChange+=(minH-rowH);
				}
			}
			
			// Resize it to be able to hold the change
			_SuppressResizeHandler=true;
			// The resize handler is suppressed because the raised rows already hold the added
			// height; OnResized would otherwise give it to the last row again.
			DualSize d=Size;
			d.Height+=heightChange;
			SetSize(d);
			_SuppressResizeHandler=false;

			// Make sure that all cells are updated accordingly
			_SuppressRowMinHeightCheck=true;
			// UpdateTableCells ends by calling this method, so the check stays suppressed while it
			// runs to stop the recursion.
			UpdateTableCells();
			_SuppressRowMinHeightCheck=false;
		}

		/// <summary>
		/// A positive dx moves the left edge right and narrows the first column, clamped to its
		/// minimum. The table shrinks by the width actually removed and moves right by the same
		/// amount, so its right edge stays put. With width 50, dx 20 and minimum 40, the new width
		/// is 40 and the shift is 10.
		/// </summary>
		private void MoveZeroColumnBorder(float dx)
		{
			float oldWidth=(float)_ColumnWidths[0];
			float newWidth=oldWidth-dx;

			float minWidth=GetMinimumColumnWidth(0);

			if(newWidth<minWidth)
			{
				newWidth=minWidth;
			}

			float actDx=oldWidth-newWidth;

			// Resize the table and update there coordinate.
			DualSize sz=Size;
			sz.Width-=actDx;

			_ColumnWidths[0]=newWidth;

			_SuppressResizeHandler=true;
			SetSize(sz);
			_SuppressResizeHandler=false;

			DualPoint dp=Location;
			dp=new DualPoint(dp.X+actDx, dp.Y);
			Location=dp;

			UpdateTableCells();
		}

		/// <summary>
		/// Move the specified column border delta points.
		/// </summary>
		/// <param name="index">The zero based index of the column whose left border should be moved.</param>
		/// <param name="dx">The number of points moved in the x dimension.</param>
		[ComVisible(true)]
		public void MoveColumnBorder(int index, float dx)
		{
			// Index equal to Columns is the right edge of the table. The resize is not suppressed,
			// so OnResized gives dx to the last column.
			if(index==Columns)
			{
				DualSize sz=Size;
				sz.Width+=dx;
				SetSize(sz);
				return;
			}
			else if(index==0)
			{
				MoveZeroColumnBorder(dx);
				return;
			}

			float leftW=(float)_ColumnWidths[index-1];
			float rightW=(float)_ColumnWidths[index];

			// Update the width of the specified column and the one are right to it.
			float minCellW=0;
			float minNextCellW=0;
			for(int i=0; i<Rows; i++)
			{
				TableCell tcl=(TableCell)_TableCells[i, index-1];
				TableCell tcr=(TableCell)_TableCells[i, index];
				minCellW=Math.Max(minCellW, tcl.GetMinCellWidth());
				minNextCellW=Math.Max(minNextCellW, tcr.GetMinCellWidth());
			}

			// An inner border trades width between its two neighbours, so their sum and the table
			// width stay the same. The right clamp is applied last and wins when both minimums
			// cannot be met. With widths 40 and 60, dx 30 and a right minimum of 40, the right
			// column would be 30, is raised to 40, and the left becomes 60.
			float newLeftW=leftW+dx;
			float newRightW=rightW-dx;

			if(newLeftW<minCellW)
			{
				newLeftW=minCellW;
				newRightW=leftW+rightW-newLeftW;
			}

			if(newRightW<minNextCellW)
			{
				newRightW=minNextCellW;
				newLeftW=leftW+rightW-newRightW;
			}

			_ColumnWidths[index-1]=newLeftW;
			_ColumnWidths[index]=newRightW;

			UpdateTableCells();
		}

		/// <summary>
		/// Move the specified row border delta points.
		/// </summary>
		/// <param name="index">The zero based index of the row whose top border should be moved.</param>
		/// <param name="dy">The number of points moved in the y dimension.</param>
		[ComVisible(true)]
		public void MoveRowBorder(int index, float dy)
		{
			// Border index is the top edge of that row, so only row index-1 is resized; index
			// equal to Rows is the table's bottom edge. Rows below shift, and the table height
			// changes by the same amount.
			if(index<=0)
			{
				throw new Exception("Cannot move the zero border!");
			}

			// Update the height of the specified row.
			float minCellH=0;
			for(int i=0; i<Columns; i++)
			{
				TableCell tc=(TableCell)_TableCells[index-1, i];
				minCellH=Math.Max(minCellH, tc.GetMinCellHeight());
			}
			float oldRowHeight=(float)_RowHeights[index-1];
			float newRowHeight=oldRowHeight+dy;
			// Clamped to the tallest minimum among the row's cells.
			if(newRowHeight<minCellH)
			{
				newRowHeight=minCellH;
			}
			_RowHeights[index-1]=newRowHeight;

			_SuppressResizeHandler=true;
			DualSize d=Size;
			SetSize(new DualSize(d.Width, d.Height+newRowHeight-oldRowHeight));
			_SuppressResizeHandler=false;

			UpdateTableCells();
		}

		/// <summary>
		/// The minimum height of the table.
		/// </summary>
		[ComVisible(true)]
		public override float MinHeight
		{
			[ComVisible(true)]
			get
			{
				// Every row but the last counts at its current height and only the last at its
				// minimum, matching OnResized, which resizes only the last row. At least one row
				// is needed.
				float h=0;

				// Sum all rows heights.
				for(int i=0; i<Rows-1; i++)
				{
					h+=(float)_RowHeights[i];
				}

				h+=GetMinimumRowHeight(Rows-1);

				return h;
			}
		}

		/// <summary>
		/// The minimum width of the table.
		/// </summary>
		[ComVisible(true)]
		public override float MinWidth
		{
			[ComVisible(true)]
			get
			{
				// Same rule as MinHeight, applied to columns.
				float w=0;

				// Sum all column widths.
				for(int i=0; i<Columns-1; i++)
				{
					w+=(float)_ColumnWidths[i];
				}

				// Min width is taken into account
				w+=GetMinimumColumnWidth(Columns-1);

				return w;
			}
		}

		/// <summary>
		/// Determines what user interface elements should be visible when text is being edited in the diagram editor.
		/// </summary>
		[ComVisible(true)]
		public override TextEditCapabilities TextEditCapabilities
		{
			[ComVisible(true)]
			get
			{
				return (TextEditCapabilities.FontFamily           |   
					TextEditCapabilities.FontSize               |  
					TextEditCapabilities.Bold                   |   
					TextEditCapabilities.Italic                 |   
					TextEditCapabilities.Underline              |   
					TextEditCapabilities.FontColor              |  
					TextEditCapabilities.FillColor              |   
					TextEditCapabilities.HorizontalAlignLeft    |   
					TextEditCapabilities.HorizontalAlignCenter  |   
					TextEditCapabilities.HorizontalAlignRight   |   
					TextEditCapabilities.VerticalAlignTop       |   
					TextEditCapabilities.VerticalAlignMiddle    |   
					TextEditCapabilities.VerticalAlignBottom    |
					TextEditCapabilities.BorderColor            |
					TextEditCapabilities.BorderWidth            |
					TextEditCapabilities.StyleName);
			}
		}

		/// <summary>
		/// Custom Style of a Diagram Object.
		/// </summary>
		[ComVisible(true)]
		public override Style CustomStyle
		{
			[ComVisible(true)]
			get
			{
				return base.CustomStyle;
			}
			[ComVisible(true)]
			set
			{
				base.CustomStyle=value;
				
				// Set on the table first, then pushed to every cell currently in the grid.
				foreach(TableCell tc in TableCellsList)
				{
					tc.CustomStyle=value;
				}
			}
		}

		/// <summary>
		/// The font of the diagram object.
		/// </summary>
		[ComVisible(true)]
		public override string FontName
		{
			[ComVisible(true)]
			get
			{
				return base.FontName;
			}
			[ComVisible(true)]
			set
			{
				base.FontName=value;
				
				foreach(TableCell tc in TableCellsList)
				{
					tc.FontName=value;
				}
			}
		}
            
		/// <summary>
		/// The font size of the diagram object.
		/// </summary>
		[ComVisible(true)]
		public override float FontSize
		{
			[ComVisible(true)]
			get
			{
				return base.FontSize;
			}
			[ComVisible(true)]
			set
			{
				base.FontSize=value;
				
				foreach(TableCell tc in TableCellsList)
				{
					tc.FontSize=value;
				}
			}
		}
            
		/// <summary>
		/// The foreground color of the diagram object.
		/// </summary>
		[ComVisible(true)]
		public override Color ForeColor
		{
			[ComVisible(true)]
			get
			{
				return base.ForeColor;
			}
			[ComVisible(true)]
			set
			{
				base.ForeColor=value;
				
				foreach(TableCell tc in TableCellsList)
				{
					tc.ForeColor=value;
				}
			}
		}
            
		/// <summary>
		/// The horizontal alignment of the diagram object.
		/// </summary>
		[ComVisible(true)]
		public override StringAlignment HorizontalAlignment
		{
			[ComVisible(true)]
			get
			{
				return base.HorizontalAlignment;
			}
			[ComVisible(true)]
			set
			{
				base.HorizontalAlignment=value;
				
				foreach(TableCell tc in TableCellsList)
				{
					tc.HorizontalAlignment=value;
				}
			}
		}
            
		/// <summary>
		/// The vertical alignment of the diagram object.
		/// </summary>
		[ComVisible(true)]
		public override StringAlignment VerticalAlignment
		{
			[ComVisible(true)]
			get
			{
				return base.VerticalAlignment;
			}
			[ComVisible(true)]
			set
			{
				base.VerticalAlignment=value;
				
				foreach(TableCell tc in TableCellsList)
				{
					tc.VerticalAlignment=value;
				}
			}
		}
            
		/// <summary>
		/// Whether the font of the diagram object is bold.
		/// </summary>
		[ComVisible(true)]
		public override bool Bold
		{
			[ComVisible(true)]
			get
			{
				return base.Bold;
			}
			[ComVisible(true)]
			set
			{
				base.Bold=value;
				
				foreach(TableCell tc in TableCellsList)
				{
					tc.Bold=value;
				}
			}
		}
            
		/// <summary>
		/// Whether the font of the diagram object is italic.
		/// </summary>
		[ComVisible(true)]
		public override bool Italic
		{
			[ComVisible(true)]
			get
			{
				return base.Italic;
			}
			[ComVisible(true)]
			set
			{
				base.Italic=value;
				
				foreach(TableCell tc in TableCellsList)
				{
					tc.Italic=value;
				}
			}
		}
            
		/// <summary>
		/// Whether the font of the diagram object is underlined.
		/// </summary>
		[ComVisible(true)]
		public override bool Underline
		{
			[ComVisible(true)]
			get
			{
				return base.Underline;
			}
			[ComVisible(true)]
			set
			{
				base.Underline=value;
				
				foreach(TableCell tc in TableCellsList)
				{
					tc.Underline=value;
				}
			}
		}
            
		/// <summary>
		/// The fill color of the diagram object.
		/// </summary>
		[ComVisible(true)]
		public override Color FillColor
		{
			[ComVisible(true)]
			get
			{
				return base.FillColor;
			}
			[ComVisible(true)]
			set
			{
				// The table keeps an opaque version of the color, while the cells receive it
				// unchanged with its alpha.
				Color c=Color.FromArgb(value.R, value.G, value.B);
				base.FillColor=c;
				
				foreach(TableCell tc in TableCellsList)
				{
					tc.FillColor=value;
				}
			}
		}

		/// <summary>
		/// Whether the diagram object should be renderd in a delayed manner.
		/// </summary>
		[ComVisible(true)]
		public override bool DelayRender
		{
			[ComVisible(true)]
			get{return true;}
		}

		/// <summary>
		/// Render the diagram object onto the specified context.
		/// </summary>
		/// <param name="ctx">The context onto which to render the image.</param>
		[ComVisible(true)]
		public override void Render(DiagramRenderingContext ctx)
		{
			// Grid lines are drawn only for normal rendering; HTML output writes a positioning
			// element and the cells.
			if(ctx.Type==DiagramRenderType.Graphics)
			{
				Render((Graphics)ctx.Context);
			}
			else if(ctx.Type==DiagramRenderType.Html)
			{
				Render((HtmlRenderingContext)ctx.Context);
			}

			base.Render (ctx);
		}

		/// <summary>
		/// Render the diagram object to HTML.
		/// </summary>
		/// <param name="hrc">The context onto which to render the diagram object.</param>
		private void Render(HtmlRenderingContext hrc)
		{
			// Writes an empty positioned DIV under the current script object id. Each cell is then
			// rendered with the context's current object switched to that cell, and it is set back
			// to the table afterwards.
			hrc.Html.AppendFormat(@"
<DIV id={0} style=""{1}""></DIV>
", hrc.CurrentScriptObjectId, GetTableOffsetStyles(hrc.ContainingReference));
			for(int row=0; row<Rows; row++)
			{
				for(int col=0; col<Columns; col++)
				{
					TableCell tc=(TableCell)_TableCells[row, col];
					hrc.CurrentObject=tc;
					tc.Render(new DiagramRenderingContext(hrc, DiagramRenderType.Html));
				}
			}
			hrc.CurrentObject=this;
		}

		/// <summary>
		/// Get the table offset styles for download on demand tables.
		/// </summary>
		/// <param name="containingReference">The referring reference diagram onject.</param>
		/// <returns>Table offset styles.</returns>
		[ComVisible(true)]
		public string GetTableOffsetStyles(ReferenceDiagramObject containingReference)
		{
			string uStr=UnitFunctions.HtmlUnits(ContainingDocument.MeasurementUnits);
			// Left and top are the table's own position plus its parent's offset plus the offset
			// of the containing reference object.
			DualRectangle tOffset=GetContainingReferenceOffset(containingReference);

			// Parent offset
			DualRectangle parOffset=GetParentOffsetRectangle();

			// Left + width
			float width=10;
			// The box is 10 by 10. For inches and centimeters it is converted between pixels and
			// the output unit; other units keep the raw 10.
			float height=10;
			if(uStr.Equals("in"))
			{
				DualPoint p=UnitFunctions.Convert(DiagramUnits.Inches, DiagramUnits.Pixels, new DualPoint(width, height));
				width=p.X;
				height=p.Y;
			}
			else if(uStr.Equals("cm"))
			{
				DualPoint p=UnitFunctions.Convert(DiagramUnits.Centimeters, DiagramUnits.Pixels, new DualPoint(width, height));
				width=p.X;
				height=p.Y;
			}

			// IE don't render correct with -5px updates
			float hdeltaTop=0;
			if(uStr.Equals("px"))
			{
				hdeltaTop=-10;
			}

			float hdeltaLeft=0;
			// For pixel output the element sits 5 short of the table's right edge and 10 above its
			// top.
			if(uStr.Equals("px"))
			{
				hdeltaLeft=RoundSingle(BoundingRectangle.Width)-5;
			}

			// Formatted with DiagramObject._BaseCulture, so number formatting does not depend on
			// the current thread culture.
			return string.Format(DiagramObject._BaseCulture, @"position:absolute; left:{0}"+uStr+"; top:{1}"+uStr+"; width:{2}"+uStr+"; height:{3}"+uStr, RoundSingle(Rectangle.Left+parOffset.Left+tOffset.Left+hdeltaLeft), RoundSingle(Rectangle.Top+parOffset.Top+tOffset.Top+hdeltaTop), width, height);
		}

		/// <summary>
		/// Render move to an outlined graphics.
		/// </summary>
		/// <param name="ctx">The diagram rendering context to render to.</param>
		[ComVisible(true)]
		public override void RenderMove(DiagramRenderingContext ctx)
		{
			if(ctx.Type==DiagramRenderType.Graphics)
			{
				RenderMove((Graphics)ctx.Context);
			}
		}

		/// <summary>
		/// Render the table.
		/// </summary>
		/// <param name="gfx">The graphics to render to.</param>
		private void Render(Graphics gfx)
		{
			Render(gfx, Rectangle);
		}

		/// <summary>
		/// Render the table to the outline painter.
		/// </summary>
		/// <param name="gfx">The graphics to render to.</param>
		private void RenderMove(Graphics gfx)
		{
			Render(gfx, MovedRectangle);
		}

		/// <summary>
		/// Render the table to a specified rectangle.
		/// </summary>
		/// <param name="gfx">The graphics to render to.</param>
		/// <param name="rect">The rectangle to render in.</param>
		private void Render(Graphics gfx, DualRectangle rect)
		{
			// A negative border width draws no grid. Zero uses a zero-width pen, which GDI+ draws
			// one device pixel wide.
			if(BorderWidth>=0)
			{
				Pen p;
				if(BorderWidth>0)
				{
					DualSize dborderSize=GetWorldBorderSize(gfx);

					p=new Pen(BorderColor, dborderSize.Width);
				}
				else
				{
					p=new Pen(BorderColor, 0);
				}

				// Horize lines.
				float[] rowHeights=RowHeights;
				float top=rect.Y;
				// One line is drawn at the top and one after each row, so 3 rows give 4 lines. The
				// break comes after drawing so the bottom line is included; lines below the
				// rectangle are skipped.
				for(int index=0; ; top+=rowHeights[index++])
				{
					if(top<=rect.Bottom)
					{
						gfx.DrawLine(p, rect.X, top, rect.X+rect.Width, top);
					}
					if(index==rowHeights.Length)
					{
						break;
					}
				}

				// Vertical lines.
				float[] colWidths=ColumnWidths;
				// Same pattern for columns: one more vertical line than there are columns.
				float left=rect.X;
				for(int index=0; ; left+=colWidths[index++])
				{
					if(left<=rect.Right)
					{
						gfx.DrawLine(p, left, rect.Y, left, rect.Y+rect.Height);
					}
					if(index==colWidths.Length)
					{
						break;
					}
				}
				p.Dispose();
			}
		}

		/// <summary>
		/// Load the diagram object data from the associated saved context.
		/// </summary>
		[ComVisible(true)]
		public override void LoadObjectData ()
		{
			base.LoadObjectData ();
			// Saved as the string from bool.ToString, so bool.Parse reads it back.
			_Initialized=bool.Parse(((Scalar)AssociatedContext.GetEntry("initialized")).Value.ToString());

			int rows=(int)((Scalar)AssociatedContext.GetEntry("rows")).Value;
			int cols=(int)((Scalar)AssociatedContext.GetEntry("columns")).Value;

			// Load cells
			_TableCells=new ArrayList2D<object>(rows, cols);
			OrderedList cells=(OrderedList)AssociatedContext.GetEntry("cells");
			int curRow=0;
			int curCol=0;
			// Cells are stored flat in row-major order and the column wraps at cols. With 3
			// columns, the fourth entry lands at row 1, column 0.
			foreach(ObjectReference c in cells.Entries)
			{
				_TableCells[curRow, curCol]=c.ReferredObject;
				if(++curCol==cols)
				{
					curCol=0;
					curRow++;
				}
			}

			// Load row heights
			OrderedList rowHeights=(OrderedList)AssociatedContext.GetEntry("row-heights");
			// Sizes are appended, which relies on the lists being empty, as the id constructor
			// leaves them. Other code unboxes the values as float, the type CommitObjectData
			// saves.
			foreach(Scalar s in rowHeights.Entries)
			{
				_RowHeights.Add(s.Value);
			}

			// Load column widths
			OrderedList columnWidths=(OrderedList)AssociatedContext.GetEntry("column-widths");
			foreach(Scalar s in columnWidths.Entries)
			{
				_ColumnWidths.Add(s.Value);
			}
		}

		/// <summary>
		/// Save the diagram object data.
		/// </summary>
		[ComVisible(true)]
		public override void CommitObjectData ()
		{
			base.CommitObjectData ();
			AssociatedContext.SaveEntry("initialized", _Initialized.ToString());
			
			AssociatedContext.SaveEntry("rows", new Scalar(Rows, AssociatedContext.DocumentContext));
			AssociatedContext.SaveEntry("columns", new Scalar(Columns, AssociatedContext.DocumentContext));

			// Save cells
			OrderedList cells=new OrderedList(AssociatedContext.DocumentContext);
			AssociatedContext.SaveEntry("cells", cells);
			// Row-major order, which LoadObjectData relies on to rebuild the grid.
			for(int row=0; row<Rows; row++)
			{
				for(int col=0; col<Columns; col++)
				{
					cells.SaveEntry(new ObjectReference((PersistableObject)_TableCells[row, col], AssociatedContext.DocumentContext));
				}
			}

			// Save row heights
			OrderedList rowHeights=new OrderedList(AssociatedContext.DocumentContext);
			AssociatedContext.SaveEntry("row-heights", rowHeights);
			foreach(float f in _RowHeights)
			{
				rowHeights.SaveEntry(new Scalar(f, AssociatedContext.DocumentContext));
			}

			// Save column widths
			OrderedList columnWidths=new OrderedList(AssociatedContext.DocumentContext);
			AssociatedContext.SaveEntry("column-widths", columnWidths);
			foreach(float f in _ColumnWidths)
			{
				columnWidths.SaveEntry(new Scalar(f, AssociatedContext.DocumentContext));
			}
		}
	}
}
