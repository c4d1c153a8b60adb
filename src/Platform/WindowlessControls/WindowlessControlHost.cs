/*
 * Hosts a list of top-level windowless controls on a native surface and routes mouse, wheel, drag,
 * keyboard, paint and focus events to them, keeping a scroll offset over the content. Incoming
 * host points are shifted by ScrollLocation into content coordinates. The topmost matching
 * top-level control, or the capture control, is picked, and the event is forwarded down the child
 * tree with a preview pass going inward and a handling pass coming back out. Hover and drag
 * enter/leave notifications come from walking the old and new innermost controls up to their
 * common ancestor. ScrollToLocation clamps every scroll, hands the move to subclass hooks, raises
 * Scrolled and replays a mouse move so hover state follows the content. Screen conversion,
 * capture, cursor, invalidation and tooltips are abstract and supplied by subclasses, while a
 * static _FocusedHost is shared by all host instances.
 */
using System;
using System.Collections.Generic;
using Quaratia.Platform.Controls;
using Quaratia.Platform.Drawing;
using Quaratia.Platform.Component.Menus;
using Quaratia.Constants;
using Quaratia.Linq;
using System.Linq;

namespace Quaratia.Platform.WindowlessControls
{
    /// <summary>
    /// Base for platform hosts. Subclasses supply the native pieces (screen mapping, capture,
    /// cursor, invalidation, popups), and this class keeps the control list, scroll state, hover,
    /// tab order and focus bookkeeping.
    /// </summary>
    internal abstract class WindowlessControlHost
    {
        /// <summary>
        /// Top-level controls in z-order. Paint walks the list forward, so later entries draw on
        /// top, and hit tests walk it in reverse, so later entries win.
        /// </summary>
        private List<WindowlessControl> _Controls = new List<WindowlessControl>();
        private bool _Visible = true;



        /// <summary>
        /// Innermost control found under the pointer by the last enter/leave pass. It is the
        /// baseline for the next diff, for cursor restore and for IsTopMouseOverControl.
        /// </summary>
        private WindowlessControl _LastMouseOverControl;
        private bool _RespondToMouseWheel = true;
        /// <summary>
        /// Offset of the visible view into the full content. Adding it to a host point gives
        /// content (host-absolute) coordinates, and subtracting it goes the other way.
        /// </summary>
        private AxPointF _ScrollLocation = AxPointF.Empty;




        private IWindowlessHostingProvider _HostingProvider;
        /// <summary>
        /// Total content size. It is compared against ScrollViewSize to decide whether scrolling is
        /// possible and how far.
        /// </summary>
        private AxSizeF _ScrollFullSize = AxSizeF.Empty;
        public event EventHandler UndoUpdateRequested;


        /// <summary>
        /// The tab list and the mouse-down list both start empty. The mouse-down list is readonly
        /// and is only ever cleared, never replaced.
        /// </summary>
        protected WindowlessControlHost()
        {
            TabControls = new List<WindowlessControl>();
            _CurrentMouseDownControls = new List<WindowlessClickableControl>();
        }

        /// <summary>
        /// Provider handed to every ScrollPanel in the tree. Controls added later receive it
        /// through AddControl.
        /// </summary>
        public IWindowlessHostingProvider HostingProvider
        {
            get
            {
                return _HostingProvider;
            }
            set
            {

                // The field is stored before the walk, because SetHostingProvider reads the
                // property back for each panel.
                _HostingProvider = value;

                foreach (WindowlessControl c in Controls)
                    SetHostingProvider(c);
            }
        }

        /// <summary>
        /// Raises UndoUpdateRequested synchronously to whatever handlers are attached. Nothing
        /// happens when no handler is attached.
        /// </summary>
        public void RequestUndoUpdate()
        {
            if (UndoUpdateRequested != null)
                UndoUpdateRequested(this, EventArgs.Empty);
        }


        /// <summary>
        /// Takes the current view size as the anchoring baseline, so the next DoHost_Resize
        /// measures growth from the new native host rather than an older size.
        /// </summary>
        protected virtual void OnNativeHostChanged()
        {
            _OldScrollViewSize = ScrollViewSize;
        }

        public bool Visible
        {
            get
            {
                return _Visible;
            }
            set
            {
                // VisibleChanged is raised only on an actual change. Assigning the same value
                // again is silent.
                if (_Visible != value)
                {
                    _Visible = value;
                    OnVisibleChanged(EventArgs.Empty);
                }
            }
        }
        public bool RenderTreeMode { get; protected set; }



        public IEnumerable<WindowlessControl> Controls
        {
            get
            {
                return _Controls;
            }
        }

        /// <summary>
        /// Forwards a container resize to each top-level control only. Children are left to their
        /// parents.
        /// </summary>
        public void OnContainerResize()
        {
            foreach (WindowlessControl c in Controls)
                c.OnHostContainerResize();
        }


        /// <summary>
        /// Iterates over a ToList snapshot because RemoveControl removes from _Controls during the
        /// loop. Every top-level control is removed and disposed.
        /// </summary>
        public virtual void DoHost_Cleanup()
        {
            foreach (WindowlessControl c in Controls.ToList())
                RemoveControl(c, true);

            // The static focus is cleared only when it points at this host, so another host's
            // focus survives this cleanup.
            if (_FocusedHost == this)
                _FocusedHost = null;

            TabControls.Clear();
            _CurrentMouseDownControls.Clear();
            _LastMouseOverControl = null;
            _LastDragOverControl = null;

            FocusedControl = null;
            CaptureControl = null;
        }

        /// <summary>
        /// Runs the action immediately on the caller's thread. The method is virtual, so a subclass
        /// can replace this with deferred execution.
        /// </summary>
        public virtual void BeginInvoke(AxAction action)
        {
            action();
        }

        protected virtual void OnControlAdded(WindowlessControl control)
        { }

        protected virtual void OnControlRemoved(WindowlessControl control)
        { }

        /// <summary>
        /// Host is set before the control joins the list and before the subclass hook runs, so
        /// OnControlAdded sees a fully attached control. Appending makes the new control the
        /// topmost for both painting and hit testing.
        /// </summary>
        public void AddControl(WindowlessControl control)
        {
            control.Host = this;
            _Controls.Add(control);

            SetHostingProvider(control);

            OnControlAdded(control);
            Invalidate(control);


        }

        /// <summary>
        /// Acts only when the control was actually in the list, so removing an absent or already
        /// removed control does nothing. Focus is dropped while Host is still set, and the control
        /// is disposed last, after the subclass hook and the invalidation.
        /// </summary>
        public void RemoveControl(WindowlessControl control, bool dispose)
        {
            if (_Controls.Remove(control))
            {
                control.LoseFocus();
                control.Host = null;

                OnControlRemoved(control);
                Invalidate(control);

                if (dispose)
                    control.Dispose();
            }

        }


        public WindowlessControl CaptureControl { get; private set; }

        /// <summary>
        /// CaptureHost is called even when the same control already holds capture. Only the control
        /// losing capture gets OnCaptureChanged, and the new one is not notified.
        /// </summary>
        public void Capture(WindowlessControl control)
        {
            CaptureHost();
            if (CaptureControl == control)
                return;

            var oldControl = CaptureControl;

            CaptureControl = control;

            if (oldControl != null)
                oldControl.OnCaptureChanged(EventArgs.Empty);
        }

        /// <summary>
        /// Clears the capture control without calling OnCaptureChanged on it, then releases the
        /// native capture.
        /// </summary>
        public void ReleaseCapture()
        {
            CaptureControl = null;
            ReleaseHostCapture();
        }

        /// <summary>
        /// Sums X and Y up the parent chain. For example, a child at (5,5) inside a parent at
        /// (10,20) with no further parent gives (15,25).
        /// </summary>
        private static AxPointF GetAbsoluteLocation(WindowlessControl c)
        {
            AxPointF p = AxPointF.Empty;

            while (c != null)
            {
                p = new AxPointF(p.X + c.X, p.Y + c.Y);
                c = c.ParentControl;
            }
            return p;
        }

        /// <summary>
        /// Converts a visible host point to control-local coordinates by adding the scroll offset
        /// and subtracting the control's absolute location. For example, host (100,50) with scroll
        /// (0,30) and a control at absolute (20,60) gives (80,20).
        /// </summary>
        public AxPointF PointToControl(AxPointF point, WindowlessControl control)
        {
            AxPointF loc = GetAbsoluteLocation(control);
            return new AxPointF(point.X - loc.X + _ScrollLocation.X, point.Y - loc.Y + _ScrollLocation.Y);
        }

        /// <summary>
        /// Walks up the parents adding each Location, which gives unscrolled content coordinates. A
        /// null control returns the point unchanged.
        /// </summary>
        public static AxPointF PointToHostAbsolute(AxPointF point, WindowlessControl control)
        {
            while (control != null)
            {
                point = point + control.Location;
                control = control.ParentControl;
            }
            return point;
        }

        /// <summary>
        /// Subtracts the scroll offset, so the result is where the point currently appears in the
        /// host's visible area.
        /// </summary>
        public AxPointF PointToHostScrolled(AxPointF point, WindowlessControl control)
        {
            AxPointF hostAbsoluteLocation = PointToHostAbsolute(point, control);
            return new AxPointF(hostAbsoluteLocation.X - _ScrollLocation.X, hostAbsoluteLocation.Y - _ScrollLocation.Y);
        }

        /// <summary>
        /// Local point to screen point, going through content coordinates, then visible host
        /// coordinates, then the subclass's screen mapping.
        /// </summary>
        public AxPointF PointToScreen(AxPointF point, WindowlessControl control)
        {
            AxPointF hostPoint = PointToHostScrolled(point, control);
            return HostPointToScreenPoint(hostPoint);
        }

        protected abstract AxPointF HostPointToScreenPoint(AxPointF hostPoint);

        /// <summary>
        /// Inverse of PointToScreen: screen point to host point, then to control-local coordinates
        /// through PointToControl.
        /// </summary>
        public AxPointF PointToClient(AxPointF point, WindowlessControl control)
        {
            AxPointF hostPoint = ScreenPointToHostPoint(point);
            return PointToControl(hostPoint, control);
        }
        protected abstract AxPointF ScreenPointToHostPoint(AxPointF p);

        /// <summary>
        /// A point is treated as a zero-size rectangle at that location.
        /// </summary>
        public void ShowContextMenu(WindowlessControl control, AxPointF point, ContextMenu menu)
        {
            ShowContextMenu(control, new AxRectangleF(point, AxSizeF.Empty), menu);
        }

        /// <summary>
        /// Only the rectangle's location is converted to screen coordinates and its size is kept.
        /// HostingProvider must be set before this is called.
        /// </summary>
        public void ShowContextMenu(WindowlessControl control, AxRectangleF rect, ContextMenu menu)
        {
            rect.Location = PointToScreen(rect.Location, control);
            HostingProvider.ShowContextMenu(menu, rect, false);
        }


        /// <summary>
        /// When false, DoHost_MouseWheel still routes the wheel to child controls but never scrolls
        /// the host itself.
        /// </summary>
        public bool RespondToMouseWheel
        {
            get
            {
                return _RespondToMouseWheel;
            }
            set
            {
                _RespondToMouseWheel = value;
            }
        }

        /// <summary>
        /// Assignment goes through ScrollToLocation clamping, so reading the property afterward can
        /// give a different value than the one assigned. Equal values skip the call entirely.
        /// </summary>
        public AxPointF ScrollLocation
        {
            get
            {
                return _ScrollLocation;
            }
            set
            {
                if (!value.Equals(_ScrollLocation))
                    ScrollToLocation(value);
            }
        }

        public AxRectangleF ScrollViewRectangle
        {
            get
            {
                return new AxRectangleF(ScrollLocation, ScrollViewSize);
            }
        }

        /// <summary>
        /// On a real change the event is raised first, then the scroll position is refitted, so
        /// shrinking content pulls the view back inside the new bounds.
        /// </summary>
        public AxSizeF ScrollFullSize
        {
            get
            {
                return _ScrollFullSize;
            }
            set
            {
                if (!_ScrollFullSize.Equals(value))
                {
                    _ScrollFullSize = value;
                    OnScrollFullSizeChanged(EventArgs.Empty);
                    FitScrollLocation();
                }
            }
        }

        /// <summary>
        /// Caps each axis at full minus view. For example, full height 1000, view 300 and scroll Y
        /// 900 becomes 700. When the content is smaller than the view on an axis, that axis goes to
        /// 0. The property setter makes this a no-op when nothing changes.
        /// </summary>
        public void FitScrollLocation()
        {
            AxPointF fitScrollPoint = new AxPointF(Math.Min(ScrollLocation.X, ScrollFullSize.Width - ScrollViewSize.Width),
                                                   Math.Min(ScrollLocation.Y, ScrollFullSize.Height - ScrollViewSize.Height));
            if (ScrollFullSize.Width < ScrollViewSize.Width)
                fitScrollPoint.X = 0;
            if (ScrollFullSize.Height < ScrollViewSize.Height)
                fitScrollPoint.Y = 0;

            ScrollLocation = fitScrollPoint;
        }

        public event EventHandler BeforeInvalidate;
        public event EventHandler VisibleChanged;

        public event EventHandler<ScrollEventArgs> Scrolled;
        public event EventHandler ScrollViewChanged;
        public event EventHandler ScrollFullSizeChanged;

        protected virtual void OnScrolled(ScrollEventArgs e)
        {
            if (Scrolled != null)
                Scrolled(this, e);
        }

        protected virtual void OnScrollViewChanged(EventArgs e)
        {
            if (ScrollViewChanged != null)
                ScrollViewChanged(this, e);
        }

        protected virtual void OnScrollFullSizeChanged(EventArgs e)
        {
            if (ScrollFullSizeChanged != null)
                ScrollFullSizeChanged(this, e);
        }

        protected virtual void OnBeforeInvalidate(EventArgs e)
        {
            if (BeforeInvalidate != null)
                BeforeInvalidate(this, e);
        }

        protected virtual void OnVisibleChanged(EventArgs e)
        {
            if (VisibleChanged != null)
                VisibleChanged(this, e);
        }

        /// <summary>
        /// The rectangle is in content coordinates. The top check runs before the bottom check, so
        /// a rectangle taller than the view ends up bottom-aligned. The result reports that a move
        /// was requested, even if clamping then leaves the location unchanged.
        /// </summary>
        public bool ScrollRectIntoView(AxRectangleF rect, bool scrollHorizontally = false)
        {
            var viewRect = ScrollViewRectangle;

            bool didScroll = false;
            if (rect.Top < viewRect.Top)
            {
                viewRect.Y = rect.Y;
                didScroll = true;
            }

            if (rect.Bottom > viewRect.Bottom)
            {
                // Aligns the rectangle's bottom with the view's bottom. For example, view height
                // 300 and a rectangle from Y 400 to 450 gives view Y 150.
                viewRect.Y = rect.Bottom - viewRect.Height;
                didScroll = true;
            }

            if (scrollHorizontally)
            {
                //Horizontal
                if (rect.Left < viewRect.Left)
                {
                    viewRect.X = rect.X;
                    didScroll = true;
                }


                if (rect.Right > viewRect.Right)
                {
                    viewRect.X = rect.Right - viewRect.Width;
                    didScroll = true;
                }
            }
            // Always assigned. The setter skips the scroll when the location is unchanged.
            ScrollLocation = viewRect.Location;


            return didScroll;
        }


        /// <summary>
        /// Uses the control's content-absolute location. Moving Y up by 10 and growing the height
        /// by 20 leaves a 10-unit margin above and below it. Only vertical scrolling is requested.
        /// </summary>
        public void ScrollControlIntoView(WindowlessControl control)
        {
            var rect = control.Rectangle;
            var location = PointToHostAbsolute(AxPointF.Empty, control);
            rect.Location = location;
            rect.Y -= 10;
            rect.Height += 20;
            ScrollRectIntoView(rect);
        }


        /// <summary>
        /// View size at the last resize or native host change. It is the old size DoHost_Resize
        /// anchors against.
        /// </summary>
        private AxSizeF _OldScrollViewSize;


        /// <summary>
        /// Clamps a requested location, stores it, then notifies. For example, with full height
        /// 1000, view 300 and old Y 100: a request for 900 differs by 800, which exceeds the 700
        /// maximum, so it becomes 700. A request for 750 leaves only 250 below, so it is pulled up
        /// by 50 to 700.
        /// </summary>
        public void ScrollToLocation(AxPointF newLocation)
        {
            AxPointF oldLocation = _ScrollLocation;
            float yDiff = Math.Abs(newLocation.Y - oldLocation.Y);
            AxSizeF viewSize = ScrollViewSize;
            AxSizeF fullSize = ScrollFullSize;
            // The range is truncated to an integer, and Math.Abs keeps it non-negative when the
            // content is smaller than the view. That case is then forced to 0 below.
            double maxScrollY = (int)Math.Abs(fullSize.Height - viewSize.Height);
            if (yDiff > maxScrollY)
            {
                newLocation.Y = (newLocation.Y < oldLocation.Y ? 0 : (int)maxScrollY);
            }

            if (fullSize.Height < viewSize.Height)
                newLocation.Y = 0;


            // Room left below the new top. If the view is taller than that room, the location is
            // pulled up so the view ends exactly at the content bottom, but never above 0.
            float diffBottom = fullSize.Height - (newLocation.Y);
            if (viewSize.Height > diffBottom)
            {
                newLocation.Y -= (int)(viewSize.Height - (diffBottom));
                if (newLocation.Y < 0) newLocation.Y = 0;
            }

            float xDiff = Math.Abs(newLocation.X - oldLocation.X);
            int maxScrollX = (int)Math.Abs(fullSize.Width - viewSize.Width);
            if (xDiff > maxScrollX)
            {
                newLocation.X = (newLocation.X < oldLocation.X) ? 0 : maxScrollX;
            }


            if (fullSize.Width < viewSize.Width)
                newLocation.X = 0;


            float diffRight = fullSize.Width - newLocation.X;
            if (viewSize.Width > diffRight)
            {
                newLocation.X -= (int)(viewSize.Width - (diffRight));
                if (newLocation.X < 0) newLocation.X = 0;
            }


            // The final guards catch negative requests that passed the range checks. For example,
            // scrolling from Y 100 to -50 is only a 150 difference and ends here as 0.
            if (newLocation.Y < 0)
                newLocation.Y = 0;

            if (newLocation.X < 0)
                newLocation.X = 0;





            // The field is stored before the callbacks, so ScrollVertical, ScrollHorizontal and
            // Scrolled handlers all read the new location. Vertical is handled before horizontal,
            // and a synthetic mouse move then refreshes hover because the content moved under a
            // still pointer.
            _ScrollLocation = newLocation;
            if (newLocation != oldLocation)
            {
                if (newLocation.Y != oldLocation.Y)
                    ScrollVertical(newLocation.Y, oldLocation.Y);
                if (newLocation.X != oldLocation.X)
                    ScrollHorizontal(newLocation.X, oldLocation.X);
                OnScrolled(new ScrollEventArgs(oldLocation, newLocation));
                DoMouseMoveIfNecessary();
            }
        }

        protected abstract void ScrollVertical(float newLocY, float oldLocY);
        protected abstract void ScrollHorizontal(float newLocX, float oldLocX);

        /// <summary>
        /// Visible area size. It is read by the clamping, fitting, wheel and resize anchoring code.
        /// </summary>
        public abstract AxSizeF ScrollViewSize { get; }
        public abstract AxSizeF ContainerSize { get; }


        /// <summary>
        /// Only ScrollPanel instances receive the provider, but the recursion visits every
        /// descendant so nested panels are reached too.
        /// </summary>
        private void SetHostingProvider(WindowlessControl c)
        {
            if (c is ScrollPanel)
            {
                ((ScrollPanel)c).SetHostingProvider(HostingProvider);
            }
            foreach (var v in c.Controls)
                SetHostingProvider(v);
        }

        /// <summary>
        /// Controls get the wheel first. Separate argument objects carry the preview and handle
        /// flags, and either one marks the wheel as handled by a child.
        /// </summary>
        protected void DoHost_MouseWheel(MouseEventArgs e)
        {
            AxPointF p = e.Location;

            bool childHandled = false;
            WindowlessControl control = GetOutermostOrCaptureControlAt(p);

            if (control != null)
            {
                AxPointF cp = PointToControl(p, control);
                var pmea = new MouseEventArgs(e, cp);
                var mea = new MouseEventArgs(e, cp);
                SendMouseEventToControlsAtPoint(control, cp, (c, pea) => c.OnPreviewMouseWheel(pea), (c, mea2) => c.OnMouseWheel(mea2), mea, pmea);
                childHandled = mea.Handled || pmea.Handled;
            }

            if (!childHandled)
            {

                AxPointF scrollToPoint;



                // The host scrolls only when allowed and when the content overflows the view on at
                // least one axis. The wheel values are subtracted, so a positive vertical value
                // moves the view toward the top. Only this branch sets e.Handled, and child
                // handling is not copied back to e.
                if (RespondToMouseWheel && (ScrollFullSize.Width > ScrollViewSize.Width || ScrollFullSize.Height > ScrollViewSize.Height))
                {
                    scrollToPoint = ScrollLocation;

                    scrollToPoint.Y -= e.ScrollVerticalValue;
                    scrollToPoint.X -= e.ScrollHorizontalValue;

                    ScrollToLocation(scrollToPoint);
                    e.Handled = true;
                }
            }

        }

        public event EventHandler<MouseEventArgs> MouseDown;

        /// <summary>
        /// Host-level event raised before any child routing. DoHost_MouseDown skips it when the
        /// preview already handled the press.
        /// </summary>
        public void OnMouseDown(MouseEventArgs e)
        {
            if (MouseDown != null)
            {
                MouseDown(this, e);
            }

        }

        public event EventHandler<MouseEventArgs> PreviewMouseDown;

        public void OnPreviewMouseDown(MouseEventArgs e)
        {
            if (PreviewMouseDown != null)
            {
                PreviewMouseDown(this, e);
            }

        }

        /// <summary>
        /// The host-level preview and MouseDown events fire before focus is taken. The press
        /// reaches child controls only if FocusHost succeeds and CancelMouseEvents is not set, and
        /// a Handled flag from the host-level handlers does not block child routing.
        /// </summary>
        public void DoHost_MouseDown(MouseEventArgs e)
        {
            AxPointF p = e.Location;
            OnPreviewMouseDown(e);
            if (!e.Handled)
                OnMouseDown(e);
            if (!FocusHost() || e.CancelMouseEvents)
            {
                e.Handled = true;
                return;
            }

            // Hover is refreshed before routing, so enter notifications precede the press at a new
            // position.
            DoMouseEnterAndLeave(e);
            WindowlessControl control = GetOutermostOrCaptureControlAt(p);
            if (control != null)
            {
                AxPointF childPoint = PointToControl(p, control);
                var eargs = new MouseEventArgs(e, childPoint);
                var eargs2 = new MouseEventArgs(e, childPoint);



                SendMouseEventToControlsAtPoint(control, childPoint,
                                                (c, pea) => c.OnPreviewMouseDown(pea),
                                                (c, mea) => c.OnMouseDown(mea),
                                                eargs2, eargs);
                // The handled flag from the handling pass is merged into e. The preview pass's
                // flag is not merged.
                e.Handled |= eargs.Handled;
            }

        }

        /// <summary>
        /// Routes the release like the press, then resets every control registered during the
        /// press, whether or not the release landed on it. Capture is not released here.
        /// </summary>
        protected void DoHost_MouseUp(MouseEventArgs e)
        {
            AxPointF p = e.Location;

            var control = GetOutermostOrCaptureControlAt(p);
            if (control != null)
            {
                AxPointF childPoint = PointToControl(p, control);
                var eargs = new MouseEventArgs(e, childPoint);
                var peargs = new MouseEventArgs(e, childPoint);

                SendMouseEventToControlsAtPoint(control, childPoint,
                                                (c, pea) => c.OnPreviewMouseUp(pea),
                                                (c, mea) => c.OnMouseUp(mea),
                                                peargs, eargs);
            }


            foreach (WindowlessClickableControl c in _CurrentMouseDownControls)
                c.ClearMouseDown();
            _CurrentMouseDownControls.Clear();
        }

        /// <summary>
        /// Clickable controls that registered during a press. The list is emptied on each mouse up.
        /// </summary>
        private readonly List<WindowlessClickableControl> _CurrentMouseDownControls;

        /// <summary>
        /// Duplicates are not checked, so a control registered twice gets ClearMouseDown twice.
        /// </summary>
        internal void AddCurrentMouseDownControl(WindowlessClickableControl control)
        {
            _CurrentMouseDownControls.Add(control);
        }

        public bool IsTopMouseOverControl(WindowlessControl control)
        {
            return (_LastMouseOverControl == control);
        }

        /// <summary>
        /// Builds a button-less move at the current pointer position. The position is converted to
        /// host coordinates and truncated to integers. It is called after every scroll so hover
        /// tracks the moved content.
        /// </summary>
        public void DoMouseMoveIfNecessary()
        {
            var p = ScreenPointToHostPoint(CurrentMousePosition);
            DoHost_MouseMove(new MouseEventArgs(AxMouseButtons.None, 0, (int)p.X, (int)p.Y, 0, 0));
        }

        public abstract AxPointF CurrentMousePosition { get; }

        /// <summary>
        /// The shared static MouseLoc records the position in visible host coordinates, before
        /// scroll is added.
        /// </summary>
        protected void DoHost_MouseMove(MouseEventArgs e)
        {
            AxPointF p = e.Location;
            WindowlessControl.MouseLoc = p;



            DoMouseEnterAndLeave(e);
            WindowlessControl control = GetOutermostOrCaptureControlAt(p);
            if (control != null)
            {
                AxPointF childPoint = PointToControl(p, control);
                var eargs = new MouseEventArgs(e, childPoint);
                var eargs2 = new MouseEventArgs(e, childPoint);

                SendMouseEventToControlsAtPoint(control, childPoint,
                                                (c, pea) => c.OnPreviewMouseMove(pea),
                                                (c, mea) => c.OnMouseMove(mea),
                                                eargs2, eargs);
            }
        }

        /// <summary>
        /// The coordinates lie far outside normal control bounds, so the enter/leave pass resolves
        /// to no control (a captured control's bounds check fails too). Leave notifications then go
        /// up the whole previous chain.
        /// </summary>
        protected void DoHost_MouseLeave()
        {
            MouseEventArgs e = new MouseEventArgs(AxMouseButtons.None, 0, int.MinValue + 1, int.MinValue + 1, 0, 0);
            DoMouseEnterAndLeave(e);
            HideToolTip();
        }

        protected void DoHost_MouseDoubleClick(MouseEventArgs e)
        {
            var control = GetOutermostOrCaptureControlAt(e.Location);
            if (control != null)
            {
                AxPointF childPoint = PointToControl(e.Location, control);
                var eargs = new MouseEventArgs(e, childPoint);
                var eargs2 = new MouseEventArgs(e, childPoint);

                SendMouseEventToControlsAtPoint(control, childPoint,
                                                (c, pea) => c.OnPreviewMouseDoubleClicked(pea),
                                                (c, mea) => c.OnMouseDoubleClicked(mea),
                                                eargs2, eargs);
                e.Handled |= eargs.Handled;
            }
        }

        /// <summary>
        /// The order matters. View listeners are notified, the scroll is refitted to the new view,
        /// the top-level controls are anchored by comparing the new size with the old, and then the
        /// old size is updated so the next resize measures from here.
        /// </summary>
        protected void DoHost_Resize()
        {
            OnScrollViewChanged(EventArgs.Empty);
            FitScrollLocation();
            WindowlessControl.DoAnchoringForResize(ScrollViewSize, _OldScrollViewSize, this.Controls);
            _OldScrollViewSize = ScrollViewSize;
        }

        /// <summary>
        /// Collects c1 and its ancestors, then walks c2 upward and returns the first control found
        /// in that set. A control counts as its own ancestor. For example, for A&gt;B&gt;C and
        /// A&gt;D the result is A. The result is null if either control is null or the two share no
        /// root.
        /// </summary>
        private static WindowlessControl GetCommonAncestor(WindowlessControl c1, WindowlessControl c2)
        {
            var controlsC1 = new List<WindowlessControl>();

            while (c1 != null)
            {
                controlsC1.Add(c1);
                c1 = c1.ParentControl;
            }

            while (c2 != null)
            {
                if (controlsC1.Contains(c2))
                    return c2;
                c2 = c2.ParentControl;
            }


            return null;
        }

        /// <summary>
        /// Hit tests in content coordinates. Leave notifications go innermost-first from the old
        /// control up to, but not including, the common ancestor. Enter notifications then go
        /// outermost-first down to the new innermost control.
        /// </summary>
        private void DoMouseEnterAndLeave(MouseEventArgs e)
        {
            WindowlessControl c = GetCurrentMouseOverControl(e.Location + ScrollLocation);

            if (c == _LastMouseOverControl)
                return;

            WindowlessControl commonAncestor = GetCommonAncestor(_LastMouseOverControl, c);

            WindowlessControl temp = _LastMouseOverControl;
            while (temp != commonAncestor)
            {
                temp.OnMouseLeave(EventArgs.Empty);
                temp = temp.ParentControl;
            }


            // The cursor is reset to the ancestor's cursor, or the default with no ancestor,
            // before the enter loop sets each entered control's cursor. The innermost cursor is
            // the one that remains.
            SetCursor(commonAncestor != null ? commonAncestor.Cursor : AxCursor.Default);
            if (_LastMouseOverControl != null)
                _LastMouseOverControl.OnAirspaceLeave(EventArgs.Empty);

            var controls = new List<WindowlessControl>();
            temp = c;
            while (temp != commonAncestor)
            {
                controls.Add(temp);
                temp = temp.ParentControl;
            }

            controls.Reverse();

            foreach (WindowlessControl control in controls)
            {
                // Hidden controls on the path skip OnMouseEnter but still apply their cursor.
                if (control.Visible)
                    control.OnMouseEnter(e);
                SetCursor(control.Cursor);
            }


            // Airspace notifications go only to the exact innermost controls, not to the ancestors
            // between them.
            WindowlessControl.SetMouseOverControlForToolTip(c);
            if (c != null)
                c.OnAirspaceEnter(EventArgs.Empty);
            _LastMouseOverControl = c;
        }

        public static bool Finding = false;

        /// <summary>
        /// While capture is held, hover is either the capture control, when the point lies inside
        /// its host-absolute rectangle, or nothing. Its children never become hover targets.
        /// </summary>
        private WindowlessControl GetCurrentMouseOverControl(AxPointF point)
        {
            if (CaptureControl != null)
            {
                if (!CaptureControl.RectangleOnHostAbsolute().Contains(point))
                    return null;
                return CaptureControl;
            }
            return GetInnermostControlAt(point);
        }

        private delegate void MouseEventDelegate(WindowlessControl control, MouseEventArgs mouseEArgs);

        private delegate void DragEventDelegate(WindowlessControl control, AxDragEventArgs mouseEArgs);



        /// <summary>
        /// The preview pass tunnels from this control inward, and a handled preview stops
        /// everything and returns this control, so no handling pass runs. Otherwise the topmost
        /// visible child containing the point is recursed into with fresh arguments in the child's
        /// coordinates. Once a descendant returns a handler, this control's handling delegate is
        /// skipped, so handling bubbles innermost-first and stops at the first handler.
        /// </summary>
        private static WindowlessControl SendMouseEventToControlsAtPoint(WindowlessControl control,
                                                                         AxPointF point,
                                                                         MouseEventDelegate previewDelegate,
                                                                         MouseEventDelegate onMouseDelegate,
                                                                         MouseEventArgs previewEArgs,
                                                                         MouseEventArgs onMouseEArgs)
        {
            previewDelegate(control, previewEArgs);

            if (previewEArgs.Handled)
            {
                return control;
            }


            WindowlessControl c = control
                .Controls.ReverseEnumerable()
                .Where(c1 => c1.Rectangle.Contains(point) && c1.Visible).FirstOrDefault();

            if (c != null)
            {
                AxPointF childPoint = point - c.Location;
                var peargs = new MouseEventArgs(previewEArgs, childPoint);
                var eargs = new MouseEventArgs(onMouseEArgs, childPoint);
                var clickableControl = SendMouseEventToControlsAtPoint(c, childPoint, previewDelegate, onMouseDelegate, peargs, eargs);
                // Both flags are copied back whether or not the child handled them, so the
                // callers' argument objects reflect the deepest outcome.
                onMouseEArgs.Handled = eargs.Handled;
                previewEArgs.Handled = peargs.Handled;

                if (clickableControl != null)
                {
                    return clickableControl;
                }

            }

            onMouseDelegate(control, onMouseEArgs);
            return (onMouseEArgs.Handled) ? control : null;

        }


        /// <summary>
        /// The clip rectangle is shifted into content coordinates. Each visible top-level control
        /// it touches is painted in list order, so later controls overlay earlier ones.
        /// </summary>
        protected void DoHost_Paint(PaintEventArgs e)
        {
            IGraphics g = e.Graphics;
            AxRectangleF clip = e.ClipRectangle;
            clip.Location = clip.Location + ScrollLocation;

            foreach (WindowlessControl c in _Controls)
            {
                if (c.Visible)
                {
                    AxRectangleF intersect = DrawingFunctions.Intersect(clip, c.Rectangle);
                    if (intersect != AxRectangleF.Empty)
                    {
                        // The graphics state is saved and restored around each control, so
                        // translations do not pile up from one control to the next.
                        IGraphicsState gState = g.Save();

                        g.TranslateTransform(c.Location.X, c.Location.Y);

                        // The clip is handed to the control in its own coordinates, with the full
                        // clip size kept rather than the intersection.
                        AxRectangleF clipRect = new AxRectangleF(clip.X - c.X, clip.Y - c.Y, clip.Width, clip.Height);
                        PaintEventArgs pe = new PaintEventArgs(g, clipRect);
                        WindowlessControl.PaintControl(c, pe);

                        g.Restore(gState);
                    }
                }
            }
        }


        /// <summary>
        /// Capture wins regardless of the point. Otherwise the point is shifted by scroll and the
        /// last-listed visible top-level control containing it is returned, or null.
        /// </summary>
        private WindowlessControl GetOutermostOrCaptureControlAt(AxPointF p)
        {
            if (CaptureControl != null)
                return CaptureControl;
            var point = new AxPointF(p.X + ScrollLocation.X, p.Y + ScrollLocation.Y);
            foreach (var c in _Controls.ReverseEnumerable())
            {
                var rect = c.Rectangle;

                if (rect.ContainsPoint(point) && c.Visible)
                    return c;
            }

            return null;
        }

        /// <summary>
        /// The point must already be in content coordinates. Both callers add ScrollLocation before
        /// calling.
        /// </summary>
        private WindowlessControl GetInnermostControlAt(AxPointF p)
        {
            AxPointF point = p;

            return GetInnermostControlAtHelper(point, null, Controls);
        }

        /// <summary>
        /// At each level the topmost visible child containing the point is descended into, with the
        /// point converted to that child's coordinates. The deepest match is returned, or null when
        /// no top-level control contains the point. A hidden child does not block a visible sibling
        /// underneath it.
        /// </summary>
        private WindowlessControl GetInnermostControlAtHelper(AxPointF point,
                                                              WindowlessControl current,
                                                              IEnumerable<WindowlessControl> controls)
        {

            foreach (var c in controls.ReverseEnumerable())
            {
                if (!c.Visible)
                    continue;

                AxRectangleF rect = c.Rectangle;
                if (rect.ContainsPoint(point))
                    return GetInnermostControlAtHelper(point - c.Location, c, c.Controls);
            }

            return current;
        }

        /// <summary>
        /// The old control loses focus before the new one takes it. A target without a host throws.
        /// Any failure inside TabTo is rethrown with both controls' ParentString attached and the
        /// original exception kept as inner.
        /// </summary>
        private void TabFromTo(WindowlessControl tabFrom, WindowlessControl tabTo)
        {
            if (tabFrom != null)
                tabFrom.LoseFocus();


            if (tabTo != null)
            {
                if (tabTo.Host == null)
                {
                    throw new NullReferenceException(string.Format("Host is null - TabFrom:{0}, TabTo:{1}", tabFrom == null ? "Null" : tabFrom.ParentString, tabTo.ParentString));
                }

                try
                {

                    tabTo.TabTo();
                }
                catch (Exception ex)
                {
                    throw new Exception(string.Format("Caught Excpetion - TabFrom:{0}, TabTo:{1}", tabFrom == null ? "Null" : tabFrom.ParentString, tabTo.ParentString), ex);
                }

            }

        }

        /// <summary>
        /// Cycles through TabControls from the focused control's index and skips non-tabbable
        /// entries. For example, with 5 entries and focus at 3, a forward tab checks 4, then 0, 1
        /// and 2. The focused control itself is never chosen.
        /// </summary>
        protected bool Tab(bool Forward)
        {
            if (TabControls == null)
                return false;


            int currentIndex = 0;
            WindowlessControl currentControl = null;
            if (FocusedControl != null)
            {
                currentControl = FocusedControl;
                currentIndex = TabControls.IndexOf(FocusedControl);
            }

            //If the current control isn't found just start over from the beginning
            WindowlessControl tabTo = null;
            if (Forward)
            {
                for (int i = currentIndex + 1; i < TabControls.Count; i++)
                {
                    if (TabControls[i].Tabbable)
                    {
                        tabTo = TabControls[i];
                        break;
                    }
                }

                if (tabTo == null)
                {
                    for (int i = 0; i < currentIndex; i++)
                    {
                        if (TabControls[i].Tabbable)
                        {
                            tabTo = TabControls[i];
                            break;
                        }
                    }
                }
            }
            else
            {
                for (int i = currentIndex - 1; i >= 0; i--)
                {
                    if (TabControls[i].Tabbable)
                    {
                        tabTo = TabControls[i];
                        break;
                    }
                }

                if (tabTo == null)
                {
                    for (int i = TabControls.Count - 1; i > currentIndex; i--)
                    {
                        if (TabControls[i].Tabbable)
                        {
                            tabTo = TabControls[i];
                            break;
                        }
                    }
                }
            }

            // Without a focused control, or with no other tabbable control, nothing moves and
            // false is returned, which lets the key fall through to other handling.
            if (currentControl == null || tabTo == null)
                return false;


            TabFromTo(currentControl, tabTo);
            return true;
        }

        /// <summary>
        /// Flat tab sequence built by SetUpTabs. It can also be replaced wholesale, and Tab
        /// tolerates null.
        /// </summary>
        public List<WindowlessControl> TabControls { get; set; }

        /// <summary>
        /// Rebuilds the sequence as a depth-first pre-order: each control comes before its
        /// ControlsInTabOrder children, and top-level controls follow list order. Non-tabbable
        /// controls are included and filtered later by Tab, so this must be rerun after the tree
        /// changes.
        /// </summary>
        public void SetUpTabs()
        {
            TabControls.Clear();
            foreach (WindowlessControl root in _Controls)
            {
                AddAllControlsInHierarchy(root);
            }
        }

        private void AddAllControlsInHierarchy(WindowlessControl control)
        {
            TabControls.Add(control);
            foreach (WindowlessControl c in control.ControlsInTabOrder)
            {
                AddAllControlsInHierarchy(c);
            }
        }


        /// <summary>
        /// The setter is private, so focus changes go through Focus, LoseFocus, cleanup or
        /// SetFocusedNativeControlContainer.
        /// </summary>
        public WindowlessControl FocusedControl
        {
            get
            {
                return _FocusedControl;
            }
            private set
            {
                _FocusedControl = value;
            }
        }

        /// <summary>
        /// Records the native container as focused without calling FocusHost or the adapter, for
        /// cases where the native control already holds focus.
        /// </summary>
        internal void SetFocusedNativeControlContainer(NativeControlContainer control)
        {
            _FocusedControl = control;
        }

        /// <summary>
        /// Focuses the native adapter only when that container is the recorded focused control. Any
        /// other container is ignored.
        /// </summary>
        internal void SyncFocusToNativeControl(NativeControlContainer control)
        {
            if (control == _FocusedControl)
            {
                control.Adapter.Focus();
            }
        }

        /// <summary>
        /// Setter-only and a no-op here. Subclasses may override it.
        /// </summary>
        public virtual bool IsFocusScope
        {
            set
            {
            }
        }

        /// <summary>
        /// When another host holds the shared focus, this host calls FocusHost and the previous
        /// host is then refocused to take it back. When no host held it, the static is reset to
        /// null. In every case this host's FocusedControl is cleared.
        /// </summary>
        public void LoseFocus()
        {
            if (_FocusedHost != this)
            {
                WindowlessControlHost hostToRestore = _FocusedHost;
                FocusHost();
                if (hostToRestore != null)
                    hostToRestore.FocusHost();
                else
                    _FocusedHost = null;
            }
            else
            {

                FocusHost();
            }

            FocusedControl = null;
        }

        public void Focus(WindowlessControl control)
        {

            // Host focus comes first, then the native adapter's focus for native containers, and
            // only then the record of the new focused control.
            FocusHost();
            var nc = control as NativeControlContainer;
            if (nc != null && nc.Adapter != null)
                nc.Adapter.Focus();

            FocusedControl = control;
        }

        public abstract void ShowToolTip(WindowlessControl control, float x, float y, string s);
        public abstract void HideToolTip();
        public abstract void ShowPopUpContainer(PopupContainerInfo info);
        public abstract void HidePopUpContainer();
        public abstract void AddNativeControl(NativeControlContainer container);
        public abstract void SyncNativeControlProperties(NativeControlContainer container);
        public abstract void RemoveNativeControl(NativeControlContainer container);

        public abstract void SetCursor(AxCursor cursor);
        public abstract void DisappearingAnimation();

        /// <summary>
        /// Used by AddControl and RemoveControl to repaint the area a control occupies.
        /// </summary>
        public abstract void Invalidate(WindowlessControl control);
        public abstract void Invalidate(AxRectangleF rect, WindowlessControl control);
        /// <summary>
        /// Native pointer capture. Capture and ReleaseCapture pair these calls with the
        /// CaptureControl bookkeeping.
        /// </summary>
        protected abstract void CaptureHost();
        protected abstract void ReleaseHostCapture();


        /// <summary>
        /// Shared by every host instance. It marks which host currently owns keyboard focus.
        /// </summary>
        protected static WindowlessControlHost _FocusedHost;


        /// <summary>
        /// Same inward preview and outward handling flow as the mouse version. Here the child is
        /// the first in list order whose rectangle contains the point, with no visibility check.
        /// Only Effect is copied back from the child arguments, not Handled.
        /// </summary>
        private WindowlessControl SendDragEventToControlsAtPoint(WindowlessControl control, AxPointF point, DragEventDelegate previewDelegate, DragEventDelegate onDragDelegate, AxDragEventArgs previewEArgs, AxDragEventArgs onDragEArgs)
        {
            previewDelegate(control, previewEArgs);

            if (previewEArgs.Handled)
            {
                return control;
            }


            WindowlessControl c = control.Controls.Select(c1 => new { c = c1, childRect = c1.Rectangle }).Where(x => x.childRect.Contains(point)).Select(x => x.c).FirstOrDefault();

            if (c != null)
            {


                AxPointF childPoint = point - c.Location;
                var dpeargs = new AxDragEventArgs(previewEArgs.Data, previewEArgs.AllowedEffect, previewEArgs.Effect, childPoint.X, childPoint.Y);
                var eargs = new AxDragEventArgs(onDragEArgs.Data, onDragEArgs.AllowedEffect, onDragEArgs.Effect, childPoint.X, childPoint.Y);
                var clickableControl = SendDragEventToControlsAtPoint(c, childPoint, previewDelegate, onDragDelegate, dpeargs, eargs);
                previewEArgs.Effect = dpeargs.Effect;
                onDragEArgs.Effect = eargs.Effect;
                if (clickableControl != null)
                {
                    return clickableControl;
                }

            }




            onDragDelegate(control, onDragEArgs);
            return (onDragEArgs.Handled) ? control : null;

        }

        /// <summary>
        /// Drag locations arrive in screen coordinates and are converted to host coordinates first.
        /// The same e object serves both passes, so preview and drop share effect and handled
        /// state.
        /// </summary>
        protected void DoHost_DragDrop(AxDragEventArgs e)
        {
            var screenPoint = (AxPointF)e.Location;
            AxPointF p = ScreenPointToHostPoint(screenPoint);
            var control = GetOutermostOrCaptureControlAt(p);
            if (control != null)
            {
                AxPointF childPoint = PointToControl(p, control);
                var deargs = e;
                var eargs = e;
                SendDragEventToControlsAtPoint(control, childPoint,
                                                (c, pea) => c.OnPreviewDragDrop(pea),
                                                (c, mea) => c.OnDragDrop(mea),
                                                deargs, eargs);
            }
            // The drag-over tracking is reset without sending DragLeave, so the next drag starts
            // with a full enter chain.
            _LastDragOverControl = null;
        }

        /// <summary>
        /// DragLeave goes to the last drag-over control and every ancestor up to the root,
        /// innermost first.
        /// </summary>
        protected void DoHost_DragLeave()
        {
            if (_LastDragOverControl != null)
            {
                WindowlessControl c = _LastDragOverControl;
                while (c != null)
                {
                    c.OnDragLeave(EventArgs.Empty);
                    c = c.ParentControl;
                }


                _LastDragOverControl = null;
            }

        }


        /// <summary>
        /// Enter and leave are resolved before routing. The handling delegate copies Effect and
        /// Handled into e, so e reflects the last control whose OnDragOver ran: the innermost one
        /// first, then each ancestor until one handles the drag.
        /// </summary>
        protected void DoHost_DragOver(AxDragEventArgs e)
        {
            DoDragEnterAndLeave(e);
            var screenPoint = (AxPointF)e.Location;
            AxPointF p = ScreenPointToHostPoint(screenPoint);
            var control = GetOutermostOrCaptureControlAt(p);
            if (control != null)
            {
                AxPointF childPoint = PointToControl(p, control);
                var eargs = new AxDragEventArgs(e.Data, e.AllowedEffect, e.Effect, childPoint.X, childPoint.Y);
                var eargs2 = new AxDragEventArgs(e.Data, e.AllowedEffect, e.Effect, childPoint.X, childPoint.Y);

                SendDragEventToControlsAtPoint(control, childPoint,
                                                (c, pea) => c.OnPreviewDragOver(pea),
                                                (c, dea) =>
                                                {
                                                    c.OnDragOver(dea);
                                                    e.Effect = dea.Effect;
                                                    e.Handled = dea.Handled;
                                                },
                                                eargs2, eargs);
            }
        }

        /// <summary>
        /// Mirrors the mouse enter/leave pass in content coordinates, without cursor or airspace
        /// handling. DragEnter receives the original event, whose location is still in screen
        /// coordinates.
        /// </summary>
        private void DoDragEnterAndLeave(AxDragEventArgs e)
        {
            AxPointF screenPoint = (AxPointF)e.Location;
            AxPointF p = ScreenPointToHostPoint(screenPoint);

            WindowlessControl c = GetInnermostControlAt(p + ScrollLocation);
            if (c == _LastDragOverControl)
                return;

            WindowlessControl commonAncestor = (_LastDragOverControl != null && c != null) ? GetCommonAncestor(_LastDragOverControl, c) : null;

            WindowlessControl temp = _LastDragOverControl;
            while (temp != commonAncestor)
            {
                temp.OnDragLeave(EventArgs.Empty);
                temp = temp.ParentControl;
            }




            var controls = new List<WindowlessControl>();
            temp = c;
            while (temp != commonAncestor)
            {
                controls.Add(temp);
                temp = temp.ParentControl;
            }

            controls.Reverse();

            foreach (WindowlessControl control in controls)
            {
                control.OnDragEnter(e);
            }

            _LastDragOverControl = c;
        }


        public abstract AxDragDropEffects DoDragDrop(AxDataObject data, AxDragDropEffects effects);

        public abstract IGraphics CreateGraphics();
        private WindowlessControl _LastDragOverControl;

        private WindowlessControl _FocusedControl;

        /// <summary>
        /// Releasing Space clears the platform-wide Space flag that DoHost_CommandKeyPressed sets.
        /// Key up goes only to the first top-level control, not to the focused control.
        /// </summary>
        public void DoHost_KeyUp(AxKeyEventArgs e)
        {
            if (e.KeyCode == AxKeys.Space)
            {
                AxPlatform.PlatformServices.Space = false;
            }

            if (Controls.IsEmpty())
                return;

            WindowlessControl c = Controls.First();
            c.OnKeyUp(e);
        }

        /// <summary>
        /// Text input is delivered only to the first top-level control, and nothing happens when
        /// the list is empty.
        /// </summary>
        protected void DoHost_TextInput(AxTextInputEventArgs e)
        {
            if (Controls.IsEmpty())
                return;

            WindowlessControl c = Controls.First();
            c.OnTextInput(e);
        }


        public abstract bool FocusHost();
        /// <summary>
        /// The key bubbles from the given control, or the focused one, up through its parents until
        /// handled. With neither, each top-level control is tried in order. Unhandled keys then go
        /// to the hosting provider, and finally Tab or Shift+Tab moves focus.
        /// </summary>
        public void DoHost_CommandKeyPressed(AxKeyEventArgs e, WindowlessControl control = null)
        {
            if (e.KeyCode == AxKeys.Space)
            {
                AxPlatform.PlatformServices.Space = true;
            }

            //Sending this event to the focused control
            control = control ?? FocusedControl;
            if (control != null)
            {
                CommandKeyPressedOnControl(control, e);
            }
            else
            {
                foreach (WindowlessControl c in Controls)
                {
                    CommandKeyPressedOnControl(c, e);
                    if (e.Handled)
                        break;
                }
            }

            if (!e.Handled && HostingProvider != null)
                e.Handled = HostingProvider.ProcessCommandKey(e.KeyData);

            if (!e.Handled)
            {
                switch (e.KeyData)
                {
                    case AxKeys.Tab: e.Handled = Tab(true); break;
                    case AxKeys.Tab | AxKeys.Shift: e.Handled = Tab(false); break;
                }
            }
        }

        /// <summary>
        /// Recursion stops at the first handler or at a control with no parent. Null controls and
        /// already handled events are ignored.
        /// </summary>
        public static void CommandKeyPressedOnControl(WindowlessControl control, AxKeyEventArgs e)
        {
            if (e.Handled || control == null)
                return;
            control.OnCommandKeyPressed(e);
            if (control.ParentControl != null)
                CommandKeyPressedOnControl(control.ParentControl, e);
        }
     
        /// <summary>
        /// Names the host type and its first top-level control, or "None" when it has no controls.
        /// </summary>
        public override string ToString()
        {
            return GetType().Name + " - Control:" + (Controls.IsEmpty() ? "None" : Controls.First().ToString());
        }

        /// <summary>
        /// Sets the cursor and raises the flag. Nothing in this class reads the flag. It is
        /// protected, so subclasses can consult it.
        /// </summary>
        public void HijackCursor(AxCursor cursor)
        {
            SetCursor(cursor);
            CursorHijacked = true;
        }

        protected bool CursorHijacked = false;
        /// <summary>
        /// Restores the cursor of the last hovered control, or the default cursor when nothing is
        /// hovered.
        /// </summary>
        public void ReleaseCursor()
        {
            CursorHijacked = false;
            SetCursor(_LastMouseOverControl != null ? _LastMouseOverControl.Cursor : AxCursor.Default);
        }

        public abstract void Update();
        /// <summary>
        /// Paint-node hooks do nothing in the base class. They are virtual so subclasses can track
        /// paint nodes themselves.
        /// </summary>
        public virtual void Invalidate(IPaintNode node, bool recurse = false)
        { }
        public virtual void RegisterPaintNode(IPaintNode node)
        { }
        public virtual void UnregisterPaintNode(IPaintNode node, bool recurse = true, bool delayCompleteRemove = false)
        { }
        public virtual void UpdatePaintNodeLocation(IPaintNode node)
        { }
        /// <summary>
        /// Abstract pair that lets subclasses suspend and resume invalidation.
        /// </summary>
        public abstract void ResumeInvalidate();
        public abstract void SuspendInvalidate();
    };
}
