/*
 * Shows the diagram of another master inside a diagram, and sizes, hit-tests and draws the object
 * from that master's contents. It also keeps the object's interaction map in step with the
 * master's raised events. Setting ReferredMaster, a parent change and load completion each run a
 * circular-relationship check through the parent document. While a cycle is flagged, size, hit
 * tests and drawing fall back to a fixed red error box that lists the chain. Loading takes two
 * steps: LoadObjectData reads the saved reference and background flag, then OnLoadComplete
 * supplies a master if none resolved and finishes the checks. ListObjectEdit records an undoable
 * change to a list object's options and multiple flag.
 */
using System;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Quaratia.DocumentModel.DiagramEditor;
using Quaratia.DocumentModel.Edit;
using Quaratia.DocumentModel.Interaction;
using Quaratia.International;
using Quaratia.Linq;
using System.Linq;
using Quaratia.Platform.Drawing;
using Quaratia.DocumentModel.Saving;

namespace Quaratia.DocumentModel.Objects
{
    internal class ReferenceDiagramObject : RectangularDiagramObject, IEditableObject
    {
        private Master _ReferredMaster = null;
        /// <summary>
        /// Package id of the current master, or empty when there is none; ReferredMasterId exposes
        /// it read-only.
        /// </summary>
        private Guid _ReferredMasterId = Guid.Empty;
        /// <summary>
        /// The id that CheckForCircularChain tests; it is set before each check and stays empty for
        /// legacy loads, which skips the check.
        /// </summary>
        private System.Guid _TempReferredMasterId = Guid.Empty;
        private bool _IsBackground;
        private bool _HasCircularChain = false;
        /// <summary>
        /// Package ids along a detected cycle, used to build the error text; it is assigned only
        /// when a cycle is found.
        /// </summary>
        private ArrayList _CircularChainIds = null;

        public ReferenceDiagramObject(PackageObject owner)
            : base(owner)
        {
        }

        public ReferenceDiagramObject(PackageObject owner, Guid id)
            : base(owner, id)
        {
        }

        [ComVisibleAttribute(true)]
        public Master ReferredMaster
        {
            [ComVisibleAttribute(true)]
            get { return _ReferredMaster; }
            [ComVisibleAttribute(true)]
            set
            {
                _ReferredMaster = value;

                // The temporary id is set before the check so that CheckForCircularChain tests the
                // new master; ReferredMasterId is updated only after the check.
                if (value != null)
                {
                    _TempReferredMasterId = value.PackageId;
                    
                    CheckForCircularChain();

                    _ReferredMasterId = value.PackageId;
                    UpdateRaisedEvents();
                }
                else
                {
                    // Clearing the master also clears the cycle state, so Size and the hit tests
                    // fall back to their no-master results.
                    _HasCircularChain = false;
                    _CircularChainIds = null;
                    _ReferredMasterId = Guid.Empty;
                }
            }
        }
        [ComVisibleAttribute(true)]
        public Guid ReferredMasterId
        {
            [ComVisibleAttribute(true)]
            get { return _ReferredMasterId; }
        }
        
        [ComVisibleAttribute(true)]
        public bool IsBackground
        {
            [ComVisibleAttribute(true)]
            get { return _IsBackground; }
            [ComVisibleAttribute(true)]
            set
            {
                // Size depends on IsBackground, so a real change raises OnResized; setting the
                // same value does nothing.
                if (_IsBackground != value)
                {
                    _IsBackground = value;
                    OnResized(EventArgs.Empty);
                }
            }
        }

        private void CheckForCircularChain()
        {
            // Without a parent document nothing is checked, and the previous cycle flag is kept.
            if (ParentDocument != null)
            {
                ArrayList chainIds = null;
                // Asks whether the owning package and the referred master form a cycle; chainIds
                // receives the ids along that cycle.
                bool hasCircularChain = ParentDocument.IsCircularRelationship(Owner.PackageId, _TempReferredMasterId, true, out chainIds);
                if (hasCircularChain)
                {
                    _HasCircularChain = true;
                    _CircularChainIds = chainIds;
                }
                else
                {
                    _HasCircularChain = false;
                }
            }
        }

        [ComVisibleAttribute(true)]
        public bool HasCircularChain
        {
            [ComVisibleAttribute(true)]
            get { return _HasCircularChain; }
        }

        [ComVisibleAttribute(true)]
        public override string DisplayName
        {
            // Uses the object's own name first, then the master's name, then the localized word
            // for master when no master is set.
            [ComVisibleAttribute(true)]
            get { return (Name.Length > 0) ? Name : ((_ReferredMaster != null) ? _ReferredMaster.Name : Local.GetString("Master")); }
        }

        protected override void OnParentChanged()
        {
            // Re-runs the cycle check when the object gets a parent while a master is set, since
            // the check uses Owner's package id.
            if (Parent != null && _ReferredMaster != null)
            {
                _TempReferredMasterId = _ReferredMaster.PackageId;
                CheckForCircularChain();
            }

            base.OnParentChanged();
        }

        [ComVisibleAttribute(true)]
        public override AxSizeF Size
        {
            [ComVisibleAttribute(true)]
            get
            {
                // A missing master or an empty master diagram gives a 10x10 size.
                if (_ReferredMaster == null || _ReferredMaster.Diagram.DiagramObjects.Count == 0)
                    return new AxSizeF(10, 10);

                if (false == _HasCircularChain)
                {
                    AxRectangleF rect = ReferredMaster.Diagram.Bounds;
                    // A background keeps the master's own origin, so it spans from (0,0) to the
                    // bounds' right and bottom edges. For example, bounds at (50,20) sized 100x40
                    // give 100x40 normally and 150x60 as a background.
                    AxSizeF size = (IsBackground == false) ? rect.Size :
                        new AxSizeF(rect.Right, rect.Bottom);

                    return size;
                }
                // When a cycle is flagged, the object takes a fixed 200x100 box for the error
                // text.
                return new AxSizeF(200, 100);
            }
        }

        [ComVisibleAttribute(true)]
        public virtual bool CanEdit
        {
            [ComVisibleAttribute(true)]
            get { return true; }
        }

        [ComVisibleAttribute(true)]
        public override string TypeName
        {
            [ComVisibleAttribute(true)]
            get { return "Quaratia:DiagramObject:ReferenceDiagramObject"; }
        }

        [ComVisibleAttribute(true)]
        public override string FriendlyTypeName
        {
            [ComVisibleAttribute(true)]
            get { return (_ReferredMaster != null) ? _ReferredMaster.Name : Local.GetString("Master"); }
        }

        [ComVisibleAttribute(true)]
        public override bool IsAtPoint(AxPointF point)
        {
            // Without usable master content, or when a cycle is flagged, the base class's plain
            // rectangle test applies.
            if (null == _ReferredMaster || null == _ReferredMaster.Diagram || _ReferredMaster.Diagram.DiagramObjects.Count == 0
                || HasCircularChain == true)
                return base.IsAtPoint(point);

            // Maps the point into master-diagram coordinates. For example, with Location
            // (300,200), bounds at (50,20) and point (310,205), the offset is (10,5), which
            // becomes (60,25) when the object is not a background.
            AxPointF offset = point - Location;
            if (false == IsBackground)
            {
                //offset any of referred diagram:
                AxRectangleF rectangleF = this.ReferredMaster.Diagram.Bounds;
                offset = offset + rectangleF.Location;
            }

            // A hit needs some master object under the mapped point, so empty areas inside the
            // reference are not hit.
            DiagramObject diagramObject = this.ReferredMaster.Diagram.DiagramObjects.GetTopObjectAtPoint(offset);
            return (diagramObject != null);
        }

        [ComVisibleAttribute(true)]
        public override bool IntersectsRectangle(AxRectangleF rect)
        {
            if (null == _ReferredMaster || _ReferredMaster.Diagram.DiagramObjects.Count == 0
                || HasCircularChain == true)
                return base.IntersectsRectangle(rect);

            // Uses the same mapping as IsAtPoint, applied to the rectangle's location while its
            // size is kept.
            AxRectangleF rect2 = rect;
            rect2.Location = rect2.Location - Location;
            if (false == IsBackground)
            {
                //offset any of referred diagram:
                AxRectangleF rectangleF = this.ReferredMaster.Diagram.Bounds;
                rect2.Location = rect2.Location + rectangleF.Location;
            }

            // True when at least one master object intersects the mapped rectangle.
            DiagramObjectCollection diagramObjectCollection = this.ReferredMaster.Diagram.DiagramObjects.GetIntersectedObjects(rect2);
            return (diagramObjectCollection.Count > 0);
        }

        [ComVisibleAttribute(true)]
        public override bool CanLabel
        {
            [ComVisibleAttribute(true)]
            get { return true; }
        }

        [ComVisibleAttribute(true)]
        public override bool CanAnnotate
        {
            [ComVisibleAttribute(true)]
            get { return true; }
        }

        [ComVisibleAttribute(true)]
        public override void CommitObjectData()
        {
            base.CommitObjectData();
            // The master is saved as a package reference and the flag as text, which
            // LoadObjectData compares with bool.TrueString.
            AssociatedContext.SaveEntry("referred-master", new PackageReference(ReferredMaster));
            AssociatedContext.SaveEntry("is-background", _IsBackground.ToString());
        }

        [ComVisibleAttribute(true)]
        public override void LoadObjectData()
        {
            base.LoadObjectData();
            ObjectReference objref = (ObjectReference)AssociatedContext.GetEntry("referred-master");
            // When this yields null, OnLoadComplete later creates a Master for the saved id.
            _ReferredMaster = (Master)objref.ReferredObject;
            _IsBackground = (bool.TrueString == ((Scalar)AssociatedContext.GetEntry("is-background")).Value.ToString());

            // A legacy-skip-check entry leaves the temporary id empty, so OnLoadComplete skips the
            // cycle check and does not set a package id on a created master.
            if (AssociatedContext.GetEntry("legacy-skip-check") == null)
                _TempReferredMasterId = objref.ReferredId;
            else
                _TempReferredMasterId = System.Guid.Empty;
        }

        protected override void OnLoadComplete(EventArgs e)
        {
            if (null == _ReferredMaster)
            {
                // An unresolved reference gets a new Master in the parent document, given the
                // saved id when one is known, so ReferredMasterId still reports that id.
                _ReferredMaster = new Master(this.ParentDocument);
                if (_TempReferredMasterId != System.Guid.Empty)
                    _ReferredMaster.SetPackageId(_TempReferredMasterId);
            }

            _ReferredMasterId = _ReferredMaster.PackageId;
            if (_TempReferredMasterId != System.Guid.Empty)
                CheckForCircularChain();

            // Rebuilds the interaction map's raised-event nodes from the master before the base
            // completion runs.
            if (_ReferredMaster != null)
                UpdateRaisedEvents();

            base.OnLoadComplete(e);
        }

        [ComVisibleAttribute(true)]
        public AxRectangleF ObjectsBoundingRectangle
        {
            [ComVisibleAttribute(true)]
            get { return this.ReferredMaster.Diagram.DiagramObjects.BoundingRectangle; }
        }

        [ComVisibleAttribute(true)]
        public AxRectangleF VisibleObjectsBoundingRectangle
        {
            [ComVisibleAttribute(true)]
            get { return this.ReferredMaster.Diagram.DiagramObjects.VisibleBoundingRectangle; }
        }

        private void UpdateRaisedEvents()
        {
            // Makes the interaction tree's top-level children match the master's raised events in
            // order. position counts the events seen; an existing node for an event is moved to
            // that index and pointed at the master, and a missing node is created at that index.
            InteractionTreeMap map = this.InteractionMap;
            int position = 0;
            foreach (InteractionRaisedEventInfo raisedEventInfo in this._ReferredMaster.RaisedEventInfos)
            {
                Node node = map.GetRaisedEventNode(_ReferredMaster.PackageId, raisedEventInfo.RaisedEventInfoId);

                if (node == null)
                {
                    InteractionEvent interactionEvent = new InteractionEvent(map.Owner);
                    interactionEvent.EventType = InteractionEventType.Raised;
                    interactionEvent.MasterContainingRaisedEvent = _ReferredMaster;
                    interactionEvent.RaisedEventInfoId = raisedEventInfo.RaisedEventInfoId;
                    map.AddNode(null, map.Tree, position, interactionEvent);
                }
                else
                {
                    if (node.IndexInParent != position)
                        node.MoveNode(map.Tree, position);

                    InteractionEvent interactionEvent = (InteractionEvent)map.GetObjectFromNode(node);
                    interactionEvent.MasterContainingRaisedEvent = _ReferredMaster;
                }
                position++;
            }

            // Children from index position onward are pruned from the end backwards, so each
            // removal leaves the indices still to visit unchanged; for example, three children and
            // two events prune only index 2.
            if (map.Tree.NumberChildren > position)
            {
                // Any children that were not found in reference master are deleted
                for (int i = map.Tree.NumberChildren - 1; i >= position; i--)
                    map.Tree.Children[i].PruneNode();
            }
        }

        [ComVisibleAttribute(true)]
        public override void Render(DiagramRenderingContext ctx)
        {
            // Both mode flags are saved here and restored at the end, so the change applies only
            // while this reference renders.
            bool origTemplate = ctx.TemplateMode;
            bool origReference = ctx.ReferenceMode;

            if (IsBackground)
                ctx.TemplateMode = true; // treat background referenced objects like Masters				            
            else
                ctx.ReferenceMode = true;

            // Graphics contexts draw the master content; HTML contexts emit a hidden div and then
            // run the base rendering. Other types draw nothing here, but the modes are still
            // restored.
            if (ctx.Type == DiagramRenderType.Graphics)
                Render(ctx, this.Rectangle, ctx.MaskReferenceObjects);
            else if (ctx.Type == DiagramRenderType.Html)
            {
                Render((HtmlRenderingContext)ctx.Context);
                base.Render(ctx);
            }

            ctx.TemplateMode = origTemplate;
            ctx.ReferenceMode = origReference;
        }


        /// <summary>
        /// Colour of the dotted outline drawn around referenced content.
        /// </summary>
        private static readonly AxColor _BORDER_PEN_COLOR = AxColor.Gray;

        private void Render(HtmlRenderingContext hrc)
        {
            // Emits a hidden div with a dotted red border and the current script object id; the
            // border styles come before the base position styles in the style attribute.
            hrc.Html.AppendFormat(
                string.Format("\r\n<DIV id={0} style=\"{2}; {1};\"></div>",
                hrc.CurrentScriptObjectId,
                GetSurroundBaseStyles(hrc.ReferenceOffset, hrc.PositionType),
                "border-style:dotted; border-color:red; visibility:hidden;"));
        }

        private void Render(DiagramRenderingContext ctx, AxRectangleF rect, bool mask)
        {
            IGraphics graphics = ((IGraphics)ctx.Context).BackingGraphics;

            if (false == _HasCircularChain && this.ReferredMaster != null)
            {   // Check for circular references
                // A 1x1 size transformed between world and device space widens the clip rectangle,
                // so its right and bottom edges are kept.
                AxSizeF physSizeWorld = DrawingFunctions.TransformSize(AxCoordinateSpace.World, AxCoordinateSpace.Device, new AxSizeF(1, 1), graphics);
                AxRectangleF authorSpaceRect = this.ObjectsBoundingRectangle;
                IGraphicsState state = graphics.Save();
                AxRectangleF rectLimit = new AxRectangleF(rect.Location, rect.Size + physSizeWorld);

                graphics.SetClip(rectLimit, CombineMode.Intersect);
                // Moves the origin to the object's rectangle. Non-background references also shift
                // by the master objects' bounding rectangle, so that content's top-left corner
                // lands at the rectangle's corner.
                graphics.TranslateTransform(rect.X, rect.Y);
                // if they are a background, then references should not need to get their coordinates moved by what coordinates they were in when brought in as a reference, as it will never move from (0,0) whereas a normal reference may have been set to only show a certain portion.
                if (!IsBackground)
                    graphics.TranslateTransform(-authorSpaceRect.X, -authorSpaceRect.Y);

                // The master diagram is drawn at the parent's magnification with footnotes hidden,
                // and its own values are put back afterwards; the graphics state is restored only
                // after that.
                bool showFootnotes = ReferredMaster.Diagram.ShowFootnotes;
                float magnification = ReferredMaster.Diagram.Magnification;
                ReferredMaster.Diagram.Magnification = ParentDiagram.Magnification;
                ReferredMaster.Diagram.ShowFootnotes = false;
                ReferredMaster.Diagram.Render(ctx);
                ReferredMaster.Diagram.Magnification = magnification;
                ReferredMaster.Diagram.ShowFootnotes = showFootnotes;
                graphics.Restore(state);

                // Draw dotted border to represent boundaries of referenced content
                if (ctx.MaskReferenceObjects)
                {
                    // The rectangle is converted between coordinate spaces before the transform is
                    // reset to display units with a scale of 1, then outlined with a dotted pen.
                    AxRectangleF rect2 = DrawingFunctions.TransformRectangle(AxCoordinateSpace.Device, AxCoordinateSpace.World, rect, graphics);

                    state = graphics.Save();
                    graphics.ResetTransform();
                    graphics.PageUnit = AxGraphicsUnit.Display;
                    graphics.PageScale = 1;

                    AxPen borderPen = new AxPen(_BORDER_PEN_COLOR, 0);
                    borderPen.DashStyle = AxDashStyle.Dot;
                    graphics.DrawRectangle(borderPen, (AxRectangle)rect2);
                    graphics.Restore(state);
                }
            }
            else
            if (false != _HasCircularChain)
            {
                // Builds text that names each package in the chain under the error heading. For
                // example, ids for A, B and C give "A contains B contains C", drawn in white on a
                // red fill.
                System.Text.StringBuilder str = new StringBuilder();
                str.Append("Error: Circular Reference\n");
                bool isFirst = true;
                foreach (System.Guid id in _CircularChainIds)
                {
                    if (!isFirst)
                    {
                        str.Append(" contains ");
                    }

                    isFirst = false;
                    str.Append(ParentDocument.GetPackageInfo(id).PackageName);
                }

                graphics.FillRectangle(AxBrushes.Red, rect);
                graphics.DrawString(str.ToString(), new AxFont("Verdana", 8, AxFontStyle.Regular), AxBrushes.White, rect);
            }
        }
    }
    /// <summary>
    /// Undo/redo for list
    /// </summary>
    internal class ListObjectEdit : DocumentEdit
    {
        private ListObject _editedObject;
        private readonly bool _newMultiple;
        private readonly List<SelectObject> _newOptions; 
        private readonly bool _oldMultiple;
        private readonly List<SelectObject> _oldOptions;

        /// <summary>
        /// Captures the object's current options list and flag as the undo state. It runs
        /// newOptions once through ToList, so a lazy source such as DeepCopyOptions is enumerated
        /// only once and Commit reapplies the same option objects.
        /// </summary>
        public ListObjectEdit(ListObject lo, IEnumerable<SelectObject> newOptions, bool newMultiple) 
        {
            EditedObject = lo;
            _oldOptions = lo.Options;
            _oldMultiple = lo.Multiple;
            _newOptions = newOptions.ToList();
            _newMultiple = newMultiple;
        }

        [ComVisible(true)]
        public ListObject EditedObject
        {
            [ComVisible(true)]
            get { return _editedObject; }
            private set { _editedObject = value; }
        }

        [ComVisible(true)]
        public override void Commit()
        {
            // Assigns the stored list itself, so a redo after an undo restores the same option
            // objects, and then runs the base commit.
            _editedObject.Options = _newOptions;
            _editedObject.Multiple = _newMultiple;

            base.Commit();
        }

        [ComVisible(true)]
        public override void RollBack()
        {
            // Restores the list captured at construction together with the old flag, and then runs
            // the base rollback.
            _editedObject.Options = _oldOptions;
            _editedObject.Multiple = _oldMultiple;

            base.RollBack();
        }
    }
}
