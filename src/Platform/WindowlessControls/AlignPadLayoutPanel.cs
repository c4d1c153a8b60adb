/*
 * Hosts one child control inside padding and places it on each axis according to an alignment
 * mode. The child is whatever sits at index 0 of the control collection. Adding a child subscribes
 * to its Resize and DesiredSizeChanged events, and removing it unsubscribes. DoLayout does the
 * work and runs when padding changes, the panel resizes, a layout pass happens, a child is added,
 * or the content resizes in some modes. It first applies the content's desired size, then in Fit
 * mode sizes the panel around the content, then stretches and positions the content inside the
 * padded and margined area.
 */
using System;
using Quaratia.Platform.Drawing;

namespace Quaratia.Platform.WindowlessControls
{
    internal class AlignPadLayoutPanel<T> : WindowlessClickableControl where T : WindowlessControl
    {
        /// <summary>
        /// Backing field: assigning through Padding triggers a relayout, but writing this field
        /// directly does not.
        /// </summary>
        protected Borders _Padding;
        public Borders Padding
        {
            get { return _Padding; }
            set
            {
                _Padding = value;
                DoLayout();
            }
        }

        public LayoutAlignment HorizontalAlignment { get; set; }
        public LayoutAlignment VerticalAlignment { get; set; }

        public AlignPadLayoutPanel()
        {
            // With no content yet, DoLayout returns early here, so these assignments only set
            // initial state.
            Padding = Borders.Empty;
            HorizontalAlignment = LayoutAlignment.Fill;
            VerticalAlignment = LayoutAlignment.Fill;
        }

        public T Content
        {
            get
            {
                // Only the first child counts as content, and the cast throws if that child is not
                // a T.
                if (GetControlCount() > 0) return (T)GetControlAtIndex(0);
                return default(T);
            }
            set
            {
                // The setter clears existing children first, so afterwards only the assigned
                // control (or nothing, for null) is present.
                ClearControls();
                if (value != null) AddControl(value);
            }
        }

        protected override void OnControlAdded(AxControlEventArgs e)
        {
            // The cast throws if a control that is not a T is added. Events are hooked before
            // layout so later size changes of the new child are tracked.
            AttachEventsToContent((T)e.Control);
            DoLayout();
            base.OnControlAdded(e);
        }

        private void AttachEventsToContent(T control)
        {
            control.Resize += Content_Resize;
            control.DesiredSizeChanged += Content_DesiredSizeChanged;
        }

        private void RemoveEventsFromContent(T control)
        {
            control.Resize -= Content_Resize;
            control.DesiredSizeChanged -= Content_DesiredSizeChanged;
        }

        protected override void OnControlRemoved(AxControlEventArgs e)
        {
            RemoveEventsFromContent((T)e.Control);
            base.OnControlRemoved(e);
        }

        /// <summary>
        /// After base disposal, handlers are detached from each child still in Controls, so the
        /// children no longer hold references back to this panel.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
            foreach (var control in Controls)
            {
                RemoveEventsFromContent((T)control);
            }
        }

        /// <summary>
        /// When both axes are Near or Fill, a content resize affects neither the panel size nor the
        /// content position, so no relayout runs.
        /// </summary>
        private void Content_Resize(object sender, EventArgs e)
        {
            // The panel's size depends on the content's size in Fit mode, and the content's
            // position depends on its size in Center and Far modes.
            if (VerticalAlignment == LayoutAlignment.Fit ||
                HorizontalAlignment == LayoutAlignment.Fit ||
                VerticalAlignment == LayoutAlignment.Center ||
                HorizontalAlignment == LayoutAlignment.Center ||
                VerticalAlignment == LayoutAlignment.Far ||
                HorizontalAlignment == LayoutAlignment.Far)
                DoLayout();
        }

        private void Content_DesiredSizeChanged(object sender, EventArgs e)
        {
            SetSizeFromDesired();
        }

        /// <summary>
        /// Copies the content's desired size onto it, but only on axes not in Fill mode and only
        /// where the desired value is positive. Fill axes are sized by DoLayout from the available
        /// area instead. This assumes a child exists at index 0.
        /// </summary>
        private void SetSizeFromDesired()
        {
            var content = GetControlAtIndex(0);
            var desiredSize = content.DesiredSize;
            var desiredHeight = desiredSize.Height;
            var desiredWidth = desiredSize.Width;
            bool setHeight = desiredHeight > 0.0f &&
                VerticalAlignment != LayoutAlignment.Fill;
            bool setWidth = desiredWidth > 0.0f &&
                HorizontalAlignment != LayoutAlignment.Fill;
            if (setHeight || setWidth)
            {
                if (setHeight)
                {
                    if (setWidth)
                    {
                        // set everything.
                        content.Size = desiredSize;
                    }
                    else
                    {
                        // set just the height.
                        content.Height = desiredHeight;
                    }
                }
                else
                {
                    // set just the width.
                    content.Width = desiredWidth;
                }
            }
        }

        protected override void OnResize(EventArgs e)
        {
            DoLayout();
            base.OnResize(e);
        }

        protected override void OnPerformLayout(EventArgs e)
        {
            DoLayout();
            base.OnPerformLayout(e);
        }

        private void DoLayout()
        {
            // Layout is skipped while suspended, disposed, empty or hidden, so changes made in
            // those states take effect only on a later trigger.
            if (LayoutSuspended ||
                Disposed ||
                GetControlCount() == 0 ||
                !Visible)
                return;
            var content = GetControlAtIndex(0);
            // Desired size is applied first so the Fit calculation and the Center or Far offsets
            // below see the content's intended size.
            SetSizeFromDesired();
            if (HorizontalAlignment == LayoutAlignment.Fit)
            {
                // Uses the desired width if it is positive, otherwise the current width. For
                // example, desired 0, width 100, Padding.Width 10 and Margins.Width 4 give a panel
                // width of 114.
                var w = (content.DesiredWidth > 0.0f ? content.DesiredWidth : content.Width) + Padding.Width
                    + content.Margins.Width;
                DesiredWidth = Width = w;
            }
            if (VerticalAlignment == LayoutAlignment.Fit)
            {
                var h = (content.DesiredHeight > 0.0f ? content.DesiredHeight : content.Height) + Padding.Height
                    + content.Margins.Height;
                DesiredHeight = Height = h;
            }

            // The area the content may occupy is the display rectangle shrunk first by the panel's
            // padding and then by the content's margins.
            AxRectangleF available = Padding.GetInscribedRectangle(DisplayRectangle);
            AxRectangleF sizeAvailable = content.Margins.GetInscribedRectangle(available);

            // Despite its name, setBoth only governs the width. Both Fill and Fit stretch the
            // content to the available length, and in Fit the panel was just sized so that this
            // length matches the content.
            bool setBoth = HorizontalAlignment == LayoutAlignment.Fill ||
                HorizontalAlignment == LayoutAlignment.Fit;
            bool setHeight = VerticalAlignment == LayoutAlignment.Fill ||
                VerticalAlignment == LayoutAlignment.Fit;
            if (setHeight || setBoth)
            {
                if (setHeight)
                {
                    if (setBoth)
                    {
                        // set everything.
                        content.Size = new AxSizeF(sizeAvailable.Width, sizeAvailable.Height);
                    }
                    else
                    {
                        // set just the height.
                        content.Height = sizeAvailable.Height;
                    }
                }
                else
                {
                    // set just the width.
                    content.Width = sizeAvailable.Width;
                }
            }

            // The size captured after stretching drives the Center and Far offsets, so Near, Fill
            // and Fit only move the content.
            var rectangle = content.Rectangle;
            var newRect = content.Rectangle;
            switch (VerticalAlignment)
            {
                case LayoutAlignment.Near:
                case LayoutAlignment.Fill:
                case LayoutAlignment.Fit:
                    newRect.Y = sizeAvailable.Y;
                    break;
                case LayoutAlignment.Center:
                    newRect.Y = GetCenterLocation(sizeAvailable.Top, sizeAvailable.Bottom, rectangle.Height);
                    break;
                case LayoutAlignment.Far:
                    newRect.Y = sizeAvailable.Bottom - rectangle.Height;
                    break;
                default:
                    // Any value outside the five handled modes throws.
                    throw new ArgumentOutOfRangeException();
            }
            switch (HorizontalAlignment)
            {
                case LayoutAlignment.Near:
                case LayoutAlignment.Fill:
                case LayoutAlignment.Fit:
                    newRect.X = sizeAvailable.X;
                    break;
                case LayoutAlignment.Center:
                    newRect.X = GetCenterLocation(sizeAvailable.Left, sizeAvailable.Right, rectangle.Width);
                    break;
                case LayoutAlignment.Far:
                    newRect.X = sizeAvailable.Right - rectangle.Width;
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
            content.Rectangle = newRect;
        }

        /// <summary>
        /// Result is truncated toward zero to a whole unit. For example, near 0, far 100 and length
        /// 25 give 50 − 12.5 = 37.5, which becomes 37.
        /// </summary>
        private float GetCenterLocation(float near, float far, float lengthToCenter)
        {
            return (int)((near + far) / 2f - lengthToCenter / 2f);
        }
    }

    /// <summary>
    /// Non-generic form whose content may be any WindowlessControl.
    /// </summary>
    internal class AlignPadLayoutPanel : AlignPadLayoutPanel<WindowlessControl>
    {
    }
}
