/*
 * A drop-down list control that is drawn without its own native window. It combines a field, made
 * of a picture area with an optional native text box and an arrow area, with a popup stack panel
 * of item containers. Each item is wrapped in a container, and every index refers to container
 * positions in the popup panel. Keyboard, wheel and hover input move HighlightedIndex, and
 * SelectItem copies the highlight into SelectedIndex and raises ItemSelected. The native text box
 * adapter exists only between SetFocus and the text box losing focus; its text is cached in
 * _ComboBoxText the rest of the time. Typed text goes through FindItem to pick a matching string
 * item.
 */
using System;
using System.Collections.Generic;
using Quaratia.Linq;
using System.Linq;
using Quaratia.Constants;
using Quaratia.Platform.Controls;
using Quaratia.Platform.Drawing;
using Quaratia.Platform.Theme;

namespace Quaratia.Platform.WindowlessControls {
	internal class SelectList : WindowlessControl {

		/// <summary>
		/// The code itself writes the literal -1 for "nothing selected or highlighted". The
		/// container lookups return null for it.
		/// </summary>
		public const int NO_SELECTION_INDEX = -1;

		/// <summary>
		/// Attached property that determines if an item in a SelectList is selectable.
		/// Currently only used for separators.
		/// </summary>
		public static readonly AttachedProperty<bool> SELECTABLE = new AttachedProperty<bool>("selectable", true);

		/// <summary>
		/// Attached property that determines if an item in a SelectList is a Header.
		/// </summary>
		public static readonly AttachedProperty<bool> HEADER = new AttachedProperty<bool>("header", false);

		/// <summary>
		/// Attached property that determines if an item in a SelectList is an Action.
		/// </summary>
		public static readonly AttachedProperty<bool> ACTION = new AttachedProperty<bool>("action", false);

		/// <summary>
		/// Attached property that determines how much to indent a header.
		/// </summary>
		public static readonly AttachedProperty<float> INDENT = new AttachedProperty<float>("indent", 0);

		/// <summary>
		/// A static readonly field is read from the theme once, at type initialisation. Header
		/// labels added later get that font even if the theme font changes afterwards.
		/// </summary>
		private static readonly AxFont DEFAULT_HEADER_FONT = AxPlatform.Theme.HeaderFont;
		
		/// <summary>
		/// A zero height means no cap: GetPopUpSize only clamps when MaxPopupSize.Height is greater
		/// than 0.
		/// </summary>
		private static readonly AxSizeF DEFAULT_MAX_POPUP_SIZE = new AxSizeF(0, 0);

		/// <summary>
		/// Holds the text box container at child index 0 and an optional picture at index 1;
		/// PictureContainer_Resize reads index 1.
		/// </summary>
		private readonly WindowlessClickableControl _PictureContainer;
		/// <summary>
		/// Collapsed to EMPTY_CONTAINER_SIZE whenever editing is off or PictureButton is set, so
		/// only painted text shows.
		/// </summary>
		private readonly NativeControlContainer _TextBoxContainer;
		/// <summary>
		/// Both adapters are non-null only while focused. Tabbable, OnPaint and
		/// PictureContainer_Paint treat null as "not being edited".
		/// </summary>
		private IScrollableTextBoxAdapter _ScrollableTextBoxAdapter;
		private ITextBoxAdapter _TextBoxAdapter;
		private AxRectangleF _TextRectangle;
		/// <summary>
		/// Holds the text while no adapter exists; it is refreshed from the adapter on each focus
		/// change.
		/// </summary>
		private string _ComboBoxText;
		/// <summary>
		/// True while the popup of a split button is open; it is passed to DrawSplitButton to draw
		/// the arrow as pressed.
		/// </summary>
		private bool _ArrowCapture;
		private AxFont _Font;
		
		private readonly WindowlessControl _SelectField;
		private readonly WindowlessControl _SelectArrow;
		private readonly StackLayoutPanel _PopupPanel;
		private readonly PopupContainerInfo _PopupContainerInfo;
		private ControlSize _ControlSize;
		/// <summary>
		/// Still 0 while the constructor builds the arrow; SetControlSizeAttributes fills it from
		/// the theme, and OnResize applies it to the arrow size.
		/// </summary>
		private float _SelectArrowWidth;

		/// <summary>
		/// Set by PopupPanelWidth. Once true, OnResize stops forcing the popup width to the control
		/// width, and GetPopUpSize adds scrollbar width when the list is cut off.
		/// </summary>
		private bool _ManuallySizedPopup;
		/// <summary>
		/// Fallback index used by FindItem when nothing matches, and reapplied whenever Items or
		/// StringItems replaces the list.
		/// </summary>
		private int _DefaultIndex;
		/// <summary>
		/// True only inside PictureContainer_MouseWheel. FinishArrowPress then leaves the text
		/// alone and commits the item if MouseWheelSelectsItem is set.
		/// </summary>
		private bool _FromMouseWheel;
		private bool _AllowEdit;
		private bool _FontMatch;
		private bool _PictureButton;
		/// <summary>
		/// Serves both as the page size for PageUp/PageDown and as the number of rows the popup
		/// shows before it is cut off.
		/// </summary>
		private int _MaxItemCount;
		private AxSizeF _MaxPopupSize;
		/// <summary>
		/// Vertical offset of the text rectangle, reused in SetFocus to map click positions into
		/// the text box.
		/// </summary>
		private float _TopPadding;
		/// <summary>
		/// Height of "a" in the current font plus 1, used for the text rectangle and for the label
		/// height in StringItems.
		/// </summary>
		private float _TextHeight;
		/// <summary>
		/// While true, TextBox_TextChanged skips autocompletion. It is set around programmatic text
		/// writes and by Backspace/Delete key presses.
		/// </summary>
		private bool _TextChangingGuard;

		private int _HighlightedIndex;
		private int _SelectedIndex;
		/// <summary>
		/// True only while SelectedIndexGuarded writes SelectedIndex, so that the setter does not
		/// call SelectItem and raise ItemSelected.
		/// </summary>
		private bool _SelectIndexGuard;
		public event EventHandler SelectedIndexChanged;
		public event EventHandler HighlightedIndexChanged;
		
		public ControlContext Context { get; set; }
		public AxSizeF ImageOffset { get; set; }

		public override bool Tabbable { // Don't want to be able to tab in when editing:
			get { return base.Tabbable && _TextBoxAdapter == null; }
		}

		/// <summary>
		/// The text of the select list, or various modes of its behavior.
		/// In particular Text can be either a case sensitive FindItem for the string entered, to set SelectedItem, or a simple text, depending upon 
		///	Autocomplete and AllowEdit.
		///	When AllowEdit is false, Text is a case sensitive FindItem on the strings of the list.
		///	When Autocomplete and AllowEdit are both true, then Text is a case in-sensitive FindItem on the start of the strings of the list.
		///	When Autocomplete is false and AllowEdit is true, then Text is whatever was typed.
		/// </summary>
		public string Text {
			get {
				// Reads the live adapter text only when the text box is actually editable.
				// Otherwise it reads the cached text, and null becomes "".
				return ((_TextBoxAdapter != null && AllowEdit && !PictureButton) ? _TextBoxAdapter.Text : _ComboBoxText) ?? "";
			}
			set {
				// The guard makes the TextChanged event caused by writing the adapter text return
				// early, so setting Text never triggers FindItem or autocompletion.
				_TextChangingGuard = true;
				_ComboBoxText = value;
				if (_TextBoxAdapter != null)
					_TextBoxAdapter.Text = value;
				_TextChangingGuard = false;
				Invalidate();
			}
		}

		/// <summary>
		/// Leaves Text untouched when nothing is selected or the selected item is not a label.
		/// </summary>
		public void UpdateText() {
			var selectedLabelText = SelectedItem as AxLabel;
			if (selectedLabelText != null)
				Text = selectedLabelText.Text;
		}

		public AxFont Font {
			get { return _Font; }
			set {
				if (_Font != value) {
					_Font = value;
					if (_TextBoxAdapter != null)
						_TextBoxAdapter.Font = _Font;
					// The measured height feeds SetTextEditAdapterLocAndSize and the label heights
					// in StringItems. It falls back to GeneralFont when Font is null. The text
					// rectangle is not recomputed here; SetControlSizeAttributes does that right
					// after setting Font.
					using (var graphics = CreateGraphics())
						_TextHeight = graphics.MeasureString("a", Font ?? AxPlatform.Theme.GeneralFont).Height + 1;
				}
			}
		}

		public string HighlightedItemText {
			get {
				var label = HighlightedItem as AxLabel;
				return label != null ? label.Text : null;
			}
		}

		#region HighlightedItem, SelectedItem, CurrentHighlightedContainer, HighlightedIndex

		/// <summary>
		/// AddSelectListItem puts each item alone into a fresh container, so the item is always
		/// child 0.
		/// </summary>
		static WindowlessControl GetItemFromContainer(WindowlessControl container) {
			return container.GetControlAtIndex(0);
		}

		public WindowlessControl HighlightedItem {
			get {
				var container = CurrentHighlightedContainer;
				return container != null ? GetItemFromContainer(container) : null;
			}
			set {
				// Linear search over the containers. A control that is not in the list, or null,
				// clears the highlight with -1.
				var newIndex = -1;
				if (value != null)
					foreach (var container in _PopupPanel.Controls)
						if (GetItemFromContainer(container) == value) {
							newIndex = _PopupPanel.GetControlIndex(container);
							break;
						}
				HighlightedIndex = newIndex;
			}
		}

		public WindowlessControl SelectedItem {
			get {
				var container = CurrentSelectedContainer;
				return container != null ? GetItemFromContainer(container) : null;
			}
			set {
				var newIndex = -1;
				if (value != null)
					foreach (var container in _PopupPanel.Controls)
						if (GetItemFromContainer(container) == value) {
							newIndex = _PopupPanel.GetControlIndex(container);
							break;
						}
				// The guarded set moves selection and highlight without raising ItemSelected; the
				// text is then synced to the new item's label.
				SelectedIndexGuarded = newIndex;
				UpdateText();
			}
		}

		private WindowlessControl CurrentHighlightedContainer {
			get {
				// The range check makes -1, or an index left over after items were removed, yield
				// null rather than a lookup past the end.
				return HighlightedIndex >= 0 && HighlightedIndex <= LastIndex ? _PopupPanel.GetControlAtIndex(HighlightedIndex) : null;
			}
		}

		private WindowlessControl CurrentSelectedContainer {
			get {
				return SelectedIndex >= 0 && SelectedIndex <= LastIndex ? _PopupPanel.GetControlAtIndex(SelectedIndex) : null;
			}
		}
		#endregion

		/// <summary>
		/// Behaves exactly like Text, except when the selected item is not a string.
		/// </summary>
		public string StringValue {
			get {
				var label = SelectedItem as AxLabel;
				return label != null ? label.Text : "";
			}
			set {
				// Empty input clears both the text and the selection without raising ItemSelected.
				if (string.IsNullOrEmpty(value)) {
					Text = "";
					SelectedIndexGuarded = -1;
					return;
				}
				// Text is set first, then FindItem runs in exact-only mode, so there is no prefix
				// fallback. For example, with items "Red" and "Green", the value "green" fails the
				// case-sensitive Equals: the selection falls back to DefaultIndex while Text stays
				// "green".
				Text = value;
				FindItem(_ComboBoxText, true);
			}
		}

		public bool PopupVisible {
			get { return _PopupContainerInfo.Visible; }
		}

		public ControlSize ControlSize {
			get { return _ControlSize; }
			set {
				if (_ControlSize != value) {
					_ControlSize = value;
					SetControlSizeAttributes();
				}
			}
		}

		/// <summary>
		/// Font is set before Height so that _TextHeight is current when
		/// SetTextEditAdapterLocAndSize runs at the end. Any other enum value leaves the font and
		/// height as they are but still refreshes the arrow width.
		/// </summary>
		private void SetControlSizeAttributes() {
			switch (_ControlSize) {

				case ControlSize.Regular:
					Font = AxPlatform.Theme.GeneralFont;
					Height = DesiredHeight = AxPlatform.Theme.RegularHeight;
					break;
				
				case ControlSize.Small:
					Font = AxPlatform.Theme.GeneralSmallFont;
					Height = DesiredHeight = AxPlatform.Theme.SmallHeight;
					break;

				case ControlSize.Mini:
					Font = AxPlatform.Theme.GeneralMiniFont;
					Height = DesiredHeight = AxPlatform.Theme.MiniHeight;
					break;
			}

			_SelectArrowWidth = AxPlatform.Theme.GetSelectListArrowWidth(ControlSize);
			SetTextEditAdapterLocAndSize();
		}

		public float SelectArrowWidth {
			get { return _SelectArrowWidth; }
			set {
				if (_SelectArrowWidth != value) {
					_SelectArrowWidth = value;
					// Redoes the field layout like OnResize, but reuses the existing
					// _TextRectangle.
					_PictureContainer.Size = new AxSizeF(_SelectField.Size.Width - _SelectArrowWidth, _SelectField.Size.Height);
					if (!PictureButton && AllowEdit)
						_TextBoxContainer.Size = _TextRectangle.Size;
					_SelectArrow.Size = new AxSizeF(_SelectArrowWidth, Size.Height);
					_SelectArrow.X = _PictureContainer.Right;
				}
			}
		}

		public float PopupPanelWidth {
			set {
				// Every container is resized too, which fires Container_Resize so each item is
				// re-laid out to the new width.
				_ManuallySizedPopup = true;
				_PopupPanel.Width = value;
				foreach (var container in _PopupPanel.Controls)
					container.Width = value;
			}
		}

		public int DefaultIndex {
			get { return _DefaultIndex; }
			set {
				// Setting the default also selects it, through the guarded path, so ItemSelected
				// is not raised.
				SelectedIndexGuarded = _DefaultIndex = value;
			}
		}

		public WindowlessControl DefaultItem {
			get {
				// A negative default yields null; otherwise it is the item inside the container at
				// that index.
				return _DefaultIndex >= 0 ? GetItemFromContainer(_PopupPanel.GetControlAtIndex(_DefaultIndex)) : null;
			}
		}

		/// <summary>
		/// The behavior of EditSelect controls arrow press to move up and down the list, and change the ComboBox text.
		/// This property determines whether the ComboBox text changes or not after the arrow is pressed.
		/// </summary>
		public bool ArrowPressChangesText { get; set; }

		public bool FindItemOnArrowPress { get; set; }

		/// <summary>
		/// When true: 
		///		If the items in the popup EditList are strings (StringItems), then when the user types, autocompletes the text, 
		///		by continuange looking, as the user types, and completing the text to the first match. Text can be used to set 
		///		the SelectedItem.
		///	When false:
		///		The textbox now behaves like a typical textbox, and typing text doesn't attempt to autocomplete.
		/// </summary>
		public bool Autocomplete { get; set; }

		public bool AllowEdit {
			get { return _AllowEdit; }
			set {
				if (_AllowEdit != value) {
					_AllowEdit = value;
					// Switching editing off collapses the text box so the static text drawn by
					// PictureContainer_Paint shows instead.
					if (!_AllowEdit)
						_TextBoxContainer.Size = EMPTY_CONTAINER_SIZE;
				}
			}
		}

		public bool RenderButtonFrame { get; set; }
		public int SelectListItemPadding { get; set; }
		
		public bool FontMatch {
			get { return _FontMatch; }
			set {
				if (_FontMatch != value) {
					// True is kept only when the platform can preview fonts; otherwise the field
					// stays false.
					_FontMatch = AxFont.CanPreviewFontSelectList && value;
				}
			}
		}

		public bool PictureButton {
			get { return _PictureButton; }
			set {
				if (_PictureButton != value) {
					_PictureButton = value;
					if (PictureButton)
						_TextBoxContainer.Size = EMPTY_CONTAINER_SIZE;
				}
			}
		}

		public bool NumberBox { get; set; }
		public bool MouseDownOnPictureShowsPopup { get; set; }
		public bool ButtonIconDoesNotChange { get; set; }
		public bool SplitButton { get; set; }
		public bool ShowPopupOverControl { get; set; }
		public bool MouseWheelSelectsItem { get; set; }
		
		public int MaxItemCount {
			get { return _MaxItemCount; }
			set { _MaxItemCount = value; }
		}

		public AxSizeF MaxPopupSize {
			get { return _MaxPopupSize; }
			set { _MaxPopupSize = value; }
		}

		#region Construction

		const int DEFAULT_MAX_ITEM_COUNT = 12;

		/// <summary>
		/// Order matters: the popup panel must exist before DefaultIndex is set, because that set
		/// reaches CurrentHighlightedContainer. Size attributes come last because they measure text
		/// and lay out _PictureContainer.
		/// </summary>
		public SelectList() {
			_MaxItemCount = DEFAULT_MAX_ITEM_COUNT;
			_MaxPopupSize = DEFAULT_MAX_POPUP_SIZE;

			CanHaveFocusHalo = true;
			Tabbable = true;
			ArrowPressChangesText = false;
			FindItemOnArrowPress = false;
			AllowEdit = true;
			RenderButtonFrame = true;
			Context = ControlContext.Panel;

			_PictureContainer = new WindowlessClickableControl();
			_TextBoxContainer = new NativeControlContainer {
				Size = EMPTY_CONTAINER_SIZE,
				Cursor = AxCursor.IBeam
			};
			_SelectField = new WindowlessControl();
			// The arrow width is still 0 here; OnResize gives the arrow its real size.
			_SelectArrow = new WindowlessControl { Size = new AxSizeF(_SelectArrowWidth, Height) };
			_SelectArrow.MouseDown += SelectArrow_MouseDown;
			_SelectArrow.IsMouseOverChanged += SelectArrow_IsMouseOverChanged;
			// Tree: this > _SelectField > (_PictureContainer > _TextBoxContainer [, picture]) and
			// _SelectArrow.
			_PictureContainer.AddControl(_TextBoxContainer);
			_SelectField.AddControl(_PictureContainer);
			_SelectField.AddControl(_SelectArrow);
			AddControl(_SelectField);

			_PopupPanel = new StackLayoutPanel { Width = Width, BackGroundFill = new SolidFill(AxColor.White) };
			_PopupPanel.Paint += PopupPanel_Paint;

			_PopupContainerInfo = new PopupContainerInfo {
				TargetControl = this,
				DisposeOnClose = false,
				PopupContent = _PopupPanel,
				WorksWhenModal = true
			};
			_PopupContainerInfo.VisibleChanged += PopupContainerInfo_VisibleChanged;

			DefaultIndex = -1; // Resets _SelectedIndex: no selection.

			_PictureContainer.MouseDown += PictureContainer_MouseDown;
			_PictureContainer.MouseWheel += PictureContainer_MouseWheel;
			_PictureContainer.Clicked += PictureContainer_Clicked;
			_PictureContainer.IsMouseOverChanged += _PictureContainer_IsMouseOverChanged;
			_PictureContainer.Paint += PictureContainer_Paint;

			// The field is assigned and SetControlSizeAttributes is called directly, because the
			// property setter acts only when the value changes.
			_ControlSize = ControlSize.Regular;
			SetControlSizeAttributes();
		}

		private void SelectArrow_IsMouseOverChanged(object sender, EventArgs e) {
			Invalidate(false);
		}

		private void _PictureContainer_IsMouseOverChanged(object sender, EventArgs e) {
			Invalidate(false);
		}

		/// <summary>
		/// The picture is centred now and again on every resize of the picture container. It must
		/// end up as child index 1, after the text box container.
		/// </summary>
		public void SetPictureControl(WindowlessControl picture) {
			picture.Tabbable = false;
			picture.Rectangle = DrawingFunctions.Center(picture.Rectangle, _PictureContainer.Rectangle);
			_PictureContainer.Resize += PictureContainer_Resize;
			_PictureContainer.AddControl(picture);
		}

		public void SetPicture(IImage image) {
			SetPictureControl(new SimpleButton {
				Image = image,
				Capturable = false,
				MouseOverable = false,
				RenderButtonFrame = false
			});
		}

		private void PictureContainer_Resize(object sender, EventArgs e) {
			var picture = _PictureContainer.GetControlAtIndex(1);
			picture.Rectangle = DrawingFunctions.Center(picture.Rectangle, _PictureContainer.Rectangle);
		}

		private void PictureContainer_MouseWheel(object sender, MouseEventArgs e) {
			if (!Enabled) return;
			// Integer division drops partial scrolls. With a delta of 120, a value of 240 gives
			// two SelectUp steps, -120 gives one SelectDown, and 60 does nothing.
			int strides = e.ScrollVerticalValue / AxPlatform.PlatformInformation.MouseWheelScrollDelta;
			_FromMouseWheel = true;
			e.Handled = true;

			if (strides < 0) {
				strides = -strides;
				while (strides > 0) {
					SelectDown();
					strides -= 1;
				}
			} else {
				while (strides > 0) {
					SelectUp();
					--strides;
				}
			}

			_FromMouseWheel = false;
		}

		/// <summary>
		/// In split-button mode a click on the picture re-raises ItemSelected for the current
		/// selection without changing it.
		/// </summary>
		private void PictureContainer_Clicked(object sender, ClickEventArgs e) {
			if (SplitButton)
				OnItemSelected(new AxControlEventArgs(SelectedItem));
		}

		private void PictureContainer_MouseDown(object sender, MouseEventArgs e) {
			if (!Enabled) return;
			SetFocus(e);
			if (MouseDownOnPictureShowsPopup)
				ShowPopup();
			// Capture gives the pressed render state in OnPaint; OnMouseUp releases it.
			if (SplitButton)
				Capture = true;
			e.Handled = true;
		}

		public override void OnMouseUp(MouseEventArgs e) {
			Capture = false;
			base.OnMouseUp(e);
		}

		private void SelectArrow_MouseDown(object sender, MouseEventArgs e) {
			if (!Enabled) return;
			// Passing null makes SetFocus select all the text instead of placing the caret at the
			// pointer.
			SetFocus(null);
			ShowPopup();
			e.Handled = true;
		}

		public override void OnGotFocus(EventArgs e) {
			SetFocus(null);
			base.OnGotFocus(e);
		}

		/// <summary>
		/// A new native text box adapter is created on every call. Any existing one first has its
		/// text cached and its handlers removed, so events are never attached twice.
		/// </summary>
		private void SetFocus(MouseEventArgs e) {
			if (_TextBoxAdapter != null) {
				_ComboBoxText = Text;
				RemoveEvents();
				_TextBoxContainer.Adapter = null;
			}
			_ScrollableTextBoxAdapter = AxPlatform.PlatformServices.GetNativeControl<IScrollableTextBoxAdapter>();
			_ScrollableTextBoxAdapter.ShowsHorizontalScrollbars = false;
			_ScrollableTextBoxAdapter.ShowsVerticalScrollbars = false;
			_TextBoxAdapter = _ScrollableTextBoxAdapter.TextBoxAdapter;
			_TextBoxAdapter.Multiline = false;
			_TextBoxAdapter.WordWrap = false;
			_TextBoxAdapter.AutoFitHeight = false;
			_TextBoxAdapter.Font = Font;

			_TextBoxContainer.Adapter = _ScrollableTextBoxAdapter;
			// In the non-editable modes the adapter offsets are zeroed.
			if (PictureButton || !AllowEdit) {
				_TextBoxAdapter.OffsetSize = AxSizeF.Empty;
				_TextBoxAdapter.OffsetPoint = AxPointF.Empty;
			}

			AttachEvents();

			// Pushes the cached text into the new adapter. The Text setter's guard keeps this from
			// autocompleting.
			Text = _ComboBoxText ?? "";
			_TextBoxContainer.Focus();

			if (!PictureButton && AllowEdit) {
				// Keyboard focus, the arrow, or a picture click that opens the popup selects all
				// the text. Any other click is shifted into text box coordinates and clamped, then
				// forwarded so the caret lands where clicked. For example, with side padding 4 and
				// top padding 3, a click at (50,10) becomes (46,7).
				if (e == null || MouseDownOnPictureShowsPopup)
					_TextBoxAdapter.SelectAll();
				else {
					var leftPadding = AxPlatform.Theme.SelectListTextSidePadding;
					var topPadding = _TopPadding;
					var bottomPadding = AxPlatform.Theme.GetSelectListBottomPadding(ControlSize);
					var maxX = Width - 2 * leftPadding - 1;
					var maxY = Height - topPadding - bottomPadding - 2;
					var location = e.Location;
					location.X -= leftPadding;
					location.Y -= topPadding;
					location.X = Math.Max(Math.Min(location.X, maxX), 0);
					location.Y = Math.Max(Math.Min(location.Y, maxY), 0);
					_ScrollableTextBoxAdapter.SendMouseDown(new MouseEventArgs(e, location));
				}
			}
			Invalidate();

			SetUpTabs();
		}

		public override string ToString() {
			return base.ToString() + ": " + Text;
		}

		void AttachEvents() {
			_TextBoxAdapter.TextChanged += TextBox_TextChanged;
			_TextBoxContainer.LostFocus += TextBoxContainer_LostFocus;
		}

		void RemoveEvents() {
			_TextBoxAdapter.TextChanged -= TextBox_TextChanged;
			_TextBoxContainer.LostFocus -= TextBoxContainer_LostFocus;
		}

		/// <summary>
		/// Mirrors the setup in SetFocus: it caches the text and drops the adapter, which makes the
		/// control tabbable and unfocused-looking again. It then closes the popup and raises the
		/// control's own LostFocus.
		/// </summary>
		void TextBoxContainer_LostFocus(object sender, EventArgs e) {
			_ComboBoxText = Text;
			RemoveEvents();
			_ScrollableTextBoxAdapter = null;
			_TextBoxAdapter = null;
			_TextBoxContainer.Adapter = null;
			ClosePopup();
			OnLostFocus(EventArgs.Empty);
			Invalidate();
		}

		/// <summary>
		/// The text line sits at the bottom of the picture container. For example, a height of 22,
		/// text height 15 and bottom padding 3 give a top padding of 4. The width is the container
		/// width minus the side padding on both sides.
		/// </summary>
		private void SetTextEditAdapterLocAndSize() {
			var textHeight = _TextHeight;

			var bottomPadding = AxPlatform.Theme.GetSelectListBottomPadding(ControlSize);
			var textSidePadding = AxPlatform.Theme.SelectListTextSidePadding;
			_TopPadding = _PictureContainer.Height - textHeight - bottomPadding;
			var topLeftPoint = new AxPointF(textSidePadding, _TopPadding);
			var size = textHeight;
			_TextRectangle.Location = topLeftPoint;
			_TextRectangle.Size = new AxSizeF(_PictureContainer.Width - 2 * textSidePadding, size);
		}

		private void TextBox_TextChanged(object sender, EventArgs e) {
			// Only typing with the caret at the end autocompletes; edits in the middle and guarded
			// changes are skipped. The guard is cleared here, so only the one change event is
			// ignored.
			if (_TextChangingGuard || _TextBoxAdapter.SelectionStart != _TextBoxAdapter.Text.Length) {
				_TextChangingGuard = false;
				return;
			}
			_TextChangingGuard = true;
			// This is the typed length, read before autocompletion lengthens the text; the
			// appended tail starts there.
			var previousLength = Text.Length;
			if (!PictureButton)
				FindItem(_TextBoxAdapter.Text);
			
			// Autocompletion replaces the typed text with the full item text and selects from the
			// typed length onward. For example, typing "Ap" with an item "Apple" leaves "ple"
			// selected, so the next keystroke overwrites it.
			if (Autocomplete && AllowEdit && !PictureButton && SelectedItem != null) {
				UpdateText();
				_TextBoxAdapter.Select(previousLength, Text.Length);
			}
			_TextChangingGuard = false;
		}

		void FindItem() {
			FindItem(Text);
		}

		/// <summary>
		/// Search order: the first exact case-sensitive match wins. Otherwise the first
		/// case-insensitive prefix match is used, unless onlyExact is set, and failing that
		/// DefaultIndex. Non-label items appear as "" and so only equal empty text. Every item
		/// starts with "", so empty text picks index 0 when nothing equals it.
		/// </summary>
		void FindItem(string text, bool onlyExact = false) {
			int i = 0, candidateIndex = -1;
			foreach (string value in StringItems) {
				if (value.Equals(text)) {
					SelectedIndexGuarded = i;
					return;
				} else if (!onlyExact && candidateIndex < 0 && value.StartsWith(text, true, null))
					candidateIndex = i;
				++i;
			}
			// if exact match not found, select the first autocompleted item if it exists
			if (candidateIndex >= 0)
				SelectedIndexGuarded = candidateIndex;
			else
				SelectedIndexGuarded = DefaultIndex;

		}

		/// <summary>
		/// A write-only path for internal selection changes that must not raise ItemSelected.
		/// </summary>
		int SelectedIndexGuarded {
			set {
				_SelectIndexGuard = true;
				SelectedIndex = value;
				_SelectIndexGuard = false;
			}
		}

		public int SelectedIndex {
			get { return _SelectedIndex; }
			set {
				HighlightedIndex = value;
				if (_SelectedIndex != value) {
					//The highlightedIndex is set first above because it can have a side effect of changing _SelectedIndex
					_SelectedIndex = value;
					// The event is raised before SelectItem. This does not recurse: SelectItem
					// writes the highlight, which already equals the new value, back through the
					// guarded set, and that set sees no change.
					OnSelectedIndexChanged(EventArgs.Empty);
					if (!_SelectIndexGuard)
						SelectItem();
				}
			}
		}

		public int HighlightedIndex {
			get { return _HighlightedIndex; }
			set {
				// The old container goes back to the normal colours and the new one gets the
				// selected colours; separators stay unstyled. The popup scrolls to the new
				// highlight unless the change came from hovering without a pressed left button.
				if (_HighlightedIndex != value) {
					var oldContainer = CurrentHighlightedContainer;
					if (oldContainer != null) {
						oldContainer.BackGroundFill = SolidFill.Transparent;
						GetItemFromContainer(oldContainer).ForeGroundFill = new SolidFill(AxPlatform.Theme.ListItemTextColor);
						oldContainer.Invalidate();
					}
					_HighlightedIndex = value;
					OnHighlightedIndexChanged(EventArgs.Empty);
					var newContainer = CurrentHighlightedContainer;
					if (newContainer != null) {
						var item = GetItemFromContainer(newContainer);
						if (!(item is ButtonSeparator)) {
							newContainer.BackGroundFill = new SolidFill(AxPlatform.Theme.ListSelectedItemColor);
							item.ForeGroundFill = new SolidFill(AxPlatform.Theme.ListSelectedItemTextColor);
						}
						newContainer.Invalidate();
						if (!_FromMouseEnterWithoutMouseDown && _PopupPanel.Host != null)
							_PopupPanel.Host.ScrollRectIntoView(newContainer.Rectangle, false);
					}
				}
			}
		}

		void OnSelectedIndexChanged(EventArgs e) {
			if (SelectedIndexChanged != null)
				SelectedIndexChanged(this, e);
		}

		void OnHighlightedIndexChanged(EventArgs e) {
			if (HighlightedIndexChanged != null)
				HighlightedIndexChanged(this, e);
		}

		#endregion

		protected internal override void OnCommandKeyPressed(AxKeyEventArgs e) {
			// Backspace and Delete set the guard so the resulting TextChanged does not
			// autocomplete the removed characters back in.
			_TextChangingGuard = e.KeyData == AxKeys.Back || e.KeyData == AxKeys.Delete;
			// Makes ItemContainer_MouseEnter ignore hover events raised while a key is being
			// handled, so they can't override the keyboard highlight.
			_DoingKeyPress = true;
			switch (e.KeyData) {

				case AxKeys.Enter:
					var wasVisible = PopupVisible;
					// Short-circuit order: if the popup was open, Enter first selects the
					// highlighted item. CommitData runs only when the popup was closed or no
					// listener handled the selection. The popup counts as closed if a listener
					// closed it or ClosePopup does.
					var changed = wasVisible && SelectItem() || CommitData();
					var closed = wasVisible && !PopupVisible || ClosePopup();
					e.Handled = changed || closed;
					break;

				case AxKeys.Escape:
					e.Handled = ClosePopup();
					break;

				case AxKeys.PageUp:
					SelectPageUp();
					e.Handled = true;
					break;

				case AxKeys.PageDown:
					// PageDown and Down with the popup hidden only open it, and move only when
					// ArrowPressChangesText is set; Up and PageUp move regardless.
					if (!PopupVisible) {
						ShowPopup();
						if (ArrowPressChangesText)
							SelectPageDown();
					} else
						SelectPageDown();
					e.Handled = true;
					break;

				case AxKeys.End:
					SelectEnd();
					e.Handled = true;
					break;

				case AxKeys.Home:
					SelectHome();
					e.Handled = true;
					break;

				case AxKeys.Up:
					SelectUp();
					e.Handled = true;
					break;

				case AxKeys.Down:
					if (!PopupVisible) {
						ShowPopup();
						if (ArrowPressChangesText)
							SelectDown();
					} else
						SelectDown();
					e.Handled = true;
					break;
			}
			_DoingKeyPress = false;
			base.OnCommandKeyPressed(e);
		}

		/// <summary>
		/// Runs after every keyboard or wheel move. It can copy the highlighted label into the
		/// text, but not for wheel moves, and it commits the selection for wheel moves when
		/// MouseWheelSelectsItem is set.
		/// </summary>
		void FinishArrowPress() {
			if (!PictureButton) {
				var text = HighlightedItemText;
				if (ArrowPressChangesText && text != null && !_FromMouseWheel) {
					Text = text;
					_TextBoxAdapter.SelectAll();
				}
			}
			if (_FromMouseWheel && MouseWheelSelectsItem)
				SelectItem();
		}

		/// <summary>
		/// -1 when the list is empty, so Home on an empty list clears the highlight.
		/// </summary>
		int FirstIndex {
			get { return GetControlCount() == 0 ? -1 : 0; }
		}

		int LastIndex {
			get { return GetControlCount() - 1; }
		}

		/// <summary>
		/// If the behavior is ArrowPressChangesText, then allows the ComboBox behavior of changing the select text,
		///		based on up and down arrows uses autocompletion. 
		///	Otherwise if the behavior is FindItemOnArrowPress, then the textbox-like behavior uses FindItem.
		/// </summary>
		public void SelectUp() {
			// With no highlight, FindItem on the current text may select and highlight a match;
			// otherwise the last item is highlighted. With a highlight, it steps up and skips
			// separators.
			if (HighlightedIndex < 0) {
				if (FindItemOnArrowPress) {
					FindItem();
					if (HighlightedIndex < 0)
						HighlightedIndex = LastIndex;
				} else
					HighlightedIndex = LastIndex;
			} else {
				// At the top, the method returns without calling FinishArrowPress, so the text is
				// left as it is.
				if (HighlightedIndex == 0) return;
				HighlightedIndex -= 1;
				while (HighlightedItem is ButtonSeparator)
					HighlightedIndex -= 1;
			}
			FinishArrowPress();
		}

		public void SelectDown() {
			if (HighlightedIndex < 0) {
				if (FindItemOnArrowPress) {
					FindItem();
					if (HighlightedIndex < 0)
						HighlightedIndex = FirstIndex;
				} else
					HighlightedIndex = FirstIndex;
			} else {
				if (HighlightedIndex == LastIndex) return;
				HighlightedIndex += 1;
				while (HighlightedItem is ButtonSeparator)
					HighlightedIndex += 1;
			}
			FinishArrowPress();
		}

		public void SelectPageUp() {
			if (HighlightedIndex < 0) {
				if (FindItemOnArrowPress) {
					FindItem();
					if (HighlightedIndex < 0)
						HighlightedIndex = LastIndex;
				} else
					HighlightedIndex = LastIndex;
			} else {
				if (HighlightedIndex == 0) return;
				// Jumps one page, clamped at 0. For example, with MaxItemCount 12, index 20 goes
				// to 8 and index 5 goes to 0.
				HighlightedIndex = Math.Max(HighlightedIndex - MaxItemCount, 0);
				while (HighlightedItem is ButtonSeparator)
					HighlightedIndex -= 1;
			}
			FinishArrowPress();
		}

		public void SelectPageDown() {
			if (HighlightedIndex < 0) {
				if (FindItemOnArrowPress) {
					FindItem();
					if (HighlightedIndex < 0)
						HighlightedIndex = FirstIndex;
				} else
					HighlightedIndex = FirstIndex;
			} else {
				if (HighlightedIndex == LastIndex) return;
				// Jumps one page, clamped at LastIndex. For example, with 30 items and
				// MaxItemCount 12, index 20 goes to 29.
				HighlightedIndex = Math.Min(HighlightedIndex + MaxItemCount, LastIndex);
				while (HighlightedItem is ButtonSeparator)
					HighlightedIndex += 1;
			}
			FinishArrowPress();
		}

		public void SelectHome() {
			HighlightedIndex = FirstIndex;
			FinishArrowPress();
		}

		public void SelectEnd() {
			HighlightedIndex = LastIndex;
			FinishArrowPress();
		}

		#region List Manipulation

		/// <summary>
		/// Separators are marked unselectable and stretched to the popup width; other items are
		/// watched for enable changes. Once a header has been added, every later non-header item
		/// gets DEFAULT_INDENT.
		/// </summary>
		public void AddSelectListItem(WindowlessControl item) {
			if (item is ButtonSeparator) {
				item.SetAttachedProperty(SELECTABLE, false);
				item.Width = _PopupPanel.Width;
			} else
				item.EnabledChanged += Item_EnabledChanged;
			
			if (item.GetAttachedProperty(HEADER)) {
				_HasHeader = true;
				var label = item as AxLabel;
				if (label != null)
					label.Font = DEFAULT_HEADER_FONT;
			} else if (_HasHeader)
				item.SetAttachedProperty(INDENT, DEFAULT_INDENT);
			// The container adds padding above and below. For example, an item 16 high with
			// padding 2 gets a container 20 high.
			var container = new WindowlessControl { Height = item.Height + 2 * SelectListItemPadding };
			container.AddControl(item);
			container.Resize += Container_Resize;
			_PopupPanel.AddControl(container);

			container.MouseUp += ItemContainer_MouseUp;
			container.MouseEnter += ItemContainer_MouseEnter;
			container.MouseDown += ItemContainer_MouseDown;
		}

		/// <summary>
		/// The width only grows: it becomes the widest label plus its indent, or stays at the
		/// current width. Going through PopupPanelWidth marks the popup as manually sized.
		/// </summary>
		public void UpdatePopupPanelSizeToStrings() {
			_PopupPanel.SuspendLayout();
			float newWidth = _PopupPanel.Width;
			foreach (var container in _PopupPanel.Controls) {
				var item = GetItemFromContainer(container);
				if (item is AxLabel) {
					var label = (AxLabel)item;
					label.SetSizeToText();
					var indent = item.GetAttachedProperty(INDENT);
					newWidth = Math.Max(newWidth, label.Width + indent);
				}
			}
			PopupPanelWidth = newWidth;
			_PopupPanel.ResumeLayout();
		}

		/// <summary>
		/// This event fires when a label is disabled.
		/// When a selectList's item is disabled, then the whole selectList should probably be changed as well.
		/// </summary>
		void Item_EnabledChanged(object sender, EventArgs e) {
			// The control is enabled exactly when at least one non-separator item is enabled.
			// Nothing changes while the parent is disabled.
			if (ParentControl != null && !ParentControl.Enabled)
				return;
			foreach (var control in _PopupPanel.Controls) {
				var item = GetItemFromContainer(control);
				if (item.Enabled && !(item is ButtonSeparator)) {
					Enabled = true;
					return;
				}
			}
			Enabled = false;
		}

		protected override void OnEnabledChanged(EventArgs e) {
			// The popup panel follows the enabled state unless ButtonIconDoesNotChange is set.
			if (!ButtonIconDoesNotChange)
				_PopupPanel.Enabled = Enabled;
			_TextBoxContainer.Cursor = Enabled ? AxCursor.IBeam : AxCursor.Default;
			base.OnEnabledChanged(e);
		}

		/// <summary>
		/// Separators span the container, and labels fill it minus their indent. Other items are
		/// centred and rounded down, never placed at a negative x. For example, a container 100
		/// wide with an item 30 wide puts the item at x 35.
		/// </summary>
		private void Container_Resize(object sender, EventArgs e) {
			var container = (WindowlessControl)sender;
			var item = GetItemFromContainer(container);
			if (item is ButtonSeparator) {
				item.Width = container.Width;
				return;
			} 
			if (item is AxLabel) {
				var indent = item.GetAttachedProperty(INDENT);
				item.Width = container.Width - indent;
				item.Location = new AxPointF(indent, SelectListItemPadding);
				return;
			}
			item.Location = new AxPointF((int)Math.Max((container.Width - item.Width) / 2f, 0), SelectListItemPadding);
		}

		/// <summary>
		/// Takes the container, not the item: it unhooks the container and item handlers, then
		/// removes the container from the popup.
		/// </summary>
		public void RemoveSelectListItem(WindowlessControl container) {			
			container.MouseUp -= ItemContainer_MouseUp;
			container.MouseEnter -= ItemContainer_MouseEnter;
			container.MouseDown -= ItemContainer_MouseDown;
			GetItemFromContainer(container).EnabledChanged -= Item_EnabledChanged;
			_PopupPanel.RemoveControl(container);
		}

		public IEnumerable<WindowlessControl> Items {
			get {
				foreach (var control in _PopupPanel.Controls) {
					yield return GetItemFromContainer(control);
				}
			}
			// Replaces the whole list with layout suspended, then reapplies DefaultIndex and syncs
			// the text.
			set {
				_PopupPanel.SuspendLayout();
				ClearControls();
				foreach (var item in value)
					AddSelectListItem(item);
				SelectedIndexGuarded = _DefaultIndex;
				UpdateText();
				_PopupPanel.ResumeLayout();
			}
		}

		public void AddSelectListItems(params WindowlessControl[] items) {
			_PopupPanel.SuspendLayout();
			foreach (var item in items)
				AddSelectListItem(item);
			_PopupPanel.ResumeLayout();
		}

		float MaxStringWidth { get; set; }

		/// <summary>
		/// Uses default string equality, which is case-sensitive; non-label items count as "".
		/// </summary>
		public bool ContainsString(string value) {
			return StringItems.Contains(value);
		}

		public IEnumerable<string> StringItems {

			get {
				foreach (var control in _PopupPanel.Controls) {
					var item = GetItemFromContainer(control);
					yield return item is AxLabel ? ((AxLabel)item).Text : "";
				}
			}

			// Null only clears the list. Each string becomes a label. With FontMatch set, the
			// label uses a font named by its own text and that font's measured height; any failure
			// leaves the default font and height.
			set {
				_PopupPanel.SuspendLayout();
				ClearControls();
				if (value == null) {
					_PopupPanel.ResumeLayout();
					return;
				}
				var textHeight = _TextHeight;
				// Starts at 1 so the stored MaxStringWidth is never 0. The popup width is at least
				// the control width when sizing to strings.
				float maxLabelWidth = 1;
				
				if (FontMatch)
					AxFont.StartPreviewFontSelectList();
				
				foreach (string text in value) {
					var font = Font;
					var size = new AxSizeF(_PopupPanel.Width, textHeight);
					if (FontMatch) {
						try {
							font = new AxFont(text, Font.SizeInPoints, AxFontStyle.Regular);
							using (var g = CreateGraphics()) {
								size.Height = g.MeasureString(text, font).Height;
							}
						} catch {}
					}
					var newLabel = new AxLabel(null) { AutoSize = false, Text = text, Font = font, VerticalAlignment = AxStringAlignment.Center };
					if (!SizePopupToStrings)
						newLabel.Size = size;
					else {
						newLabel.SetSizeToText();
						maxLabelWidth = Math.Max(maxLabelWidth, newLabel.Width);
					}
					AddSelectListItem(newLabel);
				}
				if (FontMatch)
					AxFont.EndPreviewFontSelectList();
				// Remembered so OnResize can keep the popup at least as wide as the widest string.
				MaxStringWidth = maxLabelWidth;
				maxLabelWidth = Math.Max(maxLabelWidth, Width);	
				if (SizePopupToStrings)
					PopupPanelWidth = maxLabelWidth;
				SelectedIndexGuarded = _DefaultIndex;
				UpdateText();
				_PopupPanel.ResumeLayout();
			}
		}
		#endregion

		#region Opening, closing, and selecting from popup

		/// <summary>
		/// Zero size used to hide the text box container.
		/// </summary>
		public static readonly AxSizeF EMPTY_CONTAINER_SIZE = new AxSizeF(0, 0);

		void ItemContainer_MouseEnter(object sender, MouseEventArgs e) {
			if (_DoingKeyPress) return;
			if (e.Button != AxMouseButtons.Left)
				_FromMouseEnterWithoutMouseDown = true;
			var container = (WindowlessControl)sender;
			var item = GetItemFromContainer(container);
			// Hovering an unselectable item, such as a separator, clears the highlight instead of
			// highlighting it.
			HighlightedIndex = item.GetAttachedProperty(SELECTABLE) ? _PopupPanel.GetControlIndex(container) : -1;
			_FromMouseEnterWithoutMouseDown = false;
		}

		void ItemContainer_MouseDown(object sender, MouseEventArgs e) {
			var container = (WindowlessControl)sender;
			var item = GetItemFromContainer(container);
			HighlightedIndex = item.GetAttachedProperty(SELECTABLE) ? _PopupPanel.GetControlIndex(container) : -1;
		}

		/// <summary>
		/// Ignores a mouse-up while the popup info reports JustShown. Otherwise it selects the item
		/// if it is selectable and closes the popup either way.
		/// </summary>
		void ItemContainer_MouseUp(object sender, MouseEventArgs e) {
			if (_PopupContainerInfo.JustShown)
				return;
			if (GetItemFromContainer((WindowlessControl)sender).GetAttachedProperty(SELECTABLE))
				SelectItem();
			ClosePopup();
		}

		public event EventHandler<AxControlEventArgs> ItemSelected;

		void OnItemSelected(AxControlEventArgs e) {
			if (ItemSelected != null)
				ItemSelected(this, e);
		}

		/// <summary>
		/// Action items raise ItemSelected but leave the selection and text unchanged. The return
		/// value is the listeners' Handled flag, which Enter uses.
		/// </summary>
		bool SelectItem() {
			var highlightedItem = HighlightedItem;
			var isAction = highlightedItem != null && highlightedItem.GetAttachedProperty(ACTION);
			if (!isAction) {
				//SelectedIndexGuarded returns the text of the selected item to whatever the user typed:
				SelectedIndexGuarded = HighlightedIndex;
				UpdateText();
			}
			var e = new AxControlEventArgs(highlightedItem);
			OnItemSelected(e);
			//because Text might change based on ArrowPressTextChanges.
			Invalidate(); 
			return e.Handled;
		}

		public event EventHandler<AxCancelEventArgs> DataCommitted;

		/// <summary>
		/// Raises DataCommitted with a fresh args object and returns whether a listener marked it
		/// handled.
		/// </summary>
		bool CommitData() {
			var e = new AxCancelEventArgs(false);
			if (DataCommitted != null)
				DataCommitted(this, e);
			return e.Handled;
		}

		/// <summary>
		/// Does nothing while the popup is visible or JustClosed. The popup opens below the
		/// control, or over it so the highlighted row lines up with the field. For example, a
		/// highlighted container at top 40 puts the popup at y -40.
		/// </summary>
		private void ShowPopup() {
			if (!_PopupContainerInfo.Visible && !_PopupContainerInfo.JustClosed) {
				var yLocation = !ShowPopupOverControl ? Height : HighlightedIndex < 0 ? 0 : -CurrentHighlightedContainer.Top;
				_PopupContainerInfo.PopupLocation = new AxPointF(0, yLocation);
				_PopupContainerInfo.PopupSize = GetPopUpSize();
				OnBeforePopupShown(new AxControlEventArgs(_PopupPanel));
				ShowPopUpContainer(_PopupContainerInfo);
				if (HighlightedIndex >= 0)
					_PopupPanel.Host.ScrollRectIntoView(CurrentHighlightedContainer.Rectangle, false);
				OnPopupShown(new AxControlEventArgs(_PopupPanel));
			}
		}

		public event EventHandler<AxControlEventArgs> PopupShown;

		private void OnPopupShown(AxControlEventArgs e) {
			if (PopupShown != null)
				PopupShown(this, e);
		}

		/// <summary>
		/// This needs to fire from anywhere popup is shown, in order to properly notify scrollpanel to bubble up popup.
		/// </summary>
		public event EventHandler<AxControlEventArgs> BeforePopupShown;

		private void OnBeforePopupShown(AxControlEventArgs e) {
			if (BeforePopupShown != null)
				BeforePopupShown(this, e);
		}

		/// <summary>
		/// Returns whether it closed anything; Enter and Escape use this as their Handled result.
		/// </summary>
		public bool ClosePopup() {
			if (PopupVisible) {
				_PopupContainerInfo.Visible = false;
				return true;
			}
			return false;
		}

		void PopupContainerInfo_VisibleChanged(object sender, EventArgs e) {
			if (SplitButton) {
				_ArrowCapture = _PopupContainerInfo.Visible;
				Invalidate(false);
			}
			if (PopupVisible)
				return;
			// On close, the highlight goes back to the committed selection, discarding navigation
			// that was never selected.
			HighlightedIndex = SelectedIndex;
			if (PictureButton)
				Invalidate(false);
		}
		#endregion

		#region Sizing

		public bool SizePopupToStrings { get; set; }

		/// <summary>
		/// The popup starts at the panel size, rounded up. With more items than MaxItemCount, the
		/// height is cut at the bottom of the last visible item; for example, 20 items 20 high with
		/// a limit of 12 give 240. MaxPopupSize then caps the height when it is positive.
		/// </summary>
		public AxSizeF? GetPopUpSize() {
			int maxItemCount = MaxItemCount;
			var size = new AxSizeF((float)Math.Ceiling(_PopupPanel.Size.Width), (float)Math.Ceiling(_PopupPanel.Size.Height));
			if (maxItemCount > 0 && _PopupPanel.GetControlCount() > maxItemCount) {
				size.Height = _PopupPanel.GetControlAtIndex(maxItemCount - 1).Bottom;
				if (_ManuallySizedPopup)
					size.Width += AxPlatform.PlatformInformation.VerticalScrollBarWidth;
			}
			var maxPopupSize = MaxPopupSize;
			if (maxPopupSize.Height > 0 && size.Height > maxPopupSize.Height)
				size.Height = maxPopupSize.Height;
			return size;
		}

		/// <summary>
		/// Lays out the field from the new size. The popup width follows the control width unless
		/// it was sized manually, in which case SizePopupToStrings keeps it at least as wide as the
		/// widest string.
		/// </summary>
		protected override void OnResize(EventArgs e) {
			_SelectField.Size = new AxSizeF(Size.Width, Size.Height);
			_PictureContainer.Size = new AxSizeF(_SelectField.Size.Width - _SelectArrowWidth, _SelectField.Size.Height);
			SetTextEditAdapterLocAndSize();
			if (!PictureButton && AllowEdit)
				_TextBoxContainer.Rectangle = _TextRectangle;
			_SelectArrow.Size = new AxSizeF(_SelectArrowWidth, Size.Height);
			_SelectArrow.X = _PictureContainer.Right;
			if (!_ManuallySizedPopup) {
				foreach (var control in _PopupPanel.Controls) {
					var item = GetItemFromContainer(control);
					if (item is AxLabel)
						item.Width = Width;
				}
				_PopupPanel.Width = Width;
			} else if (SizePopupToStrings)
				PopupPanelWidth = Math.Max(MaxStringWidth, Width);
			base.OnResize(e);
		}
		#endregion

		private bool _HasHeader;
		const float DEFAULT_INDENT = 15;

		bool _FromMouseEnterWithoutMouseDown;
		bool _DoingKeyPress;

		#region Rendering

		/// <summary>
		/// The render state is built from the focus, hover, enabled and capture flags. Then one of
		/// three theme drawings is chosen: split button, plain select list, or editable combo box.
		/// </summary>
		public override void OnPaint(PaintEventArgs e) {
			var g = e.Graphics;

			var renderState = ButtonRenderState.Normal;
			if (_TextBoxAdapter != null)
				renderState |= ButtonRenderState.Focused;
			if (IsMouseOver)
				renderState |= ButtonRenderState.MouseOver;
			if (!Enabled)
				renderState |= ButtonRenderState.Disabled;
			if (Capture)
				renderState |= ButtonRenderState.Capture;
			
			if (SplitButton)
				PlatformTheme.Current.DrawSplitButton(e.Graphics, renderState, null, ImageOffset, DisplayRectangle, ControlSize, Context, _SelectArrowWidth, _ArrowCapture);
			else if (PictureButton || !AllowEdit)
				AxPlatform.Theme.DrawSelectList(e.Graphics, DisplayRectangle, renderState, ControlSize, Context, _SelectArrow.IsMouseOver, _SelectArrow.Rectangle);
			else
				AxPlatform.Theme.DrawComboBox(e.Graphics, DisplayRectangle, renderState, ControlSize, Context, _SelectArrow.IsMouseOver, _SelectArrow.Rectangle);

			var selected = SelectedItem;
			// The selected item object is shared with the popup. Its text fill is switched to the
			// normal colour for this paint and back to the selected-text colour afterwards.
			if (PictureButton && selected != null && !ButtonIconDoesNotChange) {
				var gstate = g.Save();
				g.TranslateTransform((float)Math.Max(Math.Floor((_PictureContainer.Width - selected.Width) / 2), 0), (float)Math.Max(Math.Floor((_PictureContainer.Height - selected.Height) / 2), 0));
				if (selected is AxLabel)
					selected.ForeGroundFill = new SolidFill(AxPlatform.Theme.ListItemTextColor);
				selected.PaintTo(e.Graphics);
				if (selected is AxLabel)
					selected.ForeGroundFill = new SolidFill(AxPlatform.Theme.ListSelectedItemTextColor);
				g.Restore(gstate);
			}
			base.OnPaint(e);
		}

		void PictureContainer_Paint(object sender, PaintEventArgs e) {
			// Static text is drawn only when no live text box shows it: when not focused and not a
			// picture button, or when editing is off. Non-editable lists get extra left padding.
			if ((_TextBoxAdapter == null && !PictureButton) || !AllowEdit) {
				AxStringFormat press = new AxStringFormat();
				press.Alignment = AxStringAlignment.Near;
				press.LineAlignment = AxStringAlignment.Near;
				press.Trimming = AxStringTrimming.None;
				AxStringFormat format = press;
				var textRect = _TextRectangle;
				if (!AllowEdit)
					textRect.X += AxPlatform.Theme.SelectListNoEditLeftTextSidePadding;
				PlatformTheme.Current.DrawTextBox(e.Graphics, Text, Font, ForeGroundFill, BackGroundFill, format.Alignment, format.LineAlignment, false, true, Enabled, false, textRect);
			}
		}

		void PopupPanel_Paint(object sender, PaintEventArgs e) {
			e.Graphics.FillRectangle(AxBrushes.White, _PopupPanel.Rectangle);
		}
		#endregion

		// WindowlessPanel-like members:
		public IEnumerable<WindowlessControl> Controls { get { return _PopupPanel.Controls; } }
		/// <summary>
		/// These index methods refer to containers, not to the items inside them.
		/// </summary>
		public WindowlessControl GetControlAtIndex(int index) { return _PopupPanel.GetControlAtIndex(index); }
		public int GetControlCount() { return _PopupPanel.GetControlCount(); }
		public int GetControlIndex(WindowlessControl control) { return _PopupPanel.GetControlIndex(control); }

		public void ClearControls() {
			// ToList takes a snapshot because RemoveSelectListItem changes the panel's control
			// collection during the loop.
			foreach (var control in _PopupPanel.Controls.ToList())
				RemoveSelectListItem(control);
		}
	}
}
