using System;
using System.Collections.Generic;
using System.Linq;
using Quaratia.Constants;
using Quaratia.Platform.Drawing;
using Quaratia.Linq;
using Windows = System.Windows;
using System.Windows.Controls;

namespace Quaratia.Platform.WindowlessControls {
	/// <summary>
	/// A scrolling column of items, each shown in a row of its own that paints the selection.
	/// Shift with the arrow keys extends the selection. Cells carrying EDITING_TEXT can be edited
	/// in place.
	/// </summary>
	internal class ListPanel<T> : ScrollPanel where T : WindowlessControl {
		/// <summary>
		/// The text a cell offers for in-place editing, updated when an edit is committed.
		/// </summary>
		public static readonly AttachedProperty<string> EDITING_TEXT = new AttachedProperty<string>("editingText", null);

		private readonly List<T> _Selected = new List<T>();
		private NativeControlContainer _Editor;
		private ITextBoxAdapter _EditorAdapter;
		private WindowlessControl _EditedCell;
		private bool _UpdatingContentSize;
		private bool _UpButtonEnabled;
		private bool _DownButtonEnabled;
		private bool _RemoveButtonEnabled;
		private bool _EditButtonEnabled;

		public event EventHandler SelectedIndexChanged;
		/// <summary>
		/// Raised with the edited cell after an edit is committed.
		/// </summary>
		public event EventHandler<AxControlEventArgs> EditFinished;
		/// <summary>
		/// Raised when an item is chosen: a double click outside editable cells, or a SelectionKeys key.
		/// </summary>
		public event EventHandler<AxControlEventArgs> ItemSelected;
		/// <summary>
		/// Raised after a press on an item has selected it; the location is in row coordinates.
		/// </summary>
		public event EventHandler<MouseEventArgs> ItemMouseDown;
		public event EventHandler UpButtonEnabledChanged;
		public event EventHandler DownButtonEnabledChanged;
		public event EventHandler RemoveButtonEnabledChanged;
		public event EventHandler EditButtonEnabledChanged;

		public ListPanel() {
			ItemPadding = Borders.Empty;
			SelectionKeys = new[] { AxKeys.Enter };
			UnselectionKeys = new[] { AxKeys.Escape };
			Content.CommandKeyPressed += Content_CommandKeyPressed;
			ScrollControlAdapter.WindowlessControlHost.ScrollViewChanged += ContentHost_ScrollViewChanged;
		}

		/// <summary>
		/// Space around each item inside its row.
		/// </summary>
		public Borders ItemPadding { get; set; }

		/// <summary>
		/// Keys that raise ItemSelected for the selected item.
		/// </summary>
		public IEnumerable<AxKeys> SelectionKeys { get; set; }

		/// <summary>
		/// Keys that clear the selection.
		/// </summary>
		public IEnumerable<AxKeys> UnselectionKeys { get; set; }

		#region Items

		/// <summary>
		/// Each row holds its item at index 0; an editor, while shown, comes after it.
		/// </summary>
		private static T GetItem(WindowlessControl row) {
			return (T)row.GetControlAtIndex(0);
		}

		/// <summary>
		/// The items, not the scroll container that is this panel's only child.
		/// </summary>
		public new IEnumerable<T> Controls {
			get { return Content.Controls.Select(row => GetItem(row)); }
		}

		public new int GetControlCount() {
			return Content.GetControlCount();
		}

		public new T GetControlAtIndex(int index) {
			return GetItem(Content.GetControlAtIndex(index));
		}

		/// <summary>
		/// -1 when the control is not an item of this list.
		/// </summary>
		public new int GetControlIndex(WindowlessControl control) {
			return control.ParentControl == null ? -1 : Content.GetControlIndex(control.ParentControl);
		}

		public void AddItem(T item) {
			var row = new WindowlessControl();
			row.AddControl(item);
			row.MouseDown += Row_MouseDown;
			row.MouseDoubleClicked += Row_MouseDoubleClicked;
			item.DesiredSizeChanged += Item_SizeChanged;
			item.Resize += Item_SizeChanged;
			Content.AddControl(row);
			UpdateContentSize();
			RefreshSelection(false);
		}

		/// <summary>
		/// Takes the item out of its row, so it can be added again later.
		/// </summary>
		public void RemoveItem(T item) {
			var row = item.ParentControl;
			if (_Editor != null && _Editor.ParentControl == row) {
				FinishEdit(false);
			}
			item.DesiredSizeChanged -= Item_SizeChanged;
			item.Resize -= Item_SizeChanged;
			row.RemoveControl(item);
			Content.RemoveControl(row);
			UpdateContentSize();
			if (_Selected.Remove(item)) {
				OnSelectedIndexChanged(EventArgs.Empty);
			}
			RefreshSelection(false);
		}

		/// <summary>
		/// Removes every item; the scroll container stays.
		/// </summary>
		public new void ClearControls() {
			foreach (var item in Controls.ToList()) {
				RemoveItem(item);
			}
		}

		public void MoveUp() {
			Move(-1);
		}

		public void MoveDown() {
			Move(1);
		}

		/// <summary>
		/// Moves every selected item one row, or none when one of them is already at that end.
		/// </summary>
		private void Move(int offset) {
			FinishEdit(true);
			// The item nearest the target end moves first, so the others follow into free rows.
			var rows = _Selected.Select(item => item.ParentControl).OrderBy(row => -offset * Content.GetControlIndex(row)).ToList();
			if (rows.Count == 0) {
				return;
			}
			var first = Content.GetControlIndex(rows[0]) + offset;
			if (first < 0 || first >= Content.GetControlCount()) {
				return;
			}
			foreach (var row in rows) {
				Content.InsertControl(Content.GetControlIndex(row) + offset, row);
			}
			UpdateContentSize();
			RefreshSelection(true);
			OnSelectedIndexChanged(EventArgs.Empty);
		}

		/// <summary>
		/// Stacks the rows, each as wide as the widest item or the view, and sizes the content,
		/// the scroll area and DesiredHeight to them.
		/// </summary>
		public void UpdateContentSize() {
			// The guard stops the item resizes made here from coming back through Item_SizeChanged.
			if (LayoutSuspended || _UpdatingContentSize) {
				return;
			}
			_UpdatingContentSize = true;
			var width = ScrollViewSize.Width;
			foreach (var row in Content.Controls) {
				width = Math.Max(width, GetItem(row).Width + ItemPadding.Width);
			}
			var y = 0f;
			foreach (var row in Content.Controls) {
				var item = GetItem(row);
				if (item.DesiredHeight > 0) {
					item.Height = item.DesiredHeight;
				}
				item.Location = new AxPointF(ItemPadding.Left, ItemPadding.Top);
				row.Rectangle = new AxRectangleF(0, y, width, item.Height + ItemPadding.Height);
				y = row.Bottom;
			}
			Content.Size = new AxSizeF(width, y);
			ScrollFullSize = Content.Size;
			DesiredHeight = y;
			_UpdatingContentSize = false;
		}

		private void Item_SizeChanged(object sender, EventArgs e) {
			UpdateContentSize();
		}

		private void ContentHost_ScrollViewChanged(object sender, EventArgs e) {
			UpdateContentSize();
		}

		protected override void OnPerformLayout(EventArgs e) {
			UpdateContentSize();
			base.OnPerformLayout(e);
		}

		#endregion

		#region Selection

		/// <summary>
		/// The most recently selected item, or null.
		/// </summary>
		public T SelectedItem {
			get { return _Selected.LastOrDefault(); }
			set { SetSelection(value == null ? new T[0] : new[] { value }, false); }
		}

		public IEnumerable<T> SelectedItems {
			get { return _Selected; }
		}

		/// <summary>
		/// -1 when nothing is selected; setting an index outside the list clears the selection.
		/// </summary>
		public int SelectedIndex {
			get { return SelectedItem == null ? -1 : GetControlIndex(SelectedItem); }
			set { SelectedItem = value >= 0 && value < GetControlCount() ? GetControlAtIndex(value) : null; }
		}

		private void SetSelection(IEnumerable<T> items, bool scrollIntoView) {
			var list = items.ToList();
			if (list.SequenceEqual(_Selected)) {
				return;
			}
			_Selected.Clear();
			_Selected.AddRange(list);
			RefreshSelection(scrollIntoView);
			OnSelectedIndexChanged(EventArgs.Empty);
		}

		/// <summary>
		/// Paints every row for the current selection and updates the button states.
		/// </summary>
		public void RefreshSelection(bool scrollIntoView) {
			foreach (var row in Content.Controls) {
				var selected = _Selected.Contains(GetItem(row));
				row.BackGroundFill = selected ? new SolidFill(AxPlatform.Theme.ListSelectedItemColor) : SolidFill.Transparent;
				GetItem(row).ForeGroundFill = new SolidFill(selected ? AxPlatform.Theme.ListSelectedItemTextColor : AxPlatform.Theme.ListItemTextColor);
				row.Invalidate();
			}
			var indexes = _Selected.Select(item => GetControlIndex(item)).ToList();
			UpButtonEnabled = indexes.Count > 0 && indexes.Min() > 0;
			DownButtonEnabled = indexes.Count > 0 && indexes.Max() < GetControlCount() - 1;
			RemoveButtonEnabled = indexes.Count > 0;
			EditButtonEnabled = indexes.Count == 1 && GetEditableCell(SelectedItem) != null;
			if (scrollIntoView && SelectedItem != null && Content.Host != null) {
				Content.Host.ScrollRectIntoView(SelectedItem.ParentControl.Rectangle);
			}
		}

		private void Row_MouseDown(object sender, MouseEventArgs e) {
			FinishEdit(true);
			SetSelection(new[] { GetItem((WindowlessControl)sender) }, false);
			// Keys reach the list through the focused content.
			Content.Focus();
			if (ItemMouseDown != null) {
				ItemMouseDown(this, e);
			}
		}

		private void Row_MouseDoubleClicked(object sender, MouseEventArgs e) {
			var row = (WindowlessControl)sender;
			var cell = row.GetControlListAt(e.Location).LastOrDefault(c => c.GetAttachedProperty(EDITING_TEXT) != null);
			if (cell != null) {
				EditSelectedItem(cell);
			} else {
				OnItemSelected(new AxControlEventArgs(GetItem(row)));
			}
		}

		private void Content_CommandKeyPressed(object sender, AxKeyEventArgs e) {
			if (IsEditing) {
				// Enter commits and Escape cancels; other keys belong to the editor.
				if (e.KeyData == AxKeys.Enter || e.KeyData == AxKeys.Escape) {
					FinishEdit(e.KeyData == AxKeys.Enter);
					Content.Focus();
					e.Handled = true;
				}
			} else if (SelectionKeys.Contains(e.KeyData)) {
				if (SelectedItem != null) {
					OnItemSelected(new AxControlEventArgs(SelectedItem));
				}
				e.Handled = true;
			} else if (UnselectionKeys.Contains(e.KeyData)) {
				SelectedItem = null;
				e.Handled = true;
			} else if (e.KeyCode == AxKeys.Up || e.KeyCode == AxKeys.Down) {
				var index = SelectedIndex + (e.KeyCode == AxKeys.Up ? -1 : 1);
				if (index >= 0 && index < GetControlCount()) {
					var item = GetControlAtIndex(index);
					SetSelection(e.Shift ? _Selected.Where(i => i != item).Concat(new[] { item }) : new[] { item }, true);
				}
				e.Handled = true;
			}
		}

		private void OnSelectedIndexChanged(EventArgs e) {
			if (SelectedIndexChanged != null) {
				SelectedIndexChanged(this, e);
			}
		}

		private void OnItemSelected(AxControlEventArgs e) {
			if (ItemSelected != null) {
				ItemSelected(this, e);
			}
		}

		#endregion

		#region Editing

		public bool IsEditing {
			get { return _Editor != null; }
		}

		private static WindowlessControl GetEditableCell(T item) {
			return item.GetControlsRecursive().FirstOrDefault(c => c.GetAttachedProperty(EDITING_TEXT) != null);
		}

		/// <summary>
		/// Lays a text box over a cell of the selected item; a null cell means the item's first
		/// editable cell. Enter or leaving the box commits, Escape cancels.
		/// </summary>
		public void EditSelectedItem(WindowlessControl cell) {
			FinishEdit(true);
			var item = SelectedItem;
			if (item == null) {
				return;
			}
			cell = cell ?? GetEditableCell(item);
			if (cell == null) {
				return;
			}
			var row = item.ParentControl;
			var location = cell.Location;
			for (var c = cell.ParentControl; c != row; c = c.ParentControl) {
				location += c.Location;
			}
			_EditedCell = cell;
			_EditorAdapter = AxPlatform.PlatformServices.GetNativeControl<ITextBoxAdapter>();
			_EditorAdapter.Text = cell.GetAttachedProperty(EDITING_TEXT);
			_Editor = new NativeControlContainer { Adapter = _EditorAdapter, Rectangle = new AxRectangleF(location, cell.Size) };
			_Editor.LostFocus += Editor_LostFocus;
			row.AddControl(_Editor);
			_Editor.Focus();
			_EditorAdapter.SelectAll();
		}

		private void Editor_LostFocus(object sender, EventArgs e) {
			FinishEdit(true);
		}

		private void FinishEdit(bool commit) {
			var editor = _Editor;
			if (editor == null) {
				return;
			}
			// Cleared first: removing the editor below takes its focus away.
			_Editor = null;
			editor.LostFocus -= Editor_LostFocus;
			if (commit) {
				var text = _EditorAdapter.Text;
				_EditedCell.SetAttachedProperty(EDITING_TEXT, text);
				var label = _EditedCell as AxLabel;
				if (label != null) {
					label.Text = text;
				}
			}
			editor.ParentControl.RemoveControl(editor);
			editor.Dispose();
			if (commit) {
				var args = new AxControlEventArgs(_EditedCell);
				if (EditFinished != null) {
					EditFinished(this, args);
				}
			}
			_EditedCell = null;
			_EditorAdapter = null;
		}

		#endregion

		#region Button states

		/// <summary>
		/// Whether moving the selection up is possible; kept current by RefreshSelection.
		/// </summary>
		public bool UpButtonEnabled {
			get { return _UpButtonEnabled; }
			set {
				if (_UpButtonEnabled != value) {
					_UpButtonEnabled = value;
					RaiseEvent(UpButtonEnabledChanged);
				}
			}
		}

		public bool DownButtonEnabled {
			get { return _DownButtonEnabled; }
			set {
				if (_DownButtonEnabled != value) {
					_DownButtonEnabled = value;
					RaiseEvent(DownButtonEnabledChanged);
				}
			}
		}

		public bool RemoveButtonEnabled {
			get { return _RemoveButtonEnabled; }
			set {
				if (_RemoveButtonEnabled != value) {
					_RemoveButtonEnabled = value;
					RaiseEvent(RemoveButtonEnabledChanged);
				}
			}
		}

		public bool EditButtonEnabled {
			get { return _EditButtonEnabled; }
			set {
				if (_EditButtonEnabled != value) {
					_EditButtonEnabled = value;
					RaiseEvent(EditButtonEnabledChanged);
				}
			}
		}

		private void RaiseEvent(EventHandler handler) {
			if (handler != null) {
				handler(this, EventArgs.Empty);
			}
		}

		#endregion
	}

	/// <summary>
	/// Non-generic ListPanel whose items are fixed to WindowlessControl.
	/// </summary>
	internal class ListPanel: ListPanel<WindowlessControl> {
	}
}
