/*
 * Builds a two-row grid list: row 0 holds a clipped strip of column headers and row 1 holds a
 * ListPanel whose items are horizontal StackLayoutPanels with one AxLabel per column. The _Columns
 * list is the shared state, holding each column's width, editability and comparer. UpdateColumns
 * copies those settings onto the header controls and onto every row's labels; it runs before each
 * layout pass and after each width or column change. Columns must exist, through Columns or
 * Header, before AddItem is called, because each new label reads its column's width. Sorting takes
 * every row out of the list, stable-sorts the rows with one column's comparer and adds them back,
 * and most list events and button states are passed through from the inner ListPanel.
 */
using System;
using System.Collections.Generic;
using Quaratia.Linq;
using System.Linq;
using Wintellect.PowerCollections;
using Quaratia.Constants;
using Quaratia.Platform.Drawing;
using Quaratia.Platform.Theme;
using Quaratia.Platform.Controls;

namespace Quaratia.Platform.WindowlessControls
{
    /// <summary>
    /// Grid listview.
    /// </summary>
    /// <remarks>
    /// All items in list must have same number of controls.
    /// </remarks>
    internal class GridListPanel : GridLayoutPanel
    {
        /// <summary>
        /// Fixes the height of grid row 0 in the constructor and sets the height of the header
        /// strip.
        /// </summary>
        public const float DEFAULT_HEADER_HEIGHT = 17.0f;
        public const float DEFAULT_COLUMN_WIDTH = 100.0F;

        /// <summary>
        /// Horizontal strip of ColumnHeader controls, one per column; it stays null until Header is
        /// assigned, and UpdateColumns and List_Scrolled check for that.
        /// </summary>
        private StackLayoutPanel _Header;
        /// <summary>
        /// Clipping wrapper placed in grid row 0, so a header strip shifted left by scrolling is
        /// cut off at the panel edge instead of spilling over.
        /// </summary>
        private WindowlessControl _HeaderContainer;
        /// <summary>
        /// Inner list that owns the rows, selection, scrolling and editing; most public members
        /// here just pass through to it.
        /// </summary>
        private readonly ListPanel _List;

        /// <summary>
        /// Also read by the Header setter, so setting it before Header decides whether newly
        /// created columns get a comparer.
        /// </summary>
        private bool _AllowSortOnAll;
        public bool AllowSortOnAll
        {
            get { return _AllowSortOnAll; }
            set
            {
                // Only a real change acts; each existing column then gets a fresh default comparer
                // (true) or loses its comparer (false), which also drops any custom comparer.
                if (_AllowSortOnAll != value)
                {
                    _AllowSortOnAll = value;
                    if (Columns != null)
                    {
                        foreach (var column in Columns)
                        {
                            column.AllowSorted = _AllowSortOnAll;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Column widths are pushed to the child controls before the base layout pass measures
        /// them; UpdateColumns does nothing while layout is suspended.
        /// </summary>
        protected override void OnPerformLayout(EventArgs e)
        {
            UpdateColumns();
            base.OnPerformLayout(e);
        }

        /// <summary>
        /// The constructor reads it once to size grid row 0; after that it only feeds the desired
        /// height computed in List_DesiredSizeChanged.
        /// </summary>
        public float HeaderHeight { get; set; }

        /// <summary>
        /// Per-column settings; whether the column can be sorted depends only on whether it has a
        /// comparer.
        /// </summary>
        public class Column
        {
            public int Index { get; set; }

            private ColumnHeader _Header;
            public ColumnHeader Header
            {
                get { return _Header; }
                // Copies the column's sortability onto the newly attached header control.
                set
                {
                    _Header = value;
                    _Header.Sortable = AllowSorted;
                }
            }

            public float Width { get; set; }

            public bool Editable { get; set; }

            private ColumnComparer _Comparer;
            public ColumnComparer Comparer
            {
                get { return _Comparer; }
                set
                {
                    // Keeps the attached header's Sortable flag in step, because AllowSorted is
                    // derived from this value.
                    if (_Comparer != value)
                    {
                        _Comparer = value;
                        if (Header != null)
                        {
                            Header.Sortable = AllowSorted;
                        }
                    }
                }
            }
            /// <summary>
            /// The sort state lives in the comparer, so a column without one always reads false and
            /// ignores writes.
            /// </summary>
            public bool Sorted
            {
                get { return Comparer == null ? false : Comparer.Sorted; }
                set
                {
                    if (Comparer != null)
                    {
                        Comparer.Sorted = value;
                    }
                }
            }
            /// <summary>
            /// Setting true always builds a new comparer that compares the ToString text of the two
            /// values it is given, using Index; Index must therefore be set first, as the Header
            /// setter's initializer does.
            /// </summary>
            public bool AllowSorted
            {
                get { return Comparer != null; }
                set
                {
                    Comparer = value
                        ? new ColumnComparer(Index, (a, b) => string.Compare(a.ToString(), b.ToString()))
                        : null;
                }
            }
        }

        private List<Column> _Columns;
        public IEnumerable<Column> Columns
        {
            get { return _Columns; }
            // Copies the sequence into a new list, so later changes to the caller's collection do
            // not reach the grid, then applies the widths right away.
            set
            {
                _Columns = new List<Column>(value);
                UpdateColumns();
            }
        }

        /// <summary>
        /// Splits the visible scroll width minus item padding evenly: for example width 330,
        /// padding 30 and 3 columns give 100 each. A result of 30 or less leaves the widths
        /// unchanged, but UpdateColumns still runs.
        /// </summary>
        public void SetWidthsProportional()
        {
            var size = _List.ScrollViewSize;
            var width = size.Width;
            var padding = _List.ItemPadding;
            var columnWidth = (width - padding.Width) / _Columns.Count;
            if(columnWidth > 30.0F)
            {
                foreach(var column in Columns)
                {
                    column.Width = columnWidth;
                }
            }
            UpdateColumns();
        }

        public void SetColumnWidth(int columnIndex, float width)
        {
           // An out-of-range index is silently ignored.
           if (columnIndex > -1 && columnIndex < _Columns.Count)
            {
                _Columns[columnIndex].Width = width;
                UpdateColumns();
            }
        }

        /// <summary>
        /// Lazy, in column order; ListContent_Paint uses it to place the vertical column borders.
        /// </summary>
        public IEnumerable<float> ColumnWidths
        {
            get
            {
                foreach(var column in _Columns)
                {
                    yield return column.Width;
                }
            }
        }

        /// <summary>
        /// Assigning the list back to Columns triggers UpdateColumns, which gives existing labels
        /// in a now-editable column their edit text; turning editing off leaves that property on
        /// existing labels.
        /// </summary>
        public void SetColumnEditable(int col, bool editable)
        {
            var list = Columns.ToList();
            list[col].Editable = editable;
            Columns = list;
        }

        /// <summary>
        /// Text compares label texts and falls back to ToString when either value is not an
        /// AxLabel. DateAsString parses both texts as dates and compares them, and falls back to
        /// plain ToString comparison if either text fails to parse. Any other value, including
        /// null, passes a null function on.
        /// </summary>
        public void SetColumnComparer(int col, SortTypes? type)
        {
            AxFunc<object, object, int> func = null;
            switch (type)
            {
                case SortTypes.Text:
                    func = delegate(object a, object b)
                               {
                                   AxLabel labelA = a as AxLabel;
                                   AxLabel labelB = b as AxLabel;
                                   if (labelA == null || labelB == null)
                                   {
                                       return string.Compare(a.ToString(), b.ToString());
                                   }
                                   return string.Compare(labelA.Text, labelB.Text);
                               };
                    break;
                case SortTypes.DateAsString:
                    func = delegate(object a, object b)
                               {
                                   try
                                   {
                                       AxLabel labelA = a as AxLabel;
                                       AxLabel labelB = b as AxLabel;
                                       if (labelA == null || labelB == null)
                                       {
                                           return DateTime.Compare(DateTime.Parse(a.ToString()),
                                                             DateTime.Parse(b.ToString()));
                                       }

                                       DateTime dateA = DateTime.Parse(labelA.Text);
                                       DateTime dateB = DateTime.Parse(labelB.Text);
                                       return DateTime.Compare(dateA, dateB);
                                   }
                                   catch(FormatException)
                                   {
                                       return string.Compare(a.ToString(), b.ToString());
                                   }
                               };
                    break;
            }

            SetColumnComparer(col, func);
        }

        /// <summary>
        /// Replaces the column's comparer, which also updates its header's Sortable flag; an index
        /// outside the list throws from the List indexer.
        /// </summary>
        public void SetColumnComparer(int col, AxFunc<object, object, int>  compareFunc)
        {
            _Columns[col].Comparer = new ColumnComparer(col, compareFunc);
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public GridListPanel()
        {
            // Must be set before the row sizes below, which read it.
            HeaderHeight = DEFAULT_HEADER_HEIGHT;

            // The list is created before SuspendLayout because this class's SuspendLayout also
            // suspends _List.
            _List = new ListPanel
                        {
                            BorderStyle = AxBorderStyle.None,
                            BackGroundFill = new SolidFill(AxColor.White),
                            Margins = new Borders(0, 0, 0, 1)
                        };
            
            SuspendLayout();

            // One column filling the width, a fixed header row, and a list row taking the
            // remaining height.
            ColumnsNew = new GridSize[] { GridSize.Proportional };
            RowsNew = new [] { GridSize.Fixed(HeaderHeight), GridSize.Proportional };

            // Puts the list in row 1; the header container goes in row 0 once Header is set.
            _List.SetAttachedProperty(GridLayoutPanel.ROW, 1);

            AddControl(_List);

            // Re-raises list events from this panel and keeps the header and borders in sync with
            // the list.
            _List.DesiredSizeChanged += List_DesiredSizeChanged;
            _List.Paint += List_Paint;
            _List.Content.Paint += ListContent_Paint;
            _List.Scrolled += List_Scrolled;
            _List.SelectedIndexChanged += List_SelectedIndexChanged;
            _List.EditFinished += List_EditFinished;
            _List.ItemSelected += List_ItemSelected;
            _List.UpButtonEnabledChanged += List_UpButtonEnabledChanged;
            _List.DownButtonEnabledChanged += List_DownButtonEnabledChanged;
            _List.RemoveButtonEnabledChanged += List_RemoveButtonEnabledChanged;
            _List.EditButtonEnabledChanged += List_EditButtonEnabledChanged;
            _List.ItemMouseDown += List_ItemMouseDown;
            ResumeLayout();
        }

        private void List_DesiredSizeChanged(object sender, EventArgs e)
        {
            // Example: a list wanting 200 plus the default header height of 17 gives 217.
            DesiredHeight = _List.DesiredHeight + HeaderHeight;
        }

        public void Sort(int column)
        {
            // Passes the column's current Sorted flag as reverse, and SortByColumn stores its
            // negation, so repeated calls flip the direction.
            SortByColumn(column, Columns.GetItemAt(column).Sorted);
        }

        public void SortByColumn(int column, bool reverse)
        {
            // Clears Sorted on every column so only one column shows as sorted, then sets this
            // column's direction. A column without a comparer ignores the flag, and Sort returns
            // right away on a null comparer.
            var col = Columns.GetItemAt(column);
            foreach(var c in Columns)
            {
                c.Sorted = false;
            }
            col.Sorted = !reverse;

            Sort(col.Comparer);
        }

        public void Sort(IComparer<StackLayoutPanel> comparer)
        {
            if (comparer == null) return;

            _List.SuspendLayout();
            WindowlessControl selected = _List.SelectedItem;
            // The rows are copied to a list first because Controls enumerates _List lazily and the
            // loop below removes items from it.
            var list = this.Controls.ToList();

            foreach(StackLayoutPanel panel in list)
            {
                _List.RemoveItem(panel);
            }

            // A stable sort keeps rows that compare equal in their previous order, so sorting by a
            // second column keeps ties ordered by the first.
            Algorithms.StableSortInPlace(list, comparer);

            foreach(StackLayoutPanel panel in list)
            {
                _List.AddItem(panel);
            }

            // The selected row is restored by reference, so it stays selected wherever it ends up.
            _List.SelectedItem = selected;
            _List.RefreshSelection(false);
            _List.ResumeLayout();
        }

        private void List_Scrolled(object sender, EventArgs e)
        {
            // Nothing to move until Header has been set.
            if (_Header != null)
            {
                // Moves the header opposite to the scroll offset so each header stays over its
                // column; scrolling 40 right puts the strip at X = -40, and the container clips
                // it.
                _Header.X = -_List.ScrollLocation.X;
                _Header.Invalidate(false);
            }
        }

        private void List_Paint(object sender, PaintEventArgs e)
        {
            // Redraw the rectangle around _List since it is being clipped.
            var graphics = e.Graphics;
            var rectangle = _List.DisplayRectangle;
            // The frame starts one pixel left of the display rectangle and is one pixel wider, so
            // the left edge falls just outside the list's own area.
            graphics.DrawRectangle(
                new AxPen(AxPlatform.Theme.GridListBorderColor),
                new AxRectangleF(rectangle.X - 1, rectangle.Y, (float) Math.Floor(rectangle.Width + 1), (float) Math.Floor(rectangle.Height)));
        }

        private void ListContent_Paint(object sender, PaintEventArgs e)
        {
            var graphics = e.Graphics;
            var firstItem = _List.Controls.FirstOrDefault();
            // Stripe height comes from the first row's parent height, or from the theme default
            // when the list is empty.
            float rowHeight = firstItem == null ? AxPlatform.Theme.GridListDefaultRowHeight : firstItem.ParentControl.Height;
            // Move everything down by 1 pixel since list is clipped...
            AxRectangleF rectangle = new AxRectangleF(AxPointF.Empty, this._List.ScrollFullSize) { Y = 1 };
            // Rows and column borders span the full scrolled content, not just the visible part.
            AxPlatform.Theme.DrawGridListPanelRows(graphics, rectangle, rowHeight);
            AxPlatform.Theme.DrawGridListPanelColumnsBorders(graphics, rectangle, ColumnWidths);
        }

        /// <summary>
        /// Initializes header for specific number of columns.
        /// </summary>
        public IEnumerable<string> Header
        {
            set
            {
                var stringList = value.ToList();
                var count = stringList.Count;
                if (Columns == null)
                {
                    var columnList = new List<Column>(count);
                    for (int i = 0; i < count; i++)
                    {
                        columnList.Add(new Column {Width = DEFAULT_COLUMN_WIDTH, Editable = false, Index = i, AllowSorted = _AllowSortOnAll});
                    }

                    Columns = columnList;
                }

                // Clipping hides header parts shifted past the panel edge by List_Scrolled.
                _HeaderContainer = new WindowlessControl { ClipContents = true };
                _HeaderContainer.SetAttachedProperty(GridLayoutPanel.ROW, 0);
                _HeaderContainer.Paint += HeaderContainer_Paint;

                // The strip uses the default header height constant, not HeaderHeight.
                _Header = new StackLayoutPanel
                              {
                                  Vertical = false,
                                  Height = DEFAULT_HEADER_HEIGHT
                              };

                _HeaderContainer.AddControl(_Header);
                this.AddControl(_HeaderContainer);

                for (var i = 0; i < stringList.Count; i++)
                {
                    var columnHeader = new ColumnHeader
                                           {
                                               RenderButtonFrame = false,
                                               AutoSize = false,
                                               Text = stringList[i],
                                               DesiredWidth = _Columns[i].Width,
                                               ParentGrid = this,
                                               ColumnIndex = i,
                                           };

                    _Header.AddControl(columnHeader);

                    // Linking the header to its column copies the column's sortability onto it.
                    _Columns.GetItemAt(i).Header = columnHeader;
                }
            }
        }

        /// <summary>
        /// Draws vertical border lines at both ends of the header area; it reads _HeaderContainer
        /// unconditionally, so Header must be set before the first paint.
        /// </summary>
        public override void OnPaint(PaintEventArgs e)
        {
            var graphics = e.Graphics;
            graphics.DrawLine(new AxPen(AxPlatform.Theme.GridListBorderColor), -1, 1, -1, _HeaderContainer.Height + 1);
            graphics.DrawLine(new AxPen(AxPlatform.Theme.GridListBorderColor), _HeaderContainer.Right, 1, _HeaderContainer.Right, _HeaderContainer.Height + 1);
            base.OnPaint(e);
        }

        private void HeaderContainer_Paint(object sender, PaintEventArgs e)
        {
            var graphics = e.Graphics;
            // Draw background behind header...
            var rectangle = _HeaderContainer.DisplayRectangle;
            // The width is kept at least 1, then widened by one pixel and moved up one pixel so
            // the themed background overlaps the border lines.
            rectangle.Width = Math.Max(1, rectangle.Width);
            rectangle.Width += 1;
            rectangle.Y = rectangle.Y - 1;
            var data = new ControlPaintData
                          {
                              TargetRectangle = rectangle,
                              Context = ControlContext.Form,
                              ControlSize = ControlSize.Regular,
                              ControlType = ControlType.GridHeader,
                              OverridesDefaultSize = false,
                              State = ControlState.Normal,
                              Text = ""
                          };
            AxPlatform.Theme.ControlPaint.DrawControl(graphics, data);
        }

        /// <summary>
        /// Forwards to the sequence overload; the array is accepted as the sequence.
        /// </summary>
        public StackLayoutPanel AddItem(params string[] strings)
        {
            return AddItem((IEnumerable<string>) strings);
        }

        /// <summary>
        /// Builds one row with a label per string, each label as wide as its column and as tall as
        /// the measured text height. The string count must not exceed the column count, because
        /// _Columns is indexed per string. Editable columns get their starting edit text here.
        /// </summary>
        public StackLayoutPanel AddItem(IEnumerable<string> strings)
        {
            var stringArray = strings.ToArray();
            var panel = new StackLayoutPanel {Vertical = false};
            var font = PlatformTheme.Current.GeneralFont;
            float height;
            using (var graphics = CreateGraphics())
            {
                // Measured once per call and used for every label in the row.
                var size = graphics.MeasureString("a", font);
                height = size.Height; // CFF Text height is inconsistent.
            }
            for (var i = 0; i < stringArray.Length; i++)
            {
                var label = new AxLabel(null) { AutoSize = false, Text = stringArray[i], DesiredSize = new AxSizeF(_Columns[i].Width, height) };

                panel.AddControl(label);

                if (_Columns[i].Editable)
                {
                    label.SetAttachedProperty(ListPanel.EDITING_TEXT, stringArray[i]);
                }
            }

            _List.AddItem(panel);
            return panel;
        }

        /// <summary>
        /// Pushes column widths onto the header and every row, adds edit text to editable labels
        /// that lack it, then resizes the list content and repaints. It does nothing while this
        /// panel or the list has layout suspended, which is why the constructor's SuspendLayout has
        /// no early effect.
        /// </summary>
        private void UpdateColumns()
        {
            if (LayoutSuspended) return;
            if (_Header != null)
            {
                _Header.SuspendLayout();
                for (int i = 0; i < _Columns.Count; i++)
                {
                    _Header.GetControlAtIndex(i).DesiredWidth = _Columns[i].Width;
                }
                _Header.ResumeLayout();
            }
            foreach (StackLayoutPanel panel in this.Controls)
            {
                panel.SuspendLayout();
                // Each row must have at least as many controls as there are columns, and cells in
                // editable columns must be AxLabel for the cast below.
                for (int i = 0; i < _Columns.Count; i++)
                {
                    WindowlessControl control = panel.GetControlAtIndex(i);
                    control.DesiredWidth = _Columns[i].Width;
                    // Existing edit text is kept; only labels that lack it get their current text.
                    if (_Columns[i].Editable && control.GetAttachedProperty(ListPanel.EDITING_TEXT) == null)
                    {
                        control.SetAttachedProperty(ListPanel.EDITING_TEXT, ((AxLabel) control).Text);
                    }
                }
                panel.ResumeLayout();
            }
            _List.UpdateContentSize();
            this.Invalidate(false);
        }

        /// <summary>
        /// Raised with this panel as sender instead of the inner list.
        /// </summary>
        public event EventHandler SelectedIndexChanged;
        public event EventHandler<AxControlEventArgs> EditFinished;
        public event EventHandler<AxControlEventArgs> ItemSelected;

        private void OnSelectedIndexChanged(EventArgs e)
        {
            // The handler is copied to a local so an unsubscribe between the null check and the
            // call cannot leave a null delegate.
            var handler = SelectedIndexChanged;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        private void OnEditFinished(AxControlEventArgs e)
        {
            var handler = EditFinished;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        private void OnItemSelected(AxControlEventArgs e)
        {
            var handler = ItemSelected;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        private void List_SelectedIndexChanged(object sender, EventArgs e)
        {
            OnSelectedIndexChanged(e);
        }

        private void List_EditFinished(object sender, AxControlEventArgs e)
        {
            OnEditFinished(e);
        }

        private void List_ItemSelected(object sender, AxControlEventArgs e)
        {
            OnItemSelected(e);
        }

        /// <summary>
        /// Suspends standard layout logic and enqueues a layout request for later
        /// execution.
        /// </summary>
        public new void SuspendLayout()
        {
            // This hides the base method rather than overriding it, so calls made through a
            // base-typed reference suspend only the grid and not the list.
            _List.SuspendLayout();
            base.SuspendLayout();
        }

        /// <summary>
        /// Resumes standard layout logic and executes a queued layout request.
        /// </summary>
        public new void ResumeLayout()
        {
            _List.ResumeLayout();
            base.ResumeLayout();
        }

        /// <summary>
        /// Determines whether layout logic is suspended.
        /// </summary>
        public new Boolean LayoutSuspended
        {
            // True when either the grid or the inner list is suspended; UpdateColumns relies on
            // this.
            get { return base.LayoutSuspended || _List.LayoutSuspended; }
        }

        /// <summary>
        /// Returns a list of controls placed into the item list.
        /// </summary>
        public IEnumerable<StackLayoutPanel> Controls
        {
            // Lazy, and casts every list item to StackLayoutPanel, so items added straight to the
            // list must also be StackLayoutPanels.
            get { foreach (StackLayoutPanel control in _List.Controls) yield return control; }
        }

        /// <summary>
        /// Excepts for the scrollbar, removes all items from the content area.
        /// </summary>
        public void ClearControls()
        {
            _List.ClearControls();
        }

        /// <summary>
        /// Returns number of controls placed into the content area.
        /// </summary>
        public int GetControlCount()
        {
            return _List.GetControlCount();
        }

        /// <summary>
        /// Returns a control located at specified index.
        /// </summary>
        public StackLayoutPanel GetControlAtIndex(int index)
        {
            return (StackLayoutPanel) _List.GetControlAtIndex(index);
        }

        /// <summary>
        /// Returns index of specified control within item list.
        /// </summary>
        public int GetControlIndex(WindowlessControl control)
        {
            return _List.GetControlIndex(control);
        }

        /// <summary>
        /// Gets or sets the selected list item.
        /// </summary>
        public StackLayoutPanel SelectedItem
        {
            get { return (StackLayoutPanel) _List.SelectedItem; }
            set { _List.SelectedItem = value; }
        }

        public IEnumerable<StackLayoutPanel> SelectedItems
        {
            get
            {
                // Returns a new list, so later selection changes do not alter what the caller
                // holds.
                List<StackLayoutPanel> panels = new List<StackLayoutPanel>();
                foreach (WindowlessControl control in _List.SelectedItems)
                {
                    panels.Add((StackLayoutPanel) control);
                }
                return panels;
            }
        }

        public int SelectedIndex
        {
            get { return _List.SelectedIndex; }
            set { _List.SelectedIndex = value; }
        }

        public void RefreshSelection()
        {
            _List.RefreshSelection(false);
        }

        public void EditSelectedItem()
        {
            _List.EditSelectedItem(null);
        }

        public IEnumerable<AxKeys> SelectionKeys
        {
            get { return _List.SelectionKeys; }
            set { _List.SelectionKeys = value; }
        }

        public IEnumerable<AxKeys> UnselectionKeys
        {
            get { return _List.UnselectionKeys; }
            set { _List.UnselectionKeys = value; }
        }

        public Boolean IsEditing
        {
            get { return _List.IsEditing; }
        }

        public void MoveUp()
        {
            _List.MoveUp();
        }

        public void MoveDown()
        {
            _List.MoveDown();
        }

        public event EventHandler<MouseEventArgs> ItemMouseDown;

        private void List_ItemMouseDown(object sender, MouseEventArgs e)
        {
            // Raised directly from the field, without the local copy used by the other events.
            if (ItemMouseDown != null)
            {
                ItemMouseDown(this, e);
            }
        }

        /// <summary>
        /// The four button-state events below are re-raised with this panel as sender.
        /// </summary>
        private void List_RemoveButtonEnabledChanged(object sender, EventArgs e)
        {
            OnRemoveButtonEnabledChanged(e);
        }

        private void List_EditButtonEnabledChanged(object sender, EventArgs e)
        {
            OnEditButtonEnabledChanged(e);
        }

        private void List_DownButtonEnabledChanged(object sender, EventArgs e)
        {
            OnDownButtonEnabledChanged(e);
        }

        private void List_UpButtonEnabledChanged(object sender, EventArgs e)
        {
            OnUpButtonEnabledChanged(e);
        }

        public event EventHandler RemoveButtonEnabledChanged;
        public event EventHandler EditButtonEnabledChanged;
        public event EventHandler DownButtonEnabledChanged;
        public event EventHandler UpButtonEnabledChanged;

        private void OnRemoveButtonEnabledChanged(EventArgs e)
        {
            var handler = RemoveButtonEnabledChanged;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        private void OnEditButtonEnabledChanged(EventArgs e)
        {
            var handler = EditButtonEnabledChanged;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        private void OnDownButtonEnabledChanged(EventArgs e)
        {
            var handler = DownButtonEnabledChanged;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        private void OnUpButtonEnabledChanged(EventArgs e)
        {
            var handler = UpButtonEnabledChanged;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        /// <summary>
        /// Gets or sets whether this button is enabled.
        /// </summary>
        public Boolean UpButtonEnabled
        {
            // Both getter and setter pass straight through to the inner list, as do the next three
            // properties.
            get { return _List.UpButtonEnabled; }
            set { _List.UpButtonEnabled = value; }
        }

        /// <summary>
        /// Gets or sets whether this button is enabled.
        /// </summary>
        public Boolean DownButtonEnabled
        {
            get { return _List.DownButtonEnabled; }
            set { _List.DownButtonEnabled = value; }
        }

        /// <summary>
        /// Gets or sets whether this button is enabled.
        /// </summary>
        public Boolean RemoveButtonEnabled
        {
            get { return _List.RemoveButtonEnabled; }
            set { _List.RemoveButtonEnabled = value; }
        }

        /// <summary>
        /// Gets or sets whether this button is enabled.
        /// </summary>
        public Boolean EditButtonEnabled
        {
            get { return _List.EditButtonEnabled; }
            set { _List.EditButtonEnabled = value; }
        }
    }
}
