/*
 * Abstract base for everything placed on a diagram: it holds position, name, editor flags, a
 * layered style chain, an optional annotation and an interaction map, and raises change events
 * through protected On... methods. Style values are read through Chain, which stacks an optional
 * state style over the object's own style over the style sheet default. An object marked
 * IsContained forwards its chain, default style, state style and data-change notifications to its
 * Parent, which must then be a DiagramObject. Saving writes flags and references in
 * CommitObjectData, LoadObjectData reads them back, and OnLoadComplete finishes style and
 * interaction-map setup afterwards. Drawing recurses through containers, translating the graphics
 * by each container's Location before its children are drawn.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Printing;
using System.Runtime.InteropServices;
using Quaratia.Drawing;
using Quaratia.Constants;
using Quaratia.International;
using Quaratia.DocumentModel.DiagramEditor;
using Quaratia.DocumentModel.Interaction;
using Quaratia.DocumentModel.Objects;
using Quaratia.Platform;
using Quaratia.Platform.Drawing;
using Quaratia.Platform.Controls;
using Quaratia.DocumentModel.Saving;
using System.Globalization;

namespace Quaratia.DocumentModel
{
    /// <summary>
    /// Subclasses supply geometry, hit testing, footnote placement and Render; this base supplies
    /// hierarchy walking, style lookup, persistence and the recursive drawing that calls Render.
    /// </summary>
    public abstract class DiagramObject : PersistableObject
    {
        protected static readonly CultureInfo _BaseCulture = CultureInfo.InvariantCulture;

        /// <summary>
        /// Each event below is raised by its matching protected On... method, and each raise first
        /// checks that the event has subscribers.
        /// </summary>
        [method: ComVisible(true)]
        public event EventHandler LocationChanged;
        [method: ComVisible(true)]
        public event EventHandler FirstTargetChanged;
        [method: ComVisible(true)]
        public event EventHandler DataChanged;
        [method: ComVisible(true)]
        public event EventHandler AnnotationChanged;
        [method: ComVisible(true)]
        public event EventHandler NameChanged;
        [method: ComVisible(true)]
        public event EventHandler InteractionMapChanged;

        /// <summary>
        /// DrawObject tests a child's rectangle against the clip bounds after translating by the
        /// container's Location, so this rectangle is compared in the parent's coordinate space.
        /// </summary>
        [ComVisible(true)]
        public abstract AxRectangleF BoundingRectangle
        {
            [ComVisible(true)]
            get;
        }

        [ComVisible(true)]
        public abstract AxRectangleF BoundingRectangleInDiagram
        {
            [ComVisible(true)]
            get;
        }

        [ComVisible(true)]
        public abstract AxRectangleF SizingRectangle
        {
            [ComVisible(true)]
            get;
        }

        [ComVisible(true)]
        public abstract bool IntersectsRectangle(AxRectangleF rect);
        [ComVisible(true)]
        public abstract bool IsAtPoint(AxPointF point);

        [ComVisible(true)]
        public abstract IEnumerable<AxRectangleF> GetBoundingRectangles();
        [ComVisible(true)]
        public abstract IEnumerable<AxRectangleF> GetBoundingRectanglesInDiagram();

        [ComVisible(true)]
        public abstract AxPointF GetFootnoteLocation();

        [ComVisible(true)]
        public abstract void Render(DiagramRenderingContext context);

        /// <summary>
        /// The base type supports no interaction events, so RepairInteractionMap adds no event
        /// nodes unless a subclass overrides SupportedInteractionEventTypes.
        /// </summary>
        private static readonly InteractionEventType[] SUPPORTED_EVENT_TYPES =
            new InteractionEventType[0];

        [ComVisible(true)]
        public virtual IEnumerable<InteractionEventType> SupportedInteractionEventTypes
        {
            [ComVisible(true)]
            get { return SUPPORTED_EVENT_TYPES; }
        }

        protected void OnFirstTargetChanged(EventArgs e)
        {
            if (FirstTargetChanged != null)
                FirstTargetChanged(this, e);
        }

        protected virtual void OnLocationChanged(EventArgs e)
        {
            if (LocationChanged != null)
                LocationChanged(this, e);
        }

        protected virtual void OnStylePropertyChanged(AxListEventArgs<StyleDefinitions> e)
        {
        }

        /// <summary>
        /// A contained object passes the notification up the Parent chain until it reaches an
        /// object that is not contained, so only that object raises DataChanged; Parent is cast to
        /// DiagramObject, so a contained object must sit inside one.
        /// </summary>
        [ComVisible(true)]
        public virtual void OnDataChanged(EventArgs e)
        {
            if (IsContained)
                ((DiagramObject)Parent).OnDataChanged(e);
            else
            {
                if (DataChanged != null)
                    DataChanged(this, e);
            }
        }

        protected virtual void OnParentChanged()
        {
        }

        protected virtual void OnAnnotationChanged(EventArgs e)
        {
            if (AnnotationChanged != null)
                AnnotationChanged(this, e);
        }

        protected virtual void OnNameChanged(EventArgs e)
        {
            if (NameChanged != null)
                NameChanged(this, e);
        }

        protected virtual void OnInteractionMapChanged(EventArgs e)
        {
            if (InteractionMapChanged != null)
                InteractionMapChanged(this, e);
        }

        /// <summary>
        /// Sets the field directly, so unlike the Parent setter it does not call OnParentChanged.
        /// </summary>
        [ComVisible(true)]
        public void SetParent(IDiagramObjectContainer parent)
        {
            _Parent = parent;
        }

        /// <summary>
        /// MyStyle must be assigned before Chain is read, and its setter builds Chain from
        /// DefaultStyle, which uses IsContained (still false here) and the document's style sheet.
        /// RepairInteractionMap then creates the map and calls the virtual
        /// SupportedInteractionEventTypes, so a subclass override runs before the subclass
        /// constructor body.
        /// </summary>
        protected DiagramObject(PackageObject owner) : base(owner)
        {
            // It is important that these be in this order
            VisibleInEditor = true;
            CanBeSelected = true;
            AllowMove = true;
            WidgetStyle defaultStyle = WidgetStyle.GetNonOverriddenStyle(owner, "");
            defaultStyle.UpdateAvailability(this);
            MyStyle = defaultStyle;
            RepairInteractionMap();
            SelectedStyleGroup = "";
        }

        /// <summary>
        /// Sets no flags, style or interaction map; they stay at their defaults (false or null)
        /// until assigned, for example by LoadObjectData and OnLoadComplete.
        /// </summary>
        protected DiagramObject(PackageObject owner, Guid id) : base(owner, id)
        {
        }

        /// <summary>
        /// Set by LoadObjectData only for files saved before 6.0, then run and cleared in
        /// OnLoadComplete.
        /// </summary>
        internal Quaratia.DocumentModel.Saving.LegacyPre6DiagramObjectLoader LegacyPre6Loader = null;

        [ComVisible(true)]
        public override void Dispose()
        {
            // Each owned object is disposed and its field nulled, so a second Dispose call skips
            // them.
            if (_Annotation != null)
            {
                _Annotation.Dispose();
                _Annotation = null;
            }
            if (_InteractionMap != null)
            {
                _InteractionMap.Dispose();
                _InteractionMap = null;
            }
            base.Dispose();
        }

        /// <summary>
        /// Creates a bitmap of imageSize, clears it to transparent and shifts the origin up and
        /// left by the border size before rendering. With a border of 2, content drawn at (2,2)
        /// lands on pixel (0,0). The graphics object is disposed here and the image is returned to
        /// the caller.
        /// </summary>
        protected IImage RenderToImage(PageStyle style, AxSizeF imageSize, AxSizeF borderSize)
        {
            IGraphics g;
            IImage img = AxPlatform.DrawingServices.CreateBitmapWithGraphics(imageSize.Width, imageSize.Height, out g);
            g.FillRectangle(new AxSolidBrush(AxColor.Transparent), 0, 0, img.Width, img.Height);
            g.TranslateTransform(-borderSize.Width, -borderSize.Height);
            DiagramRenderingContext ctx = new DiagramRenderingContext(SketchyGraphics.Get(g, style), DiagramRenderType.Graphics, false, false, false, false, false);
            ctx.RenderPlainText = false;
            Render(ctx);
            g.Dispose();
            return img;
        }

        /// <summary>
        /// The minimum is the value 1 converted by UnitFunctions between the document's measurement
        /// units and pixels; MinHeight uses the same conversion.
        /// </summary>
        [ComVisible(true)]
        public virtual float MinWidth
        {
            [ComVisible(true)]
            get
            {
                return UnitFunctions.Convert(ParentDocument.MeasurementUnits, DiagramUnits.Pixels, 1f);
            }
        }

        [ComVisible(true)]
        public virtual float MinHeight
        {
            [ComVisible(true)]
            get { return UnitFunctions.Convert(ParentDocument.MeasurementUnits, DiagramUnits.Pixels, 1f); }
        }

        ////// Hierarchy
        [ComVisible(true)]
        public Diagram ParentDiagram
        {
            [ComVisible(true)]
            get
            {
                // Walks up the Parent chain until it reaches a Diagram. It returns null if the
                // chain ends first, and each container met on the way is cast to DiagramObject.
                IDiagramObjectContainer parent = Parent;
                while (!(parent is Diagram))
                {
                    if (parent == null)
                        return null;
                    parent = ((DiagramObject)parent).Parent;
                }
                return (Diagram)parent;
            }
        }

        private IDiagramObjectContainer _Parent = null;
        [ComVisible(true)]
        public IDiagramObjectContainer Parent
        {
            // The setter calls the OnParentChanged hook after storing the value; SetParent does
            // not.
            [ComVisible(true)]
            get { return _Parent; }
            [ComVisible(true)]
            set
            {
                _Parent = value;
                OnParentChanged();
            }
        }



        //This gets the root object for this element
        //This may be a Page, PageFragment, or Page Template.
        [ComVisible(true)]
        public DiagramObject RootObject
        {
            [ComVisible(true)]
            get
            {
                // Climbs while the parent is a DiagramObject and returns the last one reached. An
                // object whose parent is not a DiagramObject returns itself.
                DiagramObject prev = this;
                IDiagramObjectContainer next = Parent;
                while (next is DiagramObject)
                {
                    prev = (DiagramObject)next;
                    next = prev.Parent;
                }
                return prev;
            }
        }

        ////// Properties
        [ComVisible(true)]
        public AxPointF _Location;
        /// <summary>
        /// Null means "not yet computed"; the getter fills it on first read.
        /// </summary>
        string _Name = null;
        [ComVisible(true)]
        public string Name
        {
            [ComVisible(true)]
            get
            {
                // On first read the name is taken from the annotation's LabelOld when annotated,
                // otherwise an empty string, and is cached. Once cached it is kept until the
                // setter or LoadObjectData replaces it, even if the annotation changes.
                return _Name != null ? _Name : (_Name = IsAnnotated ? this.Annotation.LabelOld : "");
            }
            [ComVisible(true)]
            set
            {
                // NameChanged is raised only when the value differs. Setting null stores null and
                // raises the event, and the next read recomputes the name.
                if (_Name == null || !_Name.Equals(value))
                {
                    _Name = value;
                    OnNameChanged(EventArgs.Empty);
                }
            }
        }

        [ComVisible(true)]
        public virtual string SearchName
        {
            [ComVisible(true)]
            get
            {
                // Starts with this object and returns the Name of the first object up the
                // DiagramObject chain that can be selected. A non-selectable child inside a
                // selectable parent therefore reports the parent's name. If none is selectable,
                // its own Name is returned.
                for (DiagramObject obj = this; obj != null; obj = obj.Parent as DiagramObject)
                {
                    if (obj.CanBeSelected)
                        return obj.Name;
                }
                return Name;
            }
        }

        bool _CanBeSelected;
        [ComVisible(true)]
        public bool CanBeSelected
        {
            [ComVisible(true)]
            get { return _CanBeSelected; }
            [ComVisible(true)]
            set { _CanBeSelected = value; }
        }

        bool _AllowMove;
        [ComVisible(true)]
        public bool AllowMove
        {
            [ComVisible(true)]
            get { return _AllowMove; }
            [ComVisible(true)]
            set { _AllowMove = value; }
        }

        bool _IsLocked;
        [ComVisible(true)]
        public bool IsLocked
        {
            [ComVisible(true)]
            get { return _IsLocked; }
            [ComVisible(true)]
            set { _IsLocked = value; }
        }

        bool _VisibleInEditor;
        [ComVisible(true)]
        public virtual bool VisibleInEditor
        {
            [ComVisible(true)]
            get
            {
                return _VisibleInEditor;
            }
            [ComVisible(true)]
            set { _VisibleInEditor = value; }
        }

        /// <summary>
        /// Null in the base type means the object offers no connector points.
        /// </summary>
        [ComVisible(true)]
        public virtual IDictionary<string, ConnectorPoint> ConnectorPoints
        {
            [ComVisible(true)]
            get { return null; }
        }

        [ComVisible(true)]
        public virtual bool IsDependent
        {
            [ComVisible(true)]
            get { return false; }
        }

        [ComVisible(true)]
        public virtual bool CanLabel
        {
            [ComVisible(true)]
            get { return true; }
        }

        [ComVisible(true)]
        public virtual bool CanAnnotate
        {
            [ComVisible(true)]
            get { return true; }
        }

        [ComVisible(true)]
        public virtual FootnoteLocation FootnoteLocation
        {
            [ComVisible(true)]
            get { return FootnoteLocation.OnCorner; }
        }

        [ComVisible(true)]
        public virtual TextEditCapabilities TextEditCapabilities
        {
            [ComVisible(true)]
            get { return TextEditCapabilities.None; }
        }

        [ComVisible(true)]
        public virtual AxPointF Location
        {
            [ComVisible(true)]
            get
            {
                // Each coordinate is rounded with Math.Round, which rounds halves to even: a raw X
                // of 10.5 reads as 10, and 11.5 reads as 12.
                return new AxPointF((float)Math.Round(_Location.X), (float)Math.Round(_Location.Y));
            }
            [ComVisible(true)]
            set
            {
                // Compares against the raw field, not the rounded getter. With a raw X of 10.4,
                // setting X to 10 still counts as a change and raises LocationChanged. The stored
                // value is not rounded.
                if (_Location.X != value.X || _Location.Y != value.Y)
                {
                    _Location = value;
                    OnLocationChanged(EventArgs.Empty);
                }
            }
        }

        [ComVisible(true)]
        public AxPointF LocationInDiagram
        {
            [ComVisible(true)]
            get
            {
                // Adds the rounded Location of each DiagramObject ancestor. A child at (5,5) in a
                // parent at (100,20) whose own parent is not a DiagramObject gives (105,25).
                if (Parent is DiagramObject)
                    return Location + ((DiagramObject)Parent).LocationInDiagram;
                else
                    return Location;
            }
        }

        [ComVisible(true)]
        public AxPointF LocationInPageFragment
        {
            [ComVisible(true)]
            get
            {
                // Starts from the diagram-relative point and, while the enclosing diagram is a
                // PanelDiagram, adds that panel's LocationInDiagram and moves to the panel's
                // diagram. A point at (10,10) in a panel at (50,60) on a page diagram gives
                // (60,70). A null ParentDiagram skips the loop.
                AxPointF retLoc = LocationInDiagram; Diagram currentDiagram = ParentDiagram;
                while (currentDiagram is PanelDiagram)
                {
                    Objects.DynamicPanel currentPanel = ((PanelDiagram)currentDiagram).ParentPanel;
                    retLoc = retLoc + currentPanel.LocationInDiagram;
                    currentDiagram = currentPanel.ParentDiagram;
                }
                return retLoc;
            }
        }

        [ComVisible(true)]
        public virtual string DisplayName
        {
            [ComVisible(true)]
            get
            {
                // An empty name falls back to the localized "Unlabeled" text.
                if (Name.Length > 0)
                    return Name;
                else
                    return Local.GetString("Unlabeled");
            }
        }
        /// <summary>
        /// Gets the type of the object for showing a user, i.e. "RectangleShape" instead of "Quaratia:RectangleShape".
        /// Always calls Local.GetString on the result.
        /// </summary>
        [ComVisible(true)]
        public virtual string FriendlyTypeName
        {
            [ComVisible(true)]
            get
            {
                // "Quaratia:RectangleShape" has its last colon at index 8, so Substring(9, 14)
                // yields "RectangleShape". A type name with no colon gives -1, and the whole
                // string is kept.
                string descType = TypeName;
                int firstIndex = descType.LastIndexOf(":");
                string topLevelType = descType.Substring(firstIndex + 1, descType.Length - firstIndex - 1);
                topLevelType = Local.GetString(topLevelType);
                return topLevelType;
            }
        }

        string _SelectedStyleGroup = null;
        [ComVisible(true)]
        public string SelectedStyleGroup
        {
            [ComVisible(true)]
            get { return _SelectedStyleGroup; }
            [ComVisible(true)]
            set { _SelectedStyleGroup = value; }
        }
        /// <summary>
        /// Display name plus friendly type, used as one step of the ParentString path.
        /// </summary>
        private string DebugName
        {
            get
            {
                return DisplayName + " (" + FriendlyTypeName + ")";
            }
        }

        [ComVisible(true)]
        public string ParentString
        {
            [ComVisible(true)]
            get
            {
                try
                {
                    // Builds a path from the outermost known container down to this object, joined
                    // with " > ", for example "A (T1) > B (T2) > C (T3)".
                    string res = DebugName;
                    try
                    {
                        IDiagramObjectContainer obj = Parent;
                        while (obj != null)
                        {
                            DiagramObject dobj = obj as DiagramObject;
                            // A panel diagram is tested before the general diagram case, so an
                            // object matching both takes the panel branch. That branch prepends
                            // the panel's own ParentString and ends the walk.
                            PanelDiagram panelDiagram = obj as PanelDiagram;
                            Diagram diagram = obj as Diagram;
                            if (dobj != null)
                            {
                                res = dobj.DebugName + " > " + res;
                                obj = dobj.Parent;
                            }
                            else if (panelDiagram != null)
                            {
                                Objects.DynamicPanel panel = panelDiagram.ParentPanel;
                                res = panelDiagram.Name + " (Panel Diagram) > " + res;
                                res = panel.ParentString + " > " + res;
                                obj = null;
                            }
                            else if (diagram != null)
                            {
                                // A plain diagram ends the walk. The page name and type are
                                // prepended only when the diagram's owner is a PageFragment.
                                PageFragment page = diagram.Owner as PageFragment;
                                if (page != null)
                                    res = page.Name + " (" + page.TypeName + ") > " + res;
                                obj = null;
                            }
                            else
                            {
                                // Shouldn't get here.
                                obj = null;
                            }
                        }
                    }
                    catch
                    {
                        // If the walk fails, the partial path is still returned, wrapped in
                        // question marks, so the failure is visible without losing what was built.
                        return "?" + res + "?";
                    }
                    return res;
                }
                catch (Exception ex)
                {
                    // Reached only if DebugName itself throws; the message names the runtime type
                    // and includes the exception.
                    return string.Format("DebugName failed for a {0}.\nException: {1}", GetType().FullName, ex);
                }
            }
        }



        ////// Stylish stuff - basic looks

        private StateStylesList StateStyles
        {
            // The state-style list is read through Chain, so a contained object sees its parent's
            // list.
            get { return (StateStylesList)Chain[StyleDefinitions.STATE_STYLES]; }
        }

        [ComVisible(true)]
        public bool HasStateStyle
        {
            [ComVisible(true)]
            get { return !StateStyles.IsEmpty(); }
        }

        [ComVisible(true)]
        public WidgetStyle this[StyleState state]
        {
            // Reading goes through the chain and yields the effective style for the state. Writing
            // always edits the object's own MyStyle property and marks it overridden, so the value
            // no longer comes from lower layers. The setter raises no event itself.
            [ComVisible(true)]
            get { return StateStyles[state]; }
            [ComVisible(true)]
            set
            {
                StateStylesStyleProp prop = (StateStylesStyleProp)MyStyle.GetProp(StyleDefinitions.STATE_STYLES);
                prop.Value[state] = value;
                prop.Overridden = true;
            }
        }

        /// <summary>
        /// When true, Chain, DefaultStyle, SetStateStyle and OnDataChanged defer to Parent, and
        /// saving and loading skip the annotation, interaction map and style.
        /// </summary>
        bool _IsContained;
        [ComVisible(true)]
        public bool IsContained
        {
            [ComVisible(true)]
            get { return _IsContained; }
            [ComVisible(true)]
            set { _IsContained = value; }
        }

        protected WidgetStyle DefaultStyle
        {
            get
            {
                // A free-standing object uses the style sheet default for its own TypeName; a
                // contained one takes its parent's default, recursively.
                if (IsContained == false)
                {
                    return ParentDocument.StyleSheet.GetDefaultStyle(TypeName);
                }
                else
                {
                    return ((DiagramObject)Parent).DefaultStyle;
                }
            }
        }

        [ComVisible(true)]
        public IEnumerable<string> StyleNames
        {
            [ComVisible(true)]
            get
            {
                // Yields the base style name of the object's own style, then that of each state
                // style. The same name can be yielded more than once.
                Style baseStyle = MyStyle.BaseStyle;
                if (baseStyle != null)
                    yield return baseStyle.Name;
                foreach (WidgetStyle st in StateStyles)
                {
                    // A state without a style holds null in the list.
                    if (st == null) continue;
                    Style stateBaseStyle = st.BaseStyle;
                    if (stateBaseStyle != null)
                        yield return stateBaseStyle.Name;
                }
            }
        }


        WidgetStyle _MyStyle;
        [ComVisible(true)]
        public WidgetStyle MyStyle
        {
            [ComVisible(true)]
            get { return _MyStyle; }
            [ComVisible(true)]
            set
            {
                // Rebuilds Chain as this style over DefaultStyle. The setter raises no style or
                // data events, which CopyStyleFrom raises separately.
                _MyStyle = value;
                Chain = new StyleChain<WidgetStyle>(_MyStyle, DefaultStyle);
            }
        }

        /// <summary>
        /// True only while SetStateStyle is raising its change notifications, so overrides of
        /// OnStylePropertyChanged or OnDataChanged can check it.
        /// </summary>
        protected bool _SettingStateStyle = false;
        protected WidgetStyle _StateStyle = null;
        [ComVisible(true)]
        public void SetStateStyle(WidgetStyle style, object editor = null)
        {
            // Contained objects apply state styles to their parent instead.
            if (IsContained)
            {
                ((DiagramObject)Parent).SetStateStyle(style, editor);
                return;
            }
            if (_StateStyle != style)
            {
                // Switching directly from one state style to another first clears the old one by a
                // recursive call with null. For A to B with an editor, the inner call rebuilds the
                // chain, raises events, calls EditRolledBack and sets _StateStyle to null. The
                // outer call then calls EditBeforeCommitted, rebuilds with B and skips the
                // rollback because _StateStyle is now null.
                if (_StateStyle != null && style != null) SetStateStyle(null, editor);
                _SettingStateStyle = true;

                if (style != null && editor != null)
                    EditBeforeCommitted(this);

                // Without a state style the chain is MyStyle over DefaultStyle. With one, it is
                // the state style over MyStyle over DefaultStyle.
                Chain = style == null ? new StyleChain<WidgetStyle>(MyStyle, DefaultStyle) : new StyleChain<WidgetStyle>(style, MyStyle, DefaultStyle) { HeadPosistion = 1 };
                OnStylePropertyChanged(new AxListEventArgs<StyleDefinitions>());
                OnDataChanged(EventArgs.Empty);

                // Reads the previous state style, since _StateStyle is updated only after this
                // check.
                if (_StateStyle != null && editor != null)
                    EditRolledBack(this);
                _StateStyle = style;
                _SettingStateStyle = false;
            }
        }

        [ComVisible(true)]
        public virtual WidgetStyle Style
        {
            // Flattens the chain's layers into a single WidgetStyle of effective values.
            [ComVisible(true)]
            get { return Chain.Flatten(); }
            [ComVisible(true)]
            set
            {
                // When the given style overrides its base-style property, the referenced custom
                // style is looked up in the style sheet, with a new empty WidgetStyle when none is
                // found. Otherwise no base style is passed.
                WidgetStyle newBaseStyle = value.BaseStyleProp != null && value.BaseStyleProp.Overridden ?
                    this.ParentDocument.StyleSheet.GetCustomStyle(value.BaseStyleProp.Value) ?? new WidgetStyle() : null;
                Chain.SetTopStyle(value, newBaseStyle, Owner);
            }
        }

        StyleChain<WidgetStyle> _Chain = null;
        protected StyleChain<WidgetStyle> Chain
        {
            get
            {
                // A contained object reads its parent's chain, recursively, so it never uses its
                // own _Chain when read here.
                return IsContained ? ((DiagramObject)Parent).Chain : _Chain;
            }
            private set
            {
                // For a contained object the parent's chain is replaced as well, and this object
                // still keeps and subscribes to the same chain.
                if (IsContained)
                    ((DiagramObject)Parent).Chain = value;
                // The handler is moved from the old chain to the new one, so only the current
                // chain triggers notifications from this object.
                if (_Chain != null)
                    _Chain.PropertyChanged -= Chain_PropertyChanged;
                _Chain = value;
                if (_Chain != null)
                    _Chain.PropertyChanged += Chain_PropertyChanged;
            }
        }

        /// <summary>
        /// Passes the changed style definitions to OnStylePropertyChanged, then raises the data
        /// change, which a contained object forwards upward.
        /// </summary>
        private void Chain_PropertyChanged(object sender, AxListEventArgs<StyleDefinitions> e)
        {
            OnStylePropertyChanged(e);
            OnDataChanged(e);
        }

        [ComVisible(true)]
        public Fill BorderFill
        {
            [ComVisible(true)]
            get
            {
                return (Fill)Chain[StyleDefinitions.BORDER_FILL];
            }
            [ComVisible(true)]
            set { Chain[StyleDefinitions.BORDER_FILL] = value; }
        }

        [ComVisible(true)]
        public Fill Fill
        {
            [ComVisible(true)]
            get
            {
                return (Fill)Chain[StyleDefinitions.FILL];
            }
        }

        [ComVisible(true)]
        public SolidFill ForeGroundFill
        {
            [ComVisible(true)]
            get
            {
                return (SolidFill)Chain[StyleDefinitions.FORE_GROUND_FILL];
            }
        }

        [ComVisible(true)]
        public float BorderWidth
        {
            [ComVisible(true)]
            get
            {
                // Returns -1 when the object's text-edit capabilities exclude border width.
                // GetWorldBorderSize treats that as no border because it tests for greater than
                // zero.
                if (!TextEditCapabilitiesFunctions.BorderWidth(TextEditCapabilities))
                    return -1f;
                return (float)Chain[StyleDefinitions.BORDER_WIDTH];
            }
            [ComVisible(true)]
            set { Chain[StyleDefinitions.BORDER_WIDTH] = value; }
        }

        [ComVisible(true)]
        public AxStringAlignment VerticalAlignment
        {
            [ComVisible(true)]
            get
            {
                return (AxStringAlignment)Chain[StyleDefinitions.VERTICAL_ALIGNMENT];
            }
        }

        [ComVisible(true)]
        public AxStringAlignment HorizontalAlignment
        {
            [ComVisible(true)]
            get
            {
                return (AxStringAlignment)Chain[StyleDefinitions.HORIZONTAL_ALIGNMENT];
            }
        }

        protected AxFont Font
        {
            get
            {
                // Flags are OR-ed onto Regular, so bold plus italic gives Bold | Italic. Each flag
                // is read through the chain.
                AxFontStyle fontStyle = AxFontStyle.Regular;
                if (Bold) fontStyle |= AxFontStyle.Bold;
                if (Italic) fontStyle |= AxFontStyle.Italic;
                if (Underline) fontStyle |= AxFontStyle.Underline;
                return new AxFont(FontName, FontSize, fontStyle);
            }
        }

        [ComVisible(true)]
        public string FontName
        {
            [ComVisible(true)]
            get { return (string)Chain[StyleDefinitions.FONT_NAME]; }
        }

        [ComVisible(true)]
        public float FontSize
        {
            [ComVisible(true)]
            get { return (float)Chain[StyleDefinitions.FONT_SIZE]; }
        }


        /// <summary>
        /// Padding values come from the effective style chain, like the other style-backed
        /// properties.
        /// </summary>
        protected float PaddingLeft
        {
            get { return (float)Chain[StyleDefinitions.PADDING_LEFT]; }
        }


        protected float PaddingTop
        {
            get { return (float)Chain[StyleDefinitions.PADDING_TOP]; }
        }


        protected float PaddingRight
        {
            get { return (float)Chain[StyleDefinitions.PADDING_RIGHT]; }
        }


        protected float PaddingBottom
        {
            get { return (float)Chain[StyleDefinitions.PADDING_BOTTOM]; }
        }

        [ComVisible(true)]
        public bool Bold
        {
            [ComVisible(true)]
            get { return (bool)Chain[StyleDefinitions.BOLD]; }
        }

        [ComVisible(true)]
        public bool Italic
        {
            [ComVisible(true)]
            get { return (bool)Chain[StyleDefinitions.ITALIC]; }
        }

        [ComVisible(true)]
        public bool Underline
        {
            [ComVisible(true)]
            get { return (bool)Chain[StyleDefinitions.UNDERLINE]; }
        }

        [ComVisible(true)]
        public ConnectorLineStyle LinePattern
        {
            [ComVisible(true)]
            get
            {
                return (ConnectorLineStyle)Chain[StyleDefinitions.LINE_PATTERN];
            }
            [ComVisible(true)]
            set { Chain[StyleDefinitions.LINE_PATTERN] = value; }
        }

        [ComVisible(true)]
        public ArrowPair LineEnds
        {
            [ComVisible(true)]
            get
            {
                return (ArrowPair)Chain[StyleDefinitions.LINE_ENDS];
            }
            [ComVisible(true)]
            set { Chain[StyleDefinitions.LINE_ENDS] = value; }
        }
        /// <summary>
        /// Hooks called by SetStateStyle when an editor is passed: before a new state style is
        /// applied, and after a previous one has been replaced.
        /// </summary>
        [ComVisible(true)]
        public virtual void EditBeforeCommitted(object editor) { }

        [ComVisible(true)]
        public virtual void EditRolledBack(object editor) { }

        [ComVisible(true)]
        public virtual void EditExpired(object editor) { }

        [ComVisible(true)]
        public void CopyStyleFrom(DiagramObject obj)
        {
            // Assigns a copy made for this object's Owner. The MyStyle setter rebuilds Chain, and
            // the two events follow because the setter does not raise them.
            MyStyle = (WidgetStyle)obj.MyStyle.Copy(Owner);
            OnStylePropertyChanged(new AxListEventArgs<StyleDefinitions>());
            OnDataChanged(EventArgs.Empty);
        }

        ////// Movements
        [ComVisible(true)]
        public virtual void Move(AxSizeF offset, DiagramObjectCollection coll)
        {
            // Works from the rounded Location, so any fractional part is dropped. A raw X of 10.4
            // moved by 1 becomes 11.
            Location = new AxPointF(Location.X + offset.Width, Location.Y + offset.Height);
        }

        ////// Internal logic

        [ComVisible(true)]
        public AxPointF GetRelativeLocation(AxPointF diagramLocation)
        {
            // Subtracts the rounded Location only, not LocationInDiagram, so the input must be in
            // the same space as Location. (120,40) minus a location of (100,30) gives (20,10).
            return diagramLocation - Location;
        }

        protected AxSizeF GetWorldBorderSize()
        {
            // Any width of zero or less, including the -1 from BorderWidth, gives an empty border
            // size.
            if (BorderWidth > 0)
                return new AxSizeF(BorderWidth, BorderWidth);
            return new AxSizeF(0f, 0f);
        }

        ////// Painting

        [ComVisible(true)]
        public void DrawObjectWithoutChildType(DiagramRenderingContext ctx)
        {
            // Renders this object, then its children, skipping any child whose TypeName equals
            // this object's. Children are drawn with the full DrawObject, so their own descendants
            // of that type are still drawn.
            if (ctx.DiagramObjectIsHidden(this))
                return;
            IDiagramObjectContainer container = this as IDiagramObjectContainer;
            Render(ctx);
            if (container != null)
            {
                IGraphics g = (IGraphics)ctx.Context;
                // Graphics state is saved and the origin moved to Location so children draw in
                // local coordinates. Children whose bounds miss the clip are skipped, and the
                // state is restored afterwards.
                IGraphicsState gGraphicsState = g.Save();
                g.TranslateTransform(Location);
                foreach (DiagramObject obj in container.DiagramObjects)
                {
                    if (obj.TypeName != this.TypeName &&
                        DrawingFunctions.IntersectsRectangle(g.ClipBounds, obj.BoundingRectangle))
                        obj.DrawObject(ctx);
                }
                g.Restore(gGraphicsState);
            }
        }

        [ComVisible(true)]
        public bool DrawObjectWithoutChildren(DiagramRenderingContext ctx)
        {
            // Returns false when the context hides the object, otherwise renders only this object
            // and returns true.
            if (ctx.DiagramObjectIsHidden(this))
                return false;
            Render(ctx);
            return true;
        }

        [ComVisible(true)]
        public void DrawObject(DiagramRenderingContext ctx)
        {
            if (ctx.DiagramObjectIsHidden(this))
                return;
            IDiagramObjectContainer container = this as IDiagramObjectContainer;
            // A container with DelayRender set draws its children first and renders itself
            // afterwards, so it is painted on top of them.
            bool delayRender = container != null && container.DelayRender;
            if (!delayRender)
                Render(ctx);
            if (container != null)
            {
                IGraphics g = (IGraphics)ctx.Context;
                IGraphicsState gGraphicsState = g.Save();
                g.TranslateTransform(Location);
                foreach (DiagramObject obj in container.DiagramObjects)
                {
                    // The clip test runs after the translation, so child bounds are compared in
                    // the container's local space.
                    if (DrawingFunctions.IntersectsRectangle(g.ClipBounds, obj.BoundingRectangle))
                        obj.DrawObject(ctx);
                }
                g.Restore(gGraphicsState);
            }
            if (delayRender)
                Render(ctx);
        }

        [ComVisible(true)]
        public override void CommitObjectData()
        {
            ObjectPersistenceContext context = AssociatedContext;
            // The name is stored as a TextBlock with properties that tie it to this object, its
            // parent diagram and, inside a panel diagram, the panel's name.
            TextBlock nameBlock = new TextBlock(Name);
            nameBlock.Properties["type"] = (Saveable)"label";
            nameBlock.Properties["diagram-object-id"] = (Saveable)UniqueIdentifier;
            Diagram diagram = ParentDiagram;
            if (diagram != null) nameBlock.Properties["parent-diagram-id"] = (Saveable)diagram.UniqueIdentifier;
            PanelDiagram panel = diagram as PanelDiagram;
            if (panel != null) nameBlock.Properties["parent-panel-name"] = (Saveable)panel.Name;
            context["name-block"] = (Saveable)nameBlock.AssociatedDictionary;
            // Raw unrounded coordinates are saved, so fractional positions survive a save and
            // reload.
            context["Location.X"] = (Saveable)_Location.X;
            context["Location.Y"] = (Saveable)_Location.Y;
            context["IsContained"] = (Saveable)IsContained;
            context["CanBeSelected"] = (Saveable)CanBeSelected;
            context["AllowMove"] = (Saveable)AllowMove;
            context["IsLocked"] = (Saveable)IsLocked;
            context["VisibleInEditor"] = (Saveable)VisibleInEditor;
            context["SelectedStyleGroup"] = (Saveable)SelectedStyleGroup;
            // A contained object saves only the fields above; LoadObjectData stops at the same
            // point.
            if (IsContained) return;

            context["Annotation"] = (Saveable)new InternalObjectReference(_Annotation);
            // The interaction map is written only when not empty. LoadObjectData treats a missing
            // map as a new empty map.
            if (!_InteractionMap.IsEmpty())
                context["InteractionMap"] = (Saveable)new InternalObjectReference(_InteractionMap);
            context["MyStyle"] = (Saveable)new InternalObjectReference(MyStyle);
        }

        /// <summary>
        /// Base style name read from files of 6.0 or later. It is used by OnLoadComplete only for
        /// files older than 6.0.3 that saved no base style reference.
        /// </summary>
        private string _TempStyleName = null;

        [ComVisible(true)]
        public override void LoadObjectData()
        {
            ObjectPersistenceContext context = AssociatedContext;
            // The "name-block" entry is preferred, then a plain "name" scalar. Without either the
            // name stays null and is computed from the annotation on first read.
            if (context.ContainsKey("name-block"))
                _Name = new TextBlock((KeyedDictionary)context["name-block"]).Text;
            else if (context.ContainsKey("name"))
                _Name = (string)((Scalar)context.GetEntry("name")).Value;
            else
                _Name = null;

            // Values are written straight to fields or through setters that raise no events, so
            // loading raises no NameChanged or LocationChanged. The Annotation and InteractionMap
            // setters do raise their change events, and the MyStyle setter rebuilds the chain.
            if (context.PackageContext.SavedVersion >= new Version(6, 0))
            {
                _Location.X = (float)context["Location.X"];
                _Location.Y = (float)context["Location.Y"];
                IsContained = (bool)context["IsContained"];
                CanBeSelected = (bool)context["CanBeSelected"];
                AllowMove = (bool)context["AllowMove"];
                IsLocked = (bool)context["IsLocked"];
                VisibleInEditor = (bool)context["VisibleInEditor"];
                SelectedStyleGroup = (string)context["SelectedStyleGroup"];
                if (IsContained) return;

                Annotation = (Annotation)((ObjectReference)context["Annotation"]).ReferredObject;
                ObjectReference interactionMapRef = (ObjectReference)context["InteractionMap"];
                InteractionMap = interactionMapRef == null ? new InteractionTreeMap(Owner) : (InteractionTreeMap)interactionMapRef.ReferredObject;
                MyStyle = (WidgetStyle)((InternalObjectReference)context["MyStyle"]).ReferredObject;
                _TempStyleName = (string)context["BaseStyle.Name"];
            }
            else
            {
                // Older files are handed to a legacy loader that needs the Owner to be a
                // PageFragment. Its work finishes in OnLoadComplete.
                LegacyPre6Loader = new LegacyPre6DiagramObjectLoader(context, this, ((PageFragment)Owner).LegacyPagePre6StylesLoader);
            }
        }

        [ComVisible(true)]
        public void RepairInteractionMap()
        {
            // Contained objects keep no interaction map of their own.
            if (IsContained) return;
            if (InteractionMap == null)
                InteractionMap = new InteractionTreeMap(Owner) { InteractionObject = this };
            // Makes sure one event node per supported type sits at the top of the tree in the
            // order of SupportedInteractionEventTypes. If the types are A and B and the map holds
            // only B at position 0, A is added at position 0. B is then expected at position 1 and
            // is moved only if it is not already there.
            int index = 0;
            foreach (InteractionEventType t in SupportedInteractionEventTypes)
            {
                InteractionEvent e = InteractionMap.GetEvent(t, Guid.Empty, Guid.Empty);
                if (e == null)
                    InteractionMap.AddNode(null, InteractionMap.Tree, index, new InteractionEvent(InteractionMap.Owner) { EventType = t });
                else
                {
                    Node node = InteractionMap.GetNodeFromObject(e);
                    if (node.IndexInParent != index)
                        node.MoveNode(InteractionMap.Tree, index);
                }
                index++;
            }
        }

        protected override void OnLoadComplete(EventArgs e)
        {
            // The legacy loader runs before any style work and is cleared so it cannot run twice.
            if (LegacyPre6Loader != null)
            {
                LegacyPre6Loader.DoOnLoadComplete(this);
                LegacyPre6Loader = null;
            }
            if (!IsContained)
            {
                MyStyle.UpdateAvailability(this);
                // Only for files from 6.0 up to, but not including, 6.0.3 with no base style
                // reference but a saved name. The name is resolved through the style sheet,
                // falling back to the default style id when no custom style has that name.
                if (AssociatedContext.SavedVersion >= new Version(6, 0) && AssociatedContext.SavedVersion < new Version(6, 0, 3) &&
                    MyStyle.BaseStyle == null && !string.IsNullOrEmpty(_TempStyleName))
                {
                    WidgetStyle customStyle = ParentDocument.StyleSheet.GetCustomStyleFromName(_TempStyleName);
                    Chain[StyleDefinitions.BASE_STYLE] = customStyle == null ? StyleSheet.DEFAULT_STYLE_GUID : customStyle.Id;
                }
                // Synchronizes the rebuilt chain after loading.
                Chain.SyncAll();
            }

            // Runs for every object after loading; contained objects return early inside the
            // method.
            RepairInteractionMap();
            base.OnLoadComplete(e);
        }


        InteractionTreeMap _InteractionMap = null;
        [ComVisible(true)]
        public InteractionTreeMap InteractionMap
        {
            [ComVisible(true)]
            get { return _InteractionMap; }
            [ComVisible(true)]
            set
            {
                // Assigning the current map again does nothing. A new map gets its
                // InteractionObject back-link set before InteractionMapChanged is raised.
                if (_InteractionMap != value)
                {
                    _InteractionMap = value;
                    _InteractionMap.InteractionObject = this;
                    OnInteractionMapChanged(EventArgs.Empty);
                }
            }
        }

        [ComVisible(true)]
        public bool HasLinks()
        {
            // Same result as HasInteractions.
            return HasInteractions();
        }

        [ComVisible(true)]
        public bool HasInteractions()
        {
            // Counts as having interactions only if some top-level node has children. A map
            // holding only the empty event nodes added by RepairInteractionMap returns false.
            if (InteractionMap == null || InteractionMap.Tree.NumberChildren <= 0) return false;
            foreach (Node n in InteractionMap.Tree.Children)
            {
                if (!n.IsLeafNode)
                    return true;
            }
            return false;
        }

        [ComVisible(true)]
        public bool HasOnClickActions()
        {
            if (InteractionMap == null) return false;
            // True when OnClick has at least one case; the cases' actions are not examined.
            ArrayList cases = InteractionMap.GetCases(InteractionEventType.OnClick);
            return cases.Count > 0;
        }

        [ComVisible(true)]
        public bool HasSingleBasicLinkInOnClick(out InteractionLinkAction linkAction)
        {
            // Succeeds only for exactly one OnClick case with no condition and exactly one action
            // of one of the three link-action types. linkAction is set only on success and is null
            // otherwise.
            linkAction = null;
            if (InteractionMap == null) return false;
            ArrayList cases = InteractionMap.GetCases(InteractionEventType.OnClick);
            if (cases.Count != 1) return false;
            InteractionCase c = (InteractionCase)cases[0];
            if (c.Condition != null) return false;
            ArrayList actions = InteractionMap.GetActions(c);
            if (actions.Count != 1) return false;
            InteractionAction a = (InteractionAction)actions[0];
            if (a is InteractionLinkCurrentAction || a is InteractionLinkNewTabAction || a is InteractionLinkParentFrameAction)
            {
                linkAction = (InteractionLinkAction)a;
                return true;
            }
            else
                return false;
        }

        [ComVisible(true)]
        public virtual bool HandlesOwnHtmlLink()
        {
            return false;
        }

        Annotation _Annotation = null;
        [ComVisible(true)]
        public Annotation Annotation
        {
            [ComVisible(true)]
            get { return _Annotation; }
            [ComVisible(true)]
            set
            {
                // Stores the value and, when not null, sets the annotation's back-link.
                // AnnotationChanged is raised on every assignment, including an unchanged or null
                // value.
                _Annotation = value;
                if (_Annotation != null)
                    _Annotation.SetAnnotatedObject(this);

                OnAnnotationChanged(EventArgs.Empty);
            }
        }

        [ComVisible(true)]
        public bool IsAnnotated
        {
            [ComVisible(true)]
            get { return _Annotation != null; }
        }

        [ComVisible(true)]
        public bool HasFootnotes
        {
            // An object has footnotes when it is annotated or has any interactions.
            [ComVisible(true)]
            get { return IsAnnotated ? true : HasInteractions(); }
        }

        [ComVisible(true)]
        public IEnumerable<DiagramObject> AncestorObjects
        {
            [ComVisible(true)]
            get
            {
                // Yields each enclosing dynamic panel from innermost outward, climbing only while
                // the parent is a PanelDiagram. An object whose Parent is not a panel diagram
                // yields nothing, and DiagramObject parents are never yielded.
                PanelDiagram d = Parent as PanelDiagram;
                while (d != null)
                {
                    Objects.DynamicPanel p = d.ParentPanel;
                    if (p != null)
                    {
                        yield return p;
                        d = p.Parent as PanelDiagram;
                    }
                    else
                        d = null;
                }
            }
        }

        [ComVisible(true)]
        public void Annotate()
        {
            // Replaces any current annotation with a new one whose field-set type is
            // "DiagramObject". Assignment goes through the setter, so the back-link and
            // AnnotationChanged follow.
            Annotation = new Annotation(Owner) { AnnotationFieldSetType = "DiagramObject" };
        }
    }


}
