/*
 * Maps a tree of windowless controls and paint nodes onto a WPF canvas. Each registered paint node
 * gets its own PaintNodeHost element, nested under its parent node's host, and the node's order,
 * visibility, scale and size events are copied onto that element's z-index, visibility and
 * transforms. WPF mouse, keyboard and drag events on the canvas are converted to the platform's
 * event args and passed to the base class's DoHost_ handlers, mostly inside a suspend/resume pair,
 * so repaint requests made while handling are queued in a set and applied once on the outermost
 * resume. Pop-ups are built as a bordered scroll viewer holding a nested canvas with its own host,
 * placed in a Windows Forms element host inside a W32PopupContainer, and tracked in a two-way map
 * so that events from either side can close them. Native WPF elements become canvas children and
 * are kept in step with their container's position, size, enabled state and visibility.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using Quaratia.Constants;
using Quaratia.Linq;
using System.Linq;
using Quaratia.Linq.Collections;
using Quaratia.Platform.Controls;
using Quaratia.Platform.Drawing;
using Quaratia.Platform.WindowlessControls;
using Quaratia.Platform.Win32.Controls;
using Quaratia.Platform.Win32.WPF;
using Quaratia.Platform.Win32.WPF.Drawing;
using Wintellect.PowerCollections;
using Cursor = System.Windows.Input.Cursor;
using Cursors = System.Windows.Input.Cursors;
using Image = System.Windows.Controls.Image;
using MouseEventArgs = Quaratia.Platform.WindowlessControls.MouseEventArgs;
using MouseEventHandler = System.Windows.Input.MouseEventHandler;
using Panel = System.Windows.Controls.Panel;

namespace Quaratia.Platform.Win32.WPF.WindowlessControls
{
    /// <summary>
    /// Wraps the single WPFCanvas passed to the constructor; _HostPanel is set only there.
    /// </summary>
    internal class WPFHost : WindowlessControlHost
    {
        private WPFCanvas _HostPanel;
        /// <summary>
        /// Two-way map from each registered paint node to its WPF element. Being a key here is what
        /// "registered" means. Several methods read the indexer and treat a null result as "not
        /// registered yet".
        /// </summary>
        private TwoWayTypedHashTable<IPaintNode, PaintNodeHost> _PaintNodeToPaintHost;
        private ToolTip _CurrentToolTip;
        /// <summary>
        /// Nesting depth of SuspendInvalidate calls. While it is above zero, UpdatePaintHost only
        /// queues nodes into _ToInvalidate.
        /// </summary>
        private int _SuspendInvalidate;
        /// <summary>
        /// Nodes waiting for an update while invalidation is suspended. Because it is a set, a node
        /// invalidated three times during one mouse move is updated only once on resume.
        /// </summary>
        private Set<IPaintNode> _ToInvalidate;

        //PopupContainer and it's content
        private W32PopupContainer _CurrentPopupContainer;
        /// <summary>
        /// Links each open pop-up's info to its container in both directions, so a close triggered
        /// from either side can find the other and unhook both.
        /// </summary>
        private TwoWayDictionary<PopupContainerInfo, W32PopupContainer> _PopupInfoToContainer;

        //Native controls
        private TypedHashtable<FrameworkElement, NativeControlContainer> _FrameworkElementToContainer;

        /// <summary>
        /// Creates the lookup tables and turns focus and render-tree mode on, then subscribes to
        /// the canvas's input, drag, size and keyboard events. Drag events come from the canvas's
        /// DragCanvas, while AllowDrop is set on the canvas itself.
        /// </summary>
        public WPFHost(WPFCanvas host)
            : base()
        {
            _PaintNodeToPaintHost = new TwoWayTypedHashTable<IPaintNode, PaintNodeHost>();
            _CurrentToolTip = new ToolTip();
            _ToInvalidate = new Set<IPaintNode>();
            _PopupInfoToContainer = new TwoWayDictionary<PopupContainerInfo, W32PopupContainer>();
            _FrameworkElementToContainer = new TypedHashtable<FrameworkElement, NativeControlContainer>();

            AllowFocus = true;
            RenderTreeMode = true;

            _HostPanel = host;
            HostPanel.MouseMove += new MouseEventHandler(Host_MouseMove);
            HostPanel.MouseEnter += new MouseEventHandler(Host_MouseEnter);
            HostPanel.MouseLeave += new MouseEventHandler(Host_MouseLeave);
            HostPanel.MouseDown += new MouseButtonEventHandler(Host_MouseDown);
            HostPanel.MouseUp += new MouseButtonEventHandler(Host_MouseUp);
            HostPanel.MouseWheel += new MouseWheelEventHandler(Host_MouseWheel);

            HostPanel.AllowDrop = true;
            HostPanel.DragCanvas.Drop += new System.Windows.DragEventHandler(Host_Drop);
            HostPanel.DragCanvas.DragEnter += new System.Windows.DragEventHandler(Host_DragEnter);
            HostPanel.DragCanvas.DragLeave += new System.Windows.DragEventHandler(Host_DragLeave);
            HostPanel.DragCanvas.DragOver += new System.Windows.DragEventHandler(Host_DragOver);

            HostPanel.SizeChanged += new SizeChangedEventHandler(Host_SizeChanged);

            // Setup keyboard input handling
            HostPanel.KeyDown += new KeyEventHandler(Host_KeyDown);
            HostPanel.KeyUp += new KeyEventHandler(Host_KeyUp);
            HostPanel.TextInput += new TextCompositionEventHandler(Host_TextInput);

            // If the canvas is not initialized yet, invalidation is suspended until its
            // Initialized event, so updates requested before then are queued instead of applied to
            // elements that are not ready.
            if (!HostPanel.IsInitialized)
            {
                SuspendInvalidate();
                HostPanel.Initialized += HostPanel_Initialized;
            }

            ScrollFullSizeChanged += WPFWindowlessControHost_ScrollFullSizeChanged;
        }

        [ComVisible(true)]
        public override void BeginInvoke(AxAction action)
        {
            // Dispatcher.CurrentDispatcher is the dispatcher of the calling thread, so the action
            // is queued on whichever thread calls this, at Normal priority.
            Dispatcher.CurrentDispatcher.BeginInvoke(action, DispatcherPriority.Normal);
        }

        void HostPanel_Initialized(object sender, EventArgs eventArgs)
        {
            // Balances the SuspendInvalidate made in the constructor when the canvas was not yet
            // initialized.
            ResumeInvalidate();
        }

        void Host_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // The resize is handled with invalidation suspended, so every node touched by the new
            // layout is updated once, when resume is reached.
            SuspendInvalidate();
            DoHost_Resize();
            ResumeInvalidate();
            AxSizeF factSize = new AxSizeF();
            foreach (WindowlessControl wc in Controls)
            {
                factSize.Width = Math.Max(factSize.Width, wc.Width);
                factSize.Height = Math.Max(factSize.Height, wc.Height);
            }
        }

        // WPF routed events map onto Windows events.
        void Host_KeyDown(object sender, System.Windows.Input.KeyEventArgs wpfEvent)
        {
            AxKeyEventArgs e = PlatformConverterWPF2AX.ToAxKeyEventArgs(wpfEvent);
            SuspendInvalidate();
            DoHost_CommandKeyPressed(e);
            // Arrow keys are marked handled even when no control handled them, so they do not
            // travel further up the WPF element tree.
            wpfEvent.Handled = e.Handled || AxKeysFunctions.IsArrowKey(e.KeyData);
            ResumeInvalidate();
        }

        void Host_TextInput(object sender, TextCompositionEventArgs wpfEvent)
        {
            // Unlike the key handlers, text input is not wrapped in suspend/resume. Invalidations
            // it causes are applied at once unless a suspension is already active.
            AxTextInputEventArgs e = PlatformConverterWPF2AX.ToAxTextInputEventArgs(wpfEvent);
            DoHost_TextInput(e);
            wpfEvent.Handled = e.Handled;
        }

        void Host_KeyUp(object sender, System.Windows.Input.KeyEventArgs wpfEvent)
        {
            AxKeyEventArgs axEvent = PlatformConverterWPF2AX.ToAxKeyEventArgs(wpfEvent);

			SuspendInvalidate();
            DoHost_KeyUp(axEvent);
            ResumeInvalidate();

            wpfEvent.Handled = axEvent.Handled;
        }

        void Host_DragOver(object sender, System.Windows.DragEventArgs wpfEvent)
        {
            SuspendInvalidate();
            AxDragEventArgs e = ToAxDragEventArgs(wpfEvent);
            DoHost_DragOver(e);
            ResumeInvalidate();

            // The effect chosen by the controls is copied back through a plain cast between the
            // two enums, so their members are matched by numeric value.
            wpfEvent.Effects = (DragDropEffects)e.Effect;
            wpfEvent.Handled = e.Handled;
        }

        void Host_DragEnter(object sender, System.Windows.DragEventArgs e)
        {
            // A drag entering the canvas gets the same handling as a drag moving over it, so the
            // first feedback is computed the same way.
            Host_DragOver(sender, e);
        }

        void Host_DragLeave(object sender, System.Windows.DragEventArgs e)
        {
            SuspendInvalidate();
            DoHost_DragLeave();
            e.Handled = true;
            ResumeInvalidate();
        }

        void Host_Drop(object sender, System.Windows.DragEventArgs wpfEvent)
        {
            SuspendInvalidate();
            AxDragEventArgs e = ToAxDragEventArgs(wpfEvent);
            DoHost_DragDrop(e);
            ResumeInvalidate();

            wpfEvent.Effects = (DragDropEffects)e.Effect;
            // A drop is always reported as handled, whatever the controls set on the converted
            // args.
            wpfEvent.Handled = true;
        }

        private AxDragEventArgs ToAxDragEventArgs(System.Windows.DragEventArgs wpfEvent)
        {
            // The drag position is taken relative to the canvas and then converted to screen
            // coordinates. Drag args therefore carry screen points, while mouse args (see
            // GetAbsoluteMousePosition) carry canvas-relative points.
            Point point = wpfEvent.GetPosition(HostPanel);
            point = HostPanel.PointToScreen(point);
            return new AxDragEventArgs(wpfEvent.Data.ToAxDataObject(), (AxDragDropEffects)wpfEvent.AllowedEffects, (AxDragDropEffects)wpfEvent.Effects, (float) point.X, (float) point.Y);
        }

        void Host_MouseWheel(object sender, MouseWheelEventArgs wpfEvent)
        {
            SuspendInvalidate();
            MouseEventArgs e = wpfEvent.ToAxMouseEventArgs(GetAbsoluteMousePosition(wpfEvent));
            DoHost_MouseWheel(e);
            ResumeInvalidate();
            // The wheel event is always marked handled, so it does not bubble to elements around
            // the canvas.
            wpfEvent.Handled = true;
        }

        void Host_MouseUp(object sender, MouseButtonEventArgs wpfEvent)
        {
            SuspendInvalidate();
            MouseEventArgs e = wpfEvent.ToAxMouseEventArgs(GetAbsoluteMousePosition(wpfEvent));
            DoHost_MouseUp(e);
            ResumeInvalidate();
            wpfEvent.Handled = e.Handled;
        }

        void Host_MouseDown(object sender, MouseButtonEventArgs wpfEvent)
        {
            SuspendInvalidate();
            MouseEventArgs e = wpfEvent.ToAxMouseEventArgs(GetAbsoluteMousePosition(wpfEvent));
            DoHost_MouseDown(e);

            // A double click first goes through DoHost_MouseDown and then also
            // DoHost_MouseDoubleClick, in the same suspended window. This happens only when Clicks
            // is exactly 2 and the left button is down; a third click (Clicks 3) gets no
            // double-click call.
            if (e.Clicks == 2 && wpfEvent.LeftButton == MouseButtonState.Pressed)
            {
                DoHost_MouseDoubleClick(e);
            }
            ResumeInvalidate();
            wpfEvent.Handled = e.Handled;
        }

        void Host_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            SuspendInvalidate();
            DoHost_MouseLeave();
            ResumeInvalidate();
        }

        void Host_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
        }

        void Host_MouseMove(object sender, System.Windows.Input.MouseEventArgs wpfEvent)
        {
            SuspendInvalidate();
            MouseEventArgs e = wpfEvent.ToAxMouseEventArgs(GetAbsoluteMousePosition(wpfEvent));
            DoHost_MouseMove(e);
            ResumeInvalidate();
            wpfEvent.Handled = e.Handled;
        }

        [ComVisible(true)]
        public System.Windows.Point GetAbsoluteMousePosition(System.Windows.Input.MouseEventArgs e)
        {
            return e.GetPosition(HostPanel);
        }

        protected override void OnControlAdded(WindowlessControl control)
        {
            // The control's paint hosts are created before the base class reacts to the addition,
            // so they already exist for anything the base logic invalidates.
            RegisterControl(control);
            base.OnControlAdded(control);
        }

        /// <summary>
        /// Subscribed in RegisterControl on every registered control, so controls removed deeper in
        /// the tree are also unregistered.
        /// </summary>
        void Control_ControlRemoved(object sender, AxControlEventArgs e)
        {
            UnregisterControl(e.Control);
        }

        void Control_ControlAdded(object sender, AxControlEventArgs e)
        {
            // Counterpart of Control_ControlRemoved: nested controls added later are registered
            // with their whole subtree.
            RegisterControl(e.Control);
        }

        protected override void OnControlRemoved(WindowlessControl control)
        {
            // Only registered controls are unregistered, so a control that was never registered or
            // was already removed is skipped.
            if (_PaintNodeToPaintHost.ContainsKey(control))
            {
                UnregisterControl(control);
            }
            base.OnControlRemoved(control);
        }

        [ComVisible(true)]
        public override void RegisterPaintNode(IPaintNode node)
        {
            // Registering an already registered node does nothing, which also keeps the event
            // handlers below from being attached twice.
            if (_PaintNodeToPaintHost.ContainsKey(node))
                return;

            // Root nodes (no parent) go under the canvas's root host. A node whose parent is not
            // registered yet is skipped without error; it is picked up later when the parent
            // registers and walks its children.
            PaintNodeHost parentPaintHost = HostPanel.RootPaintNodeHost;
            IPaintNode parent = node.ParentNode;
            if (parent != null)
            {
                if (!_PaintNodeToPaintHost.ContainsKey(parent))
                    return;
                parentPaintHost = _PaintNodeToPaintHost[parent];
            }
            PaintNodeHost paintHost = new PaintNodeHost();
            paintHost.Host = this;
            paintHost.PaintNode = node;
            // The map entry is written before children are visited, so each child finds this host
            // as its parent during the recursion below.
            _PaintNodeToPaintHost[node] = paintHost;

            Panel.SetZIndex(paintHost, node.OrderInParent);
            parentPaintHost.AddChild(paintHost);

            paintHost.Visibility = !node.Visible
                                 ? Visibility.Collapsed
                                 : Visibility.Visible;
            UpdatePaintNodeLocation(node);

            // For WindowlessControl nodes the children are walked by RegisterControl instead.
            // Here, plain paint nodes register their unregistered children, depth first.
            if (!(node is WindowlessControl))
            {
                foreach (IPaintNode child in node.Children)
                {
                    if (_PaintNodeToPaintHost[child] == null)
                    {
                        RegisterPaintNode(child);
                    }
                }
            }

            node.OrderInParentChanged += PaintNode_OrderInParentChanged;
            node.VisibleChanged += PaintNode_VisibleChanged;
            node.ScaleChanged += PaintNode_ScaleChanged;
            node.SizeChanged += PaintNode_SizeChanged;
        }

        /// <summary>
        /// Keeps the viewport's origin and sets its size in unscaled units. For example, a 200x100
        /// node at scale 2x2 gets a 100x50 viewport.
        /// </summary>
        private void PaintNode_SizeChanged(object sender, EventArgs e)
        {
            IPaintNode node = (IPaintNode)sender;
            PaintNodeHost paintHost = _PaintNodeToPaintHost[node];
            AxRectangleF vp = paintHost.ViewPort;
            paintHost.ViewPort = new AxRectangleF(vp.X, vp.Y, node.Width / node.ScaleX, node.Height / node.ScaleY);
        }

        private void PaintNode_ScaleChanged(object sender, EventArgs e)
        {
            IPaintNode node = (IPaintNode)sender;
            PaintNodeHost paintHost = _PaintNodeToPaintHost[node];
            // The parent host refreshes this child's rendering before the new scale transform is
            // applied.
            paintHost.InternalParent.UpdatePaintNodeRendering(paintHost, true);
            Matrix mat = new Matrix();
            mat.Scale(node.ScaleX, node.ScaleY);
            paintHost.RenderTransform = new MatrixTransform(mat);
        }

        private void PaintNode_VisibleChanged(object sender, EventArgs e)
        {
            UpdatePaintHost((IPaintNode)sender);
        }

        private void PaintNode_OrderInParentChanged(object sender, EventArgs e)
        {
            IPaintNode node = (IPaintNode)sender;
            PaintNodeHost paintHost = _PaintNodeToPaintHost[node];
            // Only the z-index changes; position and size are left as they are.
            Panel.SetZIndex(paintHost, node.OrderInParent);
        }

        /// <summary>
        /// Registers the control's own node first, then its child controls recursively, then any
        /// remaining paint children. The ContainsKey check skips children that were already
        /// registered as controls in the loop above.
        /// </summary>
        private void RegisterControl(WindowlessControl control)
        {
            RegisterPaintNode(control);
            UpdatePaintHost(control);
            control.ControlAdded += Control_ControlAdded;
            control.ControlRemoved += Control_ControlRemoved;

            foreach (WindowlessControl c in control.Controls)
            {
                RegisterControl(c);
            }

            IPaintNode paintNode = control;

            if ((paintNode.Children != null))
            {
                foreach (IPaintNode node in paintNode.Children)
                {
                    if (!_PaintNodeToPaintHost.ContainsKey(node))
                    {
                        RegisterPaintNode(node);
                        UpdatePaintHost(node);
                    }
                }
            }
        }

        [ComVisible(true)]
        public override void UnregisterPaintNode(IPaintNode node, bool recurse = true, bool delayCompleteRemove = false)
        {
            // Children are unregistered first, depth first. The loop runs over a snapshot, so it
            // is not disturbed if the children collection changes while it runs.
            if (node == null) return;

            if (recurse)
            {
                foreach (IPaintNode child in node.Children.ToList())
                {
                    UnregisterPaintNode(child, true, delayCompleteRemove);
                }
            }

            // Handlers are detached even when the node has no host, so calling this on a node that
            // was already unregistered is harmless.
            node.OrderInParentChanged -= PaintNode_OrderInParentChanged;
            node.VisibleChanged -= PaintNode_VisibleChanged;
            node.ScaleChanged -= PaintNode_ScaleChanged;
            node.SizeChanged -= PaintNode_SizeChanged;

            PaintNodeHost paintHost;
            paintHost = _PaintNodeToPaintHost[node];
            if (paintHost != null)
            {
                // Delay complete removal of PaintNodeHost to when user is finished with it (drag / drop etc).
                PaintNodeHost parentPaintHost = paintHost.InternalParent;
                // BeingRemoved is set in both branches. With delayCompleteRemove, the element is
                // removed from its parent later, at Background dispatcher priority, so it stays in
                // the visual tree until higher-priority work has run.
                paintHost.BeingRemoved = true;

                if (delayCompleteRemove)
                {
                    Dispatcher.CurrentDispatcher.BeginInvoke(DispatcherPriority.Background, new Action(() => parentPaintHost.RemoveChild(paintHost)));
                }
                else
                {
                    parentPaintHost.RemoveChild(paintHost);
                }
            }

            // The map entry goes away immediately in both branches, so lookups already treat the
            // node as unregistered while a delayed element may still be on screen.
            _PaintNodeToPaintHost.Remove(node);
        }

        private void UnregisterControl(WindowlessControl control)
        {
            // Dropped from the pending set so that a later ResumeInvalidate does not update a
            // removed control.
            _ToInvalidate.Remove(control);
            
            control.ControlAdded -= Control_ControlAdded;
            control.ControlRemoved -= Control_ControlRemoved;

            // The paint-node recursion has already removed the child controls' hosts. The loop
            // below still visits each child control to detach its ControlAdded/ControlRemoved
            // handlers and clear its pending entry.
            UnregisterPaintNode(control, true);
            foreach (WindowlessControl c in control.Controls)
            {
                UnregisterControl(c);
            }

        }

        [ComVisible(true)]
        public override void ResumeInvalidate()
        {
            // The count never goes below zero, so extra resumes are harmless. A resume at zero
            // still flushes the queue. DoDragDrop relies on this: it resumes before the blocking
            // drag, and the surrounding mouse handler's later resume then finds zero.
            if (_SuspendInvalidate > 0)
                _SuspendInvalidate--;
            if (_SuspendInvalidate == 0)
            {
                // At depth zero UpdatePaintHost applies changes directly. Example: suspend twice,
                // then invalidate A, B, A; the first resume only drops the count to 1, and the
                // second updates A and B once each. A snapshot is iterated, and the set is
                // replaced rather than cleared.
                var paintNodeList = _ToInvalidate.ToList();
                foreach (IPaintNode node in paintNodeList)
                {
                    UpdatePaintHost(node);   
                }
                _ToInvalidate = new Set<IPaintNode>();
            }
        }

        [ComVisible(true)]
        public override void SuspendInvalidate()
        {
            // A fresh queue is started only at the outermost level, so nested suspensions share
            // one set.
            if (_SuspendInvalidate == 0)
                _ToInvalidate = new Set<IPaintNode>();
            _SuspendInvalidate++;
        }

        [ComVisible(true)]
        public override void Invalidate(IPaintNode node, bool recurse = false)
        {
            if (node == null)
                return;

            // Goes through UpdatePaintHost, so while suspended the node and each recursed child
            // are only queued.
            UpdatePaintHost(node);

            if (recurse)
            {
                foreach (IPaintNode child in node.Children)
                    Invalidate(child, true);
            }
        }

        [ComVisible(true)]
        public override void Invalidate(WindowlessControl control)
        {
            // When the control's layout is suspended, it is flagged to invalidate again on resume,
            // and its host is still queued or updated now.
            if (control.LayoutSuspended)
            {
                control.InvalidateOnResumeLayout = true;
            }

            UpdatePaintHost(control);
        }

        [ComVisible(true)]
        public override void UpdatePaintNodeLocation(IPaintNode node)
        {
            PaintNodeHost paintHost = _PaintNodeToPaintHost[node];
            // Unlike UpdatePaintHost, this is not deferred by suspension; geometry is applied at
            // once for registered nodes and ignored for others.
            if (paintHost == null)
            {
                // Does not exist yet.
                return;
            }
            UpdatePaintHostGeometry(node);
        }

        /// <summary>
        /// Expects a registered node whose host has a parent; the callers check registration before
        /// calling.
        /// </summary>
        private void UpdatePaintHostGeometry(IPaintNode node)
        {
            PaintNodeHost paintHost = _PaintNodeToPaintHost[node];

            Canvas.SetLeft(paintHost, node.OffsetX);
            Canvas.SetTop(paintHost, node.OffsetY);

            paintHost.InternalParent.UpdatePaintNodeRendering(paintHost, false);

            Matrix mat = new Matrix();
            mat.Scale(node.ScaleX, node.ScaleY);
            paintHost.RenderTransform = new MatrixTransform(mat);

            // The host's width and height are set only when clipping, so ClipToBounds clips at the
            // node's size. Without clipping, the host's size is left as it was.
            if (node.ClipContents)
            {
                paintHost.Width = node.Width;
                paintHost.Height = node.Height;
            }
            paintHost.ClipToBounds = node.ClipContents;

            paintHost.InvalidateArrange();
        }

        private void UpdatePaintHost(IPaintNode node)
        {
            // While invalidation is suspended, the node is only remembered and the actual update
            // happens in ResumeInvalidate.
            if (_SuspendInvalidate != 0)
            {
                _ToInvalidate.Add(node);
                return;
            }

            PaintNodeHost paintHost = _PaintNodeToPaintHost[node];
            if (paintHost == null)
            {
                // Does not exist yet.
                return;
            }

            paintHost.Visibility = !node.Visible
                                 ? Visibility.Collapsed
                                 : Visibility.Visible;

            UpdatePaintHostGeometry(node);

            // Asks WPF to render the host element again after its visibility and geometry have
            // been refreshed.
            paintHost.InvalidateVisual();
        }

        [ComVisible(true)]
        public override void Invalidate(AxRectangleF rect, WindowlessControl control)
        {
            if (control.LayoutSuspended)
            {
                control.InvalidateOnResumeLayout = true;
            }

            UpdatePaintHost(control);

            // For a ScrollPanel whose content has its own host, the rectangle is moved out by the
            // control's location and each ancestor's location and handed to that host. For
            // example, (5,5) in a control at (10,0) whose parent is at (0,20) becomes (15,25).
            // Child controls are not visited in that case.
            ScrollPanel sp = control as ScrollPanel;
            if (sp != null)
            {
                IScrollControlAdapter adapter = sp.ScrollControlAdapter;
                if (sp.Content != null && adapter != null && adapter.WindowlessControlHost != null)
                {
                    WindowlessControl c = control;
                    while (c != null)
                    {
                        rect.Location += c.Location;
                        c = c.ParentControl;
                    }
                    adapter.WindowlessControlHost.Invalidate(rect, sp.Content);
                }
                return;
            }

            foreach (WindowlessControl child in control.Controls)
            {
                // For every other control, each child whose rectangle overlaps the given one is
                // invalidated with the overlap shifted into the child's own coordinates. An
                // overlap starting at (40,10) in a child located at (40,10) starts at (0,0).
                AxRectangleF intersect = DrawingFunctions.Intersect(rect, child.Rectangle);
                if (intersect != AxRectangleF.Empty)
                {
                    intersect.Location -= child.Location;
                    Invalidate(intersect, child);
                }
            }
        }

        [ComVisible(true)]
        public override void Update()
        {
            // Invalidates the whole canvas, not individual hosts.
            HostPanel.InvalidateVisual();
        }

        private void WPFWindowlessControHost_ScrollFullSizeChanged(object sender, EventArgs e)
        {
            // Passes the host's full scroll size to the canvas as its scroll extent.
            HostPanel.SetExtentFromHost(ScrollFullSize.ToWPFSize());
        }

        [ComVisible(true)]
        public override AxSizeF ScrollViewSize
        {
            [ComVisible(true)]
            get { return new AxSizeF((float)HostPanel.ViewportWidth, (float)HostPanel.ViewportHeight); }
        }

        [ComVisible(true)]
        public override AxSizeF ContainerSize
        {
            [ComVisible(true)]
            get { return HostPanel.ContainerSize; }
        }

        protected override void ScrollVertical(float newLocY, float oldLocY)
        {
            // Raises OnBeforeInvalidate before scrolling; the axis not being scrolled keeps its
            // current ScrollLocation value.
            OnBeforeInvalidate(EventArgs.Empty);
            HostPanel.DoScrollTo(ScrollLocation.X, newLocY);
        }

        protected override void ScrollHorizontal(float newLocX, float oldLocX)
        {
            OnBeforeInvalidate(EventArgs.Empty);
            HostPanel.DoScrollTo(newLocX, ScrollLocation.Y);
        }

        protected override AxPointF HostPointToScreenPoint(AxPointF hostPoint)
        {
            // PointToScreen throws in WPF when the visual is not connected to a
            // PresentationSource, so a detached canvas returns the input point unchanged. Any
            // other failure is written to the console and gives AxPointF.Empty.
            if (PresentationSource.FromVisual(HostPanel) == null)
            {
                return hostPoint;
            }
            try
            {
                return HostPanel.PointToScreen(hostPoint.ToWPFPoint()).ToAxPointF();
            }
            catch (Exception exception)
            {
                Console.WriteLine(exception);
            }
            return AxPointF.Empty;
        }

        protected override AxPointF ScreenPointToHostPoint(AxPointF p)
        {
            // The reverse conversion reports a detached canvas as AxPointF.INVALID rather than
            // returning the input, and also falls back to AxPointF.Empty on an exception.
            if (PresentationSource.FromVisual(HostPanel) == null)
            {
                return AxPointF.INVALID;
            }

            try
            {
                return HostPanel.PointFromScreen(p.ToWPFPoint()).ToAxPointF();
            }
            catch (Exception exception)
            {
                Console.WriteLine(exception);
            }
            return AxPointF.Empty;
        }

        [ComVisible(true)]
        public override void ShowToolTip(WindowlessControl control, float x, float y, string s)
        {
            // The point is converted into scrolled host coordinates, and then only the horizontal
            // scroll offset is added back; the vertical offset is left applied.
            AxPointF pHost = PointToHostScrolled(new AxPointF(x, y), control);
            pHost = pHost + new AxPointF(ScrollLocation.X, 0);

            // A single ToolTip instance is reused and placed relative to the canvas, so showing a
            // new tip replaces the one already open.
            _CurrentToolTip.Placement = System.Windows.Controls.Primitives.PlacementMode.RelativePoint;
            _CurrentToolTip.PlacementTarget = _HostPanel;
            _CurrentToolTip.HorizontalOffset = pHost.X;
            _CurrentToolTip.VerticalOffset = pHost.Y;
            _CurrentToolTip.Content = s;
            _CurrentToolTip.IsOpen = true;
        }

        [ComVisible(true)]
        public override void HideToolTip()
        {
            _CurrentToolTip.IsOpen = false;
        }

        [ComVisible(true)]
        public override void ShowPopUpContainer(PopupContainerInfo info)
        {
            //see if we are showing the same pop-up again
            W32PopupContainer popupContainer = _PopupInfoToContainer[info];
            // Showing the same info again first closes its existing container, so only one
            // container exists per info.
            if (popupContainer != null)
            {
                ClosePopupContainer(popupContainer);
            }

            AxSizeF popupSize = info.PopupSize ?? info.PopupContent.Size;
            WPFCanvas canvas = new WPFCanvas();
            canvas.HorizontalAlignment = HorizontalAlignment.Left;
            canvas.VerticalAlignment = VerticalAlignment.Top;

            ScrollViewer scrollViewer = new ScrollViewer();
            scrollViewer.Content = canvas;
            scrollViewer.CanContentScroll = true;
            scrollViewer.HorizontalScrollBarVisibility = ScrollBarVisibility.Auto;
            scrollViewer.VerticalScrollBarVisibility = ScrollBarVisibility.Auto;
            scrollViewer.Focusable = false;

            Border border = new Border()
            {
                BorderThickness = new Thickness(1),
                BorderBrush = new SolidColorBrush(Color.FromRgb(135, 135, 135)),
                Child = scrollViewer
            };

            // Adds the 1-unit border on each side. For example, a 200x100 pop-up needs 202x102 in
            // total.
            AxSizeF totalSize = new AxSizeF(
                popupSize.Width + (float)(border.BorderThickness.Left + border.BorderThickness.Right),
                popupSize.Height + (float)(border.BorderThickness.Top + border.BorderThickness.Bottom)
                );
            
            info.PopupContent.FitToWidth((int)popupSize.Width);
            // If the content is taller than the pop-up at full width, it is refitted narrower by
            // the system vertical scroll bar width plus 2, so a vertical scroll bar fits beside
            // it.
            if (info.PopupContent.Height > popupSize.Height)
            {
                info.PopupContent.FitToWidth((int)popupSize.Width - (int)System.Windows.Forms.SystemInformation.VerticalScrollBarWidth - 2);
            }
            
            // The size is converted to device pixels using the main window's device transform and
            // rounded up. For example, 202x102 at a scale of 1.25 becomes 253x128.
            Matrix m = PresentationSource.FromVisual(Application.Current.MainWindow).CompositionTarget.TransformToDevice;
            double dpiScaleX = m.M11;
            double dpiScaleY = m.M22;
            totalSize = new AxSizeF(
                (float)Math.Ceiling(totalSize.Width * dpiScaleX),
                (float)Math.Ceiling(totalSize.Height * dpiScaleY)
                );

            System.Windows.Forms.Integration.ElementHost elementHost = new System.Windows.Forms.Integration.ElementHost()
            {
                Size = AxPlatformConverter.ToW32Size(totalSize),
                Child = border
            };

            // The nested canvas's own host gets focus, background, scroll extent and hosting
            // provider settings before the content is added to it.
            canvas.WPFHost.AllowFocus = info.AllowsFocus;
            canvas.Background = new SolidColorBrush(AxPlatform.Theme.WindowBackColor.ToWPFColor());
            canvas.WPFHost.ScrollFullSize = info.PopupContent.Size;
            canvas.WPFHost.HostingProvider = HostingProvider;
            canvas.WPFHost.AddControl(info.PopupContent);

            AxPointF popupLocation =  PointToScreen(info.PopupLocation, info.TargetControl);
            var workingArea = System.Windows.Forms.Screen.FromPoint(popupLocation.ToW32Point()).WorkingArea;
            // Clamps the pop-up into the screen's working area: pushed left or up when it would
            // cross the right or bottom edge, and never placed before the left or top edge. For
            // example, with a working area from 0 to 1920 and a width of 253, an x of 1800 becomes
            // 1667.
            popupLocation.X = Math.Max(Math.Min(popupLocation.X, workingArea.Right - totalSize.Width), workingArea.Left);
            popupLocation.Y = Math.Max(Math.Min(popupLocation.Y, workingArea.Bottom - totalSize.Height), workingArea.Top);

            W32PopupContainer popUpCont = new W32PopupContainer(info.AllowsFocus)
                                                {
                                                    Size = AxPlatformConverter.ToW32Size(totalSize),
                                                    CloseOnOuterMouseClick = info.CloseOnOuterMouseClick,
                                                    WindowlessControlHost = canvas.WPFHost
                                                };
            popUpCont.Controls.Add(elementHost);
            // Only the most recently shown container is remembered here, so HidePopUpContainer
            // closes just that one.
            _CurrentPopupContainer = popUpCont;
            popUpCont.ShowPopup(popupLocation);
            // Visible is set before the map entry and the handlers below exist, so this change
            // does not reach PopupInfo_VisibleChanged.
            info.Visible = true;

            _PopupInfoToContainer[info] = popUpCont;

            info.VisibleChanged += PopupInfo_VisibleChanged;
            info.CloseOnOuterMouseClickChanged += PopupInfo_CloseOnOuterMouseClickChanged;
            info.PopupContentResize += PopupInfo_PopupContentResize;
            info.WindowAdded += PopupInfo_WindowAdded;
            popUpCont.VisibleChanged += Popup_VisibleChanged;
        }

        [ComVisible(true)]
        public override void HidePopUpContainer()
        {
            if (_CurrentPopupContainer != null)
            {
                ClosePopupContainer(_CurrentPopupContainer);
            }
        }

        private void PopupInfo_PopupContentResize(object sender, EventArgs e)
        {
            PopupContainerInfo info = (PopupContainerInfo) sender;
            W32PopupContainer popupContainer = _PopupInfoToContainer[info];
            // Assumes the layout built in ShowPopUpContainer: the container's first control is the
            // element host, whose child is the Border.
            System.Windows.Forms.Integration.ElementHost elementHost = (System.Windows.Forms.Integration.ElementHost)popupContainer.Controls[0];

            Thickness borderThickness = ((Border)elementHost.Child).BorderThickness;

            popupContainer.WindowlessControlHost.ScrollFullSize = info.PopupContent.Size;

            // The container is resized only when no fixed PopupSize was given. The content size
            // plus border is scaled to device pixels and rounded up, as when the pop-up was shown.
            if (info.PopupSize == null)
            {
                System.Drawing.Size totalSize = AxPlatformConverter.ToW32Size(info.PopupContent.Size);
                totalSize +=
                    new System.Drawing.Size(
                        (int)(borderThickness.Left + borderThickness.Right),
                        (int)(borderThickness.Top + borderThickness.Bottom)
                    );

                Matrix m = PresentationSource.FromVisual(Application.Current.MainWindow).CompositionTarget.TransformToDevice;
                double dpiScaleX = m.M11;
                double dpiScaleY = m.M22;
                totalSize = new System.Drawing.Size((int)Math.Ceiling(totalSize.Width * dpiScaleX), (int)Math.Ceiling(totalSize.Height * dpiScaleY));
                popupContainer.Size = totalSize;
                elementHost.Size = totalSize;
            }
        }

        private void PopupInfo_WindowAdded(object sender, AxControlEventArgs e)
        {
            PopupContainerInfo info = (PopupContainerInfo) sender;
            W32PopupContainer popupContainer = _PopupInfoToContainer[info];
            popupContainer.AddWindow(e.Control);
        }

        private void PopupInfo_CloseOnOuterMouseClickChanged(object sender, EventArgs e)
        {
            PopupContainerInfo info = (PopupContainerInfo)sender;
            W32PopupContainer popupContainer = _PopupInfoToContainer[info];
            popupContainer.CloseOnOuterMouseClick = info.CloseOnOuterMouseClick;
        }

        private void PopupInfo_VisibleChanged(object sender, EventArgs e)
        {
            // Any later visibility change on the info, in either direction, closes its container;
            // the key check ignores infos that are no longer open.
            if (_PopupInfoToContainer.ContainsKey((PopupContainerInfo)sender))
            {
                ClosePopupContainer(_PopupInfoToContainer[(PopupContainerInfo)sender]);
            }
        }

        private void Popup_VisibleChanged(object sender, EventArgs e)
        {
            W32PopupContainer popupContainer = (W32PopupContainer)sender;
            // A container that becomes hidden by itself, for example through its own close logic,
            // is closed and unhooked here.
            if (!popupContainer.Visible)
            {
                ClosePopupContainer(popupContainer);
            }
        }

        private void ClosePopupContainer(W32PopupContainer popupContainer)
        {
            PopupContainerInfo info = _PopupInfoToContainer.GetKeyFromValue(popupContainer);

            // All handlers are detached before Visible is set to false and HidePopup runs, so
            // those changes cannot re-enter this method through the VisibleChanged handlers.
            popupContainer.VisibleChanged -= Popup_VisibleChanged;

            info.VisibleChanged -= PopupInfo_VisibleChanged;
            info.CloseOnOuterMouseClickChanged -= PopupInfo_CloseOnOuterMouseClickChanged;
            info.PopupContentResize -= PopupInfo_PopupContentResize;
            info.WindowAdded -= PopupInfo_WindowAdded;

            info.Visible = false;
            _PopupInfoToContainer.Remove(info);

            popupContainer.HidePopup();
            _CurrentPopupContainer = null;
            // The content is removed from the nested host, and disposed if DisposeOnClose asks for
            // it, before the container itself is disposed.
            popupContainer.WindowlessControlHost.RemoveControl(info.PopupContent, info.DisposeOnClose);

            popupContainer.Dispose();
        }

        [ComVisible(true)]
        public override void AddNativeControl(NativeControlContainer container)
        {
            FrameworkElement frameworkElement = (FrameworkElement) container.Adapter.NativeControl;
            // The element is added and hooked only once. The map entry below is rewritten on every
            // call, so the most recent container is the one that receives size changes.
            if (!HostPanel.Children.Contains(frameworkElement))
            {
                HostPanel.Children.Add(frameworkElement);
                SyncNativeControlProperties(container);
                frameworkElement.SizeChanged += FrameworkElement_SizeChanged;
            }

            _FrameworkElementToContainer[frameworkElement] = container;
        }

        private void FrameworkElement_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            FrameworkElement frameworkElement = (FrameworkElement) sender;
            NativeControlContainer container = _FrameworkElementToContainer[frameworkElement];
            WPFNativeControlAdapter adapter = (WPFNativeControlAdapter) container.Adapter;
            // Inverse of SyncNativeControlProperties. For example, with an element width of 100, a
            // magnification of 1.5 and an offset width of 10, the container width becomes 150 - 10
            // = 140, and syncing back gives (140 + 10) / 1.5 = 100.
            AxSizeF size = new AxSizeF((float)frameworkElement.Width * adapter.Magnification, (float)frameworkElement.Height * adapter.Magnification);
            container.Size = size - container.OffsetSize;
        }

        [ComVisible(true)]
        public override void SyncNativeControlProperties(NativeControlContainer container)
        {
            if (container.Adapter == null)
            {
                //Adapter was removed since
                return;
            }
            WPFNativeControlAdapter adapter = (WPFNativeControlAdapter)container.Adapter;
            FrameworkElement frameworkElement = (FrameworkElement)adapter.NativeControl;

            // Receive transformed point. This point will have zoom and scroll alredy applied.
            AxPointF point = PointToHostScrolled(container.OffsetPoint, container);

            // A single matrix scales by the magnification and translates to the scrolled host
            // point; the layout size is divided by the magnification so the scaled element fills
            // the container.
            Matrix mat = new Matrix(adapter.Magnification, 0, 0, adapter.Magnification, point.X, point.Y);
            frameworkElement.RenderTransform = new MatrixTransform(mat);

            AxSizeF size = container.Size + container.OffsetSize;
            frameworkElement.Width = size.Width / adapter.Magnification;
            frameworkElement.Height = size.Height / adapter.Magnification;

            // Scroll adapters take this host's AllowFocus value for their own host; other elements
            // take the container's enabled state.
            if ((adapter as IScrollControlAdapter) != null)
            {
                ((WPFHost)((IScrollControlAdapter)adapter).WindowlessControlHost).AllowFocus = AllowFocus;
            }
            else
            {
                if (container.Enabled != frameworkElement.IsEnabled)
                    frameworkElement.IsEnabled = container.Enabled;
            }

            // Collapsed or Hidden elements become Visible when the container is visible; a Visible
            // element becomes Collapsed when it is not. A Hidden element stays Hidden while the
            // container is not visible.
            if (frameworkElement.Visibility == Visibility.Collapsed)
            {
                if (container.Visible)
                {
                    frameworkElement.Visibility = Visibility.Visible;
                }
            }
            else if (frameworkElement.Visibility == Visibility.Hidden)
            {
                if (container.Visible)
                {
                    frameworkElement.Visibility = Visibility.Visible;
                }
            }
            else if (frameworkElement.Visibility == Visibility.Visible)
            {
                if (container.Visible == false)
                {
                    frameworkElement.Visibility = Visibility.Collapsed;
                }
            }
            else
            {
                throw new ArgumentOutOfRangeException();
            }

            // Runs layout right away, so the new size and transform are measured before this call
            // returns.
            frameworkElement.UpdateLayout();
        }

        [ComVisible(true)]
        public override void RemoveNativeControl(NativeControlContainer container)
        {
            FrameworkElement frameworkElement = (FrameworkElement)container.Adapter.NativeControl;

            // Reverses AddNativeControl: the size handler, the canvas child and the map entry are
            // removed.
            frameworkElement.SizeChanged -= FrameworkElement_SizeChanged;

            HostPanel.Children.Remove(frameworkElement);
            _FrameworkElementToContainer.Remove(frameworkElement);
        }

        [ComVisible(true)]
        public override void SetCursor(AxCursor cursor)
        {
            // A null cursor, or a cursor taken over elsewhere (CursorHijacked), leaves the current
            // cursor unchanged.
            if (cursor == null || CursorHijacked)
            {
                return;
            }
            Cursor wpfCursor = null;
            switch (cursor.CursorType)
            {
				case AxCursorType.Arrow:
                    wpfCursor = Cursors.Arrow;
                    break;
                case AxCursorType.Cross:
                    wpfCursor = Cursors.Cross;
                    break;
                case AxCursorType.Default:
                    wpfCursor = Cursors.Arrow;
                    break;
                case AxCursorType.WaitCursor:
                    wpfCursor = Cursors.Wait;
                    break;
                case AxCursorType.IBeam:
                    wpfCursor = Cursors.IBeam;
                    break;
                case AxCursorType.Hand:
                    wpfCursor = Cursors.Hand;
                    break;
                case AxCursorType.SizeNWSE:
                    wpfCursor = Cursors.SizeNWSE;
                    break;
                case AxCursorType.SizeNS:
                    wpfCursor = Cursors.SizeNS;
                    break;
                case AxCursorType.SizeNESW:
                    wpfCursor = Cursors.SizeNESW;
                    break;
                case AxCursorType.SizeWE:
                    wpfCursor = Cursors.SizeWE;
                    break;
                case AxCursorType.SizeAll:
                    wpfCursor = Cursors.SizeAll;
                    break;
                // These types are loaded through W32PlatformServices using the cursor's resource
                // name instead of a built-in WPF cursor.
                case AxCursorType.HSplit:
                case AxCursorType.VSplit:
                case AxCursorType.Add:
                case AxCursorType.Remove:
                case AxCursorType.Custom:
                    wpfCursor = W32PlatformServices.GetCursor(cursor.CursorResourceName);
                    break;
                case AxCursorType.OpenHand:
                    break;
            }

            // OpenHand, and any type with no case above, leaves the cursor as it was.
            if (wpfCursor != null)
            {
                HostPanel.Cursor = wpfCursor;
            }
        }

        [ComVisible(true)]
        public override void DisappearingAnimation() {}

        /// <summary>
        /// When false, FocusHost reports success without focusing anything.
        /// </summary>
        private bool AllowFocus { get; set; }
        
        [ComVisible(true)]
        public override bool IsFocusScope
        {
            [ComVisible(true)]
            set
            {
                // The focus-scope flag is set on the canvas's parent, not on the canvas itself.
                System.Windows.Input.FocusManager.SetIsFocusScope(HostPanel.Parent, value);
            }
        }

        [ComVisible(true)]
        public override bool FocusHost()
        {
            if (!AllowFocus) { return true; }
            bool focused = HostPanel.Focus();
            if (focused)
            {
                // The static focused-host reference changes only when WPF actually gave the canvas
                // focus.
                WindowlessControlHost._FocusedHost = this;
            }

            return focused;
        }

        protected override void CaptureHost()
        {
            HostPanel.CaptureMouse();
        }

        protected override void ReleaseHostCapture()
        {
            HostPanel.ReleaseMouseCapture();
        }

        [ComVisible(true)]
        public override AxDragDropEffects DoDragDrop(AxDataObject data, AxDragDropEffects effects)
        {
            // DragDrop.DoDragDrop blocks until the drag ends, so one suspension level is released
            // first; if that brings the count to zero, pending updates are drawn before the drag
            // starts.
            ResumeInvalidate();
            return (AxDragDropEffects)DragDrop.DoDragDrop(HostPanel, data.ToWPFDataObject(), (DragDropEffects)effects);
        }

        [ComVisible(true)]
        public override IGraphics CreateGraphics()
        {
            DrawingGroup dg = new DrawingGroup();
            // Returns a WPFGraphics that draws into a new DrawingGroup's open drawing context.
            WPFGraphics _Graphics = new WPFGraphics(dg.Open());

            return _Graphics;
        }

        [ComVisible(true)]
        public override AxPointF CurrentMousePosition
        {
            [ComVisible(true)]
            get
            {
                // Returns an empty point when the canvas is not connected to a PresentationSource;
                // otherwise returns the mouse position in screen coordinates.
                if (PresentationSource.FromVisual(HostPanel) == null)
                {
                    return (AxPointF)AxPoint.Empty;
                }

                Point p = Mouse.PrimaryDevice.GetPosition(HostPanel);
                Point pHost = HostPanel.PointToScreen(p);
                return pHost.ToAxPointF();
            }
        }

        [ComVisible(true)]
        public WPFCanvas HostPanel
        {
            [ComVisible(true)]
            get { return _HostPanel; }
        }

        internal void DoRender(DrawingContext dc)
        {
            // Does nothing before the canvas is loaded.
            if (!HostPanel.IsLoaded)
            {
                return;
            }

            // Flushes queued updates only when exactly one suspension level is active: at a count
            // of 1 it drops to 0, flushes, and goes back to 1. At a count of 2 nothing is flushed
            // and the count returns to 2.
            if (_SuspendInvalidate > 0)
            {
                ResumeInvalidate();
                SuspendInvalidate();
            }
        }

        [ComVisible(true)]
        public void Paint(DrawingContext drawingContext, IPaintNode paintNode)
        {
            // Invisible nodes are not painted; visible ones paint through a WPFGraphics wrapper
            // around the given drawing context.
            if (!paintNode.Visible) { return; }

            WPFGraphics graphics = new WPFGraphics(drawingContext);
            paintNode.Paint(graphics);
        }
    }



}
