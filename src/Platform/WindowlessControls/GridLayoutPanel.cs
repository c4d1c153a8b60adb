/*
 * Lays out child controls in a grid of rows and columns, with each child placed in one cell named
 * by its ROW and COLUMN attached values. Each row or column is a RowCol that keeps its own
 * position, its size and the controls in it. A RowCol pushes any change of position or size
 * straight onto those controls. UpdateLayout sizes the tracks: non-proportional tracks keep their
 * size, and proportional ones split what is left of Width or Height by their share of the star
 * total. A change in a track's size raises SizeChanged, which leads back into UpdateLayout and
 * SetDesiredSize, with a guard against re-entry. Rows and columns must be added before any
 * control, because placement indexes into both lists.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using Quaratia.Platform.Drawing;
using Quaratia.Linq;
using System.Linq;

namespace Quaratia.Platform.WindowlessControls
{
    internal class GridLayoutPanel : WindowlessControl, IEnumerable<WindowlessControl>
    {
        /// <summary>
        /// Tracks in the order they were added; the ROW and COLUMN attached values of each child
        /// are indexes into these two lists.
        /// </summary>
        private readonly List<RowCol> _Rows = new List<RowCol>();
        private readonly List<RowCol> _Columns = new List<RowCol>();

        /// <summary>
        /// The default of -1 marks a control with no row or column chosen yet, and OnControlAdded
        /// fills in any negative value by auto-placement.
        /// </summary>
        public static readonly AttachedProperty<int> ROW = new AttachedProperty<int>("row", -1);
        public static readonly AttachedProperty<int> COLUMN = new AttachedProperty<int>("column", -1);

        // helper class
        [DebuggerDisplay("{_Row} -- {GridSize} -- {_Size}")]
        private class RowCol
        {
            /// <summary>
            /// When row is true the track moves and sizes its controls along Y and Height; when
            /// false, along X and Width. Only a Fixed size is copied in here, so any other track
            /// starts at zero and gets its size from UpdateLayout or from its controls.
            /// </summary>
            public RowCol(GridSize size, bool row)
            {
                GridSize = size;
                _Row = row;

                if (size.Type == GridSizeType.Fixed)
                {
                    Size = size.Size;
                }
            }

            /// <summary>
            /// Kept sorted by the index on the other axis: a row's list by COLUMN and a column's
            /// list by ROW, as AddControl inserts them.
            /// </summary>
            public readonly List<WindowlessControl> Controls = new List<WindowlessControl>();
            /// <summary>
            /// Index on the other axis where the next control given only this track's index will
            /// go; OnControlAdded clamps it to the last valid index.
            /// </summary>
            public int NextSpot { get; set; }

            private bool _Row { get; set; }
            public GridSize GridSize { get; private set; }

            public event EventHandler SizeChanged;

            private void OnSizeChanged(EventArgs e)
            {
                if (SizeChanged != null) SizeChanged(this, e);
            }

            private float _Position;
            /// <summary>
            /// Setting a new start offset moves every control in the track at once, each offset by
            /// its leading margin; an equal value does nothing, so repeated layout passes leave the
            /// controls alone.
            /// </summary>
            public float Position
            {
                get { return _Position; }
                set
                {
                    if (_Position != value)
                    {
                        _Position = value;

                        if (_Row)
                        {
                            foreach (var control in Controls)
                            {
                                control.Y = _Position + control.Margins.Top;
                            }
                        }
                        else
                        {
                            foreach (var control in Controls)
                            {
                                control.X = _Position + control.Margins.Left;
                            }
                        }
                    }
                }
            }

            private float _Size;
            /// <summary>
            /// SizeChanged is raised before the controls are resized, so the panel lays out again
            /// first. Each control then gets the track size less its Margins.Height or
            /// Margins.Width.
            /// </summary>
            public float Size
            {
                get { return _Size; }
                set
                {
                    if (Size != value)
                    {
                        _Size = value;
                        OnSizeChanged(EventArgs.Empty);

                        if (_Row)
                        {
                            foreach (var control in Controls)
                            {
                                control.Height = _Size - control.Margins.Height;
                            }
                        }
                        else
                        {
                            foreach (var control in Controls)
                            {
                                control.Width = _Size - control.Margins.Width;
                            }
                        }
                    }
                }
            }

            /// <summary>
            /// Refits a proportional track to the largest desired size plus margins among its
            /// visible controls. Hidden controls count as zero and an empty track ends at zero.
            /// Unlike AddControl, this can shrink the track. Non-proportional tracks are left
            /// untouched.
            /// </summary>
            public void UpdateFromPreferredSizes()
            {
                if (GridSize.Type != GridSizeType.Proportional) return;

                float size = 0;
                if (_Row)
                {
                    foreach (var control in Controls)
                    {
                        float s = (control.Visible ? control.DesiredHeight + control.Margins.Height : 0);
                        if (s > size) size = s;
                    }
                }
                else
                {
                    foreach (var control in Controls)
                    {
                        float s = (control.Visible ? control.DesiredWidth + control.Margins.Width : 0);
                        if (s > size) size = s;
                    }
                }

                Size = size;
            }

            /// <summary>
            /// Inserts the control before the first one with a higher index on the other axis, so
            /// equal indexes keep insertion order and the list reads in grid order. A proportional
            /// track only grows here, to fit the control's desired size plus margins, and the
            /// control is then stretched to fill the track.
            /// </summary>
            public void AddControl(WindowlessControl control)
            {
                var margins = control.Margins;
                var desiredSize = control.DesiredSize;

                if (_Row)
                {
                    int gridcol = control.GetAttachedProperty(COLUMN);
                    int i;
                    for (i = 0; i < Controls.Count; ++i)
                    {
                        if (Controls[i].GetAttachedProperty(COLUMN) > gridcol) break;
                    }
                    Controls.Insert(i, control);

                    control.Y = _Position + margins.Top;
                    float s = margins.Height;
                    float desiredHeight = (control.Visible ? desiredSize.Height + s : 0);

                    if (GridSize.Type == GridSizeType.Proportional)
                    {
                        if (desiredHeight > Size)
                        {
                            Size = desiredHeight;
                        }
                    }
                    // Margins cancel out here: a row of size 50 with Margins.Height 6 gives the
                    // control Height 44, placed at Position plus its top margin.
                    control.Height = Size - s;
                }
                else
                {
                    int gridrow = control.GetAttachedProperty(ROW);
                    int i;
                    for (i = 0; i < Controls.Count; ++i)
                    {
                        if (Controls[i].GetAttachedProperty(ROW) > gridrow) break;
                    }
                    Controls.Insert(i, control);

                    control.X = Position + margins.Left;
                    float s = margins.Width;
                    float desiredWidth = (control.Visible ? desiredSize.Width + s : 0);

                    if (GridSize.Type == GridSizeType.Proportional)
                    {
                        if (desiredWidth > Size)
                        {
                            Size = desiredWidth;
                        }
                    }
                    control.Width = Size - s;
                }
            }

            public void RemoveControl(WindowlessControl control)
            {
                Controls.Remove(control);
            }

        }

        /// <summary>
        /// Unhooks the four layout handlers from every child so they stop calling back into this
        /// panel.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();

            foreach (WindowlessControl control in Controls)
            {
                RemoveEventsFromControl(control);
            }
        }

        /// <summary>
        /// Counts the tracks that take part in spacing: proportional ones always, others only while
        /// their size is above zero. This matches UpdateLayout, which adds no gap after a track of
        /// zero size.
        /// </summary>
        public int VisibleRowCount
        {
            get { return _Rows.Where(x => x.GridSize.Type == GridSizeType.Proportional || x.Size > 0).Count(); }
        }

        public int VisibleColumnCount
        {
            get { return _Columns.Where(x => x.GridSize.Type == GridSizeType.Proportional || x.Size > 0).Count(); }
        }

        private float _TotalRowStars = 0;
        private float _TotalColStars = 0;
        /// <summary>
        /// Set while UpdateLayout runs, so the SizeChanged each track raises does not start a
        /// nested layout pass.
        /// </summary>
        private bool _UpdateLayoutGuard = false;
        /// <summary>
        /// Cursor for placing controls that set neither ROW nor COLUMN; it moves across a row and
        /// then down.
        /// </summary>
        private int _NextRow;
        private int _NextCol;

        /// <summary>
        /// Layout requests from the base class first run the track sizing again.
        /// </summary>
        protected override void OnPerformLayout(EventArgs e)
        {
            UpdateLayout();

            base.OnPerformLayout(e);
        }

        public bool GridLinesVisible { get; set; }

        [Obsolete("Use RowsNew instead. This method will be abolished soon")]
        public IEnumerable<GridSize?> Rows { set { SuspendLayout(); foreach (var row in value) AddRow(row); ResumeLayout(); } }
        public IEnumerable<GridSize> RowsNew { set { SuspendLayout(); foreach (var row in value) AddRow(row); ResumeLayout(); } }

        [Obsolete("Use ColumnsNew instead. This method will be abolished soon")]
        public IEnumerable<GridSize?> Columns { set { SuspendLayout(); foreach (var col in value) AddColumn(col); ResumeLayout(); } }
        public IEnumerable<GridSize> ColumnsNew { set { SuspendLayout(); foreach (var col in value) AddColumn(col); ResumeLayout(); } }

        /// <summary>
        /// The star weight of a proportional row is added to the total that UpdateLayout divides
        /// by. The handler is subscribed only after UpdateLayout, so this row's first sizing does
        /// not call RowCol_SizeChanged.
        /// </summary>
        public void AddRow(GridSize? size)
        {
            var sz = (size.HasValue ? size.Value : GridSize.Proportional);
            var row = new RowCol(sz, true);

            if (sz.Type == GridSizeType.Proportional)
            {
                _TotalRowStars += sz.Size;
            }

            _Rows.Add(row);
            UpdateLayout();

            row.SizeChanged += RowCol_SizeChanged;
        }

        /// <summary>
        /// Runs on any track size change. Outside a layout pass it lays out the panel again, and in
        /// every case it refreshes DesiredWidth and DesiredHeight.
        /// </summary>
        private void RowCol_SizeChanged(object sender, EventArgs e)
        {
            if (!_UpdateLayoutGuard) UpdateLayout();
            SetDesiredSize();
        }

        public void AddColumn(GridSize? size)
        {
            // Same as AddRow, but for columns, using the column star total.
            var sz = (size.HasValue ? size.Value : GridSize.Proportional);
            var col = new RowCol(sz, false);

            if (sz.Type == GridSizeType.Proportional)
            {
                _TotalColStars += sz.Size;
            }

            _Columns.Add(col);
            UpdateLayout();

            col.SizeChanged += RowCol_SizeChanged;
        }

        public void AddRow()
        {
            AddRow(GridSize.Proportional);
        }

        public void AddColumn()
        {
            AddColumn(GridSize.Proportional);
        }

        public float RowSpacing
        {
            get;
            set;
        }
        public float ColumnSpacing
        {
            get;
            set;
        }

        /// <summary>
        /// Write-only shortcut that sets both gaps to the same value.
        /// </summary>
        public float Spacing
        {
            set { RowSpacing = ColumnSpacing = value; }
        }

        /// <summary>
        /// Each axis takes two passes. The first subtracts the gaps and every non-proportional
        /// track from the available length. The second lays tracks end to end and gives each
        /// proportional one totalSpace times its weight over the star total. Example: Width 300,
        /// ColumnSpacing 10, a Fixed 100 column and proportional weights 1 and 2 leave 280, then
        /// 180 free; the columns start at 0, 110 and 180 with sizes 100, 60 and 120.
        /// </summary>
        private void UpdateLayout()
        {
            if (LayoutSuspended || Disposed)
            {
                return;
            }

            _UpdateLayoutGuard = true;

            float totalSpace = Width - ColumnSpacing * (VisibleColumnCount - 1);
            float position = 0;
            foreach (var col in _Columns)
            {
                var size = col.GridSize;
                if (size.Type != GridSizeType.Proportional) totalSpace -= col.Size;
            }

            foreach (var col in _Columns)
            {
                col.Position = position;
                var size = col.GridSize;
                if (size.Type == GridSizeType.Proportional)
                {
                    col.Size = (totalSpace*size.Size)/_TotalColStars;
                }

                // A track of size zero or less takes no room and no gap, so the next track starts
                // at the same position.
                if (col.Size > 0)
                {
                    position += col.Size + ColumnSpacing;
                }
            }

            totalSpace = Height - RowSpacing*(VisibleRowCount - 1);
            position = 0;
            foreach (var row in _Rows)
            {
                var size = row.GridSize;
                if (size.Type != GridSizeType.Proportional) totalSpace -= row.Size;
            }

            foreach (var row in _Rows)
            {
                row.Position = position;
                var size = row.GridSize;
                if (size.Type == GridSizeType.Proportional)
                {
                    row.Size = (totalSpace*size.Size)/_TotalRowStars;
                }

                if (row.Size > 0)
                {
                    position += row.Size + RowSpacing;
                }
            }

            Invalidate(false);

            _UpdateLayoutGuard = false;
        }

        /// <summary>
        /// A desired length is set only when no track on that axis is proportional: the sum of
        /// track sizes plus the gaps between visible tracks. Two fixed columns of 50 and 70 with
        /// ColumnSpacing 5 give DesiredWidth 125. If any track is proportional, the previous value
        /// is kept.
        /// </summary>
        private void SetDesiredSize()
        {
            float size = 0;
            bool all = true;
            foreach (var col in _Columns)
            {
                var gs = col.GridSize;
                if (gs.Type == GridSizeType.Proportional)
                {
                    all = false;
                    break;
                }

                size += col.Size;
            }
            if (all)
            {
                DesiredWidth = size + ColumnSpacing * (VisibleColumnCount - 1);
            }

            size = 0;
            all = true;
            foreach (var row in _Rows)
            {
                var gs = row.GridSize;
                if (gs.Type == GridSizeType.Proportional)
                {
                    all = false;
                    break;
                }

                size += row.Size;
            }
            if (all)
            {
                DesiredHeight = size + RowSpacing * (VisibleRowCount - 1);
            }
        }

        /// <summary>
        /// Resolves the cell. With neither index set, the panel-wide cursor is used; with one set,
        /// the other comes from that track's NextSpot; with both set, they are used as given. In a
        /// 2x2 grid, four unplaced controls fill (0,0), (0,1), (1,0) and (1,1). The cursor then
        /// stays clamped at the last row, so a fifth control goes to (1,0) and replaces the control
        /// there.
        /// </summary>
        protected override void OnControlAdded(AxControlEventArgs e)
        {
            WindowlessControl control = e.Control;
            int rowIndex = control.GetAttachedProperty(ROW);
            int colIndex = control.GetAttachedProperty(COLUMN);
            int lastCol = _Columns.Count - 1;
            int lastRow = _Rows.Count - 1;
            RowCol row, col;

            if (rowIndex < 0 && colIndex < 0)
            {
                row = _Rows[_NextRow];
                col = _Columns[_NextCol];

                control.SetAttachedProperty(ROW, rowIndex = _NextRow);
                control.SetAttachedProperty(COLUMN, colIndex = _NextCol);

                // Math.Min keeps NextSpot a valid index; after the last cell of a track it keeps
                // pointing at that cell.
                row.NextSpot = Math.Min(_NextCol + 1, lastCol);
                col.NextSpot = Math.Min(_NextRow + 1, lastRow);
            }
            else if (rowIndex < 0)
            {
                col = _Columns[colIndex];
                rowIndex = col.NextSpot;

                row = _Rows[rowIndex];
                control.SetAttachedProperty(ROW, rowIndex);
                col.NextSpot = Math.Min(rowIndex + 1, lastRow);
            }
            else if (colIndex < 0)
            {
                row = _Rows[rowIndex];
                colIndex = row.NextSpot;

                col = _Columns[colIndex];
                control.SetAttachedProperty(COLUMN, colIndex);
                row.NextSpot = Math.Min(colIndex + 1, lastCol);
            }
            else
            {
                row = _Rows[rowIndex];
                col = _Columns[colIndex];

                row.NextSpot = Math.Min(colIndex + 1, lastCol);
                col.NextSpot = Math.Min(rowIndex + 1, lastRow);
            }

            // After the last column the cursor wraps to column 0 of the next row, clamped at the
            // last row.
            if (colIndex == lastCol)
            {
                _NextCol = 0;
                _NextRow = Math.Min(rowIndex + 1, lastRow);
            }
            else
            {
                _NextCol = colIndex + 1;
            }


            // its here so that we can change columns permanently after the initial layout
            foreach (var control2 in row.Controls.ToList())
            {
                if (control2.GetAttachedProperty(COLUMN) == colIndex)
                {
                    RemoveControl(control2);
                }
            }

            // Both tracks set the control's position and size. A proportional track may grow to
            // fit it, which raises SizeChanged and a new layout.
            row.AddControl(control);
            col.AddControl(control);

            // Subscribed after placement, so the moves and resizes done above do not reach the
            // per-control handlers.
            AttachEventsToControl(control);

            SetDesiredSize();

            base.OnControlAdded(e);
        }

        private void AttachEventsToControl(WindowlessControl control)
        {
            control.Resize += Control_Resize;
            control.LocationChanged += Control_LocationChanged;
            control.DesiredSizeChanged += Control_DesiredSizeChanged;
            control.VisibleChanged += Control_VisibleChanged;
        }

        private void RemoveEventsFromControl(WindowlessControl control)
        {
            control.Resize -= Control_Resize;
            control.LocationChanged -= Control_LocationChanged;
            control.DesiredSizeChanged -= Control_DesiredSizeChanged;
            control.VisibleChanged -= Control_VisibleChanged;
        }

        /// <summary>
        /// Detaches the handlers, takes the control out of both tracks and lets proportional tracks
        /// shrink to fit the controls that remain.
        /// </summary>
        protected override void OnControlRemoved(AxControlEventArgs e)
        {
            WindowlessControl control = e.Control;

            RemoveEventsFromControl(control);

            int rowIndex = control.GetAttachedProperty(ROW);
            int colIndex = control.GetAttachedProperty(COLUMN);
            RowCol row = _Rows[rowIndex];
            RowCol col = _Columns[colIndex];
            row.RemoveControl(control);
            col.RemoveControl(control);
            row.UpdateFromPreferredSizes();
            col.UpdateFromPreferredSizes();

            // The freed cell becomes the next auto-placement target, both for the panel cursor and
            // for the NextSpot of both tracks.
            _NextRow = rowIndex;
            _NextCol = colIndex;
            row.NextSpot = _NextCol;
            col.NextSpot = _NextRow;

            base.OnControlRemoved(e);
        }

        public void AddControls(params WindowlessControl[] controls)
        {
            AddControls((IEnumerable<WindowlessControl>)controls);
        }
        /// <summary>
        /// Suspends layout around the batch, so any UpdateLayout set off by a single add returns
        /// early.
        /// </summary>
        public void AddControls(IEnumerable<WindowlessControl> controls)
        {
            SuspendLayout();
            foreach (var control in controls) AddControl(control);
            ResumeLayout();
        }

        /// <summary>
        /// Walks rows top to bottom and, within each row, controls in the column order kept by
        /// RowCol.AddControl, which gives a left-to-right, top-to-bottom tab order.
        /// </summary>
        public override IEnumerable<WindowlessControl> ControlsInTabOrder
        {
            get
            {
                // go lexical, avoid rows/cols order
                foreach (var row in _Rows)
                {
                    foreach (var col in row.Controls)
                    {
                        yield return col;
                    }
                }
            }
        }

        /// <summary>
        /// A change in Width or Height changes the free space that proportional tracks share, so
        /// the grid is laid out again.
        /// </summary>
        protected override void OnResize(EventArgs e)
        {
            UpdateLayout();

            base.OnResize(e);
        }

        /// <summary>
        /// Showing or hiding a control changes how much it adds to proportional track sizes, so
        /// both of its tracks are refit.
        /// </summary>
        private void Control_VisibleChanged(object sender, EventArgs e)
        {
            var control = (WindowlessControl)sender;
            RowCol row = _Rows[control.GetAttachedProperty(ROW)];
            RowCol col = _Columns[control.GetAttachedProperty(COLUMN)];
            row.UpdateFromPreferredSizes();
            col.UpdateFromPreferredSizes();
        }

        /// <summary>
        /// A new desired size may grow or shrink the proportional tracks holding this control.
        /// </summary>
        private void Control_DesiredSizeChanged(object sender, EventArgs e)
        {
            var control = (WindowlessControl)sender;
            RowCol row = _Rows[control.GetAttachedProperty(ROW)];
            RowCol col = _Columns[control.GetAttachedProperty(COLUMN)];
            row.UpdateFromPreferredSizes();
            col.UpdateFromPreferredSizes();
        }

        /// <summary>
        /// Any resize of a child is overridden with the cell size less its margins, so a child
        /// cannot size itself inside the grid.
        /// </summary>
        private void Control_Resize(object sender, EventArgs e)
        {
            var control = (WindowlessControl)sender;
            RowCol row = _Rows[control.GetAttachedProperty(ROW)];
            RowCol col = _Columns[control.GetAttachedProperty(COLUMN)];

            var margins = control.Margins;
            control.Size = new AxSizeF(col.Size - margins.Width, row.Size - margins.Height);
        }

        /// <summary>
        /// Likewise puts a moved child back at its cell's start plus its leading margins.
        /// </summary>
        private void Control_LocationChanged(object sender, EventArgs e)
        {
            var control = (WindowlessControl)sender;
            RowCol row = _Rows[control.GetAttachedProperty(ROW)];
            RowCol col = _Columns[control.GetAttachedProperty(COLUMN)];

            var margins = control.Margins;
            control.Location = new AxPointF(col.Position + margins.Left, row.Position + margins.Top);
        }

        #region Enumeration

        /// <summary>
        /// Yields children in the base Controls order, not in the grid order that
        /// ControlsInTabOrder gives.
        /// </summary>
        public IEnumerator<WindowlessControl> GetEnumerator()
        {
            foreach (WindowlessControl control in Controls)
            {
                yield return control;
            }
        }

        #endregion

        #region IEnumerable Members

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        #endregion

        #region DEBUG ONLY

        /// <summary>
        /// When GridLinesVisible is set, draws a border and one line at the start position of each
        /// row and column, all in the same debug color.
        /// </summary>
        public override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            if (GridLinesVisible)
            {
                var debugColor = ColorFunctions.GetNextDebugColor();
                e.Graphics.DrawRectangle(new AxPen(debugColor, 2), DisplayRectangle);

                foreach (var row in _Rows)
                {
                    e.Graphics.DrawLine(new AxPen(debugColor), 0, row.Position, Width, row.Position);
                }
                foreach (var col in _Columns)
                {
                    e.Graphics.DrawLine(new AxPen(debugColor), col.Position, 0, col.Position, Height);
                }
            }
        }

        /// <summary>
        /// Appends the row and column counts; for example, 3 rows and 2 columns give ": 3x2".
        /// </summary>
        public override string ToString()
        {
            return base.ToString() + ": " + _Rows.Count + "x" + _Columns.Count;
        }

        #endregion
    }
}
