/*
 * Base control for a tree of windowless controls that share one WindowlessControlHost. Each
 * control keeps its own child list, location, size and its own visible and enabled flags; the
 * effective Visible and Enabled values are combined with the parent's, and change notifications
 * cascade down to the children they affect. Setting Host on a control passes it down the whole
 * subtree, and hit testing, painting, invalidation, capture, focus and coordinate conversion all
 * go through that host. A counter nests layout suspension, and resuming it runs layout children
 * first and then rebuilds the host's tab list. Static state and one shared timer drive tooltips
 * across all controls: a tooltip shows after a delay, hides after a duration, and shows at once
 * when the pointer moves to another tooltip within a short buffer.
 */
using System;
using System.Collections.Generic;
using Quaratia.Platform.Drawing;
using Quaratia.Platform.Controls;

using Quaratia.Linq;
using System.Linq;
using System.Diagnostics;
using Quaratia.Linq.Collections;

namespace Quaratia.Platform.WindowlessControls
{
    /// <summary>
    /// WindowlessControl is the base class for all the framework controls.  All controls have at
    /// least the ability to position, measure and paint themselves as well as have a height,
    /// width, tooltip, background and fireground.  Coordinates are always relative to the
    /// parent control - unless the returned value is suffixed with AbsoluteHost or ScreenAbsolute.
    /// Most of this should look familiar because it is based on Windows Forms.
    /// </summary>
    [DebuggerDisplay("{ToString()} {Location}, {Size}")]
    class WindowlessControl : System.IDisposable, Quaratia.Platform.Drawing.IPaintNode
    {
        #region Member Varables and CTOR

        // Set this to a value so that if another ToolTip occurs during it, it will show the new one
        public const int TOOL_TIP_BUFFER_MS = 500;
        // The WindowlessControlHost is the control that hosts all the windowless controls.  It defines
        // the canvas that handles mouse movements, rendering and event handling.  Yeah its a big deal.
        protected WindowlessControlHost _Host;

        /// <summary>
        /// Set through the protected ParentControl setter, which also records the parent as the
        /// paint-tree parent node.
        /// </summary>
        private WindowlessControl _ParentControl;
        /// <summary>
        /// Own flag for drop targets; the public AllowDrop getter also needs AllowDragDrop, so this
        /// flag alone does not make a control a drop target.
        /// </summary>
        private bool _AllowDrop = true;
        /// <summary>
        /// Own flag for drag sources; it starts false, so by default AllowDragDrop and therefore
        /// AllowDrop are both false.
        /// </summary>
        private bool _AllowDragDrop;
        /// <summary>
        /// Read by InsertControl, which grows the control to fit a newly inserted child only while
        /// this is true.
        /// </summary>
        private bool _AutoSize;
        /// <summary>
        /// Nesting counter: each SuspendLayout adds one and each ResumeLayout takes one away, so
        /// layout resumes only when the calls balance out.
        /// </summary>
        private int _SuspendLayoutCount;

        // Keeps track of live objects of each type that are active.  If this gets higher than
        // some expected number it probably means our logic for tossing controls isnt working.
        static readonly List<Dictionary<Type, int>> _LiveObjectsDictionaryList = new List<Dictionary<Type, int>>();

        /// <summary>
        /// One timer shared by every control; the tooltip logic reuses it both for the delay before
        /// showing and for the time a tooltip stays visible.
        /// </summary>
        static readonly ITimer TOOL_TIP_TIMER = AxPlatform.TimerProvider.GetTimer();
        /// <summary>
        /// Last pointer location; ShowCurrentToolTip converts it into the tooltip control's
        /// coordinates to place the tooltip.
        /// </summary>
        public static AxPointF MouseLoc;

        /// <summary>
        /// Own visibility flag; the Visible getter also takes the parent chain into account.
        /// </summary>
        bool _VisibleState = true;
        /// <summary>
        /// Own enabled flag; the Enabled getter combines it with the parent and EnabledOverride.
        /// </summary>
        bool _EnabledState = true;
        /// <summary>
        /// Own tab flag; the Tabbable getter also needs the control to be visible and enabled.
        /// </summary>
        private bool _Tabbable;

        /// <summary>
        /// Child list in z-order: painting walks it front to back, so later entries paint on top,
        /// and hit testing walks it in reverse to find the topmost child.
        /// </summary>
        private readonly List<WindowlessControl> _Controls = new List<WindowlessControl>();
        private AxPointF _Location;
        private AxSizeF _Size;
        /// <summary>
        /// Size the control asks for, kept apart from the actual Size; setting it raises only
        /// DesiredSizeChanged and does not resize the control.
        /// </summary>
        private AxSizeF _DesiredSize;
        private Borders _Margins;
        #endregion
        /// <summary>
        /// Sets the tooltip timings from the theme, a black foreground on a transparent background,
        /// a top-left anchor (so anchoring leaves the control alone), no border, and no tab stop.
        /// </summary>
        public WindowlessControl()
        {
            ToolTipShowTime = AxPlatform.Theme.ToolTipDefaultShowTime;
            ToolTipDuration = AxPlatform.Theme.ToolTipDefaultDuration;

            ForeGroundFill = new SolidFill(Quaratia.Platform.Drawing.AxColor.Black);
            BackGroundFill = new SolidFill(Quaratia.Platform.Drawing.AxColor.Transparent);
            Anchor = Position.TopLeft;
            BorderStyle = AxBorderStyle.None;
            Tabbable = false;
        }
        /// <summary>
        /// The chain of controls from the root down to this control
        /// </summary>
        public string ParentString
        {
            // Recurses up the parents, so for a root "Panel" holding a "Button" the button gives
            // "Panel > Button"; each part is ToString, which is Name.
            get
            {
                if (ParentControl != null)
                {
                    return ParentControl.ParentString + " > " + ToString();
                }
                return ToString();
            }
        }
        public override string ToString()
        {
            return Name;
        }
        /// <summary>
        /// The fill used for the foreground of the control
        /// </summary>
        public virtual Fill ForeGroundFill { get; set; }
        /// <summary>
        /// The fill painted first, behind the rest of the control
        /// </summary>
        public Fill BackGroundFill { get; set; }
        /// <summary>
        /// Determines if this control is allowed to be used as the source in a drag-drop operation
        /// </summary>
        public bool AllowDragDrop
        {
            get
            {
                // Dragging from a control also needs the control to be effectively enabled, so
                // disabling a parent can turn dragging off.
                if (_AllowDragDrop)
                {
                    return Enabled;
                }
                else
                {
                    return false;
                }
            }
            set
            {
                _AllowDragDrop = value;
            }
        }
        /// <summary>
        /// Determines if this control is allowed to be used as the target in a drag-drop operation
        /// </summary>
        public bool AllowDrop
        {
            get
            {
                // A drop target needs both flags and the enabled state: for example _AllowDrop
                // true with _AllowDragDrop false gives false.
                if (_AllowDrop)
                {
                    return AllowDragDrop;
                }
                else
                {
                    return false;
                }
            }
            set
            {
                _AllowDrop = value;
            }
        }
        public bool CanHaveFocusHalo { get; protected set; }
        /// <summary>
        /// Gets a value indicating whether the mouse pointer is within the bounds of this control, including its child controls.
        /// Takes window clipping etc. into account.
        /// </summary>
        public bool IsMouseOver { get; private set; }
        /// <summary>
        /// Gets a value indicating whether this control is above every other control as determined by the z-order,
        /// and has a mouse pointer within its bounds that are not obscured by other controls above it.
        /// </summary>
        public bool IsTopMouseOverControl
        {
            get
            {
                // Without a host there is no z-order to check, so a detached control is never the
                // top mouse-over control.
                if (Host != null)
                {
                    return Host.IsTopMouseOverControl(this);
                }
                return false;
            }
        }
        /// <summary>
        /// Gets a value indicating whether the mouse pointer is within the bounds of this control's rectangle.
        /// No window clipping etc. is considered.
        /// </summary>
        public bool IsMouseOverAirspace { get; private set; }
        /// <summary>
        /// Gets or sets a value indicating whether the contents of the control is clipped when it overflows its
        /// display rectangle.
        /// </summary>
        public bool ClipContents { get; set; }
        /// <summary>
        ///  Determines which edges of the parent the control follows when the parent is resized
        /// </summary>
        public Position Anchor { get; set; }
        /// <summary>
        /// If this is set to a value other than none then there is a border drawn around this
        /// control.
        /// </summary>
        public AxBorderStyle BorderStyle { get; set; }
        /// <summary>
        /// If this is set to true then ResumeLayout will invlidate the control.
        /// </summary>
        public bool InvalidateOnResumeLayout { get; set; }
        public IEnumerable<WindowlessControl> Controls
        {
            get
            {
                return _Controls;
            }
        }
        /// <summary>
        /// Walks the subtree depth first in pre-order and yields every descendant that is a T; with
        /// stopRecursing true, the descendants of a match are skipped and only non-matching
        /// children are searched further.
        /// </summary>
        public IEnumerable<T> GetControlsRecursive<T>(bool stopRecursing = false)
        {
            foreach (WindowlessControl child in _Controls)
            {
                if (child is T)
                {
                    // T has no constraint, so the cast goes through object.
                    yield return (T)(object)child;
                    if (stopRecursing)
                    {
                        continue;
                    }
                }
                foreach (T grandChild in child.GetControlsRecursive<T>(stopRecursing))
                {
                    yield return grandChild;
                }
            }
        }

        /// <summary>
        /// Yields every descendant in pre-order: a child first, then that child's whole subtree,
        /// and only then the next child.
        /// </summary>
        public IEnumerable<WindowlessControl> GetControlsRecursive()
        {
            foreach (WindowlessControl child in _Controls)
            {
                yield return child;
                foreach (WindowlessControl grandChild in child.GetControlsRecursive())
                {
                    yield return grandChild;
                }
            }
        }
        /// <summary>
        /// Default tab order is plain child order; derived controls can override it to reorder or
        /// hide children from tabbing.
        /// </summary>
        public virtual IEnumerable<WindowlessControl> ControlsInTabOrder
        {
            get
            {
                return Controls;
            }
        }
        /// <summary>
        /// It is assumed that the enumeration order is the desired tab-list order
        /// </summary>
        public virtual void AttachTabList(List<WindowlessControl> list)
        {
        }
        public virtual bool Tabbable
        {
            get
            {
                // A hidden or disabled control, or one whose parent makes it hidden or disabled,
                // is never a tab stop, whatever its own flag says.
                return _Tabbable && Visible && Enabled;
            }
            set
            {
                _Tabbable = value;
            }
        }
        /// <summary>
        /// Asks the host to rebuild its tab list; this is skipped while layout is suspended or
        /// after disposal, and ResumeLayout calls it again once the counter drops.
        /// </summary>
        protected void SetUpTabs()
        {
            if (LayoutSuspended || Disposed)
            {
                return;
            }
            if (Host != null)
            {
                Host.SetUpTabs();
            }
        }
        /// <summary>
        /// Needs a host: Focus does nothing without one, but ScrollControlIntoView is called on
        /// Host directly.
        /// </summary>
        public virtual void TabTo()
        {
            this.Focus();
            Host.ScrollControlIntoView(this);
        }
        #region UnitTestHelpers
        /// <summary>
        /// To print all the Controls that are alive along with the count
        /// Used to check if we are creating controls in a loop.
        /// </summary>
        public static void PrintLiveControls()
        {
            // The list must hold at least one dictionary, since Last throws on an empty sequence;
            // the highest counts print first.
            var lastDictionary = _LiveObjectsDictionaryList.Last();
            foreach (var liveObject in lastDictionary.OrderByDescending(liveObject => liveObject.Value))
            {
                Debug.WriteLine("Type {0} = {1}", liveObject.Key, liveObject.Value);
            }
        }
        /// <summary>
        /// To Start a new dictionary to hold the "live" count of controls per type.
        /// Useful for tracking memory usage between two Navigate events.
        /// </summary>
        public static void StartNewLiveObjectsDictionary()
        {
            // A new dictionary starts a fresh tracking period; the finalizer updates every
            // dictionary in the list, not only the newest.
            _LiveObjectsDictionaryList.Add(new Dictionary<Type, int>());
        }

        /// <summary>
        /// On ResetMemory, remove previous dictionaries.  The idea is to have the details on the control life cycle stored only between "two" navigation events.  If we wanted details between more than that we can change the code accordingly.
        /// </summary>
        public static void RemoveLiveObjectsDictionary()
        {
            // The first dictionary is kept, so tracking never falls back to having no period at
            // all.
            if(_LiveObjectsDictionaryList.Count!=1)
                _LiveObjectsDictionaryList.RemoveAt(_LiveObjectsDictionaryList.Count-1);
        }
        #endregion UnitTestHelpers
        public bool Disposed { get; private set; }
        /// <summary>
        /// If the derived class needs to take some action during disposal, override this - calling base.Dispose.
        /// </summary>
        public virtual void Dispose()
        {
            // Disposed and the layout suspension are set before the children are removed, so the
            // SetUpTabs calls inside RemoveControl return early rather than rebuilding tabs for
            // each child.
            Disposed = true;
            SuspendLayout();

            // Iterates over a copy because RemoveControl changes _Controls, which would break a
            // direct enumeration; each child is detached first and then disposed, which recurses
            // through its own subtree.
            foreach (var child in Controls.ToList())
            {
                RemoveControl(child);
                child.Dispose();
            }

            Quaratia.GarbageCollection.AxGC.SuppressFinalize(this);
        }

        /// <summary>
        /// Updates the live object counts when a control is collected
        /// </summary>
        ~WindowlessControl()
        {
            // Counts are kept per exact runtime type, so a derived control is tracked under its
            // own type and not under WindowlessControl.
            Type currentType = this.GetType();
            foreach (var liveObject in _LiveObjectsDictionaryList)
            {
                if (!liveObject.ContainsKey(currentType))
                {
                    // A type seen for the first time in a dictionary starts at zero, so its entry
                    // can go negative after the decrement.
                    liveObject.Add(currentType, 0);
                }
                liveObject[currentType]--;
            }
        }

        #region ToolTip Management

        public virtual string ToolTip { get; set; }
        /// <summary>
        /// in milliseconds
        /// </summary>
        public float ToolTipShowTime { get; set; }
        /// <summary>
        /// in milliseconds
        /// </summary>
        public float ToolTipDuration { get; set; }
        /// <summary>
        /// the tool-tip search algorithm is implemented in this function
        /// </summary>
        public static void SetMouseOverControlForToolTip(WindowlessControl control)
        {
            // Climbs from the control under the pointer to the nearest ancestor, or the control
            // itself, with a non-empty tooltip; if there is none, control ends as null and the
            // current tooltip is cleared.
            for (; control != null; control = control.ParentControl)
            {
                if (!String.IsNullOrEmpty(control.ToolTip))
                {
                    break;
                }
            }
            CurrentToolTipControl = control;
        }

        static WindowlessControl _CurrentToolTipControl;
        static DateTime _ToolTipCloseTimestamp;
        static bool _ToolTipShown;
        /// <summary>
        /// Changing this property drives the whole tooltip state machine; assigning the same
        /// control again does nothing, so pointer moves within one control do not restart the
        /// delay.
        /// </summary>
        static WindowlessControl CurrentToolTipControl
        {
            get { return _CurrentToolTipControl; }
            set
            {
                if (_CurrentToolTipControl != value)
                {
                    // The old tooltip is hidden first, and that stamps _ToolTipCloseTimestamp,
                    // which the buffer check below then reads.
                    HideCurrentToolTip();
                    _CurrentToolTipControl = value;
                    TOOL_TIP_TIMER.Stop();
                    TimeSpan timespan = (DateTime.Now - _ToolTipCloseTimestamp);
                    // Buffer rule: if a tooltip closed less than 500 ms ago, the new one shows at
                    // once; for example one closed at t and another control reached at t+200 ms
                    // skips the show delay. With a null new control, ShowCurrentToolTip does
                    // nothing.
                    if (timespan.TotalMilliseconds < TOOL_TIP_BUFFER_MS)
                    {
                        ShowCurrentToolTip();
                    }
                    else if (_CurrentToolTipControl != null)
                    {
                        float showTime = _CurrentToolTipControl.ToolTipShowTime;
                        // A zero show time means the tooltip shows at once with no timer.
                        if (showTime == 0.0f)
                        {
                            ShowCurrentToolTip();
                            return;
                        }
                        // A negative show time sets the longest possible interval, so in practice
                        // such a tooltip waits indefinitely; positive values are truncated to
                        // whole milliseconds, so 350.7 waits 350.
                        TOOL_TIP_TIMER.Interval = showTime < 0.0f ? Int32.MaxValue : (int)showTime;
                        TOOL_TIP_TIMER.Start();
                    }
                }
            }
        }
        /// <summary>
        /// One tick handler serves both phases of the shared timer: before a tooltip shows, the
        /// tick shows it, and while it is shown, the tick expires it.
        /// </summary>
        private static void ToolTipTimer_Tick(Object sender, EventArgs e)
        {
            if(!_ToolTipShown )
                ShowCurrentToolTip();
            else
            {
                // Clearing the current control hides the tooltip, which stamps the close time as
                // now; resetting that stamp to MinValue afterwards makes the next tooltip wait its
                // normal delay rather than use the 500 ms buffer.
                CurrentToolTipControl = null;
                _ToolTipCloseTimestamp = DateTime.MinValue;
            }
        }
        static void ShowCurrentToolTip()
        {
            if (_CurrentToolTipControl != null)
            {
                WindowlessControlHost host = _CurrentToolTipControl.Host;
                // Needs the tooltip control to have a host; the pointer is converted into that
                // control's coordinates and the theme offset is added to place the tooltip.
                AxPointF p = host.PointToControl(MouseLoc, _CurrentToolTipControl);
                host.ShowToolTip(_CurrentToolTipControl, p.X + AxPlatform.Theme.ToolTipOffset.X, p.Y + AxPlatform.Theme.ToolTipOffset.Y, _CurrentToolTipControl.ToolTip);
                _ToolTipShown = true;
                // The shared timer is stopped and, for a positive duration, restarted as the hide
                // timer; with zero or a negative duration the tooltip stays until something else
                // hides it.
                TOOL_TIP_TIMER.Stop();
                float duration = _CurrentToolTipControl.ToolTipDuration;
                if (duration > 0)
                {
                    TOOL_TIP_TIMER.Interval = (int)duration;
                    TOOL_TIP_TIMER.Start();
                }
            }
        }
        static void HideCurrentToolTip()
        {
            // Only a tooltip that is actually shown is hidden and stamped, so a tooltip still
            // waiting for its delay leaves the close timestamp unchanged.
            if (_CurrentToolTipControl != null && _ToolTipShown)
            {
                WindowlessControlHost host = _CurrentToolTipControl.Host;
                host.HideToolTip();
                _ToolTipShown = false;
                _ToolTipCloseTimestamp = DateTime.Now;
            }
        }
        #endregion ToolTip Management
        #region Events
        /// <summary>
        /// Each of these events is raised by a matching On method below, which invokes it only when
        /// there is a subscriber.
        /// </summary>
        public event System.EventHandler CaptureChanged;
        public event System.EventHandler LocationChanged;
        public event System.EventHandler<BeforeResizeEventArgs> BeforeResize;
        public event System.EventHandler Resize;
        public event System.EventHandler DesiredSizeChanged;
        public event System.EventHandler AutoSizeChanged;
        public event System.EventHandler EnabledChanged;
        public event System.EventHandler VisibleChanged;
        public event System.EventHandler VisibleStateChanged;
        public event System.EventHandler SuspendLayoutChanged;
        public event System.EventHandler BeforeHostBound;
        public event System.EventHandler HostBound;
        public event System.EventHandler ParentControlChanged;
        public event PaintEventHandler Paint;
        public event MouseEventHandler MouseDown;
        public event MouseEventHandler MouseUp;
        public event MouseEventHandler MouseMove;
        public event MouseEventHandler MouseDoubleClicked;
        public event MouseEventHandler MouseWheel;
        public event System.EventHandler IsMouseOverChanged;
        public event System.EventHandler IsMouseOverAirspaceChanged;
        public event MouseEventHandler MouseEnter;
        public event System.EventHandler MouseLeave;
        public event System.EventHandler AirspaceEnter;
        public event System.EventHandler AirspaceLeave;
        public event MouseEventHandler PreviewMouseDown;
        public event MouseEventHandler PreviewMouseUp;
        public event MouseEventHandler PreviewMouseMove;
        public event MouseEventHandler PreviewMouseDoubleClicked;
        public event MouseEventHandler PreviewMouseWheel;
        #endregion
        #region Event Triggers
        protected internal virtual void OnCaptureChanged(EventArgs e)
        {
            if (this.CaptureChanged != null)
            {
                this.CaptureChanged(this, e);
            }
        }
        protected virtual void OnLocationChanged(EventArgs e)
        {
            if (this.LocationChanged != null)
            {
                this.LocationChanged(this, e);
            }
        }
        protected virtual void OnBeforeResize(BeforeResizeEventArgs e)
        {
            if (this.BeforeResize != null)
            {
                this.BeforeResize(this, e);
            }
        }
        protected virtual void OnResize(EventArgs e)
        {
            if (this.Resize != null)
            {
                this.Resize(this, e);
            }
        }
        protected virtual void OnDesiredSizeChanged(EventArgs e)
        {
            if (this.DesiredSizeChanged != null)
            {
                this.DesiredSizeChanged(this, e);
            }
        }
        protected virtual void OnAutoSizeChanged(EventArgs e)
        {
            if (this.AutoSizeChanged != null)
            {
                this.AutoSizeChanged(this, e);
            }
        }
        protected virtual void OnEnabledChanged(EventArgs e)
        {
            if (this.EnabledChanged != null)
            {
                this.EnabledChanged(this, e);
            }
        }
        protected virtual void OnVisibleChanged(EventArgs e)
        {
            if (this.VisibleChanged != null)
            {
                this.VisibleChanged(this, e);
            }
        }
        private void OnVisibleStateChanged(EventArgs e)
        {
            if (this.VisibleStateChanged != null)
            {
                this.VisibleStateChanged(this, e);
            }
        }
        /// <summary>
        /// Runs when layout resumes, and raises SuspendLayoutChanged rather than an event of its
        /// own name.
        /// </summary>
        protected virtual void OnPerformLayout(EventArgs e)
        {
            if (this.SuspendLayoutChanged != null)
            {
                this.SuspendLayoutChanged(this, e);
            }
        }
        protected virtual void OnParentControlChanged(EventArgs e)
        {
            if (this.ParentControlChanged != null)
            {
                this.ParentControlChanged(this, e);
            }
        }
        protected virtual void OnControlAdded(AxControlEventArgs e)
        {
            if (this.ControlAdded != null)
            {
                this.ControlAdded(this, e);
            }
        }
        protected virtual void OnControlRemoved(AxControlEventArgs e)
        {
            if (this.ControlRemoved != null)
            {
                this.ControlRemoved(this, e);
            }
        }
        /// <summary>
        /// Painting happens in the control's own coordinates: the background is filled first, then
        /// the border, and Paint subscribers run last, so their drawing appears on top of both.
        /// </summary>
        public virtual void OnPaint(PaintEventArgs e)
        {
            IGraphics graphics = e.Graphics;
            if (!BackGroundFill.IsTransparent)
            {
                // Transparent backgrounds are skipped entirely rather than painted with a clear
                // brush.
                graphics.FillRectangle(BackGroundFill.GetSolidBrush(DisplayRectangle), this.DisplayRectangle);
            }
            if (BorderStyle == AxBorderStyle.FixedSingle)
            {
                // The grey border is drawn one unit outside the display rectangle on every side;
                // for a size of 10.5 by 4 the outline is at (-1,-1) with width floor(11.5)=11 and
                // height 5.
                graphics.DrawRectangle(new AxPen(AxColor.FromArgb(135, 135, 135)), new AxRectangleF(DisplayRectangle.X - 1, DisplayRectangle.Y - 1, (float)Math.Floor(DisplayRectangle.Width + 1), (float)Math.Floor(DisplayRectangle.Height + 1)));
            }

            if (this.Paint != null)
            {
                this.Paint(this, e);
            }
        }
        public virtual void OnMouseDown(MouseEventArgs e)
        {
            if (this.MouseDown != null)
            {
                this.MouseDown(this, e);
            }
        }
        public virtual void OnMouseUp(MouseEventArgs e)
        {
            if (this.MouseUp != null)
            {
                this.MouseUp(this, e);
            }
        }
        public virtual void OnMouseMove(MouseEventArgs e)
        {
            if (this.MouseMove != null)
            {
                this.MouseMove(this, e);
            }
        }
        public virtual void OnIsMouseOverChanged(EventArgs e)
        {
            if (this.IsMouseOverChanged != null)
            {
                this.IsMouseOverChanged(this, e);
            }
        }
        public virtual void OnIsMouseOverAirspaceChanged(EventArgs e)
        {
            if (this.IsMouseOverAirspaceChanged != null)
            {
                this.IsMouseOverAirspaceChanged(this, e);
            }
        }
        /// <summary>
        /// Subscribers run before IsMouseOver is set, so inside a MouseEnter handler it still reads
        /// false; IsMouseOverChanged fires after the flag is set.
        /// </summary>
        public virtual void OnMouseEnter(MouseEventArgs e)
        {
            if (this.MouseEnter != null)
            {
                this.MouseEnter(this, e);
            }
            IsMouseOver = true;
            OnIsMouseOverChanged(EventArgs.Empty);
        }
        /// <summary>
        /// As with enter, MouseLeave handlers still see IsMouseOver as true; the flag is cleared
        /// afterwards and IsMouseOverChanged follows.
        /// </summary>
        public virtual void OnMouseLeave(System.EventArgs e)
        {
            if (this.MouseLeave != null)
            {
                this.MouseLeave(this, e);
            }
            IsMouseOver = false;
            OnIsMouseOverChanged(EventArgs.Empty);
        }
        /// <summary>
        /// Airspace tracking is separate from IsMouseOver: it follows the control's rectangle
        /// without regard to clipping, and the flag is set only after the AirspaceEnter handlers
        /// have run.
        /// </summary>
        public virtual void OnAirspaceEnter(EventArgs e)
        {
            if (this.AirspaceEnter != null)
            {
                this.AirspaceEnter(this, e);
            }
            IsMouseOverAirspace = true;
            OnIsMouseOverAirspaceChanged(EventArgs.Empty);
        }
        public virtual void OnAirspaceLeave(EventArgs e)
        {
            if (this.AirspaceLeave != null)
            {
                this.AirspaceLeave(this, e);
            }
            IsMouseOverAirspace = false;
            OnIsMouseOverAirspaceChanged(EventArgs.Empty);
        }
        public virtual void OnMouseDoubleClicked(MouseEventArgs e)
        {
            if (this.MouseDoubleClicked != null)
            {
                this.MouseDoubleClicked(this, e);
            }
        }
        public virtual void OnMouseWheel(MouseEventArgs e)
        {
            if (this.MouseWheel != null)
            {
                this.MouseWheel(this, e);
            }
        }
        public virtual void OnPreviewMouseDown(MouseEventArgs e)
        {
            if (this.PreviewMouseDown != null)
            {
                this.PreviewMouseDown(this, e);
            }
        }
        public virtual void OnPreviewMouseUp(MouseEventArgs e)
        {
            if (this.PreviewMouseUp != null)
            {
                this.PreviewMouseUp(this, e);
            }
        }
        public virtual void OnPreviewMouseMove(MouseEventArgs e)
        {
            if (this.PreviewMouseMove != null)
            {
                this.PreviewMouseMove(this, e);
            }
        }
        public virtual void OnPreviewMouseDoubleClicked(MouseEventArgs e)
        {
            if (this.PreviewMouseDoubleClicked != null)
            {
                this.PreviewMouseDoubleClicked(this, e);
            }
        }
        public virtual void OnPreviewMouseWheel(MouseEventArgs e)
        {
            if (this.PreviewMouseWheel != null)
            {
                this.PreviewMouseWheel(this, e);
            }
        }
        protected virtual void OnHostBound(EventArgs e)
        {
            if (this.HostBound != null)
            {
                this.HostBound(this, e);
            }
        }
        protected virtual void OnBeforeHostBound(EventArgs e)
        {
            if (this.BeforeHostBound != null)
            {
                this.BeforeHostBound(this, e);
            }
        }

        public event EventHandler<AxDragEventArgs> PreviewDragEnter;
        public event EventHandler<AxDragEventArgs> PreviewDragOver;
        public event EventHandler<AxDragEventArgs> PreviewDragDrop;
        public event System.EventHandler PreviewDragLeave;
        public event EventHandler<AxDragEventArgs> DragOver;
        public event EventHandler<AxDragEventArgs> DragEnter;
        public event EventHandler<AxDragEventArgs> DragDrop;
        public event System.EventHandler DragLeave;
        protected internal virtual void OnDragLeave(EventArgs e)
        {
            if (this.DragLeave != null)
            {
                this.DragLeave(this, e);
            }
        }
        protected internal void OnPreviewDragLeave(EventArgs e)
        {
            if (this.PreviewDragLeave != null)
            {
                this.PreviewDragLeave(this, e);
            }
        }
        protected internal virtual void OnDragDrop(AxDragEventArgs e)
        {
            if (this.DragDrop != null)
            {
                this.DragDrop(this, e);
            }
        }
        protected internal void OnPreviewDragDrop(AxDragEventArgs e)
        {
            if (this.PreviewDragDrop != null)
            {
                this.PreviewDragDrop(this, e);
            }
        }
        /// <summary>
        /// A drag that no handler marked as handled is refused: it is marked handled with the
        /// effect None, so a control with no DragOver logic does not accept drops.
        /// </summary>
        protected internal virtual void OnDragOver(AxDragEventArgs e)
        {
            if (this.DragOver != null)
            {
                this.DragOver(this, e);
            }
            if (!e.Handled)
            {
                e.Handled = true;
                e.Effect = AxDragDropEffects.None;
            }
        }
        protected internal void OnPreviewDragOver(AxDragEventArgs e)
        {
            if (this.PreviewDragOver != null)
            {
                this.PreviewDragOver(this, e);
            }
        }
        protected internal void OnPreviewDragEnter(AxDragEventArgs e)
        {
            if (this.PreviewDragEnter != null)
            {
                this.PreviewDragEnter(this, e);
            }
        }
        /// <summary>
        /// Same default as DragOver: an unhandled DragEnter ends with the effect None.
        /// </summary>
        protected internal virtual void OnDragEnter(AxDragEventArgs e)
        {
            if (this.DragEnter != null)
            {
                this.DragEnter(this, e);
            }
            if (!e.Handled)
            {
                e.Handled = true;
                e.Effect = AxDragDropEffects.None;
            }
        }
        #endregion Event Triggers

        #region Layout

        /// <summary>
        /// Anchoring just resizes the control children when the host container resizes
        /// to keep the racios from how the host control and the container are laid out to
        /// meet the desired layout specified in the xml.
        /// </summary>
        internal static void DoAnchoringForResize(AxSizeF newSize, AxSizeF oldSize, IEnumerable<WindowlessControl> controls)
        {
            // Top-left anchored children keep their position and size when the parent resizes, so
            // only the other anchors are processed.
            List<WindowlessControl> children = controls.Where(c => c.Anchor != Position.TopLeft).ToList();
            foreach (var child in children)
            {
                AxRectangleF childRect = child.Rectangle;
                AxRectangleF result = childRect;
                // Anchored to both left and right, the child stretches by the width change; for
                // example, the parent grows from 200 to 250 and a child of width 40 becomes 90.
                if ((child.Anchor & Position.Left) > 0 && (child.Anchor & Position.Right) > 0)
                {
                    result.Width = childRect.Width + (newSize.Width - oldSize.Width);
                }
                else
                {
                    // Anchored right only, the child moves with the right edge; in the same resize
                    // a child at X=150 moves to X=200 and keeps width 40.
                    if ((child.Anchor & Position.Right) > 0)
                    {
                        result.X = childRect.X + (newSize.Width - oldSize.Width);
                    }
                }
                // The vertical axis follows the same rules: top and bottom together stretch the
                // height, and bottom alone shifts Y by the height change.
                if ((child.Anchor & Position.Top) > 0 && (child.Anchor & Position.Bottom) > 0)
                {
                    result.Height = childRect.Height + (newSize.Height - oldSize.Height);
                }
                else
                {
                    if ((child.Anchor & Position.Bottom) > 0)
                    {
                        result.Y = childRect.Y + (newSize.Height - oldSize.Height);
                    }
                }
                // The child is assigned only when something changed; setting Rectangle sets
                // Location and then Size, and the Size setter re-anchors that child's own children
                // in turn.
                if (childRect != result)
                {
                    child.Rectangle = result;
                }
            }
        }
        #endregion Layout

        #region Update -- (Quaratia8) View Scrolling

        /// <summary>
        /// Any control's host is the host of its whole subtree: the setter assigns the new host to
        /// itself and then to each child, and each child's setter recurses further.
        /// </summary>
        public WindowlessControlHost Host
        {
            get
            {
                return _Host;
            }
            set
            {
                // Listeners are told before anything changes; a control under the pointer gets
                // MouseLeave here, so it does not keep a hover state from a host it is leaving.
                OnBeforeHostBound(EventArgs.Empty);
                if (IsMouseOver)
                {
                    OnMouseLeave(EventArgs.Empty);
                }
                // should stop a ToolTip for a control on a PopUpContainer on the previous host
                // from showing on a new host.
                if (_Host != null)
                {
                    if (this == CurrentToolTipControl)
                    {
                        CurrentToolTipControl = null;
                    }
                }
                // HostBound is raised for this control before the children are rebound, so
                // handlers see this control's new host while the children still hold the old one.
                _Host = value;
                OnHostBound(EventArgs.Empty);

                foreach (WindowlessControl child in Controls)
                {
                    child.Host = this.Host;
                }
            }
        }
        public IGraphics CreateGraphics()
        {
            // Without a host, a platform graphics object is used, so a detached control can still
            // measure text or draw.
            if (Host != null)
            {
                return Host.CreateGraphics();
            }
            else
            {
                return Quaratia.Platform.AxPlatform.DrawingServices.GetPlatformGraphics();
            }
        }

        /// <summary>
        /// CaptureInputEvents -- if its a windowless control then it intercepts the inputs.
        /// </summary>
        public bool Capture
        {
            get
            {
                // Capture is owned by the host: a control has capture only while the host names it
                // as the capture control, and it never has capture without a host.
                if (Host != null)
                {
                    return (Host.CaptureControl == this);
                }
                return false;
            }
            set
            {
                if (Host != null)
                {
                    // Only a real change reaches the host and raises CaptureChanged; setting false
                    // on a control that does not hold capture leaves another control's capture
                    // alone.
                    if (Capture != value)
                    {
                        if (value)
                        {
                            Host.Capture(this);
                        }
                        else
                        {
                            Host.ReleaseCapture();
                        }
                        OnCaptureChanged(EventArgs.Empty);
                    }
                }
            }
        }
        /// <summary>
        /// This control's rectangle in host coordinates: the control's own origin converted to
        /// host-absolute, with the same size.
        /// </summary>
        public AxRectangleF RectangleOnHostAbsolute()
        {
            return new AxRectangleF(PointToHostAbsolute(AxPointF.Empty), Size);
        }
        /// <summary>
        /// Used for positioning another control based on this controls position
        /// </summary>
        AxPointF PointToHostAbsolute(AxPointF p)
        {
            return WindowlessControlHost.PointToHostAbsolute(p, this);
        }
        /// <summary>
        /// Used for positioning another control based on this controls position
        /// </summary>
        protected AxPointF PointToHostScrolled(AxPointF p)
        {
            // This and the two conversions below use _Host directly, so they need the control to
            // be attached to a host.
            return _Host.PointToHostScrolled(p, this);
        }
        /// <summary>
        /// Used for positioning another control based on this controls position
        /// </summary>
        public AxPointF PointToScreen(AxPointF p)
        {
            return _Host.PointToScreen(p, this);
        }
        /// <summary>
        /// Used for positioning another control based on this controls position
        /// </summary>
        public AxPointF PointToClient(AxPointF p)
        {
            return _Host.PointToClient(p, this);
        }

        #endregion Update -- (Quaratia8) View Scrolling
        
        #region Hierarchy
        public AxRectangleF DisplayRectangle
        {
            get
            {
                // Always starts at (0,0): the control paints and clips in its own coordinate
                // space, while Rectangle gives the same area in the parent's coordinates.
                return new AxRectangleF(AxPointF.Empty, _Size);
            }
        }


        public WindowlessControl ParentControl
        {
            get
            {
                return _ParentControl;
            }
            protected set
            {
                // The paint-tree parent is updated only for a non-null parent, so after removal
                // ParentNode still returns the last parent through _ParentPaintNode.
                _ParentControl = value;
                if (_ParentControl != null)
                {
                    _ParentPaintNode = _ParentControl;
                }
                OnParentControlChanged(EventArgs.Empty);
            }
        }
        public event EventHandler<AxControlEventArgs> ControlAdded;
        public event EventHandler<AxControlEventArgs> ControlRemoved;
        public AxSizeF Size
        {
            get
            {
                return _Size;
            }
            set
            {
                AxSizeF oldSize = Size;
                // BeforeResize handlers can replace the requested size through e.Size; afterArgs
                // is the same object, so whatever the handlers leave there is the size that is
                // applied.
                BeforeResizeEventArgs e = new BeforeResizeEventArgs();
                e.Size = value;
                BeforeResizeEventArgs afterArgs = e;
                OnBeforeResize(afterArgs);
                _Size = afterArgs.Size;
                // Negative sizes become zero; for example a request of (-5, 20) ends as (0, 20)
                // before it is compared with the old size.
                if (_Size.Height < 0)
                {
                    _Size.Height = 0;
                }
                if (_Size.Width < 0)
                {
                    _Size.Width = 0;
                }
                // Everything below runs only on a real change: children are re-anchored, Resize
                // fires, and the host is asked to repaint.
                if (_Size != oldSize)
                {
                    if (_Controls.Count > 0)
                    {
                        DoAnchoringForResize(Size, oldSize, this.Controls);
                    }
                    OnResize(EventArgs.Empty);
                    if (Host != null)
                    {
                        if (!Host.RenderTreeMode)
                        {
                            // Outside render-tree mode the old area is invalidated as well, so
                            // that when the control shrinks the uncovered part is repainted.
                            Invalidate(new AxRectangleF(AxPointF.Empty, oldSize));
                        }
                        Invalidate(false);
                    }
                }
            }
        }
        public AxSizeF DesiredSize
        {
            get
            {
                return _DesiredSize;
            }
            set
            {
                if (_DesiredSize != value)
                {
                    _DesiredSize = value;
                    OnDesiredSizeChanged(EventArgs.Empty);
                }
            }
        }
        public Borders Margins
        {
            get
            {
                return _Margins;
            }
            set
            {
                // A margin change raises Resize even though Size does not change, so listeners
                // that lay out with the margins run again.
                if (_Margins != value)
                {
                    _Margins = value;
                    OnResize(EventArgs.Empty);
                }
            }
        }


        AxCursor _Cursor;
        public AxCursor Cursor
        {
            get
            {
                // With no cursor set, or after it is set back to null, the default cursor is
                // reported.
                return _Cursor ?? AxCursor.Default;
            }
            set
            {
                if (_Cursor != value)
                {
                    _Cursor = value;
                    // The host's cursor changes at once only when this control is the topmost one
                    // under the pointer; otherwise the new cursor applies when the pointer next
                    // reaches it.
                    if (IsTopMouseOverControl)
                    {
                        this.Host.SetCursor(_Cursor);
                    }
                }
            }
        }

        /// <summary>
        /// override this for html controls when they are changed
        /// </summary>
        public virtual void FitToWidth(int width)
        {
        }

        /// <summary>
        /// Passes the host-container resize down the entire subtree; derived controls override this
        /// to react and should call the base to keep the recursion.
        /// </summary>
        public virtual void OnHostContainerResize()
        {
            foreach (var child in Controls)
            {
                child.OnHostContainerResize();
            }
        }
        #endregion Hierarchy

        #region Text Input and KeyCommands
        public event EventHandler<AxKeyEventArgs> CommandKeyPressed;
        public event EventHandler<AxKeyEventArgs> KeyUp;
        public event EventHandler<AxTextInputEventArgs> TextInput;
        protected internal virtual void OnTextInput(AxTextInputEventArgs e)
        {
            if (this.TextInput != null)
            {
                this.TextInput(this, e);
            }
        }
        protected internal virtual void OnKeyUp(AxKeyEventArgs e)
        {
            if (this.KeyUp != null)
            {
                this.KeyUp(this, e);
            }
        }
        protected internal virtual void OnCommandKeyPressed(AxKeyEventArgs e)
        {
            if (this.CommandKeyPressed != null)
            {
                this.CommandKeyPressed(this, e);
            }
        }
        #endregion Text Input and KeyCommands

        #region Pop-Up Behavior
        public void ShowPopUpContainer(PopupContainerInfo info)
        {
            // The target control is set on info before the host shows the popup, and a host must
            // be present.
            info.TargetControl = this;
            this.Host.ShowPopUpContainer(info);
        }
        #endregion Pop-Up Behavior

        #region Reflection

        public void SetProperty(string propName, object propValue)
        {
            // The name must match a public property of the runtime type that can be written;
            // GetProperty returns null for an unknown name, and the call that follows then fails.
            var property = this.GetType().GetProperty(propName);
            property.SetValue(this, propValue, null);
        }

        #endregion Reflection

        #region Attached Properties / Events

        /// <summary>
        /// Attached property values are stored per control, keyed by the AttachedProperty object
        /// itself.
        /// </summary>
        TypedHashtable<object, object> _AttachedProperties = new TypedHashtable<object, object>();

        public void SetAttachedProperty<T>(AttachedProperty<T> prop, T val)
        {
            _AttachedProperties[prop] = val;
        }

        public T GetAttachedProperty<T>(AttachedProperty<T> prop)
        {
            object val = _AttachedProperties[prop];
            // A null result, whether stored or from a missing key, gives the property's default,
            // so storing null cannot be told apart from never having set a value.
            if (val == null)
            {
                val = prop.DefaultValue;
            }
            return (T)val;
        }
        #endregion

        #region Xaml Helper Fields Properties
        IEnumerable<IPaintNode> IPaintNode.Children
        {
            get
            {
                // The paint tree's children are the controls themselves, in the same order as the
                // child list.
                return Controls.Select(c => (IPaintNode)c);
            }
        }

        IPaintNode _ParentPaintNode;
        public virtual IPaintNode ParentNode
        {
            get
            {
                // Falls back to the last known parent when the control has been detached.
                return ParentControl ?? _ParentPaintNode;
            }
        }

        /// <summary>
        /// Paint offsets are the control's location in parent coordinates; derived controls can
        /// override these to paint at a different position.
        /// </summary>
        public virtual float OffsetX
        {
            get
            {
                return X;
            }
        }

        public virtual float OffsetY
        {
            get
            {
                return Y;
            }
        }

        bool IPaintNode.Visible
        {
            get { return Visible; }
        }

        float IPaintNode.Width
        {
            get { return Width; }
        }

        float IPaintNode.Height
        {
            get { return Height; }
        }
        public event System.EventHandler OrderInParentChanged;
        public event System.EventHandler ScaleChanged;
        public event System.EventHandler SizeChanged;
        /// <summary>
        /// This and the scale properties below are fixed: order -1 and a scale of 1 on both axes.
        /// </summary>
        public int OrderInParent
        {
            get { return -1; }
        }
        /// <summary>
        /// The name is derived from the runtime type and cannot be set here; assigning it throws
        /// unless a derived class overrides the setter.
        /// </summary>
        public virtual string Name
        {
            get { return GetType().Name; }
            set { throw new NotSupportedException(); }
        }

        public float ScaleY
        {
            get { return 1; }
        }

        public float ScaleX
        {
            get { return 1; }
        }

        public float Scale
        {
            get { return 1; }
        }

        /// <summary>
        /// The same area as Rectangle, built from OffsetX and OffsetY, so an override of the
        /// offsets moves this rectangle too.
        /// </summary>
        public AxRectangleF BoundingRectangle
        {
            get { return new AxRectangleF(OffsetX, OffsetY, Width, Height); }
        }

        void IPaintNode.Paint(IGraphics graphics)
        {
            // Paint-tree rendering paints only this control, with its own display rectangle as the
            // clip; children are reached as separate nodes through Children.
            this.OnPaint(new PaintEventArgs(graphics, DisplayRectangle));
        }

        public bool CanFreeze
        {
            get { return false; }
        }

        public bool RenderWithParent
        {
            get { return false; }
        }
        #endregion

        #region IPaintNode Members
        public AxPointF Location
        {
            get { return _Location; }
            set
            {
                // A change raises LocationChanged, tells the host where the paint node now is, and
                // then moves any native controls in the subtree, because their positions are kept
                // by the host and do not follow the windowless tree on their own.
                if (_Location != value)
                {
                    _Location = value;
                    OnLocationChanged(EventArgs.Empty);
                    if (Host != null)
                    {
                        Host.UpdatePaintNodeLocation(this);
                    }
                    SyncNativeControlChildren();
                }
            }
        }
        /// <summary>
        /// Walks the whole subtree, asking the host to resync the properties of every
        /// NativeControlContainer, and still recurses into the containers themselves; nothing
        /// happens without a host.
        /// </summary>
        private void SyncNativeControlChildren()
        {
            if (Host != null)
            {
                foreach (WindowlessControl child in Controls)
                {
                    NativeControlContainer nativeContainer = child as NativeControlContainer;
                    if (nativeContainer != null)
                    {
                        Host.SyncNativeControlProperties(nativeContainer);
                    }
                    child.SyncNativeControlChildren();
                }
            }
        }
        public float X
        {
            get { return Location.X; }
            // Both coordinate setters build a new point and go through Location, so the change
            // checks and notifications apply.
            set { Location = new AxPointF(value, Y); }
        }
        public float Y
        {
            get { return Location.Y; }
            set { Location = new AxPointF(X, value); }
        }

        public float Left
        {
            get { return X; }
        }
        public float Right
        {
            get { return X + Width; }
        }
        public float Top
        {
            get { return Y; }
        }
        public float Bottom
        {
            get { return Y + Height; }
        }
        public float Width
        {
            get { return Size.Width; }
            set
            {
                // The equality check skips a Size assignment, and with it the BeforeResize event,
                // when the width is already the value given.
                if (Size.Width != value)
                {
                    Size = new AxSizeF(value, Size.Height);
                }
            }
        }
        public float Height
        {
            get { return Size.Height; }
            set
            {
                if (Size.Height != value)
                {
                    Size = new AxSizeF(Size.Width, value);
                }
            }
        }
        public float DesiredWidth
        {
            get { return DesiredSize.Width; }
            set
            {
                if (DesiredSize.Width != value)
                {
                    DesiredSize = new AxSizeF(value, DesiredSize.Height);
                }
            }
        }
        public float DesiredHeight
        {
            get { return DesiredSize.Height; }
            set
            {
                if (DesiredSize.Height != value)
                {
                    DesiredSize = new AxSizeF(DesiredSize.Width, value);
                }
            }
        }

        public AxRectangleF Rectangle
        {
            get
            {
                // Parent-relative bounds; the setter moves before it resizes, so Resize handlers
                // already see the new location.
                return new AxRectangleF(Location, Size);
            }
            set
            {
                Location = value.Location;
                Size = value.Size;
            }
        }
        public bool AutoSize
        {
            get { return _AutoSize; }
            set
            {
                // Raises AutoSizeChanged even when the value does not change.
                _AutoSize = value;
                OnAutoSizeChanged(EventArgs.Empty);
            }
        }
        public bool InitAutoSize
        {
            // Sets the flag without raising AutoSizeChanged, for use during initialization.
            set { _AutoSize = value; }
        }
        public bool VisibleState { get { return _VisibleState; } }
        public bool Visible
        {
            get
            {
                // Because && binds tighter than ?:, this reads (own && has parent) ?
                // parent.Visible : own; a hidden control is always invisible, and a visible one
                // takes its visibility from its parent chain.
                return _VisibleState && ParentControl != null ? ParentControl.Visible : _VisibleState;
            }
            set
            {
                if (_VisibleState != value)
                {
                    _VisibleState = value;
                    OnVisibleStateChanged(EventArgs.Empty);
                    // VisibleStateChanged always fires when the own flag changes, but the
                    // effective VisibleChanged chain runs only if the parent chain is visible,
                    // because under a hidden parent the effective value does not change.
                    if (ParentControl == null || ParentControl.Visible)
                    {
                        VisibleChangedHelper();
                    }
                }
            }
        }
        private void VisibleChangedHelper()
        {
            // Raises VisibleChanged and invalidates, then recurses only into children whose own
            // flag is visible, since hidden children stay invisible either way.
            OnVisibleChanged(EventArgs.Empty);
            Invalidate();
            foreach (WindowlessControl child in _Controls.Where(x => x._VisibleState == true))
            {
                 child.VisibleChangedHelper();
            }
        }
        public bool EnabledOverride { get; set; }
        public bool EnabledState { get { return _EnabledState; } }
        public bool Enabled
        {
            get
            {
                // Reads as (own && has parent && parent disabled) ? EnabledOverride : own; for
                // example, an enabled child with EnabledOverride true under a disabled parent
                // stays enabled, while one without the override becomes disabled.
                return _EnabledState && ParentControl != null && !ParentControl.Enabled ? EnabledOverride : _EnabledState;
            }
            set
            {
                if (_EnabledState != value)
                {
                    _EnabledState = value;
                    // The cascade runs only when the parent chain is enabled, because under a
                    // disabled parent the effective value depends on EnabledOverride and not on
                    // the own flag.
                    if (ParentControl == null || ParentControl.Enabled)
                    {
                        EnabledChangedHelper();
                    }
                }
            }
        }
        private void EnabledChangedHelper()
        {
            OnEnabledChanged(EventArgs.Empty);
            Invalidate();
            // Recurses only into children whose own flag is enabled; children disabled on their
            // own are not notified, because their state stays the same.
            foreach (WindowlessControl child in _Controls.Where(x => x._EnabledState == true))
            {
                 child.EnabledChangedHelper();
            }
        }
        public void SuspendLayout()
        {
            _SuspendLayoutCount++;
        }
        public void ResumeLayout()
        {
            // Extra ResumeLayout calls are ignored rather than letting the counter go negative.
            if (_SuspendLayoutCount == 0)
            {
                return;
            }
            _SuspendLayoutCount--;
            // Layout runs only when the counter reaches zero and no ancestor is suspended; for
            // example, after two SuspendLayout calls the first ResumeLayout leaves the count at 1
            // and nothing runs.
            SuspendLayoutChangedHelper();

            SetUpTabs();
        }

        public bool LayoutSuspended
        {
            get
            {
                // Suspension is inherited: the control counts as suspended while its own counter
                // or that of any ancestor is above zero.
                return _SuspendLayoutCount > 0 ? true : ParentControl != null ? ParentControl.LayoutSuspended : false;
            }
        }
        void SuspendLayoutChangedHelper()
        {
            if (!LayoutSuspended)
            {
                // Children lay out first and the parent after them, so the parent's layout
                // handlers see their children already laid out; children with their own suspension
                // skip themselves.
                foreach (WindowlessControl child in Controls)
                {
                    child.SuspendLayoutChangedHelper();
                }
                OnPerformLayout(EventArgs.Empty);
                if (InvalidateOnResumeLayout)
                {
                    Invalidate();
                }
                // The invalidation request is used once and then cleared, so each pending
                // invalidation needs the flag set again.
                InvalidateOnResumeLayout = false;
            }
        }

        public void AddControl(WindowlessControl control)
        {
            // Only direct self-insertion is rejected; the check does not look further up the
            // ancestor chain.
            if (control == this)
            {
                throw new ArgumentException("WindowlessControl parent-child circular reference exception");
            }
            if (control.ParentControl != null)
            {
                control.ParentControl.RemoveControl(control);
            }
            // Appends at the end of the child list, so the new control is on top in both painting
            // and hit testing.
            this.InsertControl(_Controls.Count, control);
        }
        public void InsertControl(int index, WindowlessControl control)
        {
            if (control == this)
            {
                throw new ArgumentException("WindowlessControl parent-child circular reference exception");
            }
            if (control.ParentControl != null)
            {
                control.ParentControl.RemoveControl(control);
            }
            // The parent and host are assigned before the control is added to the list, so
            // ParentControlChanged and HostBound handlers already see the new tree.
            control.ParentControl = this;
            control.Host = _Host;
            _Controls.Insert(index, control);
            // AutoSize only grows: the parent expands to cover the child's right and bottom edges;
            // for example, a 100x50 parent gets a child at (80,10) sized 40x20, needs 120x30, and
            // becomes 120x50.
            if (AutoSize)
            {
                AxSizeF newSize = new AxSizeF(control.Location.X + control.Width, control.Location.Y + control.Height);
                bool newW = Size.Width < newSize.Width;
                bool newH = Size.Height < newSize.Height;
                if (newW || newH)
                {
                    if (newW)
                    {
                        if (newH)
                        {
                            // When both sides grow, a single Size assignment keeps it to one
                            // resize pass rather than two.
                            Size = newSize;
                        }
                        else
                        {
                            Width = newSize.Width;
                        }
                    }
                    else
                    {
                        Height = newSize.Height;
                    }
                }
            }
            control.Invalidate();
            // When this control is effectively hidden and the child's own flag is visible, the
            // visibility cascade is rerun from this control so the new child and its subtree get
            // VisibleChanged; the enabled check below does the same for Enabled.
            if (!Visible && control._VisibleState)
            {
                VisibleChangedHelper();
            }
            if (!Enabled && control._EnabledState)
            {
                EnabledChangedHelper();
            }
            OnControlAdded(new AxControlEventArgs(control));
            // Tabs are set up after OnControlAdded, so that a child trying to gain focus when shown
            // does not do so before the parent container has handled the added control.
            this.SetUpTabs();
            if (Host != null)
            {
                // Adding a control can change what is under the pointer, so the host is asked to
                // redo its mouse-over tracking.
                Host.DoMouseMoveIfNecessary();
            }
        }
        public int GetControlIndex(WindowlessControl control)
        {
            return _Controls.IndexOf(control);
        }
        public int GetControlCount()
        {
            return _Controls.Count;
        }
        public WindowlessControl GetControlAtIndex(int index)
        {
            return _Controls[index];
        }
        /// <returns>The topmost child containing the location, followed by its own controls at that location</returns>
        public IEnumerable<WindowlessControl> GetControlListAt(AxPointF location)
        {
            // Walks the children from topmost to bottom and follows only the first one that
            // contains the point, translating the point into its coordinates; for example, a child
            // at (10,10) hit at (15,20) searches its own children at (5,10).
            foreach (WindowlessControl child in _Controls.ReverseEnumerable())
            {
                if (child.Rectangle.ContainsPoint(location))
                {
                    yield return child;
                    AxPointF offsetLoc = location - child.Location;
                    foreach (WindowlessControl grandChild in child.GetControlListAt(offsetLoc))
                    {
                        yield return grandChild;
                    }
                    // Stops after the first hit, so controls lower in the z-order under the same
                    // point are never returned.
                    yield break;
                }
            }
        }
        public WindowlessControl GetControlAtLocation(AxPointF loc)
        {
            // Only direct children are tested, topmost first; the result is null when no child
            // contains the point.
            return this.Controls.ReverseEnumerable().Where(child => child.Rectangle.Contains(loc)).FirstOrDefault();
        }
        public void RemoveControl(WindowlessControl control)
        {
            // Nothing happens if the control is not a direct child of this one.
            if (_Controls.Remove(control))
            {
                // Focus and capture are released while the child still has its host, because
                // LoseFocus returns early without a host and the Capture setter does nothing
                // without one.
                control.LoseFocus();
                control.Capture = false;
                control.Host = null;
                control.ParentControl = null;
                OnControlRemoved(new AxControlEventArgs(control));
                SetUpTabs();
                Invalidate();
            }
        }
        public void ClearControls()
        {
            // Works on a copy so it can remove while iterating; each child gets its host and
            // parent cleared and a ControlRemoved event, and the repaint is done once at the end.
            foreach (WindowlessControl control in _Controls.ToList())
            {
                control.Host = null;
                control.ParentControl = null;
                _Controls.Remove(control);
                OnControlRemoved(new AxControlEventArgs(control));
            }
            Invalidate();
        }
        #endregion
        #region Invalidate, Refresh and Update and drawing recursion
        public void Update()
        {
            if (Host != null)
                Host.Update();
        }
        public void RequestUndoUpdate()
        {
            if (Host != null)
                Host.RequestUndoUpdate();
        }
        /// <summary>
        /// Takes a graphics and renders the control and its children into it.
        /// </summary>
        public void PaintTo(IGraphics gfx)
        {
            // The clip rectangle is 32767 by 32767 from the origin, so content in the usual
            // coordinate range is not clipped away.
            PaintControl(this, new PaintEventArgs(gfx, new AxRectangle(AxPoint.Empty, new AxSize(0x7fff, 0x7fff))));
        }
        /// <summary>
        /// Recursive painter: it paints the control, then each visible child in list order,
        /// translated into the child's coordinates, so later children paint over earlier ones.
        /// </summary>
        internal static void PaintControl(WindowlessControl control, PaintEventArgs paintEArgs)
        {
            IGraphicsState oldstate = null;
            // With ClipContents set, the graphics state is saved and the clip narrowed to the
            // display rectangle for this control and its subtree, then restored at the end.
            if (control.ClipContents)
            {
                oldstate = paintEArgs.Graphics.Save();
                paintEArgs.Graphics.SetClip(control.DisplayRectangle, CombineMode.Intersect);
            }
            control.OnPaint(paintEArgs);
            foreach (WindowlessControl child in control.Controls)
            {
                if (child.Visible)
                {
                    // Children whose rectangle does not meet the current clip are skipped along
                    // with their whole subtree.
                    AxRectangleF clip = DrawingFunctions.Intersect(paintEArgs.ClipRectangle, child.Rectangle);
                    if (clip != AxRectangle.Empty)
                    {
                        IGraphics graphics = paintEArgs.Graphics;
                        IGraphicsState state = graphics.Save();
                        graphics.TranslateTransform(child.Location.X, child.Location.Y);
                        // The clip is shifted into the child's coordinates while keeping its size;
                        // for example, a clip of (0,0,100,100) and a child at (30,40) give the
                        // child (-30,-40,100,100).
                        PaintEventArgs args = new PaintEventArgs(graphics, new AxRectangleF(paintEArgs.ClipRectangle.Location - child.Location, paintEArgs.ClipRectangle.Size));
                        PaintControl(child, args);
                        // Restoring the saved state undoes the translation before the next sibling
                        // is painted.
                        graphics.Restore(state);
                    }
                }
            }
            if (oldstate != null)
            {
                paintEArgs.Graphics.Restore(oldstate);
            }
        }
        /// <summary>
        /// By default only this control is invalidated; with recurse true, every descendant also
        /// asks the host for its own invalidation.
        /// </summary>
        public void Invalidate(bool recurse = false)
        {
            if (Host != null)
                Host.Invalidate(this);
            if (recurse)
            {
                foreach (WindowlessControl child in this.Controls)
                    child.Invalidate(true);
            }
        }
        /// <summary>
        /// invalidates a part of a control
        /// </summary>
        public void Invalidate(AxRectangleF rect)
        {
            // A partial repaint: the rectangle is handed to the host together with this control,
            // and nothing happens without a host.
            if (Host != null)
                Host.Invalidate(rect, this);
        }

        #endregion
        #region Focus

        public event System.EventHandler GotFocus;
        public event System.EventHandler LostFocus;
        public virtual void OnGotFocus(EventArgs e)
        {
            if (this.GotFocus != null)
            {
                this.GotFocus(this, e);
            }
        }
        public virtual void OnLostFocus(EventArgs e)
        {
            if (this.LostFocus != null)
            {
                this.LostFocus(this, e);
            }
        }
        /// <summary>
        /// Derived controls that look the same with or without focus can return false to skip the
        /// repaint when focus changes.
        /// </summary>
        protected virtual bool InvalidateOnFocus
        {
            get { return true; }
        }
        /// <summary>
        /// The control that actually takes focus when this one is focused; derived controls can
        /// redirect it, for example to an inner child.
        /// </summary>
        public virtual WindowlessControl FocusControl
        {
            get { return this; }
        }
        public void Focus()
        {
            if (Host != null)
            {
                // The previous focus is recorded first, so it can be notified if the host really
                // moves focus away from it.
                WindowlessControl old = Host.FocusedControl;
                Host.Focus(FocusControl);
                // Native control containers are skipped here and get no LostFocus from this code;
                // the others are notified and repainted if their InvalidateOnFocus allows it.
                if (old != null && !(old is NativeControlContainer) && Host.FocusedControl != old)
                {
                    old.OnLostFocus(EventArgs.Empty);
                    if (old.InvalidateOnFocus)
                    {
                        old.Invalidate();
                    }
                }
                // GotFocus is raised only if the host accepted the new focus; the repaint uses
                // this control's flag and is skipped when focus did not change.
                if (Host.FocusedControl == FocusControl)
                {
                    FocusControl.OnGotFocus(EventArgs.Empty);
                    if (InvalidateOnFocus && old != FocusControl)
                    {
                        Invalidate();
                    }
                }
            }
        }
        public void LoseFocus()
        {
            if (Host == null)
            {
                return;
            }
            // Finds the focused control anywhere in this subtree, this control included, so
            // removing a container clears focus held by any of its descendants.
            WindowlessControl control = FindFocusHelper();
            if (control != null)
            {
                control.Host.LoseFocus();
                if (!(control.FocusControl is NativeControlContainer))
                {
                    control.FocusControl.OnLostFocus(EventArgs.Empty);
                }
                // The repaint decision uses this control's InvalidateOnFocus, but the control
                // repainted is the one that held focus.
                if (InvalidateOnFocus)
                {
                    control.Invalidate();
                }
            }
        }
        /// <summary>
        /// Depth-first search through this subtree for the control whose FocusControl the host
        /// reports as focused; it reads Host directly, so the control must be attached, and the
        /// result is null when focus is outside the subtree.
        /// </summary>
        public virtual WindowlessControl FindFocusHelper()
        {
            if (Host.FocusedControl == this.FocusControl)
                return this;
            else
                foreach (var child in Controls)
                {
                    WindowlessControl focused = child.FindFocusHelper();
                    if (focused != null)
                        return focused;
                }
            return null;
        }
        public bool IsFocused
        {
            get
            {
                // A detached control is never focused, and focus is judged by FocusControl, so a
                // control that redirects focus counts as focused when its target is.
                return Host != null && Host.FocusedControl == FocusControl;
            }
        }
        #endregion Focus
    }
}
