/*
 * Models a panel that holds an ordered list of panel diagrams, or states, and draws only the state
 * at index 0. In graphics output that state is drawn clipped inside the panel's rectangle. In HTML
 * output every state becomes an absolutely positioned DIV, and all but index 0 are hidden. The
 * editing methods change the shared list, register or unregister diagrams with the owning package,
 * and raise the added, removed and moved events. Saving writes visibility, diagram references and
 * scrollbar mode. Loading reads them back, with branches for older saved versions. LoadObjectData
 * must run before OnLoadComplete, because OnLoadComplete consumes the pin settings and conversion
 * flag that loading sets, and then adds a default state if none were loaded.
 */
#region Imported Types

using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Text;
using Quaratia.Drawing;
using Quaratia.DocumentModel;
using Quaratia.DocumentModel.DiagramEditor;
using Quaratia.DocumentModel.Interaction;
using Quaratia.DocumentModel.Objects;
using Quaratia.DocumentModel.Saving;
using Quaratia.International;
using Quaratia.Linq;
using System.Linq;
using Quaratia.Linq.Collections;
using Quaratia.Platform.Controls;
using Quaratia.Platform.Drawing;
using Wintellect.PowerCollections;

#endregion

namespace Quaratia.DocumentModel.Objects
{
    public class DynamicPanel : RectangularDiagramObject
    {
        #region Constructors

        /// <summary>
        /// Builds a new panel: it is registered with the owner, starts visible, gets one localized
        /// default state and uses no scrollbars.
        /// </summary>
        public DynamicPanel(PackageObject owner)
            : base(owner)
        {
            owner.RegisterObject(this);
            _Visible = true;
            InitializePanelDiagram();
            _Scrollbars = PanelScrollbars.None;
        }

        /// <summary>
        /// Leaves the list empty and the panel not visible; LoadObjectData is expected to fill
        /// both, and OnLoadComplete adds a default state if the saved list was empty.
        /// </summary>
        public DynamicPanel(PackageObject owner, Guid id)
            : base(owner, id)
        {
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Appends straight to the list rather than going through AddPanelDiagram, so no
        /// PanelStateAdded event is raised and this path does no owner registration of the diagram.
        /// </summary>
        private void InitializePanelDiagram()
        {
            PanelDiagram pd = new PanelDiagram(Owner);
            pd.SetParentPanel(this);
            pd.Name = Local.GetString("State1");
            _PanelDiagrams.Add(pd);
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Clears the event handlers before disposing the states, so no subscriber is called back
        /// while the diagrams are torn down; the list is emptied before the base class disposes.
        /// </summary>
        [ComVisible(true)]
        public override void Dispose()
        {
            PanelStateAdded = null;
            PanelStateRemoved = null;

            foreach (PanelDiagram pd in _PanelDiagrams)
                pd.Dispose();
            _PanelDiagrams.Clear();

            base.Dispose();
        }

        #endregion

        #region Event PanelStateAdded

        public event PanelDiagramEventHandler PanelStateAdded;

        /// <summary>
        /// The delegate is copied to a local so that a subscriber detaching between the null check
        /// and the call cannot cause a null invocation.
        /// </summary>
        private void OnPanelStateAdded(PanelDiagramEventArgs e)
        {
            var handler = PanelStateAdded;
            if (handler != null)
                handler(this, e);
        }

        #endregion

        #region Event PanelStateRemoved

        public event PanelDiagramEventHandler PanelStateRemoved;

        private void OnPanelStateRemoved(PanelDiagramEventArgs e)
        {
            var handler = PanelStateRemoved;
            if (handler != null)
                handler(this, e);
        }

        #endregion

        #region Event PanelStateMoved

        public event PanelDiagramEventHandler PanelStateMoved;

        private void OnPanelStateMoved(PanelDiagramEventArgs e)
        {
            var handler = PanelStateMoved;
            if (handler != null)
                handler(this, e);
        }

        #endregion

        #region Public Properties

        [ComVisible(true)]
        public override string TypeName { get { return "Quaratia:DiagramObject:DynamicPanel"; } }

        [ComVisible(true)]
        public override string FriendlyTypeName { get { return Local.GetString("Dynamic Panel"); } }

        [ComVisible(true)]
        public PanelScrollbars Scrollbars
        {
            get
            {
                return _Scrollbars;
            }
            set
            {
                _Scrollbars = value;
            }
        }

        #endregion

        #region Rendering

        /// <summary>
        /// Graphics output draws inside the panel's Rectangle and HTML output writes markup;
        /// base.Render runs afterwards for both of these and for any other render type.
        /// </summary>
        [ComVisible(true)]
        public override void Render(DiagramRenderingContext ctx)
        {
            if (ctx.Type == DiagramRenderType.Graphics)
                Render(ctx, Rectangle);
            else if (ctx.Type == DiagramRenderType.Html)
                Render((HtmlRenderingContext)ctx.Context);

            base.Render(ctx);
        }

        [ComVisible(true)]
        public override float HtmlContainerPadding
        {
            // Enough to avoid the borders of the container getting eaten.
            get { return 1; }
        }

        /// <summary>
        /// The outer DIV gets overflow:auto for any scrollbar mode except None. Single-axis modes
        /// also hide the other axis: VerticalAsNeeded gives overflow:auto plus overflow-x:hidden. A
        /// hidden panel adds visibility:hidden.
        /// </summary>
        private void Render(HtmlRenderingContext hrc)
        {
            StringBuilder sb = hrc.Html;
            String divScript =
                "\r\n<DIV id={1} style=\"{2}; {0}; overflow:{3}; {4}\">";
            
            object[] html = {GetSurroundBaseStyles(hrc.ReferenceOffset, hrc.PositionType), hrc.CurrentScriptObjectId,
                                Visible ? "" : "visibility:hidden",
                                Scrollbars == PanelScrollbars.None ? "hidden" : "auto",
                                Scrollbars == PanelScrollbars.VerticalAsNeeded ? "overflow-x:hidden; -ms-overflow-x:hidden;" : Scrollbars == PanelScrollbars.HorizontalAsNeeded ? "overflow-y:hidden; -ms-overflow-y:hidden;" : ""};

            sb.AppendFormat(String.Format(divScript, html));

            // The child ids are built from the outer object's id captured here, not from
            // hrc.CurrentScriptObjectId read after a child has rendered; the offset is kept so it
            // can be restored once all states are written.
            var oldScriptObjectId = hrc.CurrentScriptObjectId;
            var unpaddedOffset = hrc.ReferenceOffset;

            // States are written from the last index down to 0, so index 0 comes last in the
            // markup and is the only one without visibility:hidden; each id is "pd" plus the index
            // plus the outer id.
            for (var i = _PanelDiagrams.Count - 1; i >= 0; --i)
            {
                var diagram = _PanelDiagrams[i];
                String format = "\r\n<DIV id={0} style=\"{1}; {2};\">";
                object[] args = { "pd" + i + oldScriptObjectId, GetPaddedBaseStylesIgnoreLocation("absolute"), i == 0 ? "" : "visibility:hidden"};
                sb.AppendFormat(String.Format(format, args));

                // Child content is rendered with absolute positioning, and both the position type
                // and the reference offset are restored after each state, so every state starts
                // from the same offset.
                var oldType = hrc.PositionType;
                hrc.PositionType = "absolute";
                var saveOffset = hrc.ReferenceOffset;

                diagram.RenderHtml(hrc);

                hrc.ReferenceOffset = saveOffset;
                hrc.PositionType = oldType;
                hrc.Html.Append("\r\n</DIV>");
            }

            hrc.Html.Append("\r\n</DIV>");

            // After the children, the context is pointed back at this panel and its original
            // offset, so later objects are placed relative to the panel rather than to its last
            // state.
            hrc.CurrentObject = this;
            hrc.ReferenceOffset = unpaddedOffset;
        }

        /// <summary>
        /// Always places the inner container at left 0 and top 0 with width and height 1, in the
        /// unit string for the document's measurement units. Formatting uses _BaseCulture instead
        /// of the thread's culture.
        /// </summary>
        private string GetPaddedBaseStylesIgnoreLocation(string positionType)
        {
            var unitWord = UnitFunctions.HtmlUnits(ParentDocument.MeasurementUnits);
            const string format = "position:" + "{4}" + "; left:{0}" + "{5}" + "; top:{1}" + "{5}" +
                                  "; width:{2}" + "{5}" + "; height:{3}" + "{5}";
            return String.Format(_BaseCulture, format, 0.0f, 0.0f, 1.0f, 1.0f, positionType, unitWord);
        }

        /// <summary>
        /// A hidden panel draws nothing but the optional mask. A visible panel with no states
        /// returns before the mask step, so in that case even the mask is skipped.
        /// </summary>
        private void Render(DiagramRenderingContext ctx, AxRectangleF rect)
        {
            var gfx = ((IGraphics)ctx.Context).BackingGraphics;
            if (Visible)
            {
                if (_PanelDiagrams.Count == 0)
                    return;

                Diagram visibleDiagram = _PanelDiagrams[0];

                IGraphicsState state = gfx.Save();

                // The clip is enlarged by one world unit converted to device size, so the right
                // and bottom edges of the panel stay drawable.
                AxSizeF clip = DrawingFunctions.TransformSize(AxCoordinateSpace.World, AxCoordinateSpace.Device, new AxSizeF(1, 1), gfx);
                AxRectangleF paddedClip = new AxRectangleF(rect.Location, rect.Size + clip);
                gfx.SetClip(paddedClip, CombineMode.Intersect);

                // Moves the origin to the panel's top-left corner so the state's objects draw at
                // their own coordinates inside the panel.
                gfx.TranslateTransform(rect.X, rect.Y);

                // The state temporarily takes the parent diagram's magnification and has footnotes
                // turned off; both values are put back afterwards, so the state's saved settings
                // are unchanged.
                bool fn = visibleDiagram.ShowFootnotes;
                float mag = visibleDiagram.Magnification;

                visibleDiagram.Magnification = this.ParentDiagram.Magnification;
                visibleDiagram.ShowFootnotes = false;

                visibleDiagram.Render(ctx);

                visibleDiagram.Magnification = mag;
                visibleDiagram.ShowFootnotes = fn;

                // Restoring the graphics state removes the clip and translation, so the scrollbars
                // are drawn in the caller's coordinates at rect.
                gfx.Restore(state);

                if (Scrollbars != PanelScrollbars.None)
                    DrawScrollBars(gfx, rect, Scrollbars);
            }

            if (ctx.MaskDynamicPanels)
                DrawDynamicPanelMask(gfx, rect, Visible);
        }

        /// <summary>
        /// The vertical bar is drawn unless the mode is HorizontalAsNeeded, and the horizontal bar
        /// unless it is VerticalAsNeeded. When both are drawn, each is shortened by the other's
        /// thickness. With a 100x50 rect and bars 17 thick, the overlapped rect is 101x51. The
        /// vertical bar sits at x+84 with height 34, the horizontal bar at y+34 with width 84, and
        /// a 17x17 corner is left at (x+84, y+34).
        /// </summary>
        [ComVisible(true)]
        public static void DrawScrollBars(IGraphics gfx, AxRectangleF rect, PanelScrollbars scrollbars)
        {
            // Growing the rect by 1 makes the bars overlap the panel's right and bottom edge
            // lines.
            AxRectangleF overlappedRect = rect;
            overlappedRect.Width += 1;
            overlappedRect.Height += 1;

            var scrollbarSize = new AxSizeF(DrawingFunctions.VerticalScrollBarWidth, DrawingFunctions.HorizontalScrollBarHeight);

            if (scrollbars != PanelScrollbars.HorizontalAsNeeded)
            {
                var arrowHeight = scrollbars == PanelScrollbars.VerticalAsNeeded ? 0.0f : scrollbarSize.Height;
                // Vertical
                var vertRect = new AxRectangleF(overlappedRect.X + overlappedRect.Width - scrollbarSize.Width, overlappedRect.Y, scrollbarSize.Width, overlappedRect.Height - arrowHeight);
                DrawingFunctions.DrawScrollbar(gfx, vertRect, false);

                // Each end button is a square whose side equals the bar's thickness, placed at the
                // start and end of the bar.
                var vbcRect = new AxRectangleF(vertRect.X, vertRect.Y, vertRect.Width, vertRect.Width);
                DrawingFunctions.DrawScrollButton(gfx, (AxRectangle)vbcRect, AxScrollButton.Min);

                var vfcRect = new AxRectangleF(vertRect.X, vertRect.Bottom - vertRect.Width, vertRect.Width, vertRect.Width);
                DrawingFunctions.DrawScrollButton(gfx, (AxRectangle)vfcRect, AxScrollButton.Down);
            }

            if (scrollbars != PanelScrollbars.VerticalAsNeeded)
            {
                var arrowWidth = scrollbars == PanelScrollbars.HorizontalAsNeeded ? 0.0f : scrollbarSize.Width;
                // Horizontal
                var horzRect = new AxRectangleF(overlappedRect.X, overlappedRect.Y + overlappedRect.Height - scrollbarSize.Height, overlappedRect.Width - arrowWidth, scrollbarSize.Height);
                DrawingFunctions.DrawScrollbar(gfx, horzRect, true);

                var hbcRect = new AxRectangleF(horzRect.X, horzRect.Y, horzRect.Height, horzRect.Height);
                DrawingFunctions.DrawScrollButton(gfx, (AxRectangle)hbcRect, AxScrollButton.Left);

                var hfcRect = new AxRectangleF(horzRect.Right - horzRect.Height, horzRect.Y, horzRect.Height, horzRect.Height);
                DrawingFunctions.DrawScrollButton(gfx, (AxRectangle)hfcRect, AxScrollButton.Right);

                // Reached only when both bars are drawn; it fills the corner square left between
                // the ends of the two bars with white.
                if (scrollbars != PanelScrollbars.HorizontalAsNeeded)
                {
                    var br = new AxSolidBrush(AxColor.White);
                    gfx.FillRectangle(br, new AxRectangleF(horzRect.Right, horzRect.Top, scrollbarSize.Width, horzRect.Height));
                    br.Dispose();
                }
            }
        }

        /// <summary>
        /// Overlays a translucent tint (alpha 48 of 255): light blue for a visible panel and yellow
        /// for a hidden one. It is one unit larger in each dimension, matching the scrollbar
        /// overlap.
        /// </summary>
        [ComVisible(true)]
        public static void DrawDynamicPanelMask(IGraphics gfx, AxRectangleF rect, bool visible)
        {
            var color = AxColor.LightBlue;
            if (!visible)
                color = AxColor.Yellow;

            var maskBrush = new AxSolidBrush(AxColor.FromArgb(48, color));
            gfx.FillRectangle(maskBrush, rect.X, rect.Y, rect.Width + 1, rect.Height + 1);
        }

        #endregion

        #region ControlState

        [ComVisible(true)]
        public bool Visible
        {
            get { return _Visible; }
            // DataChanged is raised only on an actual change; the constructor and LoadObjectData
            // write _Visible directly, without the event.
            set
            {
                if (Visible != value)
                {
                    _Visible = value;
                    OnDataChanged(EventArgs.Empty);
                }
            }
        }

        #endregion

        #region PanelDiagrams

        [ComVisible(true)]
        public IEnumerable<PanelDiagram> PanelDiagrams
        {
            get { return GetAllPanelDiagrams(); }
        }

        /// <summary>
        /// Returns the live list, not a copy: enumerating it while states are added, removed or
        /// moved throws InvalidOperationException.
        /// </summary>
        [ComVisible(true)]
        public IEnumerable<PanelDiagram> GetAllPanelDiagrams()
        {
            return _PanelDiagrams;
        }

        /// <summary>
        /// The list indexer throws ArgumentOutOfRangeException for an index outside 0 to Count-1;
        /// FirstPanelDiagram throws the same way on an empty list.
        /// </summary>
        [ComVisible(true)]
        public PanelDiagram GetPanelDiagram(int index)
        {
            return _PanelDiagrams[index];
        }

        /// <summary>
        /// Linear search by unique identifier; returns null when no state matches.
        /// </summary>
        [ComVisible(true)]
        public PanelDiagram GetPanelDiagramFromId(Guid id)
        {
            foreach (var d in _PanelDiagrams)
            {
                var diagramId = d.UniqueIdentifier;
                if (diagramId.Equals(id))
                {
                    return d;
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the first matching position, or -1 when no state has that id.
        /// </summary>
        [ComVisible(true)]
        public int GetPanelDiagramIndex(Guid panelObjId)
        {
            return Algorithms.FindFirstIndexWhere(_PanelDiagrams, d => d.UniqueIdentifier == panelObjId);
        }

        [ComVisible(true)]
        public int NumberOfPanelStates
        {
            get { return _PanelDiagrams.Count; }
        }

        [ComVisible(true)]
        public PanelDiagram FirstPanelDiagram
        {
            get { return _PanelDiagrams[0]; }
        }

        /// <summary>
        /// Each pair gives a state's new name and either an existing diagram or null for a new one,
        /// and the list order becomes the new state order. Existing states not named in the list
        /// are removed first through RemovePanelDiagram, with events and unregistering. The list is
        /// then rebuilt: surviving states are renamed and appended silently, while null or unknown
        /// entries go through AddPanelDiagram. Example: [A,B,C] with [(x,C),(y,null),(z,A)] removes
        /// B, yields [C,new,A], and raises one moved event for A.
        /// </summary>
        [ComVisible(true)]
        public void ApplyAllEditsToPanelDiagramList(List<Pair<string, PanelDiagram>> nameToPanelDiagramList)
        {
            var newPanelDiagrams = new Set<PanelDiagram>(nameToPanelDiagramList.Where(pair => pair.Second != null).Select(pair => pair.Second));

            var removedPanelDiagramIds = _PanelDiagrams.Where(pd => !newPanelDiagrams.Contains(pd)).Select(pd => pd.UniqueIdentifier).ToList();
            foreach (var removedPanelDiagramId in removedPanelDiagramIds)
                RemovePanelDiagram(removedPanelDiagramId);

            // Captured after the removals, so it holds only the surviving states; anything else in
            // the input counts as new.
            var oldPanelDiagrams = new Set<PanelDiagram>(_PanelDiagrams);
            PanelDiagram lastPanelDiagramMoved = null;

            _PanelDiagrams.Clear();
            foreach (var pair in nameToPanelDiagramList)
            {
                if (pair.Second == null || !oldPanelDiagrams.Contains(pair.Second))
                {
                    var newPanelDiagram = pair.Second == null ? new PanelDiagram(Owner) : pair.Second;
                    newPanelDiagram.Name = pair.First;
                    // AddPanelDiagram raises PanelStateAdded here while the list is still only
                    // partly rebuilt, so handlers see just the entries appended so far.
                    AddPanelDiagram(newPanelDiagram);
                }
                else
                {
                    pair.Second.Name = pair.First;
                    _PanelDiagrams.Add(pair.Second);
                    lastPanelDiagramMoved = pair.Second;
                }
            }

            // Raises at most one moved event, for the last surviving state in the new order,
            // however many states changed position.
            if (lastPanelDiagramMoved != null)
                OnPanelStateMoved(new PanelDiagramEventArgs(lastPanelDiagramMoved));
        }

        /// <summary>
        /// Appends the state at the end and parents it to this panel. It registers the diagram and
        /// its objects only when the owner does not already know the diagram's id, so re-adding a
        /// known state does not register it twice.
        /// </summary>
        [ComVisible(true)]
        public void AddPanelDiagram(PanelDiagram d)
        {
            _PanelDiagrams.Add(d);
            d.SetParentPanel(this);

            if (!Owner.IsObjectRegistered(d.UniqueIdentifier))
            {
                Owner.RegisterObject(d);
                d.RegisterObjects(d.DiagramObjects);
            }

            OnPanelStateAdded(new PanelDiagramEventArgs(d));
        }

        /// <summary>
        /// RemoveWhere drops every state with that id, but the loop handles only the first one
        /// removed. The removed event fires before its objects are unregistered, so handlers still
        /// see them registered. The owner is told to drop the id even when nothing matched.
        /// </summary>
        [ComVisible(true)]
        public void RemovePanelDiagram(Guid panelObjId)
        {
            IEnumerable<PanelDiagram> removed = Algorithms.RemoveWhere(_PanelDiagrams, d => d.UniqueIdentifier == panelObjId);

            foreach (PanelDiagram d in removed)
            {
                OnPanelStateRemoved(new PanelDiagramEventArgs(d));
                d.UnregisterAllRegisteredObjects();
                break;
            }

            Owner.RemoveRegisteredObject(panelObjId);
        }

        /// <summary>
        /// The target index is applied after the removal, so it refers to positions among the
        /// remaining states: moving A in [A,B,C] to index 2 yields [B,C,A].
        /// </summary>
        [ComVisible(true)]
        public void SetPanelDiagramIndex(Guid objId, int index)
        {
            PanelDiagram pd = null;
            for (int i = 0; i < _PanelDiagrams.Count; i++)
                if (_PanelDiagrams[i].UniqueIdentifier == objId)
                {
                    pd = _PanelDiagrams[i];
                    _PanelDiagrams.RemoveAt(i);
                    break;
                }

            _PanelDiagrams.Insert(index, pd);

            OnPanelStateMoved(new PanelDiagramEventArgs(pd));
        }

        #endregion

        #region Saving/Loading

        /// <summary>
        /// Visibility is written as the bool's text ("True" or "False"), the states as object
        /// references in list order so loading restores the order, and the scrollbar mode as its
        /// integer value.
        /// </summary>
        [ComVisible(true)]
        public override void CommitObjectData()
        {
            base.CommitObjectData();
            AssociatedContext.SaveEntry("visible", new Scalar(_Visible.ToString()));

            OrderedList dps = new OrderedList();
            AssociatedContext.SaveEntry("panel-diagrams", dps);
            foreach (PanelDiagram pd in _PanelDiagrams)
                dps.SaveEntry(new InternalObjectReference((PersistableObject)pd));

            AssociatedContext.SaveEntry("scrollbars", new Scalar((int)_Scrollbars));
        }

        /// <summary>
        /// Registers the panel with the owner, which the id constructor does not do. Any saved
        /// visibility text other than "False" counts as visible, and states are appended in saved
        /// order.
        /// </summary>
        [ComVisible(true)]
        public override void LoadObjectData()
        {
            base.LoadObjectData();
            Owner.RegisterObject(this);
            _Visible = ((Scalar)AssociatedContext.GetEntry("visible")).Value.ToString() != "False";

            OrderedList dps = (OrderedList)AssociatedContext.GetEntry("panel-diagrams");
            foreach (ObjectReference panelObjectRef in dps)
            {
                PanelDiagram pd = (PanelDiagram)panelObjectRef.ReferredObject;
                pd.SetParentPanel(this);
                _PanelDiagrams.Add(pd);
            }

            if (AssociatedContext.PackageContext.SavedVersion < new Version(6, 0, 2, 0))
            {
                var value = ((Scalar)AssociatedContext.GetEntry("scrollbars")).Value.ToString();
                _Scrollbars = value == "auto" ? PanelScrollbars.BothAsNeeded : PanelScrollbars.None;
            }
            else
            {
                _Scrollbars = (PanelScrollbars)(int)((Scalar)AssociatedContext.GetEntry("scrollbars")).Value;
            }

            if (AssociatedContext.PackageContext.SavedVersion >= new Version(6, 0, 0, 0) && AssociatedContext.PackageContext.SavedVersion < new Version(6, 0, 1, 0))
            {
                _ConvertPinToObject = true;
                PinToObject = (DiagramObjectPath)((ObjectReference)AssociatedContext.GetEntry("pin_to_object")).ReferredObject;
                MoveUpWhenPinObjectHidden = ((Scalar)AssociatedContext.GetEntry("pin_collapse_up")).Value.ToString() != "False";
                MoveLeftWhenPinObjectHidden = ((Scalar)AssociatedContext.GetEntry("pin_collapse_left")).Value.ToString() != "False";

                CollapseEasing = (InteractionMoveWidgetEasing)((Scalar)AssociatedContext.GetEntry("pin_collapse_easing")).Value;
                CollapseDuration = (int)((Scalar)AssociatedContext.GetEntry("pin_collapse_duration")).Value;
            }
        }

        /// <summary>
        /// The pin settings are plain storage; OnLoadComplete reads them only when the conversion
        /// flag set during loading is on.
        /// </summary>
        [ComVisible(true)]
        public DiagramObjectPath PinToObject
        {
            get { return _PinToObject; }
            set { _PinToObject = value; }
        }

        [ComVisible(true)]
        public bool MoveUpWhenPinObjectHidden
        {
            get { return _MoveUpWhenPinObjectHidden; }
            set { _MoveUpWhenPinObjectHidden = value; }
        }

        [ComVisible(true)]
        public bool MoveLeftWhenPinObjectHidden
        {
            get { return _MoveLeftWhenPinObjectHidden; }
            set { _MoveLeftWhenPinObjectHidden = value; }
        }

        [ComVisible(true)]
        public InteractionMoveWidgetEasing CollapseEasing
        {
            get { return _CollapseEasing; }
            set { _CollapseEasing = value; }
        }

        [ComVisible(true)]
        public int CollapseDuration
        {
            get { return _CollapseDuration; }
            set { _CollapseDuration = value; }
        }

        /// <summary>
        /// First removes from this panel's interaction map every event whose type is not in
        /// SUPPORTED_EVENT_TYPES. It then converts flagged pin settings into cases on the pinned
        /// object's map, and finally ensures at least one state exists.
        /// </summary>
        protected override void OnLoadComplete(EventArgs e)
        {
            base.OnLoadComplete(e);

            var events = InteractionMap.GetEvents();
            foreach (var oldEvent in events)
            {
                if (!SUPPORTED_EVENT_TYPES.Contains(oldEvent.EventType))
                    InteractionMap.RemoveNode(InteractionMap.GetNodeFromObject(oldEvent));
            }

            if (_ConvertPinToObject && PinToObject != null)
            {
                var pinToObject = PinToObject.GetDiagramObjectFromPath();
                if (pinToObject != null)
                {
                    pinToObject.RepairInteractionMap();

                    var interactionMap = pinToObject.InteractionMap;

                    // Appends a new OnMove case to the pinned object whose action moves this panel
                    // withThis at offset (0,0), with no easing and a duration of 500. The case
                    // goes in as the last child, and its action at index 0 of the case.
                    var onMoveEventNode = interactionMap.GetEventNode(InteractionEventType.OnMove);
                    var newOnMoveEvent = new InteractionCase(InteractionMap.Owner);
                    var caseNames = new AxSet<string>();
                    var onMoveNode = interactionMap.AddNode(null, onMoveEventNode, onMoveEventNode.NumberChildren, newOnMoveEvent, caseNames);
                    var moveBackAction = new InteractionMoveWidgetAction(InteractionMap.Owner);

                    var moveInfo = new MoveWidgetInfo(new AxPointF(0, 0), MoveWidgetType.withThis, InteractionMoveWidgetEasing.None, 500);
                    var thisPath = new DiagramObjectPath(interactionMap.Owner, new List<Guid>(), UniqueIdentifier);
                    moveBackAction.AddWidgetPathToMoveInfoAssociation(thisPath, moveInfo);
                    interactionMap.AddNode(null, onMoveNode, 0, moveBackAction);

                    // Hide and show offsets use the pinned object's bounds at load time. For a
                    // 120x40 object with both flags set, hiding moves the panel by (0,-40) and
                    // (-120,0), and showing by (0,40) and (120,0).
                    var pinLocation = pinToObject.BoundingRectangle;
                    if (MoveUpWhenPinObjectHidden)
                    {
                        var onHideEventNode = interactionMap.GetEventNode(InteractionEventType.OnHide);
                        var newHideEvent = new InteractionCase(InteractionMap.Owner);
                        var onHideNode = interactionMap.AddNode(null, onHideEventNode, onHideEventNode.NumberChildren, newHideEvent, caseNames);

                        var moveBackHideAction = new InteractionMoveWidgetAction(InteractionMap.Owner);
                        var moveInfoHide = new MoveWidgetInfo(new AxPointF(0, -pinLocation.Height), MoveWidgetType.delta, CollapseEasing, CollapseDuration);
                        moveBackHideAction.AddWidgetPathToMoveInfoAssociation(thisPath, moveInfoHide);
                        interactionMap.AddNode(null, onHideNode, 0, moveBackHideAction);

                        var onShowEventNode = interactionMap.GetEventNode(InteractionEventType.OnShow);
                        var newShowEvent = new InteractionCase(InteractionMap.Owner);
                        var onShowNode = interactionMap.AddNode(null, onShowEventNode, onShowEventNode.NumberChildren, newShowEvent, caseNames);

                        var moveBackShowAction = new InteractionMoveWidgetAction(InteractionMap.Owner);
                        var moveInfoShow = new MoveWidgetInfo(new AxPointF(0, pinLocation.Height), MoveWidgetType.delta, CollapseEasing, CollapseDuration);
                        moveBackShowAction.AddWidgetPathToMoveInfoAssociation(thisPath, moveInfoShow);
                        interactionMap.AddNode(null, onShowNode, 0, moveBackShowAction);
                    }

                    // This block is independent of the one above, so with both flags set the
                    // pinned object gets two OnHide cases and two OnShow cases.
                    if (MoveLeftWhenPinObjectHidden)
                    {
                        var onHideEventNode = interactionMap.GetEventNode(InteractionEventType.OnHide);
                        var newHideEvent = new InteractionCase(InteractionMap.Owner);
                        var onHideNode = interactionMap.AddNode(null, onHideEventNode, onHideEventNode.NumberChildren, newHideEvent, caseNames);

                        var moveBackHideAction = new InteractionMoveWidgetAction(InteractionMap.Owner);
                        var moveInfoHide = new MoveWidgetInfo(new AxPointF(-pinLocation.Width, 0), MoveWidgetType.delta, CollapseEasing, CollapseDuration);
                        moveBackHideAction.AddWidgetPathToMoveInfoAssociation(thisPath, moveInfoHide);
                        interactionMap.AddNode(null, onHideNode, 0, moveBackHideAction);

                        var onShowEventNode = interactionMap.GetEventNode(InteractionEventType.OnShow);
                        var newShowEvent = new InteractionCase(InteractionMap.Owner);
                        var onShowNode = interactionMap.AddNode(null, onShowEventNode, onShowEventNode.NumberChildren, newShowEvent, caseNames);

                        var moveBackShowAction = new InteractionMoveWidgetAction(InteractionMap.Owner);
                        var moveInfoShow = new MoveWidgetInfo(new AxPointF(pinLocation.Width, 0), MoveWidgetType.delta, CollapseEasing, CollapseDuration);
                        moveBackShowAction.AddWidgetPathToMoveInfoAssociation(thisPath, moveInfoShow);
                        interactionMap.AddNode(null, onShowNode, 0, moveBackShowAction);
                    }
                }
            }

            // Runs last, so a panel saved with no states gets the default state through
            // InitializePanelDiagram, with no added event.
            if (_PanelDiagrams.IsEmpty())
                InitializePanelDiagram();
        }

        /// <summary>
        /// Lists the seven event types a panel accepts; the list is returned by
        /// SupportedInteractionEventTypes and used to prune loaded events.
        /// </summary>
        private static readonly InteractionEventType[] SUPPORTED_EVENT_TYPES = { InteractionEventType.OnMove, InteractionEventType.OnShow, InteractionEventType.OnHide, InteractionEventType.OnPanelStateChange, InteractionEventType.OnDragStart, InteractionEventType.OnDrag, InteractionEventType.OnDragDrop };
        [ComVisible(true)]
        public override IEnumerable<InteractionEventType> SupportedInteractionEventTypes { [ComVisible(true)] get { return SUPPORTED_EVENT_TYPES; } }

        #endregion

        #region Private Fields

        /// <summary>
        /// Order is significant: index 0 is the state drawn in graphics output and the only one
        /// left visible in HTML.
        /// </summary>
        private List<PanelDiagram> _PanelDiagrams = new List<PanelDiagram>();
        private bool _Visible;
        private PanelScrollbars _Scrollbars;

        #endregion

        #region Private Members

        private bool _ConvertPinToObject;
        private DiagramObjectPath _PinToObject;
        private bool _MoveUpWhenPinObjectHidden;
        private bool _MoveLeftWhenPinObjectHidden;
        private InteractionMoveWidgetEasing _CollapseEasing;
        private int _CollapseDuration;

        #endregion
    }
}
