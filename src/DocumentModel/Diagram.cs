/*
 * Keeps the objects of one diagram together with the state held beside them: two group tables, an
 * ordered list of annotated or linked objects whose positions become footnote numbers, and a ruler
 * guide set. Handlers on the object collections are wired recursively into nested containers. When
 * objects are inserted or removed, they update parenting, grouping, registration with the owner
 * and the footnote list. Bitmap, single-object, thumbnail, clip-bounded and HTML rendering share
 * ApplyCurrentTransform for scale and page units, and footnote badges are drawn after the objects.
 * CommitObjectData and LoadObjectData write and read all of this state under fixed entry keys, and
 * OnLoadComplete then rebuilds the footnote list and attaches handlers.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using Quaratia.Collections;
using Quaratia.DocumentModel.DiagramEditor;
using Quaratia.Drawing;
using Quaratia.DocumentModel.Interaction;
using Quaratia.DocumentModel.Objects;
using Quaratia.DocumentModel.Saving;
using Quaratia.International;
using Quaratia.Platform;
using Quaratia.Platform.Drawing;

using Wintellect.PowerCollections;

namespace Quaratia.DocumentModel
{
	[System.Diagnostics.DebuggerDisplayAttribute("{GetType{}.Name} DObj Count: {DiagramObjects.Count}")]
	public class Diagram : PersistableObject, IDiagramObjectContainer
	{
        /// <summary>
        /// Maps each group Guid to the DiagramObjectCollection of its members; ClearGrouping, Group
        /// and UnGroup must keep it consistent with _ObjectsToGroupId.
        /// </summary>
        private Hashtable _GroupIdToObjects = new Hashtable();		
        /// <summary>
        /// Maps each grouped object to an ArrayList of the Guids of the groups it belongs to, in
        /// creation order. Group appends the new id and the new group absorbs the members' existing
        /// groups, so the last entry is the outermost group. That last entry is the one Group,
        /// UnGroup, GetUniqueGroupIds and GetContainedObjects read.
        /// </summary>
        private Hashtable _ObjectsToGroupId = new Hashtable();
        /// <summary>
        /// Scale factor that ApplyCurrentTransform feeds to ScaleTransform; 1 draws at unscaled
        /// size.
        /// </summary>
        private float _Magnification = 1f;    
		private DiagramObjectCollection _DiagramObjects = new DiagramObjectCollection();
        private bool _ShowFootnotes = true;
		/// <summary>
		/// Footnote badge size in world units; RenderBitmap and RenderDiagramObjectToImage also add
		/// half of each dimension as margin so a badge on a corner is not cut off.
		/// </summary>
		[System.Runtime.InteropServices.ComVisible(true)]
		public const float FOOTNOTE_WIDTH = 14;
		[System.Runtime.InteropServices.ComVisible(true)]
		public const float FOOTNOTE_HEIGHT = 14;

		/// <summary>
		/// The thumbnail alignments RenderThumbnail takes: a page is fitted whole from the top,
		/// a widget library item is fitted at its largest scale and centred.
		/// </summary>
		public static class PageViewMode
		{
			/// <summary>
			/// RenderThumbnail leaves alignment 0 unshifted (top) and centres alignment 1
			/// vertically; it also handles a value 2 for bottom alignment.
			/// </summary>
			public const int fitAtAll = 0;
			public const int fitAtLargestScale = 1;
		}

		/// <summary>
		/// Ordered list of annotated or linked objects, including nested ones; an object's index
		/// plus one is the number printed in its footnote badge, and the order is saved and loaded
		/// as is.
		/// </summary>
		private DiagramObjectCollection _AnnLinkList;
		private RulerGuideSet _RulerGuideSet;

        /// <summary>
        /// Raised by UpdateAnnLinkList with the added and removed objects, and by
        /// RenumberAnnotation with the entries whose numbers moved.
        /// </summary>
        public event DiagramObjectListChangedEventHandler AnnLinkListUpdated;
        protected void OnAnnLinkListUpdated(DiagramObjectListChangedEventArgs e)
        {
            if (AnnLinkListUpdated != null) { AnnLinkListUpdated(this, e); }
        }

		public Diagram( PackageObject owner )
			: this( owner, new DiagramObjectCollection() )
		{
		}

		/// <summary>
		/// _AnnLinkList is created before handlers are attached and objects added, because
		/// DiagramObjects_Inserted runs UpdateAnnLinkList for each added object. Attaching first
		/// also means every object in the sequence goes through that handler, which sets its
		/// parent, hooks its events and registers panels and frames with the owner.
		/// </summary>
		public Diagram( PackageObject owner, IEnumerable<DiagramObject> objects )
			: base( owner )
		{
			_AnnLinkList = new DiagramObjectCollection();
			AttachDiagramObjectEvents();
			DiagramObjects.AddRange( objects );
			_RulerGuideSet = new RulerGuideSet(owner);
		}

		/// <summary>
		/// The cast makes overload resolution pick the IEnumerable constructor instead of this one.
		/// </summary>
		public Diagram( PackageObject owner, DiagramObjectCollection c )
			: this( owner, (IEnumerable<DiagramObject>) c )
		{
		}

		/// <summary>
		/// This constructor creates no ruler guide set and attaches no handlers; LoadObjectData
		/// assigns _RulerGuideSet and OnLoadComplete attaches the handlers.
		/// </summary>
		public Diagram( PackageObject owner, Guid id )
			: base(owner, id)
		{
			_AnnLinkList = new DiagramObjectCollection();
		}

		/// <summary>
		/// Handlers are detached while the collection still holds its objects, so each object and
		/// nested collection is unhooked before the collection is disposed. Every subscriber of
		/// AnnLinkListUpdated is then removed one delegate at a time.
		/// </summary>
		[System.Runtime.InteropServices.ComVisible(true)]
		public override void Dispose()
		{
			DetachDiagramObjectEvents();
			_DiagramObjects.Dispose();
			if (AnnLinkListUpdated != null)
			{
				foreach (Delegate del in AnnLinkListUpdated.GetInvocationList())
				{
					AnnLinkListUpdated -= (DiagramObjectListChangedEventHandler)del;
				}

			}
			base.Dispose();
		}

		/// <summary>
		/// Hooks Inserted and Removed on the collection and recurses into containers, so changes
		/// inside nested containers also reach this diagram's handlers. It also hooks the
		/// interaction-map and annotation events of every object; the map-changed event is only
		/// hooked here when a map already exists.
		/// </summary>
		private void AttachDiagramObjectEvents(DiagramObjectCollection col)
		{
			col.Inserted += new CollectionChangedEventHandler(DiagramObjects_Inserted);
			col.Removed += new CollectionChangedEventHandler(DiagramObjects_Removed);

			foreach (DiagramObject dObj in col)
			{
				if (dObj is IDiagramObjectContainer)
				{
					AttachDiagramObjectEvents((IDiagramObjectContainer)dObj);
				}

				if (dObj.InteractionMap != null)
				{
					dObj.InteractionMapChanged += new EventHandler(DiagramObject_InteractionMapChanged);
					dObj.InteractionMap.TreeMapNodeAdded += new TreeMapNodeEventHandler(DiagramObjectInteractionMap_TreeMapNodeAdded);
					dObj.InteractionMap.TreeMapNodeRemoved += new TreeMapNodeEventHandler(DiagramObjectInteractionMap_TreeMapNodeRemoved);
				}

				dObj.AnnotationChanged += new EventHandler(DiagramObject_AnnotationChanged);
			}
		}

		/// <summary>
		/// A replaced interaction map needs its node events hooked so later interaction cases are
		/// noticed; the list is recomputed because the new map may add or drop links.
		/// </summary>
		private void DiagramObject_InteractionMapChanged(object sender, EventArgs e)
		{
			DiagramObject d = (DiagramObject)sender;
			if (d.InteractionMap != null)
			{
				d.InteractionMap.TreeMapNodeAdded += new TreeMapNodeEventHandler(DiagramObjectInteractionMap_TreeMapNodeAdded);
				d.InteractionMap.TreeMapNodeRemoved += new TreeMapNodeEventHandler(DiagramObjectInteractionMap_TreeMapNodeRemoved);
			}

			UpdateAnnLinkList();
		}

		private void AttachDiagramObjectEvents(IDiagramObjectContainer c)
		{
			PersistableObject target = (PersistableObject)c;
			AttachDiagramObjectEvents(c.DiagramObjects);
		}

		/// <summary>
		/// Mirrors AttachDiagramObjectEvents. Removing a newly built delegate works because
		/// delegates compare equal when they share target and method.
		/// </summary>
		private void DetachDiagramObjectEvents(DiagramObjectCollection col)
		{
			col.Inserted -= new CollectionChangedEventHandler(DiagramObjects_Inserted);
			col.Removed -= new CollectionChangedEventHandler(DiagramObjects_Removed);

			foreach (DiagramObject dObj in col)
			{
				if (dObj is IDiagramObjectContainer)
				{
					DetachDiagramObjectEvents((IDiagramObjectContainer)dObj);
				}

				if (dObj.InteractionMap != null)
				{
					dObj.InteractionMap.TreeMapNodeAdded -= new TreeMapNodeEventHandler(DiagramObjectInteractionMap_TreeMapNodeAdded);
					dObj.InteractionMap.TreeMapNodeRemoved -= new TreeMapNodeEventHandler(DiagramObjectInteractionMap_TreeMapNodeRemoved);
				}

				dObj.AnnotationChanged -= new EventHandler(DiagramObject_AnnotationChanged);
			}
		}

		private void DetachDiagramObjectEvents(IDiagramObjectContainer c)
		{
			DetachDiagramObjectEvents(c.DiagramObjects);
		}

		/// <summary>
		/// The diagram itself is an IDiagramObjectContainer, so the whole tree is wired starting
		/// from its own DiagramObjects.
		/// </summary>
		private void AttachDiagramObjectEvents()
		{
			AttachDiagramObjectEvents(this);
		}

		private void DetachDiagramObjectEvents()
		{
			DetachDiagramObjectEvents(this);
		}

		/// <summary>
		/// Reports false in every case.
		/// </summary>
		[System.Runtime.InteropServices.ComVisible(true)]
		public bool DelayRender
		{
			get
			{
				return false;
			}
		}

		[System.Runtime.InteropServices.ComVisible(true)]
        public bool ShowFootnotes
        {
            get
            {
                return _ShowFootnotes;
            }
            set
            {
                _ShowFootnotes = value;
            }
        }

		/// <summary>
		/// Bounding rectangle of the top-level objects, as computed by the collection.
		/// </summary>
		[System.Runtime.InteropServices.ComVisible(true)]
		public AxRectangleF Bounds
		{
			get
			{
				return _DiagramObjects.BoundingRectangle;
			}
		}

		[System.Runtime.InteropServices.ComVisible(true)]
		public AxRectangleF VisibleBounds
		{
			get
			{
				return _DiagramObjects.VisibleBoundingRectangle;
			}
		}

		/// <summary>
		/// The value is stored and then pushed to the panel diagrams of directly contained dynamic
		/// panels and to the master diagrams of reference objects. Each of those setters repeats
		/// the walk, so nested panels and masters are reached recursively. A reference whose
		/// HasCircularChain is set is skipped; following a chain that leads back here would
		/// re-enter this setter without end.
		/// </summary>
		[System.Runtime.InteropServices.ComVisible(true)]
		public float Magnification
		{
			get
			{
				return _Magnification;
			}
			set
			{
				_Magnification = value;
				DiagramObjectCollection containedPanels = this.DiagramObjects.GetObjectsInDiagramObjectCollection("Quaratia:DiagramObject:DynamicPanel", false, false);
				foreach (Quaratia.DocumentModel.Objects.DynamicPanel dp in containedPanels)
				{
					foreach (PanelDiagram diagram in dp.PanelDiagrams)
					{
						diagram.Magnification = value;
					}
				}

                DiagramObjectCollection containedMasters = this.DiagramObjects.GetObjectsInDiagramObjectCollection("Quaratia:DiagramObject:ReferenceDiagramObject", false, false);
				
				foreach (Quaratia.DocumentModel.Objects.ReferenceDiagramObject rdo in containedMasters)
				{
					if (!rdo.HasCircularChain)
					{
                        rdo.ReferredMaster.Diagram.Magnification = value;
					}
				}
			}
		}

		[System.Runtime.InteropServices.ComVisible(true)]
		public DiagramObjectCollection DiagramObjects
		{
			get
			{
				return _DiagramObjects;
			}
		}

		/// <summary>
		/// The two flags decide whether objects inside nested panels and nested masters are
		/// included in the search by type name.
		/// </summary>
		[System.Runtime.InteropServices.ComVisible(true)]
		public DiagramObjectCollection GetObjectsOnDiagram(string typeName, bool includeNestedPanels, bool includeNestedMasters)
		{
			return DiagramObjects.GetObjectsInDiagramObjectCollection(typeName, includeNestedPanels, includeNestedMasters);
		}

		/// <summary>
		/// Returns a shallow copy, so reordering the result does not change footnote numbers;
		/// reordering goes through SetAnnLinkListIndex or RenumberAnnotation.
		/// </summary>
		[System.Runtime.InteropServices.ComVisible(true)]
		public DiagramObjectCollection AnnLinkList
		{
            get
            {
                return (DiagramObjectCollection)_AnnLinkList.ShallowCopy();
            }
        }

		/// <summary>
		/// The index is applied after the old entry is removed. For example, [A, B, C] with
		/// SetAnnLinkListIndex(0, C) removes index 2 to get [A, B], then inserts to get [C, A, B].
		/// No AnnLinkListUpdated event is raised here.
		/// </summary>
		[System.Runtime.InteropServices.ComVisible(true)]
		public void SetAnnLinkListIndex(int index, DiagramObject obj)
        {
			// Check if obj exists in the collection, in which case it should be moved, not
			// just inserted into a new location.
			int oldIndex = _AnnLinkList.IndexOf(obj);
			if (oldIndex >= 0) { _AnnLinkList.RemoveAt(oldIndex); }
			_AnnLinkList.Insert(index, obj);
		}

		[System.Runtime.InteropServices.ComVisible(true)]
		public DiagramObject[] AnnLinkListArray
		{
			get
			{
				System.Collections.ArrayList i = new ArrayList();
				foreach (DiagramObject awl in _AnnLinkList)
				{
					i.Add(awl);
				}
				return (DiagramObject[])i.ToArray(typeof(DiagramObject));
			}
		}

		/// <summary>
		/// Walks depth first, adding a parent before its children, and that order decides the
		/// numbering of objects newly appended by UpdateAnnLinkList.
		/// </summary>
		private void GetAnnotatedOrLinked(IDiagramObjectContainer c, ArrayList currentList)
		{
			foreach (DiagramObject o in c.DiagramObjects)
			{
				if (o.IsAnnotated || o.HasInteractions())
				{
					currentList.Add(o);
				}

				if (o is IDiagramObjectContainer)
				{
					GetAnnotatedOrLinked((IDiagramObjectContainer)o, currentList);
				}
			}
		}

		/// <summary>
		/// Builds a fresh list on every read by scanning the whole object tree, unlike AnnLinkList,
		/// which returns the stored list.
		/// </summary>
		[System.Runtime.InteropServices.ComVisible(true)]
		public ArrayList AnnotatedOrLinked
		{
			get
			{
				ArrayList al = new ArrayList();
				GetAnnotatedOrLinked(this, al);
				return al;
			}
		}

		/// <summary>
		/// Only top-level objects are scanned; annotations on objects nested in containers are not
		/// included.
		/// </summary>
		[System.Runtime.InteropServices.ComVisible(true)]
		public Annotation[] Annotations
		{
			get
			{
				ArrayList al = new ArrayList();

				foreach (DiagramObject ao in DiagramObjects)
				{
					Annotation a = ao.Annotation;
					if (a != null)
					{
						al.Add(a);
					}
				}

				return (Annotation[])al.ToArray(typeof(Annotation));
			}
		}

		[System.Runtime.InteropServices.ComVisible(true)]
		public RulerGuideSet RulerGuideSet
		{
			get
			{
				return _RulerGuideSet;
			}
		}

		[System.Runtime.InteropServices.ComVisible(true)]
		public void Clear()
		{
			_DiagramObjects.Clear();
		}

		/// <summary>
		/// Puts the diagram itself under its Type key and, when it has any objects, a bitmap of its
		/// content. The bitmap is cropped to the object bounds, rendered with sketch styling and
		/// the given page style, and drawn without the page background.
		/// </summary>
		[System.Runtime.InteropServices.ComVisible(true)]
		public AxDataObject GetDataObject(PageStyle style = null)
		{
			bool offsetZero = true;
			AxDataObject retVal = new AxDataObject();

			retVal.SetData(typeof(Diagram), this);

			if (DiagramObjects.Count > 0){
                IImage img = RenderBitmap(offsetZero, false, false, true, style);
                retVal.SetData("Quaratia.Platform.AxBitmap", img);
			}

			return retVal;
		}

        /// <summary>
        /// Both transforms are applied on top of whatever transform gfx already has, so callers
        /// give it fresh graphics or reset the transform first.
        /// </summary>
        [System.Runtime.InteropServices.ComVisible(true)]
        public void ApplyCurrentTransform(IGraphics gfx)
        {
            gfx.ScaleTransform(Magnification, Magnification);
            Quaratia.Drawing.UnitFunctions.SetMeasurementPageUnits(gfx, ParentDocument.MeasurementUnits);
        }

		/// <summary>
		/// Draws one object alone into a bitmap just large enough for it plus half a footnote badge
		/// on each axis. A 1x1 scratch bitmap supplies graphics with the current transform to
		/// convert world size to device pixels. For example, a 100x50 object at magnification 1
		/// with a one-to-one unit mapping becomes 107x57, and then 108x58 pixels after the extra
		/// pixel added for rounding.
		/// </summary>
		[System.Runtime.InteropServices.ComVisible(true)]
		public IImage RenderDiagramObjectToImage(RectangularDiagramObject obj)
		{
			float adj = 0;

			AxRectangleF sizeRect = new AxRectangleF(0 + adj, 0 + adj, obj.Size.Width, obj.Size.Height);
			AxSizeF footnoteSize = new AxSizeF(FOOTNOTE_WIDTH, FOOTNOTE_HEIGHT);
			sizeRect.Width += footnoteSize.Width/2;
			sizeRect.Height += footnoteSize.Height/2;

			IGraphics gfx;
			// The scratch bitmap is used only for its graphics and device context; its HDC is what
			// GetFastBitmap builds the drawing surface from.
			IImage i = AxPlatform.DrawingServices.CreateBitmapWithGraphics(1, 1, out gfx);
			ApplyCurrentTransform(gfx);
			AxRectangleF deviceRect = DrawingFunctions.TransformRectangle(AxCoordinateSpace.Device, AxCoordinateSpace.World, sizeRect, gfx);
			AxRectangle deviceBounds = deviceRect;
			// One device pixel is added on each axis so a fractional edge after conversion is not
			// cut off.
			deviceBounds.Width += 1;
			deviceBounds.Height += 1;

			AxSize bitmapSize = new AxSize(deviceBounds.Width, deviceBounds.Height);
			// Each side is at least one pixel, so a zero-sized object still yields a valid bitmap.
			bitmapSize.Width = Math.Max(bitmapSize.Width, 1);
			bitmapSize.Height = Math.Max(bitmapSize.Height, 1);

			IntPtr hDC = gfx.GetHdc();
			Pair<IntPtr, IGraphics> dib = AxPlatform.DrawingServices.GetFastBitmap(hDC, bitmapSize.Width, bitmapSize.Height);
			IGraphics bitmapGfx = dib.Second;

			AxBrush b = new AxSolidBrush(AxColor.White);
			AxPen pn = new AxPen(b);
			bitmapGfx.FillRectangle(b, 0, 0, bitmapSize.Width, bitmapSize.Height);
			bitmapGfx.DrawRectangle(pn, 0, 0, bitmapSize.Width, bitmapSize.Width);
			b.Dispose();

			ApplyCurrentTransform(bitmapGfx);
			// Moves the object's location to the origin and shifts drawing down by half a footnote
			// height, leaving room for a badge above the object.
			bitmapGfx.TranslateTransform(-obj.Location.X, -obj.Location.Y + footnoteSize.Height/2);
			DiagramRenderingContext ctx = new DiagramRenderingContext(bitmapGfx, DiagramRenderType.Graphics,false, false, false, false, false);
            // With this set, DrawObjects passes false for onlyVisibleObjects, so badges are drawn
            // even for objects hidden in the editor.
            ctx.IgnoreVisibilityInEditor = true;
            DiagramObjectCollection obs = new DiagramObjectCollection(obj);
			DrawObjects(obs, ctx, null);

			// The bitmap graphics are disposed before the pixels are copied out; the device
			// context is released only after the fast bitmap has been released.
			bitmapGfx.Dispose();

			IImage result = AxPlatform.DrawingServices.GetBitmapFromFastBitmap(dib.First);
			AxPlatform.DrawingServices.ReleaseFastBitmap(dib.First);
			gfx.ReleaseHdc(hDC);
			gfx.Dispose();

			// Can't Dispose of this yet because the newly created dib contains a pointer to memory
			// allocated by i.  If the memory is disposed before GetBitmapFromFastBitmap is called
			// then bad things happen.
			i.Dispose();
			return result;
		}

		/// <summary>
		/// Renders all top-level objects into a new bitmap inside an autorelease pool, which the
		/// finally block frees even if rendering throws. An empty diagram is measured as a 1x1
		/// rectangle. With offsetZero the bitmap covers just the bounding box and RenderToGfx
		/// shifts its top-left corner to the origin. Otherwise the bitmap reaches from the origin
		/// to the box's right and bottom edges, and drawing keeps page coordinates.
		/// </summary>
		[System.Runtime.InteropServices.ComVisible(true)]
        public IImage RenderBitmap(bool offsetZero, bool forReport, bool applyBackground = false,
            bool applySketch = false, PageStyle style = null)
		{
			IntPtr pool = AxPlatform.PlatformServices.CreateAutoreleasePool();

			try
			{

			int objCount = _DiagramObjects.Count;
			AxRectangleF sizeRect = objCount == 0 ? new AxRectangleF(0, 0, 1, 1) : _DiagramObjects.BoundingRectangle;
			
			// For reports the rectangle is stretched back to the origin. Bounds of (20, 30, 100,
			// 50) become (0, 0, 120, 80), and the footnote margin below makes them 127x87. The
			// width and height are clamped at zero when the sum would be negative.
			if (forReport)
			{
				sizeRect.Width += sizeRect.X;
				if (sizeRect.Width < 0) { sizeRect.Width = 0; }
				sizeRect.Height += sizeRect.Y;
				if (sizeRect.Height < 0) { sizeRect.Height = 0; }
				sizeRect.Location = new AxPointF(0, 0);
			}

			AxSizeF footnoteSize = new AxSizeF(FOOTNOTE_WIDTH, FOOTNOTE_HEIGHT);

			if (forReport) 
			{
				sizeRect.Width += footnoteSize.Width/2;
				sizeRect.Height += footnoteSize.Height/2;
			}


            // Platform graphics are used only to convert the world rectangle to device pixels and
            // to supply the HDC for the fast bitmap.
            IGraphics gfx = AxPlatform.DrawingServices.GetPlatformGraphics();
			ApplyCurrentTransform(gfx);
			AxRectangleF deviceRect = DrawingFunctions.TransformRectangle(AxCoordinateSpace.Device, AxCoordinateSpace.World, sizeRect, gfx);
			AxRectangle deviceBounds = deviceRect;
			deviceBounds.Width += 1;
			deviceBounds.Height += 1;

            AxSize bitmapSize = offsetZero ? new AxSize(deviceBounds.Width, deviceBounds.Height) : new AxSize(deviceBounds.Right, deviceBounds.Bottom);
			
            bitmapSize.Width = Math.Max(bitmapSize.Width, 1);
            bitmapSize.Height = Math.Max(bitmapSize.Height, 1);

			IntPtr hDC = gfx.GetHdc();
			Pair<IntPtr, IGraphics> dib = AxPlatform.DrawingServices.GetFastBitmap(hDC, bitmapSize.Width, bitmapSize.Height);
			IGraphics bitmapGfx = dib.Second;
            IGraphics realBitmapGfx = bitmapGfx;

            // Drawing goes through realBitmapGfx, the sketch wrapper when requested; bitmapGfx
            // stays the underlying surface that is disposed afterwards.
            if (applySketch)
            {
                realBitmapGfx = SketchyGraphics.Get(bitmapGfx, style);
            }

            var realBitmapGfxBackgroundColor = AxColor.White;

            // The background is white unless a background was asked for, a style is given, the
            // diagram has objects, and the style's fill is a SolidFill; that fill's colour is then
            // used.
            if (applyBackground && style != null && objCount > 0)
            {
                var fill = style.FillProp.Value as SolidFill;
                if (fill != null)
                {
                    realBitmapGfxBackgroundColor = fill.Color;
                }
            }

            AxBrush b = new AxSolidBrush(realBitmapGfxBackgroundColor);
            AxPen pn = new AxPen(b);
            realBitmapGfx.FillRectangle(b, 0, 0, bitmapSize.Width, bitmapSize.Height);
			realBitmapGfx.DrawRectangle(pn, 0, 0, bitmapSize.Width, bitmapSize.Height);

            // The background image is drawn after the fill and before the objects, only under the
            // same conditions as the background colour and only when the style's image is not
            // empty.
            if (applyBackground && style != null && objCount > 0)
            {
                HashedImageRef img = style.ImageProp.Value;
                if (!img.IsEmpty())
                {
                    var origTranslation = realBitmapGfx.Save();
                    var panelNudge = new AxPointF( 0, 0 );
                    // For a panel diagram, the drawing is shifted back by the panel's location in
                    // the page fragment and the tiling rectangle is moved forward by the same
                    // amount. This makes the tiles line up with the page the panel sits on; the
                    // saved state restores the transform afterwards.
                    if (this is PanelDiagram)
                    {
                        var panelDiagram = (PanelDiagram)this;
                        panelNudge = panelDiagram.ParentPanel.LocationInPageFragment;
                        realBitmapGfx.TranslateTransform(-panelNudge.X, -panelNudge.Y);
                    }
                    var viewPortRect = new AxRectangleF(0, 0, bitmapSize.Width, bitmapSize.Height);
                    var tiledRect = new AxRectangleF(viewPortRect.X + panelNudge.X, viewPortRect.Y + panelNudge.Y, viewPortRect.Width, viewPortRect.Height);
                    DrawBackgroundImage( viewPortRect, style, realBitmapGfx,
                            tiledRect );
                    realBitmapGfx.Restore(origTranslation);
                }
            }

            // The background colour and bitmap size are passed in but are not read by RenderToGfx.
            RenderToGfx(realBitmapGfx, offsetZero, sizeRect.Location, bitmapSize, realBitmapGfxBackgroundColor);

            bitmapGfx.Dispose();

            IImage result = AxPlatform.DrawingServices.GetBitmapFromFastBitmap(dib.First);
			AxPlatform.DrawingServices.ReleaseFastBitmap(dib.First);
			gfx.ReleaseHdc(hDC);
            gfx.Dispose();

            return result;

			}
			finally
			{
				AxPlatform.PlatformServices.FreeAutoreleasePool(pool);
			}
		}


        /// <summary>
        /// Decodes the style's image from its stream and tiles it with the style's alignments and
        /// repeat setting. The clip is the world rectangle grown by one unit each way so rounding
        /// does not leave a bare last row or column. The graphics state is saved and restored, so
        /// the clip does not outlast the call.
        /// </summary>
        [System.Runtime.InteropServices.ComVisible(true)]
		public static void DrawBackgroundImage(AxRectangleF viewPortRect, PageStyle pageStyle, IGraphics gfx, 
            AxRectangleF worldClipRect) {

            IDrawingServices ds = AxPlatform.DrawingServices;
            HashedImageRef imgRef = pageStyle.ImageProp.Value;
            var backgroundImage = ds.ImageFromStream(imgRef.ImageBinaryStream);

            var saveState = gfx.Save();
            gfx.SetClip(new AxRectangleF(worldClipRect.Location, new AxSizeF(worldClipRect.Width + 1, worldClipRect.Height + 1)), CombineMode.Replace);

            var tilingOptions = new TilingOptions
            {
                HorizontalAlignment = pageStyle.ImageHorizontalAlignmentProp.Value,
                VerticalAlignment = pageStyle.ImageVerticalAlignmentProp.Value,
                Repeat = pageStyle.ImageRepeatProp.Value
            };
            DrawingFunctions.DrawTileImage(gfx, backgroundImage, viewPortRect, worldClipRect, tilingOptions);
            gfx.Restore(saveState);

        }

        /// <summary>
        /// Applies the diagram's transform and, for offsetZero, moves the given corner to the
        /// origin. It then draws every top-level object without clip filtering, followed by their
        /// footnotes.
        /// </summary>
        private void RenderToGfx(IGraphics gfx, bool offsetZero, AxPointF corner, AxSizeF size, AxColor bgColor)
		{
            ApplyCurrentTransform(gfx);

			if (offsetZero)
			{
				gfx.TranslateTransform(-corner.X, -corner.Y);
			}
			DiagramRenderingContext diagRenderCtx = new DiagramRenderingContext(gfx, DiagramRenderType.Graphics, false, false, false, false, false);
			DrawObjects(_DiagramObjects, diagRenderCtx, null);
        }

		/// <summary>
		/// Fits the whole diagram into a bitmap of the given size by choosing the scale from its
		/// longer side. For example, bounds of 400x100 with offsetZero give 405x105, and a 200-wide
		/// thumbnail gives a scale of 200/405, about 0.49. Magnification is set to that scale for
		/// the render, which also reaches panels and masters through the setter, and is put back
		/// afterwards.
		/// </summary>
		[System.Runtime.InteropServices.ComVisible(true)]
		public IImage RenderThumbnail(bool offsetZero, AxSize thumbNailSize, int alignment)
		{
			AxRectangleF diagramBounds = Bounds;

			// Bounds are converted from pixels into the document's measurement units, the same
			// units ApplyCurrentTransform sets on the graphics.
			diagramBounds = Quaratia.Drawing.UnitFunctions.Convert(DiagramUnits.Pixels, ParentDocument.MeasurementUnits, diagramBounds);

			// With offsetZero a 5-unit margin is added to the content size; otherwise the extent
			// is measured from the origin to the right and bottom edges.
			float width = offsetZero ? diagramBounds.Width + 5 : diagramBounds.Right;
			float height = offsetZero ? diagramBounds.Height + 5 : diagramBounds.Bottom;

			AxSizeF scaledSize = thumbNailSize;
			float scale;

			if (width > height)
			{
				scale = thumbNailSize.Width / width;
				scaledSize.Height = height * scale;
				if (scaledSize.Height < 2) { scaledSize.Height = 2; }
			}
			else
			{
				scale = thumbNailSize.Height / height;
				scaledSize.Width = width * scale;
				if (scaledSize.Width < 2) { scaledSize.Width = 2; }
			}

			IGraphics gfx;
			IImage b = AxPlatform.DrawingServices.CreateBitmapWithGraphics(thumbNailSize.Width, thumbNailSize.Height, out gfx);
			// The fill is one pixel larger than the bitmap so no unfilled edge remains.
			gfx.FillRectangle(AxBrushes.White, 0, 0, thumbNailSize.Width + 1, thumbNailSize.Height + 1);

			float mag, currentMag = Magnification;
			mag = scale;
			Magnification = mag;
			ApplyCurrentTransform(gfx);
			if (offsetZero)
			{
				float xLocation;
				float yLocation;

				// Negative coordinates are clamped to zero, so content left of or above the origin
				// is not shifted into view.
				xLocation = Math.Max(diagramBounds.X, 0);
				yLocation = Math.Max(diagramBounds.Y, 0);
				gfx.TranslateTransform(-xLocation, -yLocation);

				float heightDiff = 0;
				// Shifts are in world units because they are applied after scaling. For example, a
				// thumbnail height of 150 at scale 0.5 with a content height of 100 gives (300 -
				// 100) / 2 = 100 for centre and 300 - 100 - 2 = 198 for bottom.
				switch (alignment)
				{
					// case 0 aligns to the top and needs no adjustment
					case 1: // center
						{
							heightDiff = (thumbNailSize.Height / scale - diagramBounds.Height) / 2;
							gfx.TranslateTransform(0, heightDiff);
						}
						break;
					case 2: // bottom
						{
							heightDiff = (thumbNailSize.Height / scale - diagramBounds.Height) - 2;
							gfx.TranslateTransform(0, heightDiff);
						}
						break;
				}
			}

			DiagramRenderingContext diagRenderCtx = new DiagramRenderingContext(gfx, DiagramRenderType.Graphics, false, false, false, false, false);

			Render(diagRenderCtx);

			Magnification = currentMag;
			gfx.Dispose();

			return b;
		}

        [System.Runtime.InteropServices.ComVisible(true)]
		public void Render(DiagramRenderingContext ctx)
		{
			RenderObjects(ctx, null);
		}

		/// <summary>
		/// Only objects whose bounds meet the graphics clip bounds are drawn, so a caller limits
		/// the work by setting a clip.
		/// </summary>
		private void RenderObjects(DiagramRenderingContext ctx, DiagramObjectCollection resizedObjects)
		{
			IGraphics g = (IGraphics)(ctx.Context);
			DiagramObjectCollection objectsToDraw = _DiagramObjects.GetIntersectedObjects(g.ClipBounds);
			DrawObjects(objectsToDraw, ctx, resizedObjects);
		}

		/// <summary>
		/// Objects found in resizeObjects are left out of the drawing. Footnotes are drawn after
		/// every object so badges lie on top. The footnote pass gets all the objects and an empty
		/// skip list, so resized objects still get their badges.
		/// </summary>
		private void DrawObjects(DiagramObjectCollection objects, DiagramRenderingContext ctx, DiagramObjectCollection resizeObjects)
		{
			if (resizeObjects != null && resizeObjects.Count > 0)
			{
				foreach (DiagramObject dObj in objects)
				{
					if (!resizeObjects.Contains(dObj, false))
					{
						dObj.DrawObject(ctx);
					}
				}	
			}
			else
			{
				foreach (DiagramObject dObj in objects)
				{
					dObj.DrawObject(ctx);
				}
			}

            if (_ShowFootnotes) {
                // Badges of objects hidden in the editor are drawn only when the context ignores
                // editor visibility.
                var renderVisibleObjects = !ctx.IgnoreVisibilityInEditor;
                DrawFootnotes(objects, ctx.Context as IGraphics, new DiagramObjectCollection(), renderVisibleObjects);
            }
		}

		/// <summary>
		/// Draws the badge only for listed objects that are not skipped and that pass the
		/// visibility filter. It then recurses into containers, translating by the container's
		/// location because child positions are treated as relative to it. When onlyVisibleObjects
		/// is set, a hidden container's children get no badges even if they are visible.
		/// </summary>
		private void DrawFootnote(DiagramObject obj, IGraphics gfx, DiagramObjectCollection skipObjects, bool onlyVisibleObjects)
		{
			if (_AnnLinkList.Contains(obj, false) && !skipObjects.Contains(obj, false))
			{
                if ((onlyVisibleObjects && obj.VisibleInEditor) || !onlyVisibleObjects) {
                    string s = GetFootnoteNumber(obj);
                    AxRectangleF l = GetFootnoteRectangle(obj);
                    AxGraphicsPath p = DrawingFunctions.GetRoundedRectPath(l, 2);
                    gfx.FillPath(AxBrushes.Yellow, p);
                    gfx.DrawPath(new AxPen(AxColor.FromArgb(100, 100, 100)), p);
                    // The font family name goes through Local.GetString, so it can differ by
                    // language.
                    AxFont f = new AxFont(Local.GetString("Arial"), 6, AxFontStyle.Regular);

                    AxStringFormat sf = new AxStringFormat();
                    sf.Alignment = AxStringAlignment.Center;
                    sf.LineAlignment = AxStringAlignment.Center;
                    sf.Trimming = AxStringTrimming.Word;

                    // The text rectangle is widened by one badge width on each side so longer
                    // numbers can spill past the small badge instead of being trimmed.
                    AxRectangleF drawLoc = l;
                    drawLoc.X -= FOOTNOTE_WIDTH;
                    drawLoc.Width += 2 * FOOTNOTE_WIDTH;
                    gfx.DrawString(s, f, AxPlatform.PlatformBrushes.ControlText, drawLoc, sf);
                }
			}
			
            if((onlyVisibleObjects && obj.VisibleInEditor) || !onlyVisibleObjects) {
                if (obj is IDiagramObjectContainer)
                {
                    var saveTransform = gfx.Save();
                    AxPointF l = obj.Location;
                    gfx.TranslateTransform(l.X, l.Y);
                    foreach (DiagramObject obj2 in ((IDiagramObjectContainer)obj).DiagramObjects)
                    {
                        if (!skipObjects.Contains(obj2, false))
                        {
                            DrawFootnote(obj2, gfx, skipObjects, onlyVisibleObjects);
                        }
                    }
                    gfx.Restore(saveTransform);
                }
            }
		}

		[System.Runtime.InteropServices.ComVisible(true)]
		public void DrawFootnotes(DiagramObjectCollection objects, IGraphics gfx, DiagramObjectCollection skipObjects, bool onlyVisibleObjects)
		{
			foreach (DiagramObject obj in objects)
			{
				DrawFootnote(obj, gfx, skipObjects, onlyVisibleObjects);
			}
		}

		private AxRectangleF GetFootnoteRectangle(DiagramObject obj)
		{
			return GetFootnoteRectangle(obj.GetFootnoteLocation(), obj.FootnoteLocation);
		}

		/// <summary>
		/// InsideCorner puts the badge to the left of the point with its top on the point; OnCorner
		/// centres it on the point. For the point (100, 50), InsideCorner gives (86, 50, 14, 14)
		/// and OnCorner gives (93, 43, 14, 14). Any other value throws.
		/// </summary>
		[System.Runtime.InteropServices.ComVisible(true)]
		public AxRectangleF GetFootnoteRectangle(AxPointF footnoteObjLoc, FootnoteLocation loc)
		{
			AxSizeF s = new AxSizeF(FOOTNOTE_WIDTH, FOOTNOTE_HEIGHT);
			switch (loc)
			{
				case FootnoteLocation.InsideCorner:
					return new AxRectangleF(footnoteObjLoc.X - s.Width, footnoteObjLoc.Y, s.Width, s.Height);
				case FootnoteLocation.OnCorner:
					return new AxRectangleF(footnoteObjLoc.X - s.Width / 2, footnoteObjLoc.Y - s.Height / 2, s.Width, s.Height);
			}
			throw new Exception(Local.GetString("Unrecognized footnote location."));
		}

		/// <summary>
		/// Returns "#" for an object not in the list; otherwise its index plus one, so the third
		/// entry shows "3".
		/// </summary>
		[System.Runtime.InteropServices.ComVisible(true)]
		public string GetFootnoteNumber(DiagramObject obj)
		{
			string s = "#";
			
            if (_AnnLinkList.Contains(obj, false))
			{
				DiagramObjectCollection c = new DiagramObjectCollection(obj);
				int[] i = _AnnLinkList.GetIndiciesOfObjects(c);
				s = (i[0] + 1).ToString();
			}

			return s;
		}

		/// <summary>
		/// The context's chain is cloned so additions made while walking references do not change
		/// the caller's list.
		/// </summary>
		[System.Runtime.InteropServices.ComVisible(true)]
		public void RenderHtml(HtmlRenderingContext hrc)
		{
			ArrayList refChain = (ArrayList)hrc.ReferenceChain.Clone();

			foreach (DiagramObject dObj in DiagramObjects)
			{
				this.RenderDiagramObjectHTML(dObj, refChain, new AxRectangleF(0, 0, 1, 1), hrc);
			}
		}

		/// <summary>
		/// For a reference object that does not lead back on itself, the master's objects are
		/// rendered first. They use an offset placed at the reference and a chain extended by the
		/// reference; the reference object itself is then rendered too. Only ReferenceChain is put
		/// back afterwards; ReferenceOffset and CurrentObject keep the values set here.
		/// </summary>
		private void RenderDiagramObjectHTML(DiagramObject dObj, ArrayList refChain, AxRectangleF refOffset, HtmlRenderingContext hrc)
		{
			if (dObj is ReferenceDiagramObject)
			{
				ReferenceDiagramObject refDObj = (ReferenceDiagramObject)dObj;

				if (!refDObj.HasCircularChain)
				{
					AxRectangleF containingReferenceOffset = GetContainingReferenceOffset(refDObj, refOffset);
					ArrayList refChainMod = (ArrayList)refChain.Clone();
					refChainMod.Add(refDObj);

					foreach (DiagramObject referredDObj in refDObj.ReferredMaster.Diagram.DiagramObjects)
					{
						RenderDiagramObjectHTML(referredDObj, refChainMod, containingReferenceOffset, hrc);
					}
				}
			}

			// save current chain so we can restore when done
			ArrayList tempChain = hrc.ReferenceChain;

			// set up new hrc for this object
			hrc.ReferenceChain = refChain;
			hrc.ReferenceOffset = refOffset;
			hrc.CurrentObject = dObj;

			dObj.Render( new DiagramRenderingContext( hrc, DiagramRenderType.Html ) );

			// restore chain
			hrc.ReferenceChain = tempChain;
		}

		/// <summary>
		/// Returns (0, 0, 1, 1) for null, otherwise the master's bounding rectangle moved to the
		/// reference's position. Take a master whose bounds start at (10, 20) and a reference at
		/// (100, 200) with a zero parent offset. A background reference gives (100, 200). Any other
		/// reference subtracts the master's own corner and gives (90, 180), so the master's content
		/// starts exactly at the reference.
		/// </summary>
		private AxRectangleF GetContainingReferenceOffset(ReferenceDiagramObject rdo, AxRectangleF refOffset)
		{
			AxRectangleF containingReferenceOffset = new AxRectangleF(0, 0, 1, 1);
			if (rdo != null)
			{
				if (rdo.IsBackground)
				{
						containingReferenceOffset = rdo.ReferredMaster.Diagram.DiagramObjects.BoundingRectangle;
						containingReferenceOffset.X = refOffset.X + rdo.Rectangle.X;
						containingReferenceOffset.Y = refOffset.Y + rdo.Rectangle.Y;
				}
				else
				{
					containingReferenceOffset = rdo.ReferredMaster.Diagram.DiagramObjects.BoundingRectangle;
					containingReferenceOffset.X = refOffset.X + rdo.Rectangle.X - containingReferenceOffset.X;
					containingReferenceOffset.Y = refOffset.Y + rdo.Rectangle.Y - containingReferenceOffset.Y;
				}
			}
			return containingReferenceOffset;
		}

		/// <summary>
		/// Runs for inserts into this diagram and into any nested collection hooked by
		/// AttachDiagramObjectEvents. An existing parent is kept and only a null one is set to this
		/// diagram. The object's events and, for containers, its nested collections are hooked
		/// before the footnote list is recomputed and panels or frames are registered with the
		/// owner.
		/// </summary>
		private void DiagramObjects_Inserted(object sender, CollectionChangedEventArgs e)
		{
			DiagramObject d = (DiagramObject)e.Value;
			if (d.Parent == null)
			{
				d.Parent = this;
			}
			d.AnnotationChanged += new EventHandler(DiagramObject_AnnotationChanged);
			d.InteractionMapChanged += new EventHandler(DiagramObject_InteractionMapChanged);
			
			if (d.InteractionMap != null)
			{
				d.InteractionMap.TreeMapNodeAdded += new TreeMapNodeEventHandler(DiagramObjectInteractionMap_TreeMapNodeAdded);
				d.InteractionMap.TreeMapNodeRemoved += new TreeMapNodeEventHandler(DiagramObjectInteractionMap_TreeMapNodeRemoved);
			}

			if (d is IDiagramObjectContainer)
			{
				AttachDiagramObjectEvents((IDiagramObjectContainer)d);
			}

			UpdateAnnLinkList();

			DiagramObject[] inserted = new DiagramObject[1];
			inserted[0] = d;
			RegisterObjects(inserted);
		}

		/// <summary>
		/// Takes the object out of every group it belongs to. A group with two members or fewer
		/// would be left with at most one member, so the whole group is dropped and its other
		/// member is queued. The queued members lose that group id after the object's own entry is
		/// gone, and an entry left empty is removed. For example, if G = {A, B} and A is removed, G
		/// disappears and B loses G. An id with no collection is simply discarded.
		/// </summary>
		private void ClearGrouping(DiagramObject obj)
		{
			if (_ObjectsToGroupId[obj] != null)
			{							
				List<Pair<DiagramObject, Guid>> toRemove = new List<Pair<DiagramObject, Guid>>();
				ArrayList groupIds = _ObjectsToGroupId[obj] as ArrayList;
				foreach (Guid groupId in groupIds)
				{
					DiagramObjectCollection dOC = _GroupIdToObjects[groupId] as DiagramObjectCollection;
                    if (dOC == null)
                    {
                        _GroupIdToObjects.Remove(groupId);
                        continue;
                    }

					if (dOC.Count <= 2) // we're about to remove one so anything size 2 will get down to 1
					{
						//remove the whole key and the backwards values as well
						foreach (DiagramObject o in dOC)
						{
							if (obj != o)
							{
								toRemove.Add(new Pair<DiagramObject, Guid>(o, groupId));
								break;
							}
						}
						_GroupIdToObjects.Remove(groupId);
					}
					else
					{
						dOC.Remove(obj);
					}
				}

				_ObjectsToGroupId.Remove(obj);
				foreach (Pair<DiagramObject, Guid> p in toRemove)
				{
					DiagramObject o = p.First;
					Guid g = p.Second;

					ArrayList l = _ObjectsToGroupId[o] as ArrayList;
					l.Remove(g);
					if (l.Count == 0)
						_ObjectsToGroupId.Remove(o);
				}
			}
		}

		/// <summary>
		/// Undoes the insert handler: clears the parent, drops the object's groupings and, if
		/// registered, its registration and that of any panel diagrams. It recomputes the footnote
		/// list and unhooks the object's events and those of its nested collections.
		/// </summary>
		private void DiagramObjects_Removed(object sender, CollectionChangedEventArgs e)
		{
			DiagramObject d = (DiagramObject)e.Value;
			d.Parent = null;

			ClearGrouping(d);

			UpdateAnnLinkList();

			DiagramObject[] removed = new DiagramObject[1];
			removed[0] = d;
			RemoveAllRegisteredObjects(removed);

			if (d.InteractionMap != null)
			{
				d.InteractionMap.TreeMapNodeAdded -= new TreeMapNodeEventHandler(DiagramObjectInteractionMap_TreeMapNodeAdded);
				d.InteractionMap.TreeMapNodeRemoved -= new TreeMapNodeEventHandler(DiagramObjectInteractionMap_TreeMapNodeRemoved);
			}
			d.AnnotationChanged -= new EventHandler(DiagramObject_AnnotationChanged);
			if (d is IDiagramObjectContainer)
			{
				DetachDiagramObjectEvents((IDiagramObjectContainer)d);
			}
		}

		[System.Runtime.InteropServices.ComVisible(true)]
        public void UnregisterAllRegisteredObjects()
        {
            RemoveAllRegisteredObjects(DiagramObjects);
        }

		/// <summary>
		/// Registrations are removed only for objects the owner has registered. A dynamic panel's
		/// panel diagrams are removed along with everything inside them, recursively.
		/// </summary>
		private void RemoveAllRegisteredObjects(IEnumerable<DiagramObject> dObjs) 
		{
			foreach (DiagramObject dObj in dObjs)
			{
				if (Owner.IsObjectRegistered(dObj)) Owner.RemoveRegisteredObject(dObj);
				if (dObj is DynamicPanel)
				{
					foreach (PanelDiagram panelDiagram in ((DynamicPanel)dObj).PanelDiagrams)
					{
						Owner.RemoveRegisteredObject(panelDiagram);
						RemoveAllRegisteredObjects(panelDiagram.DiagramObjects);
					}
				}
			}
		}

		/// <summary>
		/// Only dynamic panels and inline frames are registered with the owner. For a newly
		/// registered dynamic panel, each panel diagram and its contents are registered
		/// recursively. A panel that is already registered is skipped together with its contents.
		/// </summary>
		[System.Runtime.InteropServices.ComVisible(true)]
		public void RegisterObjects(IEnumerable<DiagramObject> dObjs)
		{
			foreach (DiagramObject dObj in dObjs)
			{
                if (dObj is DynamicPanel || dObj is InlineFrame)
                {
                    if (!Owner.IsObjectRegistered(dObj))
                    {
                        Owner.RegisterObject(dObj);
                        // since this is a dynamic panel, I need to register the panels and all of 
                        // their diagram objects (and then any of those panels and their children diagram objects
                        // and so on and so on)
                        if (dObj is DynamicPanel)
                        {
                            var dp = dObj as DynamicPanel;
                            foreach (PanelDiagram panelDiag in dp.PanelDiagrams)
                            {
                                if (!Owner.IsObjectRegistered(panelDiag))
                                    Owner.RegisterObject(panelDiag);
                                RegisterObjects(panelDiag.DiagramObjects);
                            }
                        }
                    }
                }
			}
		}


		#region SaveableObject Members

		/// <summary>
		/// Writes objects, both group maps, the footnote list and the ruler guides under fixed
		/// keys, and LoadObjectData reads them back with the same keys.
		/// </summary>
		[System.Runtime.InteropServices.ComVisible(true)]
		public override void CommitObjectData()
		{
			OrderedList objectOwners = new OrderedList();
			AssociatedContext.SaveEntry("diagram-objects", objectOwners);

			foreach (DiagramObject o in _DiagramObjects)
			{
				objectOwners.SaveEntry(new InternalObjectReference(o));
			}

			#region GroupId to Objects
			//first save the mapping from groupid to the objects with that id
			KeyedDictionary GroupIDSaveMap = new KeyedDictionary();
			AssociatedContext.SaveEntry("group-id-to-objects", GroupIDSaveMap);
			foreach (Guid groupId in _GroupIdToObjects.Keys)
			{
				DiagramObjectCollection dOC = _GroupIdToObjects[groupId] as DiagramObjectCollection;

				OrderedList refOrdList = new OrderedList();

				int savedEntries = 0;
				foreach (DiagramObject obj in dOC)
				{
					// Only top-level members are saved, and a group with no saved member is left
					// out of the map.
					if (_DiagramObjects.Contains(obj, false)) // skip objects not (yet) on the diagram
					{
						refOrdList.SaveEntry(new InternalObjectReference(obj));
						savedEntries = savedEntries + 1;
					}
				}

				if (savedEntries > 0)
				{
					GroupIDSaveMap.SaveEntry(groupId.ToString(), refOrdList);
				}
				
			}
			#endregion
			#region Objects to GroupIds
			//then save the mapping from objects to their groupids
			KeyedDictionary ObjectToGroupIdsMap = new KeyedDictionary();
			AssociatedContext.SaveEntry("object-to-group-ids", ObjectToGroupIdsMap);
			foreach (DiagramObject obj in _ObjectsToGroupId.Keys)
			{
                // Objects not at the top level are left out. Their saved group ids are kept whole,
                // even when the matching group was left out of the first map.
                if (_DiagramObjects.Contains(obj, false)) // only save groupings of objects that are on the diagram
                {
                    ArrayList groupIds = _ObjectsToGroupId[obj] as ArrayList;

                    OrderedList refOrdList = new OrderedList();
                    ObjectToGroupIdsMap.SaveEntry(new InternalObjectReference(obj), refOrdList);
                    foreach (Guid groupId in groupIds)
                    {
                        refOrdList.SaveEntry(new Scalar(groupId.ToString()));
                    }
                }
			}
			#endregion
			#region AnnotationLinkList
			// The list is saved in its current order so footnote numbers survive a save and load.
			OrderedList refOrdList2 = new OrderedList();
			AssociatedContext.SaveEntry("ann-link-list", refOrdList2);
			foreach (var entry in _AnnLinkList)
			{
				refOrdList2.SaveEntry(new InternalObjectReference(entry));
			}
			#endregion
			#region Guides
			AssociatedContext.SaveEntry("ruler-guide-set", new InternalObjectReference(this._RulerGuideSet));
			#endregion
		}

		[System.Runtime.InteropServices.ComVisible(true)]
		public override void LoadObjectData()
		{
			// Objects are parented with SetParent and added directly; the handlers that would
			// otherwise react to these adds are attached afterwards in OnLoadComplete.
			OrderedList objectOwners = (OrderedList)AssociatedContext.GetEntry("diagram-objects");

			foreach (ObjectReference or in objectOwners)
			{
				DiagramObject generalDO = or.ReferredObject as DiagramObject;
				generalDO.SetParent(this);
				_DiagramObjects.Add(generalDO);
			}

			#region GroupId to Objects
			KeyedDictionary actualGroupIDs = (KeyedDictionary)AssociatedContext.GetEntry("group-id-to-objects");
			foreach (Scalar groupId in actualGroupIDs.Keys)
			{
				// Group ids are stored as Scalar text and parsed back into Guids, both as map keys
				// here and as list entries below.
				Guid actualGroupId = new Guid(groupId.Value.ToString());

				OrderedList ol = (OrderedList)actualGroupIDs.GetEntry(groupId);

				DiagramObjectCollection objectCollection = new DiagramObjectCollection();

				foreach (ObjectReference j in ol)
				{
					objectCollection.Add(j.ReferredObject as DiagramObject);
				}
				_GroupIdToObjects[actualGroupId] = objectCollection;
			}
			#endregion
			#region Objects to GroupIds
			KeyedDictionary objectsToGroupIds = (KeyedDictionary)AssociatedContext.GetEntry("object-to-group-ids");

			foreach (ObjectReference obj in objectsToGroupIds.Keys)
			{
				OrderedList ol = (OrderedList)objectsToGroupIds.GetEntry(obj);
				ArrayList al = new ArrayList();

				foreach (Scalar groupId in ol)
				{
					al.Add(new Guid(groupId.Value.ToString()));
				}
				_ObjectsToGroupId[obj.ReferredObject] = al;
			}
			#endregion
			#region AnnotationLinkList
			OrderedList ol1 = (OrderedList)AssociatedContext.GetEntry("ann-link-list");
			_AnnLinkList.Clear();
			foreach (ObjectReference ref1 in ol1)
			{
				_AnnLinkList.Add((DiagramObject) ref1.ReferredObject);
			}
			#endregion

			if (AssociatedContext.PackageContext.SavedVersion >= new Version(6, 0, 0, 0))
			{
				this._RulerGuideSet = (RulerGuideSet)((Quaratia.DocumentModel.Saving.ObjectReference)AssociatedContext.GetEntry("ruler-guide-set")).ReferredObject;
			}
			else
			{
				this._RulerGuideSet = new RulerGuideSet(Owner);
			}
		}

		/// <summary>
		/// The footnote list is rebuilt from the loaded objects before handlers are attached to the
		/// whole tree.
		/// </summary>
		protected override void OnLoadComplete(EventArgs e)
		{
			UpdateAnnLinkList();
			AttachDiagramObjectEvents();
			base.OnLoadComplete(e);
		}

		#endregion

		/// <summary>
		/// Exposes the live table; the setter replaces it without checking that ObjectsToGroupId
		/// still matches it.
		/// </summary>
		[System.Runtime.InteropServices.ComVisible(true)]
		public Hashtable GroupIdToObjects
		{
            [System.Runtime.InteropServices.ComVisible(true)]
			get
			{
                return _GroupIdToObjects;
			}
            [System.Runtime.InteropServices.ComVisible(true)]
			set
			{
				_GroupIdToObjects = value;
			}
		}

		/// <summary>
		/// Each member collection is copied, so changes to the copy do not alter the diagram's
		/// groups; the objects themselves are shared.
		/// </summary>
		[System.Runtime.InteropServices.ComVisible(true)]
		public Hashtable CopyOfGroupIdToObjects
		{
            [System.Runtime.InteropServices.ComVisible(true)]
			get
			{
				Hashtable copy = new Hashtable();
				foreach (Object o in GroupIdToObjects.Keys)
				{
					copy.Add(o, ((DiagramObjectCollection)(GroupIdToObjects[o])).ShallowCopy());
				}

				return copy;
			}
		}

		[System.Runtime.InteropServices.ComVisible(true)]
		public Hashtable ObjectsToGroupId
		{
            [System.Runtime.InteropServices.ComVisible(true)]
			get
			{
				return _ObjectsToGroupId;
			}
            [System.Runtime.InteropServices.ComVisible(true)]
			set
			{
				_ObjectsToGroupId = value;
			}
		}

		/// <summary>
		/// Each id list is cloned with ArrayList.Clone, so the copy's lists can change without
		/// touching the live table.
		/// </summary>
		[System.Runtime.InteropServices.ComVisible(true)]
		public Hashtable CopyOfObjectsToGroupId
		{
            [System.Runtime.InteropServices.ComVisible(true)]
			get
			{
				Hashtable copy = new Hashtable();
				foreach (Object o in ObjectsToGroupId.Keys)
				{
					copy.Add(o, ((ArrayList)(ObjectsToGroupId[o])).Clone());
				}

				return copy;
			}
		}


		/// <summary>
		/// Locked objects are left out. Each remaining object brings in all members of its
		/// outermost group, so existing groups end up nested inside the new one. For example, with
		/// G1 = {A, B}, grouping {A, C} gives the members A, B and C. A and B then hold [G1, G2]
		/// and C holds [G2]. Nothing happens unless the collection has more than one object.
		/// </summary>
		[System.Runtime.InteropServices.ComVisible(true)]
		public void Group(DiagramObjectCollection c)
		{
			if (c.Count > 1)
			{
				DiagramObjectCollection newCollection = new DiagramObjectCollection();
				foreach (DiagramObject d in c)
				{
                    if (!d.IsLocked)
                    {
                        if (!newCollection.Contains(d, false))
                        {
                            newCollection.Add(d);
                        }

                        if (_ObjectsToGroupId.ContainsKey(d))
                        {
                            ArrayList groups = ObjectsToGroupId[d] as ArrayList;

                            Guid groupId = (Guid)(groups[groups.Count - 1]);
                            DiagramObjectCollection oldCollection = GroupIdToObjects[groupId] as DiagramObjectCollection;

                            newCollection.MergeRange(oldCollection);
                        }
                    }
				}

				Guid newGroupId = Guid.NewGuid();

				DiagramObjectCollection addToMap = new DiagramObjectCollection();
				foreach (DiagramObject d in newCollection)
				{
					addToMap.Add(d);
					ArrayList newGid = _ObjectsToGroupId[d] as ArrayList;

					if (newGid == null)
					{
						newGid = new ArrayList();
						_ObjectsToGroupId[d] = newGid;
					}

					newGid.Add(newGroupId);
				}
				_GroupIdToObjects[newGroupId] = addToMap;
			}
		}

		/// <summary>
		/// Removes the outermost group of each given object by deleting the last id from every
		/// member's list, or the member's entry when that id was its only one, and then deleting
		/// the group. Members already collected are skipped so a group is not removed twice. For
		/// example, ungrouping {A} after the Group example drops G2, leaving A and B in G1 and C
		/// ungrouped.
		/// </summary>
		[System.Runtime.InteropServices.ComVisible(true)]
		public void UnGroup(DiagramObjectCollection c)
		{
			DiagramObjectCollection newCollection = new DiagramObjectCollection();

			foreach (DiagramObject d in c)
			{
				if (!newCollection.Contains(d, false) && _ObjectsToGroupId.ContainsKey(d))
				{
					ArrayList groups = _ObjectsToGroupId[d] as ArrayList;

					Guid i = (Guid) (groups[groups.Count - 1]);

					DiagramObjectCollection docResult = _GroupIdToObjects[i] as DiagramObjectCollection;
					newCollection.AddRange(docResult);

					foreach (DiagramObject l in docResult)
					{
						ArrayList groupResult = _ObjectsToGroupId[l] as ArrayList;

						if (groupResult.Count == 1)
						{
							_ObjectsToGroupId.Remove(l);
						}
						else
						{
							groupResult.RemoveAt(groupResult.Count - 1);
						}
					}
					_GroupIdToObjects.Remove(i);
				}
			}
		}

		#region PersistableObject Members
		[System.Runtime.InteropServices.ComVisible(true)]
		public override string TypeName
		{
			get { return "Quaratia:Diagram"; }
		}

		#endregion

		/// <summary>
		/// Checks the stored list, so the answer reflects the last UpdateAnnLinkList rather than
		/// the object's current state.
		/// </summary>
		[System.Runtime.InteropServices.ComVisible(true)]
		public bool IsAnnotatedOrLinked(DiagramObject obj)
		{
			return _AnnLinkList.Contains(obj, false);
		}

		/// <summary>
		/// Does nothing while an AssociatedContext is present. Otherwise it keeps the surviving
		/// entries in their order and appends newly found ones in depth-first order, so existing
		/// footnote numbers stay put. For example, if [A, B, C] becomes a tree where C, D and A are
		/// annotated or linked, the result is [A, C, D] and the event reports D added and B
		/// removed.
		/// </summary>
		[System.Runtime.InteropServices.ComVisible(true)]
		public void UpdateAnnLinkList()
		{
			if (AssociatedContext == null)
			{
				ArrayList newAnnLinkList = AnnotatedOrLinked;

				List<DiagramObject> removed = new List<DiagramObject>();
				List<DiagramObject> added = new List<DiagramObject>();
				foreach (DiagramObject i in _AnnLinkList)
				{
					if (!newAnnLinkList.Contains(i))
					{
						removed.Add(i);
					}
				}

				foreach (DiagramObject i in removed)
				{
					_AnnLinkList.Remove(i);
				}

				foreach (DiagramObject i in newAnnLinkList)
				{
					if (!_AnnLinkList.Contains(i, false))
					{
						added.Add(i);
						_AnnLinkList.Add(i);
					}
				}

				OnAnnLinkListUpdated(new DiagramObjectListChangedEventArgs(added, removed));
			}
		}

      	[System.Runtime.InteropServices.ComVisible(true)]
		public int GetAnnotationIndex(DiagramObject obj)
		{
			return _AnnLinkList.IndexOf(obj);
		}
		
		/// <summary>
		/// The entries between the two indices, inclusive, are captured before the move, because
		/// those are the entries whose numbers change. For [A, B, C, D], RenumberAnnotation(0, 2)
		/// captures A, B and C and leaves [B, C, A, D]. The event reports them as added and nothing
		/// as removed.
		/// </summary>
		[System.Runtime.InteropServices.ComVisible(true)]
		public void RenumberAnnotation(int index, int newIndex)
		{
			DiagramObject val = _AnnLinkList[index];
			List<DiagramObject> changedObjects = new List<DiagramObject>();

			int idxBegin = Math.Min(index, newIndex);
			int idxEnd = Math.Max(index, newIndex);
			int i;
			for (i = idxBegin; i <= idxEnd; i++)
			{
				changedObjects.Add(_AnnLinkList[i]);
			}

			_AnnLinkList.RemoveAt(index);
			_AnnLinkList.Insert(newIndex, val);
			OnAnnLinkListUpdated(new DiagramObjectListChangedEventArgs(changedObjects, new DiagramObject[0]));
		}

		private void DiagramObject_AnnotationChanged(object sender, EventArgs e)
		{
			UpdateAnnLinkList();
		}

		/// <summary>
		/// Only nodes holding an InteractionCase trigger a recompute; other node kinds are ignored.
		/// </summary>
		private void DiagramObjectInteractionMap_TreeMapNodeAdded(object sender, TreeMapNodeEventArgs e)
		{
			TreeMap im = (TreeMap)sender;
			object o = im.GetObjectFromNode(e.Node);

			if (o is InteractionCase) { UpdateAnnLinkList(); }
		}

		private void DiagramObjectInteractionMap_TreeMapNodeRemoved(object sender, TreeMapNodeEventArgs e)
		{
			TreeMap im = (TreeMap)sender;
			object o = im.GetObjectFromNode(e.Node);

			if (o is InteractionCase) { UpdateAnnLinkList(); }
		}
      
        /// <summary>
        /// Builds each group's outline as four rectangles one unit thick. For the group rectangle
        /// (10, 20, 100, 50) these are top (10, 20, 100, 1), left (10, 20, 1, 50), bottom (10, 70,
        /// 100, 1) and right (110, 20, 1, 50).
        /// </summary>
        [System.Runtime.InteropServices.ComVisible(true)]
		public List<AxRectangleF> GetGroupFrameRects(DiagramObjectCollection doc, List<Pair<DiagramObject, DiagramObject>> originalToTemp)
        {
            List<Guid> groupIds = GetUniqueGroupIds(doc);
            List<AxRectangleF> rects = new List<AxRectangleF>();


            foreach (Guid groupId in groupIds)
            {

                AxRectangleF r = GetGroupRectangle(groupId, originalToTemp);
                rects.Add(new AxRectangleF(r.X, r.Y, r.Width, 1));
                rects.Add(new AxRectangleF(r.X, r.Y, 1, r.Height));
                rects.Add(new AxRectangleF(r.X, r.Bottom, r.Width, 1));
                rects.Add(new AxRectangleF(r.Right, r.Y, 1, r.Height));
            }
            return rects;
        }

        /// <summary>
        /// Each object is mapped to its RootObject so nested selections resolve to the top-level
        /// object's outermost group. Each id appears once, in the order first seen.
        /// </summary>
        [System.Runtime.InteropServices.ComVisible(true)]
		public List<Guid> GetUniqueGroupIds(IEnumerable<DiagramObject> c)
        {
            List<Guid> groupIds = new List<Guid>();
            foreach (DiagramObject dO in c)
            {
                DiagramObject tDO = dO.RootObject;
                if (ObjectsToGroupId.ContainsKey(tDO))
                {
                    ArrayList groups = ObjectsToGroupId[tDO] as ArrayList;
                    Guid groupId = (Guid)(groups[groups.Count - 1]);

                    if (!groupIds.Contains(groupId))
                    {
                        groupIds.Add(groupId);
                    }
                }
            }

            return groupIds;
        }

        /// <summary>
        /// Measures the sizing rectangle of a group's members. Any member that appears as First in
        /// originalToTemp is replaced by its Second, so the rectangle follows the replacement
        /// objects instead of the originals.
        /// </summary>
        [System.Runtime.InteropServices.ComVisible(true)]
		public AxRectangleF GetGroupRectangle(Guid groupId, List<Pair<DiagramObject, DiagramObject>> originalToTemp)
        {
            DiagramObjectCollection tempCol = GroupIdToObjects[groupId] as DiagramObjectCollection;
            AxRectangleF groupRect = new AxRectangleF();

            DiagramObjectCollection c = new DiagramObjectCollection();
            foreach (DiagramObject d in tempCol)
            {
                bool found = false;

                foreach (Pair<DiagramObject, DiagramObject> pair in originalToTemp)
                {
                    if (pair.First == d)
                    {
                        c.Add(pair.Second);
                        found = true;
                        break;
                    }
                }
                if (!found)
                    c.Add(d);
            }

            groupRect = c.SizingRectangle;

            return groupRect;
        }

        /// <summary>
        /// A grouped object is selected only when its whole outermost group fits inside the
        /// rectangle, and then all members of that group are merged in. An ungrouped object is
        /// tested by its own sizing rectangle. Each group is tested once, however many of its
        /// members are met.
        /// </summary>
        [System.Runtime.InteropServices.ComVisible(true)]
		public DiagramObjectCollection GetContainedObjects(AxRectangleF rect)
        {
            DiagramObjectCollection dOC = new DiagramObjectCollection();

            List<Guid> groupIdsSelected = new List<Guid>();

            AxRectangleF translatedRect = new AxRectangleF(rect.X, rect.Y, rect.Width, rect.Height);

            foreach (DiagramObject d in this.DiagramObjects)
            {
                if (ObjectsToGroupId.ContainsKey(d))
                {
                    ArrayList groups = ObjectsToGroupId[d] as ArrayList;
                    Guid groupId = (Guid)(groups[groups.Count - 1]);

                    if (!groupIdsSelected.Contains(groupId))
                    {
                        groupIdsSelected.Add(groupId);
                        AxRectangleF groupRect = GetGroupRectangle(groupId, new List<Pair<DiagramObject, DiagramObject>>());

                        if (DrawingFunctions.Contains(translatedRect, groupRect))
                        {
                            dOC.MergeRange((DiagramObjectCollection)_GroupIdToObjects[groupId]);
                        }
                    }
                }
                else if (DrawingFunctions.Contains(translatedRect, d.SizingRectangle))
                {
                    dOC.Add(d);
                }
            }

            return dOC;
        }
	}
}
