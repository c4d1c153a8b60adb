/*
 * Lays out SimpleButton children in a stack panel and draws them through the theme as one group
 * control. Adding a child configures it and subscribes to its events. A child's IsSelected change
 * flows through SelectedButton, which in single-selection mode clears the previous button and
 * raises SelectedButtonChanged. Arrow keys move a focus index over the visible buttons, and Space
 * clicks the focused one. Painting gathers widths and states from the visible buttons in the same
 * order, so entry i in each list and FocusedButton refer to the same button.
 */
using System;
using System.Collections.Generic;
using Quaratia.Linq;
using System.Linq;
using Quaratia.Platform.Drawing;
using Quaratia.Platform.Theme;
using Quaratia.Constants;
using Key = Quaratia.Constants.AxKeys;

namespace Quaratia.Platform.WindowlessControls
{
	internal class SimpleButtonGroup : StackLayoutPanel, IEnumerable<SimpleButton>
	{
		
		#region SelectedButtonChanged
		
		public event EventHandler SelectedButtonChanged;
		
		private void OnSelectedButtonChanged(EventArgs e)
		{
			var SelectedButtonChangedLocal = SelectedButtonChanged;
			if (SelectedButtonChangedLocal != null)
				SelectedButtonChangedLocal(this, e);
		}
		
		#endregion
		
		#region SelectedButton
		
		private SimpleButton _SelectedButton;
		public SimpleButton SelectedButton
		{
			get
			{
				return this._SelectedButton;
			}
			set
			{
				// value must not be null. If setting IsSelected raises IsSelectedChanged, the
				// handler re-enters this setter. Because _SelectedButton is assigned before the
				// event fires, the outer call then finds them equal and does not raise again.
				// Without SingleSelection the field is never assigned here.
				value.IsSelected = true;
				if (SingleSelection && _SelectedButton != value)
				{
					if (_SelectedButton != null)
						_SelectedButton.IsSelected = false;
					_SelectedButton = value;
					OnSelectedButtonChanged(new AxControlEventArgs(value));
				}
			}
		}
		
		#endregion
		
		#region SelectedIndex
		
		public int SelectedIndex
		{
			get
			{
				return GetControlIndex(SelectedButton);
			}
			set
			{
				// Selects through IsSelected, so the change reaches SelectedButton via
				// Button_IsSelectedChanged instead of being assigned directly.
				GetControlAtIndex(value).IsSelected = true;
			}
		}
		
		#endregion
		
		public SimpleButtonGroup() : base()
		{
			this.CanHaveFocusHalo = true;
			this.Tabbable = true;
			this.Context = ControlContext.Panel;
		}
		
		protected override void OnControlAdded(AxControlEventArgs e)
		{
			// Every child must be a SimpleButton or this cast throws. The group draws the frame
			// and takes the tab stop, so each child gives up both. ControlSize is copied only when
			// the child is added.
			var button = (SimpleButton)e.Control;
			button.ControlSize = ControlSize;
			button.RenderButtonFrame = false;
			button.Tabbable = false;
			// Checked before subscribing, so a button that is already selected when added still
			// becomes SelectedButton.
			if (button.IsSelected)
				SelectedButton = button;
			button.IsSelectedChanged += this.Button_IsSelectedChanged;
			button.EnabledChanged += this.Button_EnabledChanged;
			button.CaptureChanged += this.Button_CaptureChanged;
			button.MouseEnter += this.Button_MouseEnter;
			button.MouseLeave += this.Button_MouseLeave;
			button.Clicked += this.Button_Clicked;
			base.OnControlAdded(e);
		}
		
		void Button_IsSelectedChanged(object sender, System.EventArgs e)
		{
			var button = (SimpleButton)sender;
			if (button.IsSelected)
				SelectedButton = button;
			Invalidate(false);
		}

		void Button_Clicked(object sender, ClickEventArgs e)
		{
			// A click only ever selects; clicking the selected button leaves it selected.
			if (SingleSelection)
				((SimpleButton)sender).IsSelected = true;
		}
		
		/// <summary>
		/// Index into the visible buttons, not into Controls; it starts at 0.
		/// </summary>
		int FocusedButton { get; set; }
		
		protected internal override void OnCommandKeyPressed(AxKeyEventArgs e)
		{
			var visibleButtons = ControlsToRender.ToList();
			switch (e.KeyData)
			{
				case Key.Space:
					// A button hidden after it took the focus leaves the index past the visible ones.
					if (FocusedButton < visibleButtons.Count)
						((SimpleButton)visibleButtons[FocusedButton]).PerformClick();
					e.Handled = true;
					break;
				case Key.Left:
					// Wraps backward: with three visible buttons, 0 goes to 2.
					FocusedButton = FocusedButton != 0 ? FocusedButton - 1 : visibleButtons.Count - 1;
					Invalidate(false);
					e.Handled = true;
					break;
				case Key.Right:
					// Wraps forward: (2 + 1) % 3 gives 0.
					FocusedButton = (FocusedButton + 1) % visibleButtons.Count;
					Invalidate(false);
					e.Handled = true;
					break;
			}
			// Runs even when the key was handled above.
			base.OnCommandKeyPressed(e);
		}
		
		public ControlSize ControlSize { get; set; }

		public ControlContext Context { get; set; }

		protected override void OnEnabledChanged(EventArgs e)
		{
			Invalidate(false);
			base.OnEnabledChanged(e);
		}
		
		void Button_EnabledChanged(object sender, System.EventArgs e)
		{
			Invalidate(false);
		}
		
		void Button_CaptureChanged(object sender, System.EventArgs e)
		{
			Invalidate(false);
		}
		
		void Button_MouseEnter(object sender, System.EventArgs e)
		{
			Invalidate(false);
		}

		void Button_MouseLeave(object sender, System.EventArgs e)
		{
			Invalidate(false);
		}
		
		public override void OnPaint(PaintEventArgs e)
		{
			var paintData = new ButtonGroupControlPaintData
			{
				Context = Context,
				ControlSize = ControlSize,
				OverridesDefaultSize = false,
				TargetRectangle = DisplayRectangle,
				ButtonWidths = GetWidths().ToList(),
				ButtonStates = GetControlStates().ToList(),
				State = GetStateForRender(),
				FocusedButton = FocusedButton,
			};
			AxPlatform.Theme.ControlPaint.DrawControl(e.Graphics, paintData);
			base.OnPaint(e);
		}
		
		IEnumerable<float> GetWidths()
		{
			foreach (WindowlessControl c in ControlsToRender)
			{
				// Each width includes the child's horizontal margins.
				yield return c.Width + c.Margins.Width;
			}
		}
		
		public bool SingleSelection;
		
		IEnumerable<WindowlessControl> ControlsToRender
		{
			get
			{
				return Controls.Where(c => c.Visible);
			}
		}
		
		ControlState GetStateForRender()
		{
			var state = ControlState.Normal;
			// Starts true, so a group with no visible buttons is drawn disabled; any enabled
			// visible button clears it.
			var allDisabled = true;
			foreach (var button in ControlsToRender)
			{
				if (button.Enabled)
				{
					allDisabled = false;
					break;
				}
			}
			if (!this.Enabled || allDisabled)
				state |= ControlState.Disabled;
			if (this.IsFocused)
				state |= ControlState.Focused;
			return state;
		}
		
		IEnumerable<ControlState> GetControlStates()
		{
			foreach (SimpleButton button in ControlsToRender)
			{
				var state = ControlState.Normal;
				// Flags combine: a selected button under the mouse yields Selected | MouseOver.
				if (button.IsSelected)
					state |= ControlState.Selected;
				if (button.Capture)
					state |= ControlState.Captured;
				if (button.IsMouseOver)
					state |= ControlState.MouseOver;
				if (!button.Enabled)
					state |= ControlState.Disabled;
				yield return state;
			}
		}
		
		public IEnumerator<SimpleButton> GetEnumerator()
		{
			// Enumerates all children, hidden ones included, unlike ControlsToRender.
			foreach (SimpleButton button in this.Controls)
			{
				yield return button;
			}
		}
		
		public SimpleButton this[int index]
		{
			get
			{
				return GetControlAtIndex(index);
			}
		}

		public new SimpleButton GetControlAtIndex(int index)
		{
			return (SimpleButton)base.GetControlAtIndex(index);
		}
	}
}
