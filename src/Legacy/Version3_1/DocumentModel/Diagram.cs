using System;
using System.Collections;
using System.IO;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Text;

using Quaratia.Legacy.Version3_1.Collections;
using Quaratia.Collections;
using Quaratia.Legacy.Version3_1.Drawing;
using Quaratia.Legacy.Version3_1.DocumentModel.DiagramEditor;
using Quaratia.Legacy.Version3_1.DocumentModel.Objects;
using Quaratia.Legacy.Version3_1.DocumentModel.Saving;

namespace Quaratia.Legacy.Version3_1.DocumentModel
{
	/// <summary>
	///		A diagram is a composite graphical object inside a document.
	/// </summary>
	/// <remarks>
	///		Zero or more diagram objects are stored inside a diagram's diagram object
	///		collection.  The document model treats a diagram as a container, a node in
	///		the document element hierarchy.  
	/// </remarks>
	internal class Diagram : PersistableObject, IDiagramObjectContainer
	{
		private const float FOOTNOTE_WIDTH = 0.14f;
		private const float FOOTNOTE_HEIGHT = 0.14f;
		
		// Internal fields
		private bool _AllowTemplates;
		private Template _ActiveTemplate;
		private DiagramObjectCollection _DiagramObjects;
		private DiagramObjectCollection _AnnLinkList;
		private ArrayList _TempDefaultStyles;
		private ArrayList _TempCustomStyles;
		private Hashtable _GroupIdToObjects = new Hashtable();
		private Hashtable _ObjectsToGroupId = new Hashtable();
		private float _Magnification = 1.0f;  // 1.0 = 100%
		private bool _ShowFootnotes = true;

		// Events
		[method: System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.Synchronized ), System.Runtime.InteropServices.ComVisible( true )]
		public event EventHandler AnnLinkListUpdated;

		[method: System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.Synchronized ), System.Runtime.InteropServices.ComVisible( true )]
		public event EventHandler ActiveTemplateChanged;

		protected void OnAnnLinkListUpdated( EventArgs e )
		{
			if( AnnLinkListUpdated != null ) 
				AnnLinkListUpdated( this, e ); 
		}

		protected void OnActiveTemplateChanged( EventArgs e )
		{
			if( ActiveTemplateChanged != null ) 
				ActiveTemplateChanged( this, e ); 
		}

		public Diagram( bool allowTemplates, PersistableDocument doc )
			: this( allowTemplates, doc, new DiagramObjectCollection() ) {}
		
		public Diagram( bool allowTemplates, PersistableDocument doc, DiagramObjectCollection c )
			: base( doc )
		{
			_AllowTemplates = allowTemplates;

			// Build ann link list
			_DiagramObjects = (DiagramObjectCollection)c.ShallowCopy();
			_AnnLinkList = new DiagramObjectCollection();
			
			// Hook up events
			AttachDiagramObjectEvents();
			AttachDocumentEvents();
		}

		/// <summary>
		/// Document events are not attached here; LoadObjectData attaches them.
		/// </summary>
		public Diagram( PersistableDocument doc, Guid id )
			: base( doc, id )
		{
			_DiagramObjects = new DiagramObjectCollection();
			_AnnLinkList = new DiagramObjectCollection();

			// Hook up events
			AttachDiagramObjectEvents();
		}

		#region Events
		
		private void AttachDiagramObjectEvents( DiagramObjectCollection col )
		{
			col.Inserted += new CollectionChangedEventHandler( DiagramObjects_Inserted );
			col.Removed += new CollectionChangedEventHandler( DiagramObjects_Removed );
			col.OrderChanged += new OrderChangedEventHandler( DiagramObjects_OrderChanged );

			foreach( DiagramObject obj in col )
			{
				if ( obj is IDiagramObjectContainer )
					AttachDiagramObjectEvents( (IDiagramObjectContainer)obj );

				obj.FirstTargetChanged += new EventHandler( DiagramObject_FirstTargetChanged );
			}
		}
		
		private void AttachDiagramObjectEvents( IDiagramObjectContainer c )
		{
			AttachDiagramObjectEvents( c.DiagramObjects );
		}

		private void DetachDiagramObjectEvents( DiagramObjectCollection col )
		{
			col.Inserted -= new CollectionChangedEventHandler( DiagramObjects_Inserted );
			col.Removed -= new CollectionChangedEventHandler( DiagramObjects_Removed );
			col.OrderChanged -= new OrderChangedEventHandler( DiagramObjects_OrderChanged );

			foreach( DiagramObject obj in col )
			{
				if ( obj is IDiagramObjectContainer )
					DetachDiagramObjectEvents( (IDiagramObjectContainer)obj );

				obj.FirstTargetChanged -= new EventHandler( DiagramObject_FirstTargetChanged );
			}
		}

		private void DetachDiagramObjectEvents( IDiagramObjectContainer c )
		{
			DetachDiagramObjectEvents( c.DiagramObjects );
		}
		
		private void AttachDiagramObjectEvents()
		{
			AttachDiagramObjectEvents( this );
		}

		private void DetachDiagramObjectEvents()
		{
			DetachDiagramObjectEvents( this );
		}
		
		private void AttachDocumentEvents()
		{
			ContainingDocument.AnnotationAdded += new AnnotationEventHandler( ContainingDocument_AnnotationAdded );
			ContainingDocument.AnnotationRemoved += new AnnotationEventHandler( ContainingDocument_AnnotationRemoved );
		}
		#endregion
		#region Properties

		[System.Runtime.InteropServices.ComVisible( true )]
		public bool DelayRender
		{
			[System.Runtime.InteropServices.ComVisible( true )]
			get
			{
				// A diagram should always be rendered immediately
				// ... no need to delay the rendering
				return false;
			}
		}
		
		[System.Runtime.InteropServices.ComVisible( true )]
		public bool ShowFootnotes
		{
			[System.Runtime.InteropServices.ComVisible( true )]
			get
			{
				return _ShowFootnotes;
			}
			[System.Runtime.InteropServices.ComVisible( true )]
			set
			{
				_ShowFootnotes = value;
			}
		}
		
		[System.Runtime.InteropServices.ComVisible( true )]
		public DualRectangle Bounds
		{
			[System.Runtime.InteropServices.ComVisible( true )]
			get
			{
				return (DualRectangle)_DiagramObjects.BoundingRectangle;
			}
		}

		[System.Runtime.InteropServices.ComVisible( true )]
		public float Magnification
		{
			[System.Runtime.InteropServices.ComVisible( true )]
			get
			{
				return _Magnification;
			}
			[System.Runtime.InteropServices.ComVisible( true )]
			set
			{
				_Magnification = value;
			}
		}

		// IDiagramObjectContainer Interface
		
		[System.Runtime.InteropServices.ComVisible( true )]
		public DiagramObjectCollection DiagramObjects
		{
			[System.Runtime.InteropServices.ComVisible( true )]
			get
			{
				return _DiagramObjects;
			}
			[System.Runtime.InteropServices.ComVisible( true )]
			set
			{
				_DiagramObjects = value;
				// The new collection's insert, remove and order events are attached to this
				// diagram.
				AttachDiagramObjectEvents();
			}
		}
		
		[System.Runtime.InteropServices.ComVisible( true )]
		public DiagramObjectCollection AnnLinkList
		{
			[System.Runtime.InteropServices.ComVisible( true )]
			get
			{
				// Callers get a copy, so changing it cannot reorder the footnotes. Reordering goes
				// through RenumberAnnotation.
				return (DiagramObjectCollection)_AnnLinkList.ShallowCopy();
			}
		}
		
		[System.Runtime.InteropServices.ComVisible(true)]
		public DiagramObject[] AnnLinkListArray
		{
			[System.Runtime.InteropServices.ComVisible(true)]
			get
			{
				ArrayList curChildren = new ArrayList();
				foreach( DiagramObject o in _AnnLinkList )
					curChildren.Add( o );

				return (DiagramObject[])curChildren.ToArray( typeof(DiagramObject) );
			}
		}
		
		private void GetAnnotatedOrLinked( IDiagramObjectContainer c, ArrayList currentList )
		{
			foreach( DiagramObject o in c.DiagramObjects )
			{
				// A parent is added before its children, which sets the order for newly numbered
				// footnotes.
				if( o.Annotation != null || o.HasLinks( true ) )
					currentList.Add( o );

				if( o is IDiagramObjectContainer )
					GetAnnotatedOrLinked( (IDiagramObjectContainer)o, currentList );
			}
		}
		
		[System.Runtime.InteropServices.ComVisible( true )]
		public ArrayList AnnotatedOrLinked
		{
			[System.Runtime.InteropServices.ComVisible( true )]
			get
			{
				ArrayList ret = new ArrayList();
				GetAnnotatedOrLinked( this, ret );
				return ret;
			}
		}		
		/// <summary>
		///		The Annotations collection contains annotations that currently exist
		///		on diagram objects in this diagram.
		/// </summary>
		[System.Runtime.InteropServices.ComVisible( true )]
		public Annotation[] Annotations
		{
			[System.Runtime.InteropServices.ComVisible( true )]
			get
			{
				ArrayList annotations = new ArrayList();
				// Only top-level objects are checked here, whereas AnnotatedOrLinked also searches
				// inside containers.
				foreach( DiagramObject obj in this.DiagramObjects )
				{
					Annotation annotation = ContainingDocument.GetAnnotation( obj );
					if( annotation != null )
						annotations.Add( annotation );
				}
				return (Annotation[])annotations.ToArray( typeof( Annotation ) );
			}
		}
		
		[System.Runtime.InteropServices.ComVisible( true )]
		public bool AllowTemplates
		{
			[System.Runtime.InteropServices.ComVisible( true )]
			get
			{
				return _AllowTemplates;
			}
		}

		[System.Runtime.InteropServices.ComVisible( true )]
		public Template ActiveTemplate
		{
			[System.Runtime.InteropServices.ComVisible( true )]
			get
			{
				return _ActiveTemplate;
			}
			[System.Runtime.InteropServices.ComVisible( true )]
			set
			{
				// This throws when templates are not allowed, and the change event fires even when
				// the value is the same.
				if ( !AllowTemplates )
					throw new InvalidOperationException( "You cannot set a template on this diagram." );

				_ActiveTemplate = value;
				OnActiveTemplateChanged( EventArgs.Empty );
			}
		}
		#endregion
		#region Methods

		[System.Runtime.InteropServices.ComVisible( true )]
		public void Clear()
		{
			_DiagramObjects.Clear();
		}

		[System.Runtime.InteropServices.ComVisible( true )]
		public IDataObject GetDataObject()
		{
			return GetDataObject( true );
		}
		
		/// <summary>
		///		Generates a data object containing renders of all diagram objects
		///		and the diagram itself.
		/// </summary>
		/// <param name="offsetZero">Determines whether or not diagram will be offset to zero.</param>
		[System.Runtime.InteropServices.ComVisible( true )]
		public IDataObject GetDataObject( bool offsetZero )
		{
			DataObject ret = new DataObject();

			// The diagram is stored under its own type for pasting within the program, and also as
			// a bitmap for other applications.
			ret.SetData( typeof( Diagram ), this );
			
			Bitmap asBitmap = RenderBitmap( offsetZero, false );
			ret.SetData( DataFormats.Bitmap, true, asBitmap );

			return ret;
		}

		/// <summary>
		///		Using the diagram magnification value, appropriate scale and units are applied to gfx.
		/// </summary>
		[System.Runtime.InteropServices.ComVisible( true )]
		public void ApplyCurrentTransform( Graphics gfx )
		{
			// Magnification scales all drawing; 2.0 doubles every length.
			gfx.PageScale = this.Magnification;
			UnitFunctions.SetMeasurementPageUnits( gfx, this.ContainingDocument.MeasurementUnits );
		}

		[System.Runtime.InteropServices.ComVisible( true )]
		public Bitmap RenderBitmap( bool offsetZero, bool forReport )
		{
			// Get diagram bounds converted into current units in world coordinates
			DualRectangle diagramBoundsWorld;
			// An empty diagram falls back to a 1 x 1 unit area so the bitmap is never zero-sized.
			if ( _DiagramObjects.Count > 0 )
				diagramBoundsWorld = (DualRectangle)_DiagramObjects.BoundingRectangle;
			else
				diagramBoundsWorld = new DualRectangle( 0, 0, 1f, 1f );

			// Convert into device coordinates
			DualRectangle diagramBoundsDevice = diagramBoundsWorld;

			if( forReport )
			{
				// Width and height are extended by the offset before the location is moved to
				// zero, so the area still reaches the far corner. For example, X = 2 and Width = 3
				// become X = 0 and Width = 5.
				diagramBoundsDevice.Width += diagramBoundsDevice.X;
				diagramBoundsDevice.Height += diagramBoundsDevice.Y;
				diagramBoundsDevice.Location = new DualPoint( 0, 0 );
			}

			// Double check the dimensions against the template (if any)
			if( _ActiveTemplate != null )
			{
				DualRectangle templateBoundsWorld =
					_ActiveTemplate.Diagram.Bounds;

				// Convert into device coordinates
				DualRectangle templateBoundsDevice = templateBoundsWorld;
				// The size grows to cover the template's page when that page extends further than
				// the objects.
				diagramBoundsDevice.Width = Math.Max( templateBoundsDevice.Right, diagramBoundsDevice.Right );
				diagramBoundsDevice.Height = Math.Max( templateBoundsDevice.Bottom, diagramBoundsDevice.Bottom );
			}

			
			// Add space for the footnotes if we're offsetting to zero
			if( forReport )
			{
				// Calculate number of pixels for footnote with file scaling
				DualSize footnoteSizeWorld = 
					UnitFunctions.Convert( ContainingDocument.MeasurementUnits, DiagramUnits.Inches, new DualSize( FOOTNOTE_WIDTH, FOOTNOTE_HEIGHT ) );

				// Expand the image by half the footnote circle
				diagramBoundsDevice.Width += footnoteSizeWorld.Width / 2f;
			}
			
			// Create graphics wrapper and apply current context transformation
			Bitmap temp = new Bitmap( 1, 1 );
			// This one-pixel bitmap exists only to supply a Graphics with the diagram's page
			// transform for converting the bounds to pixels.
			Graphics gfx = Graphics.FromImage( temp );
			ApplyCurrentTransform( gfx );
            DualRectangle sizeDevice = DrawingFunctions.TransformRectangle( CoordinateSpace.Device,
                CoordinateSpace.World, diagramBoundsDevice, gfx);

			// Bitmap dimensions must be integer, with at least one pixel on each side
            Rectangle sizeRounded = (Rectangle)sizeDevice;
			// One pixel is added on each side so that a fractional size dropped by the cast still
			// fits.
			sizeRounded.Width += 1; sizeRounded.Height += 1;

			// Create bitmap of proper size
            Bitmap bmp;
            // Without offsetZero the bitmap spans from the pixel origin to the far corner, so
            // objects drawn at their own coordinates fit. With offsetZero it is only the size of
            // the bounds, and RenderImage shifts the drawing instead.
            if ( !offsetZero )
                bmp = new Bitmap( sizeRounded.Right, sizeRounded.Bottom, DrawingFunctions.permanentPixelFormat );
            else
                bmp = new Bitmap( sizeRounded.Width, sizeRounded.Height, DrawingFunctions.permanentPixelFormat );

			// Render
            RenderImage( bmp, offsetZero, diagramBoundsDevice.Location, new SizeF( bmp.Width, bmp.Height ), Color.Transparent );
			
            gfx.Dispose();
            temp.Dispose();

			// Return resultant bitmap
			return bmp;
		}
		
		/// <summary>
		///		Uses a diagram's settings and some original settings from this diagram to create a screenthumb at 
		///		the resoultion of the video card and with the size of a certain pixel value.
		///	</summary>
		[System.Runtime.InteropServices.ComVisible( true )]
		public Bitmap RenderThumbnail( bool offsetZero, Size thumbNailSize )
		{
			// Convert from document to pixel units and scale to 100%
			DualRectangle bounds = Bounds;
			bounds = UnitFunctions.Convert( DiagramUnits.Pixels, ContainingDocument.MeasurementUnits, bounds );
			float oldScale = DrawingFunctions.ScreenDpiX / 100;
			bounds.X *= oldScale;
			bounds.Y *= oldScale;
			bounds.Width *= oldScale;
			bounds.Height *= oldScale;

			// Determine the extent to draw
			float maxRight = offsetZero ? bounds.Width : bounds.Right;
			float maxBottom = offsetZero ? bounds.Height : bounds.Bottom;

			// Render the diagram as a metafile
			Metafile tempFile = RenderMetafile( offsetZero );

			// Determine scaling factor
			DualSize newSize = (DualSize)thumbNailSize;
			float newScale;
			// The longer side fills the thumbnail and the other side is scaled proportionally, but
			// never below 2 pixels. For example, with extents 400 x 100 and a 100 x 100 thumbnail,
			// the scale is 0.25 and the drawn height is 25.
			if ( maxRight > maxBottom )
			{
				newScale = thumbNailSize.Width / maxRight;
				newSize.Height = maxBottom * newScale;
				if ( newSize.Height < 2 )
					newSize.Height = 2;
			}
			else
			{
				newScale = thumbNailSize.Height / maxBottom;
				newSize.Width = maxRight * newScale;
				if ( newSize.Width < 2 )
					newSize.Width = 2;
			}

			// Create bitmap
			Bitmap ret = new Bitmap( thumbNailSize.Width, thumbNailSize.Height );
			Graphics gfx = Graphics.FromImage( ret );
			// The extra pixel makes the white fill cover the right and bottom edges.
			gfx.FillRectangle( Brushes.White, 0, 0, thumbNailSize.Width + 1, thumbNailSize.Height + 1 );

			// Draw metafile onto bitmap
			int adjust = (int)( 1 / newScale ) * 4;
			DualRectangle r = new DualRectangle( 0, 0, maxRight + adjust, maxBottom + adjust );
			// libgdiplus (Mono) records no metafile content and can't draw part of one: the
			// thumbnail stays white there.
			try
			{
			gfx.DrawImage( tempFile, 
					new Rectangle( 0, 0, (int)newSize.Width, (int)newSize.Height ),
					r,
					GraphicsUnit.Pixel
				);
			}
			catch ( NotImplementedException )
			{
			}
			
			// Cleanup
			gfx.Dispose();
			tempFile.Dispose();
			
			// Return
			return ret;
		}
		
		[System.Runtime.InteropServices.ComVisible( true )]
		public Metafile RenderMetafile( bool offsetZero )
		{
			return RenderMetafile( offsetZero, 1.0f );
		}

		[System.Runtime.InteropServices.ComVisible( true )]
		public Metafile RenderMetafile( bool offsetZero, float scale )
		{
			// Create graphics wrapper and apply current context transformation
			Bitmap temp = new Bitmap( 1, 1 );
			Graphics gfx = Graphics.FromImage( temp );
			ApplyCurrentTransform( gfx );

			// Get place where we are going to draw metafile
			IntPtr refDc = gfx.GetHdc();
			
			// Get diagram boundaries in world coordinates
			DualRectangle boundsWorld = (DualRectangle)_DiagramObjects.BoundingRectangle;
			if ( _ActiveTemplate != null )
			{
				DualRectangle r = _ActiveTemplate.Diagram.Bounds;
				// Only the size is enlarged to the template's page; the location stays at the
				// objects' corner.
				if ( r.Width > boundsWorld.Width )
					boundsWorld.Width = r.Width;
				if ( r.Height > boundsWorld.Height )
					boundsWorld.Height = r.Height;
			}

			// Create the metafile
			MemoryStream s = new MemoryStream();
			// The metafile records into memory against refDc's device, which must be released only
			// after recording ends.
			Metafile metafile = new Metafile( s, refDc );

            SizeF sizeF;
            if (!offsetZero)
                sizeF = new SizeF(boundsWorld.Width, boundsWorld.Height);
            else
                sizeF = new SizeF(boundsWorld.Right, boundsWorld.Bottom);

            RenderImage(metafile, offsetZero, boundsWorld.Location, sizeF, Color.White);
			
			// Cleanup
			gfx.ReleaseHdc( refDc );
			refDc = IntPtr.Zero;
            gfx.Dispose();
			
			// Return
			return metafile;
		}

		private void RenderImage( Image i, bool offsetZero, PointF corner, SizeF size, Color bgColor )
		{
			// Create graphics wrapper and apply current context transformation
			Graphics gfx = Graphics.FromImage( i );
			ApplyCurrentTransform( gfx );

            // Clear background
            Brush bg = new SolidBrush(bgColor);
            // The background is filled before the translation so the fill always starts at the
            // image's own origin.
            gfx.FillRectangle(bg, 0, 0, size.Width, size.Height);
            bg.Dispose();

			// If this is an image rendering, we might want to make it start at zero
			if ( offsetZero )
				gfx.TranslateTransform( -corner.X, -corner.Y );

			// If this diagram has a template, render the template first
			if ( ActiveTemplate != null )
			{
				// The template is drawn before the objects so the objects appear on top of it.
				DiagramRenderingContext rCtx = new DiagramRenderingContext( 
					gfx, DiagramRenderType.Graphics, false, false, false
					);
				RenderTemplate( rCtx );
			}

			DiagramRenderingContext ctx = new DiagramRenderingContext( 
				gfx, DiagramRenderType.Graphics, false, false, false
				);
			DrawObjects( _DiagramObjects, ctx, null );
			
			// Dispose
			gfx.Dispose();
		}
		
		[System.Runtime.InteropServices.ComVisible( true )]
		public void RenderObjects( DiagramRenderingContext ctx, DiagramObjectCollection resizedObjects )
		{
			// Determine which objects to render based on region being invalidated
			Graphics gfx = (Graphics)ctx.Context;
			// Only objects within the current clip bounds are drawn.
			DiagramObjectCollection objects = _DiagramObjects.SelectContainedObjects( gfx.ClipBounds );

			DrawObjects( objects, ctx, resizedObjects );
		}

		[System.Runtime.InteropServices.ComVisible( true )]
		public void RenderObjects( DiagramRenderingContext ctx )
		{
			RenderObjects( ctx, null );
		}

		[System.Runtime.InteropServices.ComVisible( true )]
		public void RenderTemplate( DiagramRenderingContext ctx )
		{
			// Render the active template (if any)
			if ( ActiveTemplate != null )
			{
				// TemplateMode marks this pass as template drawing, and the caller's context is
				// left unchanged.
				DiagramRenderingContext templateCtx = new DiagramRenderingContext( ctx.Context,
					ctx.Type, ctx.MaskFixedObjects, false, ctx.MaskReferenceObjects );
				templateCtx.TemplateMode = true;

				// Render without footnotes
				bool showFootnotes = ActiveTemplate.Diagram.ShowFootnotes;
				ActiveTemplate.Diagram.ShowFootnotes = false;
				ActiveTemplate.Diagram.Render( templateCtx );
				ActiveTemplate.Diagram.ShowFootnotes = showFootnotes;

				templateCtx.TemplateMode = false;
			}
		}
		
		[System.Runtime.InteropServices.ComVisible( true )]
		public void Render( DiagramRenderingContext ctx )
		{
			RenderTemplate( ctx );
			RenderObjects( ctx, null );
		}

		private void DrawObject( DiagramObject obj, DiagramRenderingContext ctx )
		{
			// Handle delay rendering objects
			IDiagramObjectContainer c = obj as IDiagramObjectContainer;
			// A container that delays rendering is drawn after its children, so it lies over them.
			// Any other object is drawn first and its children over it.
			bool delayRender = ( c != null ) && c.DelayRender;

			// Default behavior is to render the object semantics NOW
			if ( !delayRender )
				obj.Render( ctx );

			// Render children in container objects
			if( c != null )
			{
				// Save graphics state
				Graphics gfx = (Graphics)ctx.Context;
				// Children use coordinates relative to their container. The state is saved and
				// restored so the translation does not shift later siblings.
				GraphicsState savedState = gfx.Save();

				// Apply coordinate transformation
				DualPoint p = obj.Location;
				gfx.TranslateTransform( p.X, p.Y );

				// Go forward through the collection drawing the objects
				foreach( DiagramObject subObj in c.DiagramObjects )
					DrawObject( subObj, ctx );

				// Restore graphics state
				gfx.Restore( savedState );

			}

			// Handle delay rendering objects
			if ( delayRender )
				obj.Render( ctx );
		}
		
		private void DrawObjects( DiagramObjectCollection objects, DiagramRenderingContext ctx, 
			DiagramObjectCollection resizeObjects )
		{
			// Go forward through the collection drawing the objects
			if ( resizeObjects != null && resizeObjects.Count > 0 )
				foreach( DiagramObject obj in objects )
				{
					// Objects being resized are drawn in their moving form instead of rendered in
					// full.
					if ( resizeObjects.Contains( obj ) )
						obj.RenderMove( ctx );
					else
						DrawObject( obj, ctx );
				}
			else
				foreach( DiagramObject obj in objects )
					DrawObject( obj, ctx );

			// Render the footnotes
			if ( _ShowFootnotes )
				DrawFootnotes( objects, ctx.Context as Graphics, resizeObjects );
		}
		
		private void DrawFootnote( DiagramObject obj, Graphics gfx )
		{
			if( _AnnLinkList.Contains( obj ) )
			{
				string number = GetFootnoteNumber( obj );
				DualRectangle rect = GetFootnoteRectangle( obj );

				gfx.FillRectangle( Brushes.Yellow, rect );
				// A pen width of zero draws a line one device pixel wide at any scale.
				Pen p = new Pen( Brushes.Black, 0 );
				gfx.DrawRectangle( p, rect.X, rect.Y, rect.Width, rect.Height );

				Font f = new Font( "Arial", 6 );
				StringFormat sf = new StringFormat();
				sf.Alignment = StringAlignment.Center;
				sf.LineAlignment = StringAlignment.Center;


				gfx.DrawString( number, f, SystemBrushes.ControlText, rect, sf );
			}

			// The recursion repeats DrawObject's translation so that a child's badge lines up with
			// the child. It runs even when the container itself has no footnote.
			if ( obj is IDiagramObjectContainer )
			{
				// Save graphics state
				GraphicsState savedState = gfx.Save();

				// Apply coordinate transformation
				DualPoint p = obj.Location;
				gfx.TranslateTransform( p.X, p.Y );

				// Go forward through the collection drawing the objects
				foreach( DiagramObject subObj in ((IDiagramObjectContainer)obj).DiagramObjects )
					DrawFootnote( subObj, gfx );

				// Restore graphics state
				gfx.Restore( savedState );
			}
		}
        private void DrawFootnotes(DiagramObjectCollection objects, Graphics gfx, 
			DiagramObjectCollection resizeObjects )
		{
			// Go forward through the collection drawing the footnotes
			foreach( DiagramObject obj in objects )
			{
                DrawFootnote(obj, gfx);
			}
		}
		
		[System.Runtime.InteropServices.ComVisible( true )]
		public DualRectangle GetFootnoteRectangle( DiagramObject obj )
		{
			return GetFootnoteRectangle( obj.Rectangle, obj.FootnoteLocation );
		}
		
		[System.Runtime.InteropServices.ComVisible( true )]
		public DualRectangle GetFootnoteRectangle( DualRectangle objectRectangle, FootnoteLocation loc )
		{
			// Calculate number of pixels for footnote
			DualSize footnoteSizeWorld = 
				UnitFunctions.Convert( ContainingDocument.MeasurementUnits, DiagramUnits.Inches, new DualSize( FOOTNOTE_WIDTH, FOOTNOTE_HEIGHT ) );

			switch( loc )
			{
				// This keeps the badge inside the object's top-right corner.
				case FootnoteLocation.InsideCorner:
					return new DualRectangle( objectRectangle.Right - footnoteSizeWorld.Width,
						objectRectangle.Top,
						footnoteSizeWorld.Width, footnoteSizeWorld.Height );

				case FootnoteLocation.OnCorner:
					// The badge is centred on the top-right corner, so half of it extends past the
					// object. RenderBitmap widens report images by half a badge for this reason.
					return new DualRectangle( objectRectangle.Right - footnoteSizeWorld.Width / 2,
						objectRectangle.Top - footnoteSizeWorld.Height / 2,
						footnoteSizeWorld.Width, footnoteSizeWorld.Height );

				default:
					// Any other location value throws.
					throw new Exception( "Unrecognized footnote location." );
			}
		}
		
		[System.Runtime.InteropServices.ComVisible( true )]
		public string GetFootnoteNumber( DiagramObject obj )
		{
			string number = "#";
			if( _AnnLinkList.Contains( obj ) )
			{
				// Find the spot in the ann link list
				DiagramObjectCollection c = new DiagramObjectCollection( obj );
				int[] indicies = _AnnLinkList.GetIndiciesOfObjects( c );
				// Footnote numbers are one-based positions in _AnnLinkList. An object that is not
				// in the list gets "#".
				int numeric = indicies[0] + 1;
				number = numeric.ToString();
			}
			return number;
		}
		#endregion
		
		#region DiagramObjects Collection Support
		
		private void DiagramObjects_Inserted( object sender, CollectionChangedEventArgs e )
		{
			DiagramObject o = (DiagramObject)e.Value;

			// Use the diagram as the parent when one isn't set already
			if ( o.Parent == null )
				o.Parent = this;

			// Handle object targets changes
			o.FirstTargetChanged += new EventHandler( DiagramObject_FirstTargetChanged );

			// Setup events on contained objects
			if ( o is IDiagramObjectContainer )
				AttachDiagramObjectEvents( (IDiagramObjectContainer)o );

			UpdateAnnLinkList();
		}

		/// <summary>
		/// Removing one object dissolves every group it belonged to. Each member of those groups
		/// then loses its whole entry in _ObjectsToGroupId, including ids of groups that did not
		/// contain obj.
		/// </summary>
		private void ClearGrouping( DiagramObject obj )
		{
			// Check to see that the object is grouped
			if( _ObjectsToGroupId[ obj ] != null )
			{
				// Get contributing object ids for grouping
				ArrayList keys = _ObjectsToGroupId[ obj ] as ArrayList;

				DiagramObjectCollection remainderObjects = new DiagramObjectCollection();

				// Go through each scope that the object had been grouped in
				foreach( Guid key in keys )
				{
					// Get grouping
					DiagramObjectCollection grouping = _GroupIdToObjects[ key ] as DiagramObjectCollection;
					if( grouping != null )
					{
						// Track all objects of the grouping
						foreach( DiagramObject groupedObj in grouping )
							if( !remainderObjects.Contains( groupedObj ) ) remainderObjects.Add( groupedObj );
					}
					// Remove the group reference
					_GroupIdToObjects.Remove( key );
				}

				// Remove grouping info for newly ungrouped
				foreach( DiagramObject regroupedObj in remainderObjects )
					_ObjectsToGroupId.Remove( regroupedObj );
			}
		}
		
		private void DiagramObjects_Removed( object sender, CollectionChangedEventArgs e )
		{
			DiagramObject o = (DiagramObject)e.Value;
			// A removed object loses its parent and its groups before the footnote list is
			// touched.
			o.Parent = null;
			ClearGrouping( o );

			// Remove annotations
			if( ContainingDocument.IsAnnotated( o ) )
			{
				ContainingDocument.RemoveAnnotation( o );
				return;
			}
			else if( o.HasLinks( false ) )
				UpdateAnnLinkList();

		}
		
		private void DiagramObjects_OrderChanged( object sender, OrderChangedEventArgs e )
		{
		}
		#endregion
		
		#region Loading and Saving
		[System.Runtime.InteropServices.ComVisible( true )]
		public override void CommitObjectData()
		{
			AssociatedContext.SaveEntry( "size-width", new Scalar( 0f, AssociatedContext.DocumentContext ) );
			AssociatedContext.SaveEntry( "size-height", new Scalar( 0f, AssociatedContext.DocumentContext ) );

			AssociatedContext.SaveEntry( "margins-top", new Scalar( 0f, AssociatedContext.DocumentContext ) );
			AssociatedContext.SaveEntry( "margins-bottom", new Scalar( 0f, AssociatedContext.DocumentContext ) );
			AssociatedContext.SaveEntry( "margins-left", new Scalar( 0f, AssociatedContext.DocumentContext ) );
			AssociatedContext.SaveEntry( "margins-right", new Scalar( 0f, AssociatedContext.DocumentContext ) );

			OrderedList objects = new OrderedList( AssociatedContext.DocumentContext );
			AssociatedContext.SaveEntry( "diagram-objects", objects );
			foreach( DiagramObject obj in _DiagramObjects )
				objects.SaveEntry( new ObjectReference( obj, AssociatedContext.DocumentContext ) );

			// The dictionary saves the keys as strings
			KeyedDictionary groups = new KeyedDictionary( AssociatedContext.DocumentContext );
			AssociatedContext.SaveEntry( "group-id-to-objects", groups );
			foreach( Guid key in _GroupIdToObjects.Keys )
			{
				// Get group
				DiagramObjectCollection grouping = _GroupIdToObjects[ key ] as DiagramObjectCollection;
				
				// Create ordered list of references to object collection
				OrderedList list = new OrderedList( AssociatedContext.DocumentContext );
				int numObjects = 0;

				// Save each object in the group
				foreach( DiagramObject obj in grouping )
					if ( _DiagramObjects.Contains( obj ) )	// Make sure member objects are in this container
					{
						list.SaveEntry( new ObjectReference( obj, AssociatedContext.DocumentContext ) );
						numObjects++;
					}

				// Dont save groups that don't have any members
				if ( numObjects > 0 )
					groups.SaveEntry( key.ToString(), list );
			}

			// The dictionary saves the keys as strings
			KeyedDictionary ungroups = new KeyedDictionary( AssociatedContext.DocumentContext );
			AssociatedContext.SaveEntry( "object-to-group-ids", ungroups );
			foreach( DiagramObject obj in _ObjectsToGroupId.Keys )
			{
				// Make sure member objects are in this container
				if ( _DiagramObjects.Contains( obj ) )
				{
					// Get grouping information
					ArrayList groupById = _ObjectsToGroupId[ obj ] as ArrayList;

					// Create ordered list of references to object collection
					OrderedList list = new OrderedList( AssociatedContext.DocumentContext );
					ungroups.SaveEntry( new ObjectReference( obj, AssociatedContext.DocumentContext ), list );

					// Save ids into list
					foreach( Guid key in groupById )
						list.SaveEntry( new Scalar( key.ToString(), AssociatedContext.DocumentContext ) );
				}
			}


			// Save the annotation link list since it contains user-defined ordering
			OrderedList orderedList = new OrderedList( AssociatedContext.DocumentContext );
			// The list is saved in its current order so that user renumbering survives a reload.
			AssociatedContext.SaveEntry( "ann-link-list", orderedList );
			foreach( DiagramObject obj in _AnnLinkList )
				orderedList.SaveEntry( new ObjectReference( obj, AssociatedContext.DocumentContext ) );
		}
		
		[System.Runtime.InteropServices.ComVisible( true )]
		public override void LoadObjectData()
		{
			// Any stored value other than "False" enables templates.
			Scalar allowEntry = AssociatedContext.GetEntry( "allow-templates" ) as Scalar;
			_AllowTemplates = allowEntry == null || !allowEntry.Value.Equals("False");
			
			if( AssociatedContext.GetEntry( "active-template" ) != null )
				_ActiveTemplate = (Template)((ObjectReference)AssociatedContext.GetEntry( "active-template" )).ReferredObject;
			
			OrderedList stuff = (OrderedList)AssociatedContext.GetEntry( "diagram-objects" );
			foreach( ObjectReference oRef in stuff.Entries )
				_DiagramObjects.Add( (DiagramObject)oRef.ReferredObject );
			
			KeyedDictionary groups = (KeyedDictionary)AssociatedContext.GetEntry( "group-id-to-objects" );
			foreach( Scalar scKey in groups.Keys )
			{
				// Get id
				Guid key = new Guid( scKey.Value.ToString() );

				// Read members
				OrderedList list = (OrderedList)(groups.GetEntry( scKey ));
				DiagramObjectCollection grouping = new DiagramObjectCollection();
				foreach( ObjectReference oRef in list.Entries )
					grouping.Add( oRef.ReferredObject as DiagramObject );

				_GroupIdToObjects[ key ] = grouping;
			}
			
			KeyedDictionary ungroups = (KeyedDictionary)AssociatedContext.GetEntry( "object-to-group-ids" );
			// The keys are object references, and each maps to that object's list of group ids.
			foreach( ObjectReference oRef in ungroups.Keys )
			{
				OrderedList list = (OrderedList)(ungroups.GetEntry( oRef ));
				ArrayList groupIds = new ArrayList();
				foreach( Scalar scGroupId in list.Entries )
					groupIds.Add( new Guid( scGroupId.Value.ToString() ) );

				_ObjectsToGroupId[ oRef.ReferredObject ] = groupIds;
			}
			
			// Load the annotation link list since it contains user-defined ordering
			OrderedList orderedList = (OrderedList)AssociatedContext.GetEntry( "ann-link-list" );
			// The saved order replaces whatever the list already holds.
			_AnnLinkList.Clear();
			foreach( ObjectReference oRef in orderedList.Entries )
				_AnnLinkList.Add( (DiagramObject)oRef.ReferredObject );
			
			// Attach document events
			AttachDocumentEvents();

			// Check document version to see if we need to update AnnLinkList
			if( AssociatedContext.DocumentContext.DocumentVersion < new Version( 3, 2, 2 ) )
				_FixAnnLinkList = true;

			ContainingDocument.FinishedLoading += ContainingDocument_FinishedLoading;
		}

		bool _FixAnnLinkList = false;
		void ContainingDocument_FinishedLoading( object sender, EventArgs e )
		{
			// Documents from older versions need the ann-link list rebuilt
			if( _FixAnnLinkList )
				UpdateAnnLinkList();

			// Insert the reference diagram object for the current template
			if( ActiveTemplate != null && ActiveTemplate.Name.Length > 0 )
			{
				// The template's reference object goes in at index 0 so it is drawn first, beneath
				// everything else. It is marked as a locked background.
				ReferenceDiagramObject dragReference = new ReferenceDiagramObject( ActiveTemplate, ContainingDocument );
				dragReference.InteractionMap = new InteractionTreeMap( ContainingDocument );
				dragReference.IsBackground = true;
				dragReference.IsLocked = true;
				DiagramObjects.Insert( 0, dragReference );
			}
		}
		#endregion


		[System.Runtime.InteropServices.ComVisible( true )]
		public Hashtable GroupIdToObjects
		{
			[System.Runtime.InteropServices.ComVisible( true )]
			get { return _GroupIdToObjects; }
			[System.Runtime.InteropServices.ComVisible( true )]
			set { _GroupIdToObjects = value; }
		}

		[System.Runtime.InteropServices.ComVisible( true )]
		public Hashtable ObjectsToGroupId
		{
			[System.Runtime.InteropServices.ComVisible( true )]
			get { return _ObjectsToGroupId; }
			[System.Runtime.InteropServices.ComVisible( true )]
			set { _ObjectsToGroupId = value; }
		}

		[System.Runtime.InteropServices.ComVisible( true )]
		public void Group( DiagramObjectCollection c )
		{
			// Collections of zero or one object are never recorded as a group.
			if ( c.Count > 1 )
			{
				// Add an id to track this selection
				Guid gID = Guid.NewGuid();
				// The group keeps its own copy, so later changes to the caller's collection do not
				// change the group's members.
				DiagramObjectCollection groupedObjects = c.ShallowCopy() as DiagramObjectCollection;
				_GroupIdToObjects[ gID ] = groupedObjects;

				// Track which groupings this object belongs to
				foreach( DiagramObject obj in groupedObjects )
				{
					ArrayList ids = _ObjectsToGroupId[ obj ] as ArrayList;
					if( ids == null )
					{
						ids = new ArrayList();
						_ObjectsToGroupId[ obj ] = ids;
					}
					ids.Add( gID );
				}
			}
		}

		[System.Runtime.InteropServices.ComVisible( true )]
		public void UnGroup( DiagramObjectCollection c )
		{
			if ( c.Count > 0 &&
				_ObjectsToGroupId[ c[0] ] != null )
			{
				// Determine which grouping is currenlty active
				ArrayList ids = _ObjectsToGroupId[ c[0] ] as ArrayList;
				// The last id in an object's list is its most recent grouping, since Group always
				// appends. UnGroup undoes only that one level, taking it from the first object in
				// c.
				Guid currentGroupId = (Guid)ids[ ids.Count - 1 ] ;

				// Get rid of the current grouping from all objects in the collection
				DiagramObjectCollection groupMembers = _GroupIdToObjects[ currentGroupId ] as DiagramObjectCollection;
				foreach( DiagramObject obj in groupMembers )
				{
					// This drops the last id from each member's list, which assumes the group
					// being undone is also the last entry for every member. A member left with no
					// ids loses its entry entirely.
					ArrayList groupings = _ObjectsToGroupId[ obj ] as ArrayList;
					if ( groupings.Count == 1 )
						_ObjectsToGroupId.Remove( obj );
					else
						groupings.RemoveAt( groupings.Count - 1 );

				}
				_GroupIdToObjects.Remove( currentGroupId );
			}
		}
		#region IPersistableObject Members
		
		[System.Runtime.InteropServices.ComVisible( true )]
		public override string TypeName
		{
			[System.Runtime.InteropServices.ComVisible( true )]
			get
			{
				return "Quaratia:Diagram";
			}
		}
		
		#endregion

		[System.Runtime.InteropServices.ComVisible( true )]
		public virtual Diagram Copy( PersistableDocument doc )
		{
			// Copy within the context of the diagram
			Diagram c = (Diagram)CopyToDocument( doc );
			// The copy starts with an empty footnote list and no subscribers, so its changes never
			// notify listeners of the original.
			c._AnnLinkList = new DiagramObjectCollection();

			c.AnnLinkListUpdated = null;
			c.ActiveTemplateChanged = null;

			// Attach to diagram objects
			c._DiagramObjects = new DiagramObjectCollection();
			c.AttachDiagramObjectEvents();

			Hashtable mapOldToNew = new Hashtable();
			DiagramObjectCollection newObjects = DiagramObjects.DeepCopy( doc, mapOldToNew );
			// c's handlers are removed from the copies first, so attaching them again on insertion
			// leaves each handler subscribed once.
			c.DetachDiagramObjectEvents( newObjects );
			c.DiagramObjects.AddRange( newObjects );


			// Update grouping on objects using a map
			c._GroupIdToObjects = new Hashtable();
			c._ObjectsToGroupId = new Hashtable();
			// Groups are rebuilt with new ids through Group. Members that were not copied are
			// dropped, and a group left with fewer than two members is not recreated.
			foreach( Guid key in _GroupIdToObjects.Keys )
			{
				DiagramObjectCollection oldGroup = _GroupIdToObjects[ key ] as DiagramObjectCollection;
				DiagramObjectCollection newGroup = new DiagramObjectCollection();

				foreach( DiagramObject oldObj in oldGroup )
					if ( mapOldToNew.ContainsKey( oldObj ) )
						newGroup.Add( (DiagramObject)mapOldToNew[ oldObj ] );

				c.Group( newGroup );
			}

			// Copy in the templates that are being used (will automatically not
			// add the template if it is already in the new document).
			if ( _ActiveTemplate != null )
			{
				DesignDocument d = (DesignDocument)doc;
				c._ActiveTemplate =
					_ActiveTemplate.AddTemplateToDocument( d, false );
			}

			c._AllowTemplates = _AllowTemplates;

			// The list is rebuilt from empty, so footnotes in the copy are numbered in tree order,
			// not in the original's user-defined order.
			c.UpdateAnnLinkList();
			return c;
		}

		[System.Runtime.InteropServices.ComVisible( true )]
		public bool IsAnnotatedOrLinked( DiagramObject obj )
		{
			return _AnnLinkList.Contains( obj );
		}

		[System.Runtime.InteropServices.ComVisible( true )]
		public void UpdateAnnLinkList()
		{
			// Survivors keep their current order and therefore their footnote numbers. Newly
			// annotated or linked objects are appended in tree order. For example, with [A, B, C],
			// if B loses its annotation and D gains one, the list becomes [A, C, D], numbered 1,
			// 2, 3.
			ArrayList newAnnotatedOrLinked = this.AnnotatedOrLinked;

			/*
				Don't want to keep references to objects that are out of
				the flow of things.
			*/

			// Remove obsolete only from selection list
			ArrayList zombies = new ArrayList();
			// Stale entries are collected first so that _AnnLinkList is not modified while it is
			// being enumerated.
			foreach( DiagramObject obj in _AnnLinkList )
				if ( !newAnnotatedOrLinked.Contains( obj ) )
						zombies.Add( obj );

			foreach( DiagramObject obj in zombies )
				_AnnLinkList.Remove( obj );

			// Add new from AnnotatedOrLinked
			foreach( DiagramObject obj in newAnnotatedOrLinked )
				if( !_AnnLinkList.Contains( obj ) )
					_AnnLinkList.Add( obj );

			// Fire event
			OnAnnLinkListUpdated( EventArgs.Empty );
		}

		private void ContainingDocument_AnnotationAdded( object sender, AnnotationEventArgs e )
		{
			if( !( e.Object is DiagramObject ) ) return;
			UpdateAnnLinkList();
		}
		
		private void ContainingDocument_AnnotationRemoved( object sender, AnnotationEventArgs e )
		{
			if( !( e.Object is DiagramObject ) ) return;
			UpdateAnnLinkList();
		}

		private void DiagramObject_FirstTargetChanged( object sender, EventArgs e )
		{
			UpdateAnnLinkList();
		}

		#region IDiagramObjectContainer Members

		[System.Runtime.InteropServices.ComVisible( true )]
		public int GetAnnotationIndex( DiagramObject obj )
		{
			return _AnnLinkList.IndexOf( obj );
		}
		
		[System.Runtime.InteropServices.ComVisible( true )]
		public void RenumberAnnotation( int index, int newIndex )
		{
			// newIndex is applied after the removal. Moving index 0 to 2 in [A, B, C] gives [B, C,
			// A], so A becomes footnote 3.
			DiagramObject obj = _AnnLinkList[ index ];
			_AnnLinkList.RemoveAt( index );
			_AnnLinkList.Insert( newIndex, obj );

			OnAnnLinkListUpdated( EventArgs.Empty );
		}

		#endregion
	}
}
