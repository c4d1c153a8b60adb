/*
 * A windowless check button that draws a themed 16×16 box and places its content, a lazily created
 * label when Text is set, in a child container beside or over the box. Clicks, double-clicks and
 * the space key all go through SetStateOnClick, which cycles State. The State setter coerces the
 * value, raises StateChanged then SelectedChanged, and repaints. UpdateLayout positions the box
 * and container on resize, and UpdateSizeFromContent grows the button to fit its content when
 * AutoSize is on. Mouse movement tracks whether the pointer is over the box, which feeds both
 * click handling and the hover look in OnPaint.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Quaratia.Constants;
using Quaratia.Platform.Controls;
using Quaratia.Platform.Drawing;
using Quaratia.Platform.Theme;

namespace Quaratia.Platform.WindowlessControls
{
    [System.Diagnostics.DebuggerDisplay("{GetType().Name} - {Text}, {Location}, {Size}")]
    internal class AxCheckButton : WindowlessClickableControl
    {
        public bool Center { get; set; }
        /// <summary>
        /// Holds the content and receives its double-clicks; its Left marks where content starts,
        /// right of the box or over it when collapsed.
        /// </summary>
        readonly WindowlessClickableControl _ContentContainer;
        AxLabel _Label;
        WindowlessControl _Content;
        AxCheckButtonState _State;
        /// <summary>
        /// Hit-test and paint area of the box, rebuilt by UpdateLayout.
        /// </summary>
        Quaratia.Platform.Drawing.AxRectangleF _CheckBoxRectangle;
        bool _AllowUndeterminedState;
        private bool _ShowCheckBox;
        private bool _CollapseCheckBox;

        public bool ShowCheckBox
        {
            get { return _ShowCheckBox; }
            set
            {
                if (_ShowCheckBox != value)
                {
                    _ShowCheckBox = value;
                    Invalidate();
                }
            }
        }

        public override bool Tabbable
        {
            get
            {
                // A hidden checkbox makes the button unreachable by Tab even when the base class
                // allows it.
                if (base.Tabbable == false)
                {
                    return false;
                }
                return ShowCheckBox;
            }

        }

        public bool CollapseCheckBox
        {
            get { return _CollapseCheckBox; }
            set
            {
                if (_CollapseCheckBox != value)
                {
                    _CollapseCheckBox = value;
                    // Collapsing moves the content container onto the box, so the layout must be
                    // recomputed.
                    this.UpdateLayout();
                }
            }
        }

        public bool SelectOnClick { get; set; }

        public bool SelectOnDoubleClick { get; set; }

        public bool SelectOnSpace { get; set; }

        public AxCheckButton()
        {
            _ContentContainer = new WindowlessClickableControl();
            CanHaveFocusHalo = true;
            Tabbable = true;
            Center = true;
            AddControl(_ContentContainer);
            Size = new AxSizeF(50 ,17);
            AutoSize = true;
            // ShowCheckBox must be on before State can change, because the State setter ignores
            // every assignment while the box is hidden.
            ShowCheckBox = true;
            SelectOnClick = true;
            SelectOnDoubleClick = true;
            SelectOnSpace = true;
            // Lays out the box and container explicitly once Center and the other flags hold their
            // final values.
            UpdateLayout();
            _ContentContainer.MouseDoubleClicked += new MouseEventHandler(ContentContainer_MouseDoubleClicked);
        }

        public event EventHandler StateChanged;

        public bool AllowUndeterminedState
        {
            get
            {
                return _AllowUndeterminedState;
            }
            set
            {
                if (_AllowUndeterminedState != value)
                {
                    _AllowUndeterminedState = value;
                    //Make sure we follow the rules
                    if (_AllowUndeterminedState == false)
                    {
                        // Turning the option off clears an Undetermined state through the State
                        // setter, so StateChanged and SelectedChanged fire; this has no effect
                        // while ShowCheckBox is false.
                        if (State == AxCheckButtonState.Undetermined)
                        {
                            this.State = AxCheckButtonState.Unselected;
                        }
                    }
                }
            }
        }

        public event EventHandler SelectedChanged;

        void OnSelectedChanged(System.EventArgs e)
        {
            if (SelectedChanged != null)
            {
                SelectedChanged(this, e);
            }
        }

        public AxCheckButtonState State
        {
            get
            {
                return _State;
            }
            set
            {
                // An assignment that repeats the current state, or arrives while the box is
                // hidden, is dropped without raising events.
                if (State != value && ShowCheckBox)
                {
                    _State = value;
                    // Undetermined is coerced when not allowed: setting Undetermined with
                    // AllowUndeterminedState false stores Unselected.
                    if (_State == AxCheckButtonState.Undetermined && AllowUndeterminedState == false)
                    {
                        _State = AxCheckButtonState.Unselected;
                    }
                    OnStateChanged(System.EventArgs.Empty);
                    // SelectedChanged fires on every state change, including Unselected to
                    // Undetermined, where Selected stays false.
                    this.OnSelectedChanged(System.EventArgs.Empty);
                    Invalidate();
                }
            }
        }

        void OnStateChanged(System.EventArgs e)
        {
            if (StateChanged != null)
            {
                StateChanged(this, e);
            }
        }

        public bool Selected
        {
            get
            {
                return (this.State == AxCheckButtonState.Selected);
            }
            set
            {
                // False maps to Unselected, so assigning false to an Undetermined button moves it
                // to Unselected.
                this.State = value ? AxCheckButtonState.Selected : AxCheckButtonState.Unselected;
            }
        }

        public WindowlessControl Content
        {
            get
            {
                return _Content;
            }
            set
            {
                if (Content != value)
                {
                    // The old content is unhooked and removed before the new one is attached, so a
                    // replaced control no longer drives this button's size.
                    if (Content != null)
                    {
                        Content.Resize -= new EventHandler(Content_Resize);
                        Content.DesiredSizeChanged -= new EventHandler(Content_DesiredSizeChanged);
                        _ContentContainer.RemoveControl(Content);
                    }
                    _Content = value;
                    if (Content != null)
                    {
                        Content.Resize += new EventHandler(Content_Resize);
                        Content.DesiredSizeChanged += new EventHandler(Content_DesiredSizeChanged);
                        _ContentContainer.AddControl(Content);
                        // Setting null leaves the button's current size as it is.
                        UpdateSizeFromContent();
                    }
                }
            }
        }

        protected override void OnAutoSizeChanged(EventArgs e)
        {
            if (_Label != null)
            {
                // Keeps the label's auto-sizing in step with the button's.
                _Label.AutoSize = this.AutoSize;
            }
            base.OnAutoSizeChanged(e);
        }

        public string Text
        {
            get
            {
                if (_Label == null)
                {
                    // With no label yet, Text reads as an empty string rather than null.
                    return "";
                }
                return _Label.Text;
            }
            set
            {
                // The label is created on first use and reused afterwards; assigning Text also
                // makes it the Content, replacing any other content control.
                if (_Label == null)
                {
                    _Label = new AxLabel {VerticalAlignment = AxStringAlignment.Center};
                }
                Content = _Label;
                _Label.AutoSize = this.AutoSize;
                _Label.Text = value;
            }
        }

        void Content_Resize(object sender, EventArgs e)
        {
            UpdateSizeFromContent();
        }

        void UpdateSizeFromContent()
        {
            // Runs only with AutoSize on; otherwise the button keeps its size and UpdateLayout
            // fits the content to it instead.
            if (this.AutoSize)
            {
                //Resize container to the size of the content
                _ContentContainer.Size = Content.Size;
                _ContentContainer.DesiredSize = Content.DesiredSize;

                // The offset is the box plus gap, e.g. 1 + 16 + 6 = 23 with the box shown, so
                // 40-wide content gives a button 63 wide; with CollapseCheckBox the offset is 1.
                float leftOffset = _ContentContainer.Left;

                //With manual layout, we do the sizes here.
                this.Size = new AxSizeF(leftOffset + _ContentContainer.Width, _ContentContainer.Height);
                this.DesiredSize = new AxSizeF(leftOffset + _ContentContainer.DesiredWidth, _ContentContainer.DesiredHeight);
            }
        }

        void Content_DesiredSizeChanged(object sender, System.EventArgs e)
        {
            this.Content.Size = Content.DesiredSize;
        }

        protected override void OnResize(System.EventArgs e)
        {
            // Recomputes box and content placement for the new size before the base class handles
            // the resize.
            UpdateLayout();
            base.OnResize(e);
        }

        void UpdateLayout()
        {
            // The box is 16×16 at x = 1; with Center set, its top is (Height - box height) / 2
            // clamped at 0, using the 16 from the previous layout, e.g. Height 20 gives 2 and
            // Height 10 gives 0; otherwise it sits at y = 1.
            _CheckBoxRectangle = new AxRectangleF(1, Center ? Math.Max((Height - _CheckBoxRectangle.Height) / 2, 0) : 1, 16, 16);
            _ContentContainer.Location = new AxPointF((CollapseCheckBox ? _CheckBoxRectangle.Left : (_CheckBoxRectangle.Right + 6)), _ContentContainer.Top);
            // The container fills the remaining width from its Left and the full height, and the
            // content is stretched to match.
            _ContentContainer.Size = new AxSizeF(Width - _ContentContainer.Left, Height);
            if (Content != null)
            {
                Content.Size = _ContentContainer.Size;
            }
        }

        void ContentContainer_MouseDoubleClicked(object sender, MouseEventArgs e)
        {
            // A double-click toggles only when SelectOnClick is off; with it on, the single clicks
            // already toggle the state.
            if (!SelectOnClick && SelectOnDoubleClick)
            {
                if (Enabled)
                {
                    SetStateOnClick();
                    e.Handled = true;
                }
            }
        }

        protected internal override void OnCommandKeyPressed(AxKeyEventArgs e)
        {
            if (e.KeyData == AxKeys.Space && SelectOnSpace)
            {
                // Space toggles like a click, and the event is marked handled before the base
                // class sees it.
                SetStateOnClick();
                e.Handled = true;
            }
            base.OnCommandKeyPressed(e);
        }

        protected override void OnClicked(ClickEventArgs e)
        {
            // With SelectOnClick off, a click toggles only if the press started inside the box and
            // the pointer is still over it.
            if (SelectOnClick || (this._CheckBoxRectangle.Contains(e.MouseDownLocation) && IsMouseOverCheckbox))
            {
                SetStateOnClick();
            }
            base.OnClicked(e);
        }

        public override void OnMouseDown(MouseEventArgs e)
        {
            if (SelectOnClick || IsMouseOverCheckbox)
            {
                // Capture is taken only when the press may toggle; OnMouseUp always clears it.
                this.Capture = true;
            }

            base.OnMouseDown(e);
        }

        public override void OnMouseUp(MouseEventArgs e)
        {
            Capture = false;
            base.OnMouseUp(e);
        }

        protected internal override void OnCaptureChanged(System.EventArgs e)
        {
            // Capture feeds the Captured paint state, so a change needs a repaint.
            Invalidate();
            base.OnCaptureChanged(e);
        }

        public override void OnIsMouseOverChanged(System.EventArgs e)
        {
            // IsMouseOver feeds the MouseOver look when SelectOnClick is on.
            Invalidate();
            base.OnIsMouseOverChanged(e);
        }

        private bool _IsMouseOverCheckbox;
        private bool IsMouseOverCheckbox
        {
            get
            {
                return _IsMouseOverCheckbox;
            }
            set
            {
                // Repaints only when the hover state actually flips, so moves that stay inside or
                // outside the box cost no repaint.
                if (_IsMouseOverCheckbox != value)
                {
                    _IsMouseOverCheckbox = value;
                    this.Invalidate();
                }
            }
        }

        ControlSize _ControlSize;

        public ControlSize ControlSize
        {
            get { return _ControlSize;}
            set
            {
                _ControlSize = value;

                if (_Label != null)
                {
                    _Label.ControlSize = value;
                }
            }
        }

        public override void OnMouseMove(MouseEventArgs e)
        {
            // Hover over the box is re-evaluated on every move, and leaving the control clears it.
            IsMouseOverCheckbox = _CheckBoxRectangle.Contains(e.Location);
            base.OnMouseMove(e);
        }

        public override void OnMouseLeave(System.EventArgs e)
        {
            IsMouseOverCheckbox = false;
            base.OnMouseLeave(e);
        }

        void SetStateOnClick()
        {
            // Disabled buttons and hidden boxes ignore clicks, space and double-clicks alike.
            if (!Enabled)
            {
                return;
            }
            if (ShowCheckBox == false)
            {
                return;
            }
            // Cycle: Unselected goes to Selected, Selected goes to Undetermined if allowed or else
            // Unselected, and Undetermined goes to Unselected.
            switch (State)
            {
                case AxCheckButtonState.Unselected:
                    State = AxCheckButtonState.Selected;
                    break;
                case AxCheckButtonState.Selected:
                    // A selected radio button stays selected when clicked again.
                    if (this is AxRadioButton)
                    {
                        return;
                    }
                    State = AllowUndeterminedState ? AxCheckButtonState.Undetermined : AxCheckButtonState.Unselected;
                    break;
                case AxCheckButtonState.Undetermined:
                    State = AxCheckButtonState.Unselected;
                    break;
                default:
                    // Any value outside the three handled states throws.
                    throw new ArgumentOutOfRangeException();
            }
        }

        protected virtual ControlType ControlType
        {
            // Subclasses override this to draw the box as another control type.
            get { return ControlType.Checkbox; }
        }


        public override Fill ForeGroundFill
        {
            set
            {
                if (_Label != null)
                {
                    // The fill is passed to the label too, so its text is drawn with the same fill
                    // as the button.
                    this._Label.ForeGroundFill = value;
                }
                base.ForeGroundFill = value;
            }
        }

        public override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (this.ShowCheckBox)
            {
                // Flags are combined: a focused, selected button under the pointer draws as Normal
                // | Selected | MouseOver | Focused.
                ControlState state = ControlState.Normal;
                if (Selected)
                {
                    state |= ControlState.Selected;
                }
                if (Capture)
                {
                    state |= ControlState.Captured;
                }
                if (Enabled == false)
                {
                    state |= ControlState.Disabled;
                }
                // With SelectOnClick on, hovering anywhere on the button shows the box as hovered,
                // since a click anywhere toggles it.
                if (IsMouseOverCheckbox || (SelectOnClick && IsMouseOver))
                {
                    state |= ControlState.MouseOver;
                }
                if (IsFocused)
                {
                    state |= ControlState.Focused;
                }
                var drawData = new ControlPaintData
                {
                    Context = ControlContext.Form,
                    ControlType = ControlType,
                    State = state,
                    TargetRectangle = _CheckBoxRectangle,
                    Text = "",
                };

                // Only the box rectangle is drawn here, with no text.
                AxPlatform.Theme.ControlPaint.DrawControl(e.Graphics, drawData);
            }
        }
    }
}
