/*
 * Stacks child controls along one axis, top to bottom by default or left to right when Vertical is
 * false, placing each after the previous visible child with its margins plus Spacing, stretching
 * children across the other axis, and deriving the panel's own desired size from them.
 * UpdateControls does the layout and runs on layout passes, orientation changes, child add and
 * remove, and the child visibility, resize and desired-size events subscribed in OnControlAdded.
 * Three flags stop feedback loops between the panel's own size writes and the handlers those
 * writes trigger.
 */
#region Using Directives

using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

using Quaratia.Platform.Drawing;

#endregion

namespace Quaratia.Platform.WindowlessControls
{
    internal class StackLayoutPanel : WindowlessClickableControl, IEnumerable<WindowlessControl>
    {
        #region Public properties

        /// <summary>
        /// Gap added after each visible child along the stacking axis but not after the last one;
        /// it also becomes the panel's length when no child is visible.
        /// </summary>
        public float Spacing { get; set; }

        private bool _Vertical = true;

        /// <summary>
        /// The layout is rerun only when the value actually changes.
        /// </summary>
        public bool Vertical
        {
            get
            {
                return _Vertical;
            }

            set
            {
                if (_Vertical != value)
                {
                    _Vertical = value;
                    UpdateControls();
                }
            }
        }

        protected override void OnPerformLayout(EventArgs e)
        {
            UpdateControls();
            base.OnPerformLayout(e);
        }

        /// <summary>
        /// When set, OnPaint outlines the panel and each child for debugging.
        /// </summary>
        public bool GridLinesVisible { get; set; }

        #endregion

        #region Private/Protected Methods

        /// <summary>
        /// Cross-axis desired size (width when vertical, height when horizontal) last set from
        /// outside; UpdateControls uses it as the minimum for the cross size it computes.
        /// </summary>
        private float _BaseDesiredSize;
        /// <summary>
        /// True while UpdateControls writes the panel's own desired size, so OnDesiredSizeChanged
        /// does not take the computed value as a new base.
        /// </summary>
        private bool _DesiredSizeChangedGuard;

        protected override void OnDesiredSizeChanged(EventArgs e)
        {
            if (!_DesiredSizeChangedGuard)
            {
                _BaseDesiredSize = !Vertical
                    ? DesiredHeight
                    : DesiredWidth;
            }
            base.OnDesiredSizeChanged(e);
        }

        /// <summary>
        /// Children are placed at a running offset plus their leading margin and take their desired
        /// length when it is positive; hidden children are still placed but neither advance the
        /// offset nor widen the cross size. Example, vertical, Spacing 4, zero margins, visible
        /// children of desired height 20 and 30: the first sits at Y 0 and the offset becomes 24,
        /// the second sits at Y 24 with bottom 54, so the desired height is 54.
        /// </summary>
        private void UpdateControls()
        {
            if (LayoutSuspended || Disposed)
            {
                return;
            }

            var count = GetControlCount();
            WindowlessControl lastcontrol = null;
            if (Vertical)
            {
                var size = 0f;
                var maxwidth = _BaseDesiredSize;
                for (var i = 0; i < count; ++i)
                {
                    var control = GetControlAtIndex(i);
                    control.Y = size + control.Margins.Top;
                    if (control.DesiredHeight > 0)
                    {
                        control.Height = control.DesiredHeight;
                    }
                    if (control.Visible)
                    {
                        lastcontrol = control;
                        size = control.Bottom + control.Margins.Bottom + Spacing;
                        maxwidth = Math.Max(maxwidth, control.DesiredWidth + control.Margins.Width);
                    }
                }

                _DesiredSizeChangedGuard = true;
                // With no visible child both operands are null, so the height falls back to
                // Spacing.
                var h = lastcontrol?.Bottom + lastcontrol?.Margins.Bottom ?? Spacing;
                // A zero cross size leaves the width untouched and updates only the height.
                if (maxwidth > 0)
                {
                    DesiredSize = new AxSizeF(maxwidth, h);
                }
                else
                {
                    DesiredHeight = h;
                }
                // A nested panel does not resize itself, since the parent's UpdateControls copies
                // positive desired sizes onto its children along its stacking axis; _ResizeGuard
                // keeps this self-resize from restretching children in OnResize.
                if (!(ParentControl is StackLayoutPanel))
                {
                    _ResizeGuard = true;
                    Height = DesiredHeight;
                    _ResizeGuard = false;
                }

                _DesiredSizeChangedGuard = false;
            }
            else
            {
                var size = 0f;
                var maxheight = _BaseDesiredSize;
                for (var i = 0; i < count; ++i)
                {
                    var control = GetControlAtIndex(i);
                    control.X = size + control.Margins.Left;
                    if (control.DesiredWidth > 0)
                    {
                        control.Width = control.DesiredWidth;
                    }
                    if (control.Visible)
                    {
                        lastcontrol = control;
                        size = control.Right + control.Margins.Right + Spacing;
                        maxheight = Math.Max(maxheight, control.DesiredHeight + control.Margins.Height);
                    }
                }

                _DesiredSizeChangedGuard = true;
                var h = lastcontrol?.Right + lastcontrol?.Margins.Right ?? Spacing;
                // Here the test is on the summed width: when it is positive both dimensions are
                // set, otherwise only DesiredWidth.
                if (h > 0)
                {
                    DesiredSize = new AxSizeF(h, maxheight);
                }
                else
                {
                    DesiredWidth = h;
                }
                if (!(ParentControl is StackLayoutPanel))
                {
                    _ResizeGuard = true;
                    Width = DesiredWidth;
                    _ResizeGuard = false;
                }

                _DesiredSizeChangedGuard = false;
            }
            Invalidate(false);
        }

        #endregion

        #region Control Collection management functions

        public void AddControls(params WindowlessControl[] controls)
        {
            AddControls((IEnumerable<WindowlessControl>)controls);
        }

        /// <summary>
        /// UpdateControls returns early while layout is suspended, so the per-child layout in
        /// OnControlAdded is skipped during the batch.
        /// </summary>
        public void AddControls(IEnumerable<WindowlessControl> controls)
        {
            SuspendLayout();
            foreach (var control in controls)
            {
                AddControl(control);
            }
            ResumeLayout();
        }

        /// <summary>
        /// Places the new child right after the child preceding it by index, whether or not that
        /// one is visible, and stretches it across the panel minus its margins, before the full
        /// layout pass and event subscription.
        /// </summary>
        protected override void OnControlAdded(AxControlEventArgs e)
        {
            var control = e.Control;
            var index = GetControlIndex(control);
            var last = index > 0
                ? GetControlAtIndex(index - 1)
                : null;
            var m = control.Margins;
            if (Vertical)
            {
                control.Location = last != null
                    ? new AxPointF(m.Left, last.Bottom + last.Margins.Bottom + m.Top)
                    : new AxPointF(m.Left, m.Top);
                control.Width = Width - m.Width;
            }
            else
            {
                control.Location = last != null
                    ? new AxPointF(last.Right + last.Margins.Right, m.Top)
                    : new AxPointF(m.Left, m.Top);
                control.Height = Height - m.Height;
            }

            UpdateControls();
            AttachEventsToControl(e.Control);
            base.OnControlAdded(e);
        }

        private void AttachEventsToControl(WindowlessControl control)
        {
            control.VisibleChanged += SubControl_VisibleChanged;
            control.Resize += SubControl_Resize;
            control.DesiredSizeChanged += SubControl_DesiredSizeChanged;
        }

        private void RemoveEventsFromControl(WindowlessControl control)
        {
            control.VisibleChanged -= SubControl_VisibleChanged;
            control.Resize -= SubControl_Resize;
            control.DesiredSizeChanged -= SubControl_DesiredSizeChanged;
        }

        /// <summary>
        /// Detaches the handlers from every remaining child so their events no longer reach this
        /// panel.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
            foreach (var control in this.Controls)
            {
                RemoveEventsFromControl(control);
            }
        }

        /// <summary>
        /// Lays out the remaining children before detaching the handlers from the removed one.
        /// </summary>
        protected override void OnControlRemoved(AxControlEventArgs e)
        {
            var control = e.Control;
            UpdateControls();
            RemoveEventsFromControl(control);
            base.OnControlRemoved(e);
        }

        //When a sub control resizes, resize it to fit the layout panel.
        private bool _SubControlResizeGuard = false;

        /// <summary>
        /// Pins the sender to the panel's cross size and leading margin; the guard stops the Resize
        /// this raises on the sender from re-entering, and OnResize sets it while stretching
        /// children itself.
        /// </summary>
        private void SubControl_Resize(object sender, EventArgs e)
        {
            if (_SubControlResizeGuard)
            {
                return;
            }
            _SubControlResizeGuard = true;
            var control = (WindowlessControl)sender;
            if (Vertical)
            {
                control.Width = Width - control.Margins.Width;
                control.X = control.Margins.Left;
            }
            else
            {
                control.Height = Height - control.Margins.Height;
                control.Y = control.Margins.Top;
            }
            UpdateControls();
            _SubControlResizeGuard = false;
        }

        private void SubControl_DesiredSizeChanged(object sender, EventArgs e)
        {
            UpdateControls();
        }

        private void SubControl_VisibleChanged(object _sender, EventArgs _e)
        {
            UpdateControls();
        }

        #endregion

        #region Logic for auto resizing controls

        private bool _ResizeGuard = false;

        /// <summary>
        /// Lets OnResize stretch children even when the resize came from UpdateControls fitting the
        /// panel to its content.
        /// </summary>
        public bool ForceResize { get; set; }

        /// <summary>
        /// Stretches every child across the cross axis with layout suspended and the child resize
        /// handler muted, skipping this when the panel is fitting itself to its content unless
        /// ForceResize is set.
        /// </summary>
        protected override void OnResize(EventArgs e)
        {
            if (!_ResizeGuard || ForceResize)
            {
                _SubControlResizeGuard = true;
                SuspendLayout();
                if (Vertical)
                {
                    foreach (var control in this.Controls)
                    {
                        control.Width = Width - control.Margins.Width;
                    }
                }
                else
                {
                    foreach (var control in this.Controls)
                    {
                        control.Height = Height - control.Margins.Height;
                    }
                }
                ResumeLayout();
                _SubControlResizeGuard = false;
            }

            base.OnResize(e);
        }

        #endregion

        /// <summary>
        /// Only the setter is overridden: the fill is pushed to every current child before being
        /// stored on the panel.
        /// </summary>
        public override Fill ForeGroundFill
        {
            set
            {
                foreach (var control in this.Controls)
                {
                    control.ForeGroundFill = value;
                }
                base.ForeGroundFill = value;
            }
        }

        /// <summary>
        /// Debug outlines take a new color from GetNextDebugColor on each paint, with a 2-unit pen
        /// around DisplayRectangle and a default-width pen around each child's rectangle.
        /// </summary>
        public override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (GridLinesVisible)
            {
                var debugcolor = ColorFunctions.GetNextDebugColor();
                var pen = new AxPen(debugcolor, 2f);
                e.Graphics.DrawRectangle(pen, DisplayRectangle);
                pen = new AxPen(debugcolor);
                foreach (var control in this.Controls)
                {
                    e.Graphics.DrawRectangle(pen, control.Rectangle);
                }
            }
        }

        public IEnumerator<WindowlessControl> GetEnumerator()
        {
            foreach (var control in this.Controls)
            {
                yield return control;
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        /// <summary>
        /// Appends the child count to the base text, giving ": 3" for three children.
        /// </summary>
        public override string ToString()
        {
            return base.ToString() + ": " + GetControlCount();
        }
    }
}
