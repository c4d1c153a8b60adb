using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Quaratia.Constants;
using Quaratia.Platform.Controls;
using Quaratia.Platform.Theme;
using Quaratia.Platform.Drawing;
using FromRGBA = Quaratia.Platform.Drawing.AxColor;
using Quaratia.Linq;

namespace Quaratia.Platform.WindowlessControls
{
	#region SimpleButton

	//+---------------------------------------------------------------
	//
	//  Class: SimpleButton
	//
	//  Synopsis: Button control. SHOULD NEVER CREATE DIRECTLY - use
	//            ButtonFactory to create a button.
	//
	//+---------------------------------------------------------------
	internal class SimpleButton : WindowlessClickableControl
	{
		private bool _ArrowCapture;
		private bool _DrawAsterisk;

		// Events
		public event MouseEventHandler ArrowMouseDown;

		public ControlContext Context { get; set; }

		private AxFont _Font = PlatformTheme.Current.ButtonFont;

		// Constructors
		public SimpleButton()
		{
			CanHaveFocusHalo = true;
			Tabbable = true;
			SelectOnSpace = true;
			PopupOnDown = true;
			PopupOnUp = false;
			ArrowWidth = 0f;
			RenderButtonFrame = true;

			//for the time being we will just always use panel background as the behind for the button.
			Context = ControlContext.Panel;

			// Text padding comes from the theme at creation time and does not follow later theme
			// changes.
			TextPadding = AxPlatform.Theme.SimpleButtonTextPadding;
		}

		// For developer use only to indicate that the selected state of the control is not set.
		public bool DrawAsterisk
		{
			get { return _DrawAsterisk; }
			set
			{
				_DrawAsterisk = value;
				Invalidate(false);
			}
		}

		public override bool Tabbable
		{
			get
			{
				//link buttons are always tabby.
				//Plain buttons (frameless) should not be tabby.
				//Everything else is regular buttons that should be tabby. Should not be tabby if abstract.
				if (base.Tabbable)
				{
					// Link buttons stay in tab order; other frameless buttons drop out even when
					// the base allows tabbing.
					return Link || RenderButtonFrame;
				}
				else return false;
			}
		}

		private void OnArrowMouseDown(MouseEventArgs e)
		{
			MouseEventHandler handler = ArrowMouseDown;
			if (handler != null)
				handler(this, e);
		}

		protected override void OnEnabledChanged(EventArgs e)
		{
			if (Link) this.Cursor = Enabled ? AxCursor.Hand : AxCursor.Default;
			Invalidate(false);
			base.OnEnabledChanged(e);
		}



		// The Image associated with this button.  It will be drawn either directly, or on
		// top of a button background. This will only be used if "Picture" is set to true.
		public IImage Image
		{
			get { return _Image; }

			set
			{
				_Image = value;

				// Assigning an image, even null, switches the button into Picture mode and resizes
				// it to the theme square or split size plus ImagePadding.
				SetFlag(ButtonMode.Picture, true);

				SetImageButtonSize();

				Invalidate(false);

				EventHandler handler = ImageChanged;
				if (handler != null)
					handler(this, new EventArgs());
			}
		}
		private IImage _Image;

		public event EventHandler ImageChanged;

		public AxFont Font
		{
			get { return _Font; }
			set
			{
				_Font = value;
				// Resizing happens only under AutoSize, so a fixed-size button keeps its size when
				// the font changes.
				if (AutoSize)
					SetTextButtonSize();
			}
		}

		public ControlSize ControlSize
		{
			get { return _ControlSize; }
			set
			{
				_ControlSize = value;
				SetControlSizeAttributes();
			}
		}

		private void SetControlSizeAttributes()
		{
			switch (_ControlSize)
			{
				case ControlSize.Small:
					Font = AxPlatform.Theme.GeneralSmallFont;
					break;

				case ControlSize.Mini:
					Font = AxPlatform.Theme.GeneralMiniFont;
					break;

				default:
					Font = AxPlatform.Theme.GeneralFont;
					break;
			}

			// Picture buttons take their whole size from the theme; text buttons change only their
			// height here.
			if (Picture)
			{
				SetImageButtonSize();
			}
			else
				this.Height = DesiredHeight = AxPlatform.Theme.GetControlHeight(ControlSize);


		}

		private void SetImageButtonSize()
		{
			if (SplitButton)
			{
				Size = DesiredSize = AxPlatform.Theme.GetSplitButtonSize(ControlSize) + ImagePadding;
			}
			else
				Size = DesiredSize = AxPlatform.Theme.GetSquareButtonSize(ControlSize) + ImagePadding;

		}

		private ControlSize _ControlSize;

		public AxSizeF ImagePadding
		{
			get { return _ImagePadding; }
			set
			{
				// Equal values are ignored so the theme size is not recomputed needlessly.
				if (_ImagePadding != value)
				{
					_ImagePadding = value;
					SetImageButtonSize();
				}
			}
		}

		private AxSizeF _ImagePadding;

		public AxSizeF TextPadding { get; set; }

		public string Text
		{
			get { return _Text; }

			set
			{
				_Text = value;

				//NOTE This method uses simple logic, YOU MUST SET FLAGS (AutoSize and others before you set
				//the text or this will break, desired to keep simple logic given exising design.
				SetFlag(ButtonMode.Picture, false);

				//NOTE: this requires setting button size along with setting text. However, button height remains constant unless set otherwise.
				if (AutoSize) SetTextButtonSize();
				else this.DesiredHeight = AxPlatform.Theme.GetControlHeight(ControlSize);

				Invalidate(false);
			}
		}

		protected override void OnAutoSizeChanged(EventArgs e)
		{
			if (AutoSize)
				SetTextButtonSize();

			base.OnAutoSizeChanged(e);
		}

		private void SetTextButtonSize()
		{
			using (IGraphics g = CreateGraphics())
			{
				AxSizeF textSize = g.MeasureString(Text, Font);
				// Link buttons get no padding and use the theme control height, so only their
				// width follows the text.
				Size = DesiredSize = !Link ? textSize + TextPadding : new AxSizeF(textSize.Width, AxPlatform.Theme.GetControlHeight(ControlSize));
			}
		}

		private string _Text;

		//
		// Mode indicates the type of button being created.
		//
		//    Normal         = regular button
		//    Link           = clicking causes a mouse over being set to CursorIsLink
		//    Picture        = render with GDI+ from a bitmap
		//    Toggle         = button should render toggled once pressed.  Use IsSelected to determine toggled state
		//    NotMouseOverable = button will NOT render a mouseover style
		//    Capturable     = mouse can be captured by this button
		//
		public ButtonMode Mode { get; set; }

		// Use Link to force this into a link button
		public bool Link
		{
			get { return IsFlagSet(ButtonMode.Link); }
			set
			{
				Cursor = value ? AxCursor.Hand : AxCursor.Default;
				SetFlag(ButtonMode.Link, value);
			}
		}

		// Use Picture to force the button to be an image button
		public bool Picture
		{
			get { return IsFlagSet(ButtonMode.Picture); }
			set { SetFlag(ButtonMode.Picture, value); }
		}

		// Use Capturable to allow a button to be captured
		public bool Capturable
		{
			get { return !IsFlagSet(ButtonMode.NotCapturable); }
			set { SetFlag(ButtonMode.NotCapturable, !value); }
		}

		// Use MouseOverable to allow a button respond to mouse over
		public bool MouseOverable
		{
			get { return !IsFlagSet(ButtonMode.NotMouseOverable); }
			set { SetFlag(ButtonMode.NotMouseOverable, !value); }
		}

		// Use this to apply a split button style.
		public bool SplitButton
		{
			get { return IsFlagSet(ButtonMode.SplitButton); }
			set { SetFlag(ButtonMode.SplitButton, value); }
		}

		// Using toggle to apply the settings below.
		public bool Toggle
		{
			get { return IsFlagSet(ButtonMode.Toggle); }
			set { SetFlag(ButtonMode.Toggle, value); }
		}

		/// <summary>
		/// True only when every bit in flag is set in Mode.
		/// </summary>
		private bool IsFlagSet(ButtonMode flag)
		{ return ((Mode & flag) == flag); }

		public bool RenderButtonFrame { get; set; }

		private void SetFlag(ButtonMode flag, bool value)
		{
			if (value)
				Mode = Mode | flag;
			else
				Mode &= ~flag;
		}

		//
		// The width of the area occupied by the dropdown arrow.
		//
		public float ArrowWidth
		{
			get { return _ArrowWidth; }
			set
			{
				if (_ArrowWidth != value)
				{
					float prev = _ArrowWidth;
					_ArrowWidth = value;

					// Width grows or shrinks by the change only, keeping any text or image width;
					// going from 0 to 16 on an 80-wide button gives 96.
					Size = DesiredSize = new AxSizeF(Size.Width + _ArrowWidth - prev, Size.Height);
				}
			}
		}
		private float _ArrowWidth;

		public event EventHandler IsSelectedChanged;

		private void OnIsSelectedChanged(EventArgs e)
		{
			EventHandler handler = IsSelectedChanged;
			if (handler != null)
				handler(this, e);
		}

		public bool Indeterminate { get; set; }

		//
		// IsSelected is for toggle buttons to indicate whether or not the button is selected/toggled.
		//
		public bool IsSelected
		{
			get { return _IsSelected; }
			set
			{
				if (_IsSelected != value)
				{
					// Any explicit selection clears the indeterminate state before listeners are
					// told.
					Indeterminate = false;
					_IsSelected = value;
					OnIsSelectedChanged(EventArgs.Empty);
					Invalidate(false);
				}
			}
		}

		//NOTE: helper for when you use Style Props (vs messing with Indeterminate property directly)
		public void SetIsSelectedFromStyleProp(IStyleProp<bool> prop)
		{
			// The event fires when either the value or the indeterminate flag differs, even if
			// IsSelected stays the same.
			if (IsSelected != prop.Value || Indeterminate != prop.Indeterminate)
			{
				Indeterminate = prop.Indeterminate;
				// An indeterminate prop always leaves the button unselected, whatever its Value.
				_IsSelected = prop.Value && !prop.Indeterminate;
				OnIsSelectedChanged(EventArgs.Empty);
				Invalidate(false);
			}
		}


		private bool _IsSelected;

		//
		// Called when Button is clicked.
		//
		protected override void OnClicked(ClickEventArgs e)
		{
			// Disabled buttons ignore clicks, including ones from PerformClick and the Space key.
			if (!Enabled) return;
			if (Toggle)
				IsSelected = !IsSelected;

			Invalidate(false);
			base.OnClicked(e);
		}

		// Simulate Button click.
		public void PerformClick()
		{
			// The synthetic click carries empty points and the left button, so handlers should not
			// rely on its position.
			OnClicked(new ClickEventArgs(AxPointF.Empty, AxPointF.Empty, AxMouseButtons.Left));
		}

		//
		// MouseButtonDown and MouseButtonUp are responsible for capturing the mouse
		// so we can issue Click events when appropriate and toggle Mode settings.
		//
		public override void OnMouseDown(MouseEventArgs e)
		{
			if (!Enabled) base.OnMouseDown(e);
			else
			{
				// A press lands on the arrow only for split buttons and only right of Width minus
				// ArrowWidth; with ArrowWidth 0 on an 80-wide button, X must exceed 80, so no
				// press inside the bounds reaches the arrow.
				bool capture = e.X > (Width - this._ArrowWidth) && SplitButton;
				if (capture)
				{
					OnArrowMouseDown(e);
					// Without a popup nothing else clears the arrow-pressed look, so it is held
					// here and dropped in OnMouseUp; with a popup, its visibility drives the flag
					// instead.
					if (SplitButtonPopupInfo == null) _ArrowCapture = true;
				}
				else if (Capturable)
					Capture = true;

				// An arrow press on a split button skips the base handler, so it does not also
				// start a normal click.
				if (!SplitButton || !capture) base.OnMouseDown(e);
				Invalidate(false);
			}
		}

		public bool SelectOnSpace { get; set; }
		public bool PopupOnDown { get; set; }
		public bool PopupOnUp { get; set; }

		protected internal override void OnCommandKeyPressed(AxKeyEventArgs e)
		{
			switch (e.KeyData)
			{
				case AxKeys.Space:
					if (SelectOnSpace)
					{
						PerformClick();
						e.Handled = true;
					}
					break;
				case AxKeys.Down:
					if (PopupOnDown)
					{
						// Down and Up raise the arrow event with a zero position, as if the arrow
						// was pressed without a real mouse point.
						OnArrowMouseDown(new MouseEventArgs(AxMouseButtons.Left, 1, 0, 0, 0, 0));
						e.Handled = true;
					}
					break;
				case AxKeys.Up:
					if (PopupOnUp)
					{
						OnArrowMouseDown(new MouseEventArgs(AxMouseButtons.Left, 1, 0, 0, 0, 0));
						e.Handled = true;
					}
					break;
			}

			// The base handler runs even after a key is handled here; it can check Handled.
			base.OnCommandKeyPressed(e);
		}

		public PopupContainerInfo SplitButtonPopupInfo
		{
			get { return _SplitButtonPopupInfo; }
			set
			{
				// Detaching from the old popup first keeps a replaced popup from still updating
				// this button.
				if (_SplitButtonPopupInfo != null)
					_SplitButtonPopupInfo.VisibleChanged -= new EventHandler(SplitButtonPopupInfo_VisibleChanged);

				_SplitButtonPopupInfo = value;

				if (_SplitButtonPopupInfo != null)
					_SplitButtonPopupInfo.VisibleChanged += new EventHandler(SplitButtonPopupInfo_VisibleChanged);
			}
		}
		private PopupContainerInfo _SplitButtonPopupInfo;

		private void SplitButtonPopupInfo_VisibleChanged(object sender, EventArgs e)
		{
			// The arrow stays drawn as pressed exactly while the popup is shown.
			_ArrowCapture = SplitButtonPopupInfo.Visible;
			Invalidate(false);
		}

		public override void OnMouseUp(MouseEventArgs e)
		{
			// With a popup attached, mouse-up leaves the arrow state alone; the popup's visibility
			// resets it.
			if (SplitButtonPopupInfo == null)
				_ArrowCapture = false;

			Capture = false;
			base.OnMouseUp(e);
		}

		protected internal override void OnCaptureChanged(EventArgs e)
		{
			Invalidate(false);
			base.OnCaptureChanged(e);
		}



		public override void OnIsMouseOverChanged(EventArgs e)
		{
			Invalidate(false);

			base.OnIsMouseOverChanged(e);
		}
		//
		// All painting is done here through the appropriate private drawing calls.
		//
		public override void OnPaint(PaintEventArgs e)
		{


			// Render states are flags and combine, so a button can be focused, selected and
			// hovered at once.
			ButtonRenderState state = ButtonRenderState.Normal;
			var theme = PlatformTheme.Current;

			if (IsFocused) state |= ButtonRenderState.Focused;
			if (Capture) state |= ButtonRenderState.Capture;
			if (IsSelected) state |= ButtonRenderState.Selected;
			// Hover is drawn only when mouse-over is allowed.
			if (IsMouseOver && MouseOverable) state |= ButtonRenderState.MouseOver;
			if (!Enabled) state |= ButtonRenderState.Disabled;
			if (Default) state |= ButtonRenderState.Default;

			// Picture wins over Link, and Link over plain text, when several flags are set.
			if (Picture)
			{
				if (SplitButton)
					theme.DrawSplitButton(e.Graphics, state, Image, ImageOffset, DisplayRectangle, ControlSize, Context, ArrowWidth, _ArrowCapture);
				else
					theme.DrawImageButton(e.Graphics, state, RenderButtonFrame, Image, ImageOffset, DisplayRectangle, ControlSize, Context, ArrowWidth);

			}
			else if (Link)
			{
				theme.DrawLinkButton(e.Graphics, state, Text, Font, DisplayRectangle, Font);
			}
			else
			{
				theme.DrawTextButton(e.Graphics, state, RenderButtonFrame, Text, Font, DisplayRectangle, ControlSize, ArrowWidth);
			}

			if (DrawAsterisk)
				theme.DrawButtonAsterisk(e.Graphics, DisplayRectangle);

			base.OnPaint(e);
		}

		public AxSizeF ImageOffset { get; set; }

		public Boolean Default { get; set; }
	}
	#endregion
}
