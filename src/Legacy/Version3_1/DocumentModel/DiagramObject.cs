using System;
using System.Collections;
using System.Drawing ;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.Runtime.InteropServices;


using Quaratia.Legacy.Version3_1.Collections;
using Quaratia.Legacy.Version3_1.DocumentModel.DiagramEditor;
using Quaratia.Legacy.Version3_1.DocumentModel.Interaction ;
using Quaratia.Legacy.Version3_1.DocumentModel.Objects;
using Quaratia.Legacy.Version3_1.DocumentModel.Saving;
using Quaratia.Legacy.Version3_1.Drawing ;


namespace Quaratia.Legacy.Version3_1.DocumentModel {
	internal abstract class DiagramObject : PersistableObject {
		#region Fields

		// Default styles
		protected const string _DEFAULT_FONT_NAME = "Arial" ;
		protected const float _DEFAULT_FONT_SIZE = 10 ;
		protected static Color _DEFAULT_FONT_COLOR = Color.Black ;
		
		[ComVisible(true)]
		public static readonly Color _AllowMoveDragRectangleColor = Color.Blue;
		[ComVisible(true)]
		public static readonly Color _NoMoveDragRectangleColor = Color.Gray;

		[ComVisible(true)]
		public const float MIN_HEIGHT_WIDTH = 0.041666668f;
		private const int _TRANSPARENT_ARGB = 0x00ffffff ;

		private static PointF[] _NO_CONNECTION_POINTS = new PointF[0] ;

		// Size of the drag rectangles (can't be changed at runtime)
		private static SizeF _DragRectangleSize = new SizeF(4, 4) ;

		// Culture used when writing style strings
		protected static readonly CultureInfo _BaseCulture = CultureInfo.InvariantCulture ;

		private bool _CanBeSelected = true ;
		private bool _AllowMove = true ;
		private bool _IsLocked = false ;
		private IDiagramObjectContainer _Parent ;
		private PointF _Location ;
		private ResizeBoxCollection _ResizeBoxes ;
		private string _Name ;
		private Style _CustomStyle ;
		private Hashtable _StyleOverrides ;
		private ArrayList _Links ;
		private InteractionTreeMap _InteractionMap ;

		#endregion

		#region Abstract

		[ComVisible(true)]
		public abstract DualRectangle MovedRectangle { [ComVisible(true)] get; }
		[ComVisible(true)]
		public abstract DualRectangle Rectangle { [ComVisible(true)] get; }
		[ComVisible(true)]
		public abstract DualRectangle BoundingRectangle { [ComVisible(true)] get; }

		/// <summary>
		/// Tests whether this object lies entirely within the specified rectangle.
		/// </summary>
		/// <param name="rect">The rectangle to test against.</param>
		/// <returns></returns>
		[ComVisible(true)]
		public abstract bool IsInsideRectangle(RectangleF rect);

		/// <summary>
		/// Tests whether a particular point falls within this object.
		/// </summary>
		/// <param name="point">The point to test.</param>
		/// <returns>Whether the specified point lies inside this object.</returns>
		[ComVisible(true)]
		public abstract bool IsAtPoint(PointF point);

		[ComVisible(true)]
		public abstract void Render(DiagramRenderingContext context);
		[ComVisible(true)]
		public abstract void RenderMove(DiagramRenderingContext context);
		
		#endregion

		#region Static 
		[ComVisible(true)]
		public static bool Ispublic(DiagramObject obj)
		{
			// The is test yields false for null.
			if(obj is IpublicDiagramObject)return true;
			else return false;
		}

		#endregion

		#region events
		public event EventHandler Resized ;
		public event EventHandler LocationChanged ;
		public event EventHandler FirstTargetChanged ;
		public event EventHandler TextEditControllerChanged ;
		public event EventHandler StylePropertyChanged ;
		public event EventHandler CustomStyleChanged ;
		public event EventHandler ParentChanged ;
		#endregion

		#region Properties

		/// <summary>
		/// Gets the minimum allowed width of this object, in the current measurement
		/// unit.  The result will therefore depend on what the current measurement 
		/// unit that the document is in.
		/// </summary>
		[ComVisible(true)]
		public virtual float MinWidth {
			// One pixel expressed in the document's current units. The value changes when the
			// document's units change.
			[ComVisible(true)]
			get { return UnitFunctions.Convert(this.ContainingDocument.MeasurementUnits, DiagramUnits.Pixels, 1); }
		}

		/// <summary>
		/// Gets the minimum allowed height of this object, in the current measurement
		/// unit.  The result will therefore depend on what the current measurement 
		/// unit that the document is in.
		/// </summary>
		[ComVisible(true)]
		public virtual float MinHeight {
			[ComVisible(true)]
			get { return UnitFunctions.Convert(this.ContainingDocument.MeasurementUnits, DiagramUnits.Pixels, 1); }
		}

		/// <summary>
		/// Gets/sets the value that tells whether this object is locked (whether it takes
		/// user input).
		/// </summary>
		[ComVisible(true)]
		public bool IsLocked {
			[ComVisible(true)]
			get { return _IsLocked; }
			[ComVisible(true)]
			set { _IsLocked = value; }
		}

		/// <summary>
		/// The diagram object that is the Parent of this object.
		/// </summary>
		[ComVisible(true)]
		public IDiagramObjectContainer Parent {
			[ComVisible(true)]
			get { return _Parent ; }
			[ComVisible(true)]
			set {
				_Parent = value ; 
				OnParentChanged(EventArgs.Empty) ;
			}
		}

		/// <summary>
		/// The name of this object.
		/// </summary>
		[ComVisible(true)]
		public string Name {
			[ComVisible(true)]
			get { 
				// The result is cached in _Name, so after the first read the getter never consults
				// the annotation again. A label added later is not picked up. Objects with no
				// annotation get "".
				if ( _Name != null ) 
					return _Name ; 
				else {
					// # for suppport v2 doc label
					//
					if (this.ContainingDocument.IsAnnotated(this)) 
					{
						Annotation doanno =this.ContainingDocument.GetAnnotation(this);
						_Name=doanno.LabelOld;
						return _Name;
					}
					else 
					{
						_Name="";
						return _Name;
					}
				}
			}
			[ComVisible(true)]
			set { _Name = value ; }
		}


		/// <summary>
		/// Whether this object can be selected by tbe user during mouse operations.
		/// </summary>
		[ComVisible(true)]
		public bool CanBeSelected {
			[ComVisible(true)]
			get { return _CanBeSelected ; }
			[ComVisible(true)]
			set { _CanBeSelected = value ; }
		}

		/// <summary>
		/// Whether this object can be moved by the user during mouse operations.
		/// </summary>
		[ComVisible(true)]
		public bool AllowMove {
			[ComVisible(true)]
			get { return _AllowMove ; }
			[ComVisible(true)]
			set { _AllowMove = value ; }
		}
		
		/// <summary>
		/// Indicates where the footnote for this diagram object should be placed (if there
		/// is one).
		/// </summary>
		[ComVisible(true)]
		public virtual FootnoteLocation FootnoteLocation {
			[ComVisible(true)]
			get { return FootnoteLocation.OnCorner ; }
		}

		/// <summary>
		/// The resize boxes associated with this diagram object.
		/// </summary>
		[ComVisible(true)]
		public virtual ResizeBoxCollection ResizeBoxes {
			[ComVisible(true)]
			get { return _ResizeBoxes ; }
		}

		/// <summary>
		/// Indicates whether this object is dependent on its parent.  For example,
		/// reference diagram objects are dependent on the itself for its content.  Dependent
		/// objects are also not moveable using mouse interaction; therefore, if a diagram is
		/// modified outside of the program, the dependent pages will have to be manully reloaded.
		/// </summary>
		[ComVisible(true)]
		public virtual bool IsDependent {
			[ComVisible(true)]
			get { return false ; }
		}
		
		/// <summary>
		/// Indicates which, if any, editing operations can be performed on this diagram
		/// object.
		/// </summary>
		[ComVisible(true)]
		public virtual TextEditCapabilities TextEditCapabilities {
			[ComVisible(true)]
			get { return TextEditCapabilities.None ; }
		}

		/// <summary>
		/// Gets the size of this object.
		/// </summary>
		[ComVisible(true)]
		public virtual DualSize Size {
			[ComVisible(true)]
			get { 
				DualSize result = Rectangle.Size;
				return result;
			}
		}

		/// <summary>
		/// Gets or sets the location of this object.
		/// </summary>
		[ComVisible(true)]
		public virtual DualPoint Location {
			[ComVisible(true)]
			get { return (DualPoint)_Location; }
			[ComVisible(true)]
			set { 
				// LocationChanged is raised on every assignment, even when the value is unchanged.
				_Location = (PointF)value;
				OnLocationChanged(EventArgs.Empty) ;
			}
		}

		/// <summary>
		/// Gets the location of this object in terms of the root diagram.
		/// </summary>
		[ComVisible(true)]
		public DualPoint LocationInDiagram {
			[ComVisible(true)]
			get {
				DualPoint result = Location ;
				DiagramObject obj = this ;
				// Stops at the first container that is not a DiagramObject, so the result is
				// relative to that container.
				while ( obj.Parent is DiagramObject ) {
					DiagramObject parent = (DiagramObject)obj.Parent ;
					result = result + parent.Location ;
					obj = parent ;
				}
				return result ;
			}
		}

		/// <summary>
		/// Gets the current applied style for this object.
		/// </summary>
		[ComVisible(true)]
		public Style AppliedStyle {
			[ComVisible(true)]
			get {
				if ( _CustomStyle != null )
					return _CustomStyle ;
				else
					return ContainingDocument.GetDefaultStyle(this.TypeName) ;
			}
		}

		/// <summary>
		/// Gets or sets the custom-applied style for this object.
		/// </summary>
		[ComVisible(true)]
		public virtual Style CustomStyle {
			[ComVisible(true)]
			get { return _CustomStyle ; }
			[ComVisible(true)]
			set {
				// Comparing as objects tests identity and avoids any == overload on Style.
				// Assigning the same instance raises no event.
				if ( (object)value != (object)CustomStyle ) {
					_CustomStyle = value ;
					OnCustomStyleChanged(EventArgs.Empty) ;
				}
			}
		}

		/// <summary>
		/// Gets whether a custom style exist for this diagram object.
		/// </summary>
		[ComVisible(true)]
		public bool  CustomStyleApplied {
			[ComVisible(true)]
			get {
				return _CustomStyle != null ;
			}
		}

		/// <summary>
		/// Gets/sets the border color for this object.
		/// </summary>
		[ComVisible(true)]
		public virtual Color BorderColor {
			[ComVisible(true)]
			get { 
				// Without the BorderColor capability the getter reports Color.Transparent and
				// ignores any stored override.
				if ( ((this.TextEditCapabilities & TextEditCapabilities.BorderColor)) > 0 ) {
					object result = _StyleOverrides["border-color"] ;
					if ( result != null )
						return (Color)result ;
					else
						return AppliedStyle.BorderColor ;
				} else {
					return Color.Transparent ;
				}
			}

			[ComVisible(true)]
			set { 
				Style currentStyle = AppliedStyle ;
				
				// Clear overridden border color if the selected color is equal
				// to the color in the currently applied style
				if ( (value.ToArgb().Equals(currentStyle.BorderColor.ToArgb())) ) {
					if ( _StyleOverrides.ContainsKey("border-color") ) 
						_StyleOverrides.Remove("border-color") ;
				} else {
					_StyleOverrides["border-color"] = value ;
				}
				OnStylePropertyChanged(EventArgs.Empty) ;
			}
		}
		
		/// <summary>
		/// Gets/sets the fill color for this object.
		/// </summary>
		[ComVisible(true)]
		public virtual Color FillColor {
			[ComVisible(true)]
			get {
				if ( ((this.TextEditCapabilities & TextEditCapabilities.FillColor)) > 0 ) {
					object result = _StyleOverrides["fill-color"] ;
					if ( result != null )
						return (Color)result ;
					else
						return AppliedStyle.FillColor ;
				} else {
					return Color.Transparent ;
				}
			}

			[ComVisible(true)]
			set {
				Style currentStyle = AppliedStyle ;
				
				// Clear overridden fill color if the selected color is equal
				// to the color in the currently applied style
				if ( (value.ToArgb().Equals(currentStyle.FillColor.ToArgb())) ) {
					if ( _StyleOverrides.ContainsKey("fill-color") )
						_StyleOverrides.Remove("fill-color") ;
				} else {
					_StyleOverrides["fill-color"] = value ;
				}
				OnStylePropertyChanged(EventArgs.Empty) ;
			}
		}

		/// <summary>
		/// Gets/sets the border width for this object.
		/// </summary>
		[ComVisible(true)]
		public virtual float BorderWidth {
			[ComVisible(true)]
			get { 
				// Without the BorderWidth capability the getter returns -1. GetBaseStyles relies
				// on a negative width to leave out the border styles.
				if ( (this.TextEditCapabilities & TextEditCapabilities.BorderWidth) > 0 ) {
					object result = _StyleOverrides["border-width"] ;
					if ( result != null )
						return (float)result ;
					else
						return AppliedStyle.BorderWidth ;
				} else {
					return -1 ;
				}
			}

			[ComVisible(true)]
			set { 
				Style currentStyle = AppliedStyle ;
				
				// Clear overridden border width if the selected width is equal
				// to the width in the currently applied style 
				if ( value.Equals(currentStyle.BorderWidth) ) {
					if ( _StyleOverrides.ContainsKey("border-width") ) 
						_StyleOverrides.Remove("border-width") ;
				} else {
					_StyleOverrides["border-width"] = value ;
				}
				OnStylePropertyChanged(EventArgs.Empty) ;
			}
		}

		/// <summary>
		/// Gets/sets the vertical alignment for this object.
		/// </summary>
		[ComVisible(true)]
		public virtual StringAlignment VerticalAlignment {
			[ComVisible(true)]
			get { 
				object result = _StyleOverrides["vertical-alignment"] ;
				if ( result != null )
					return (StringAlignment)result ;
				else
					return AppliedStyle.VerticalAlignment ;
			}

			[ComVisible(true)]
			set { 
				Style currentStyle = AppliedStyle ;
				
				// Clear overridden vertical alignment if the selected alignment is equal
				// to the alignment in the currently applied style 
				if ( value.Equals(currentStyle.VerticalAlignment) ) {
					if ( _StyleOverrides.ContainsKey("vertical-alignment") ) 
						_StyleOverrides.Remove("vertical-alignment") ;
				} else {
					_StyleOverrides["vertical-alignment"] = value ;
				}
				OnStylePropertyChanged(EventArgs.Empty) ;
			}
		}

		/// <summary>
		/// Gets/sets the horizontal alignment for this object.
		/// </summary>
		[ComVisible(true)]
		public virtual StringAlignment HorizontalAlignment {
			[ComVisible(true)]
			get { 
				object result = _StyleOverrides["horizontal-alignment"] ;
				if ( result != null )
					return (StringAlignment)result ;
				else
					return AppliedStyle.HorizontalAlignment ;
			}

			[ComVisible(true)]
			set { 
				Style currentStyle = AppliedStyle ;
				
				// Clear overridden horizontal alignment if the selected alignment is equal
				// to the alignment in the currently applied style 
				if ( value.Equals(currentStyle.HorizontalAlignment) ) {
					if ( _StyleOverrides.ContainsKey("horizontal-alignment") ) 
						_StyleOverrides.Remove("horizontal-alignment") ;
				} else {
					_StyleOverrides["horizontal-alignment"] = value ;
				}
				OnStylePropertyChanged(EventArgs.Empty) ;
			}
		}
		#region properties setting on D2V
		/// <summary>
		/// Gets the annotation for this object.  null is returned if there is no annotation
		/// defined for this object.
		/// </summary>
		[ComVisible(true)]
		public Annotation Annotation {
			[ComVisible(true)]
			get { return ContainingDocument.GetAnnotation(this) ; }
		}
	
		/// <summary>
		/// Gets/sets the font to use for rendering within this diagram.
		/// </summary>
		[ComVisible(true)]
		public Font Font {
			[ComVisible(true)]
			get {
				FontStyle style = 0 ;
				if ( Bold ) style |= FontStyle.Bold ;
				if ( Italic ) style |= FontStyle.Italic ;
				if ( Underline ) style |= FontStyle.Underline ;
				// A new Font is created on every read, and the caller is responsible for disposing
				// it.
				return new Font(FontName, FontSize, style) ;
			}
			[ComVisible(true)]
			set {
				// Each assignment goes through the override logic, so setting Font raises
				// StylePropertyChanged five times.
				FontName = value.Name ;
				FontSize = value.Size ;
				Bold = value.Bold ;
				Italic = value.Italic ;
				Underline = value.Underline ;
			}
		}

		/// <summary>
		/// Determines whether the specified style is valid for this object (some pages
		/// should not be able to apply any style other that its default style).
		/// </summary>
		/// <param name="s">The style to check.</param>
		/// <returns>Whether the specified style is valid for this object.</returns>
		[ComVisible(true)]
		public virtual bool CanSetStyle(Style s) {
			return true ;
		}

		/// <summary>
		/// Gets/sets the name of the style that is being applied to this object.
		/// </summary>
		[ComVisible(true)]
		public string StyleName {
			[ComVisible(true)]
			get {
				// "Normal" stands for having no custom style.
				if ( !CustomStyleApplied ) {
					return "Normal" ;
				} else {
					return CustomStyle.Name ;
				}
			}
			[ComVisible(true)]
			set {
				// value must not be null, because Equals is called on it. Names other than
				// "Normal" are looked up as custom styles in the document.
				if ( value.Equals("Normal") ) {
					CustomStyle = null ;
				} else {
					CustomStyle = ContainingDocument.GetCustomStyle(value) ;
				}
			}
		}

		/// <summary>
		/// Gets/sets the name of the font for this diagram object.
		/// </summary>
		[ComVisible(true)]
		public virtual string FontName {
			[ComVisible(true)]
			get { 
				object result = _StyleOverrides["font-name"] ;
				if ( result != null )
					return (string)result ;
				else
					return AppliedStyle.FontName ;
			}
			[ComVisible(true)]
			set { 
				Style currentStyle = AppliedStyle ;
					
				// Clear overridden font name if the selected font name is equal
				// to the font name in the currently applied style 
				if ( value.Equals(currentStyle.FontName) ) {
					if ( _StyleOverrides.ContainsKey("font-name") ) 
						_StyleOverrides.Remove("font-name") ;
				} else {
					_StyleOverrides["font-name"] = value ;
				}
				OnStylePropertyChanged(EventArgs.Empty) ;
			}
		}

		/// <summary>
		/// Gets/sets the font size for this diagram object.
		/// </summary>
		[ComVisible(true)]
		public virtual float FontSize {
			[ComVisible(true)]
			get { 
				object result = _StyleOverrides["font-size"] ;
				if ( result != null )
					return (float)result ;
				else
					return AppliedStyle.FontSize ;
			}
			[ComVisible(true)]
			set { 
				Style currentStyle = AppliedStyle ;
					
				// Clear overridden font size if the selected font size is equal
				// to the font size of the currently applied style 
				if ( value.Equals(currentStyle.FontSize) ) {
					if ( _StyleOverrides.ContainsKey("font-size") ) 
						_StyleOverrides.Remove("font-size") ;
				} else {
					_StyleOverrides["font-size"] = value ;
				}
				OnStylePropertyChanged(EventArgs.Empty) ;
			}
		}

		/// <summary>
		/// Gets/sets the bold state of the font for this diagram object.
		/// </summary>
		[ComVisible(true)]
		public virtual bool Bold {
			[ComVisible(true)]
			get { 
				object result = _StyleOverrides["font-bold"] ;
				if ( result != null )
					return (bool)result ;
				else
					return AppliedStyle.Bold ;
			}
			[ComVisible(true)]
			set { 
				Style currentStyle = AppliedStyle ;
					
				// Clear overridden bold if the selected bold is equal
				// to the bold of the currently applied style 
				if ( value.Equals(currentStyle.Bold) ) {
					if ( _StyleOverrides.ContainsKey("font-bold") ) 
						_StyleOverrides.Remove("font-bold") ;
				} else {
					_StyleOverrides["font-bold"] = value ;
				}
				OnStylePropertyChanged(EventArgs.Empty) ;
			}
		}

		/// <summary>
		/// Gets/sets the italic state of the font for this diagram object.
		/// </summary>
		[ComVisible(true)]
		public virtual bool Italic {
			[ComVisible(true)]
			get { 
				object result = _StyleOverrides["font-italic"] ;
				if ( result != null )
					return (bool)result ;
				else
					return AppliedStyle.Italic ;
			}
			[ComVisible(true)]
			set { 
				Style currentStyle = AppliedStyle ;
					
				// Clear overridden italic if the selected italic is equal
				// to the italic of the currently applied style 
				if ( value.Equals(currentStyle.Italic) ) {
					if ( _StyleOverrides.ContainsKey("font-italic") ) 
						_StyleOverrides.Remove("font-italic") ;
				} else {
					_StyleOverrides["font-italic"] = value ;
				}
				OnStylePropertyChanged(EventArgs.Empty) ;
			}
		}

		/// <summary>
		/// Gets/sets the underline state of the font for this diagram object.
		/// </summary>
		[ComVisible(true)]
		public virtual bool Underline {
			[ComVisible(true)]
			get { 
				object result = _StyleOverrides["font-underline"] ;
				if ( result != null )
					return (bool)result ;
				else
					return AppliedStyle.Underline ;
			}
			[ComVisible(true)]
			set { 
				Style currentStyle = AppliedStyle ;
					
				// Clear overridden underline if the selected underline is equal
				// to the underline of the currently applied style 
				if ( value.Equals(currentStyle.Underline) ) {
					if ( _StyleOverrides.ContainsKey("font-underline") ) 
						_StyleOverrides.Remove("font-underline") ;
				} else {
					_StyleOverrides["font-underline"] = value ;
				}
				OnStylePropertyChanged(EventArgs.Empty) ;
			}
		}

		/// <summary>
		/// Gets/sets the text color for this diagram object.
		/// </summary>
		[ComVisible(true)]
		public virtual Color ForeColor {
			[ComVisible(true)]
			get { 
				object result = _StyleOverrides["fore-color"] ;
				if ( result != null )
					return (Color)result ;
				else
					return AppliedStyle.ForeColor ;
			}
			[ComVisible(true)]
			set { 
				Style currentStyle = AppliedStyle ;
					
				// Clear overridden text color if the selected text color is equal
				// to the text color of the currently applied style 
				if ( (value.ToArgb().Equals(currentStyle.ForeColor.ToArgb())) ) {
					if ( _StyleOverrides.ContainsKey("fore-color") ) 
						_StyleOverrides.Remove("fore-color") ;
				} else {
					_StyleOverrides["fore-color"] = value ;
				}
				OnStylePropertyChanged(EventArgs.Empty) ;
			}
		}
		#endregion

		/// <summary>
		/// Identifier used to indicate the save context. 
		/// </summary>
		[ComVisible(true)]
		public override string PropertyIdentifier {
			[ComVisible(true)]
			get { return "Quaratia::DiagramObject" ; }
		}

		#endregion

		#region Event Handler Methods

		/// <summary>
		/// Called when the size of this object has been changed.
		/// </summary>
		/// <param name="e"></param>
		protected virtual void OnResized(EventArgs e) {
			if ( Resized != null)
				Resized(this, e) ;
		}

		/// <summary>
		/// Called when the location of this object had been changed.
		/// </summary>
		/// <param name="e"></param>
		protected virtual void OnLocationChanged(EventArgs e) {
			if ( LocationChanged != null )
				LocationChanged(this, e) ;
		}

		/// <summary>
		/// Called when the first target of a link of this object has been changed.
		/// </summary>
		/// <param name="e"></param>
		protected void OnFirstTargetChanged(EventArgs e) {
			if (FirstTargetChanged != null)
				FirstTargetChanged(this, e);
		}

		/// <summary>
		/// Called when this object's text edit controller has been changed.
		/// </summary>
		/// <param name="e"></param>
		protected virtual void OnTextEditControllerChanged(EventArgs e) {
			if ( TextEditControllerChanged != null )
				TextEditControllerChanged(this, e) ;
		}
		
		/// <summary>
		/// Called when a style property of this object has been changed.
		/// </summary>
		/// <param name="e"></param>
		protected virtual void OnStylePropertyChanged(EventArgs e) {
			if ( StylePropertyChanged != null )
				StylePropertyChanged(this, e) ;
		}
		
		/// <summary>
		/// Called when the custom style of this object has been changed.
		/// </summary>
		/// <param name="e"></param>
		protected virtual void OnCustomStyleChanged(EventArgs e) {
			if ( CustomStyleChanged != null )
				CustomStyleChanged(this, e) ;
		}

		/// <summary>
		/// Called when the parent of this diagram object has been changed.
		/// </summary>
		/// <param name="e"></param>
		protected virtual void OnParentChanged(EventArgs e) {
			if ( ParentChanged != null )
				ParentChanged(this, e) ;
		}

		#endregion

		[ComVisible(true)]
		public InteractionTreeMap InteractionMap{
			[ComVisible(true)]
			get { return _InteractionMap; }
			[ComVisible(true)]
			set { _InteractionMap = value ; }
		}


		#region Methods

		#region Constructors & Finalizers

		public DiagramObject(PersistableDocument doc) : base(doc) {
			_CanBeSelected = true ;
			_AllowMove = true ;
			_ResizeBoxes = new ResizeBoxCollection() ;
			_Links = new ArrayList() ;
			_StyleOverrides = new Hashtable() ;

			// The document holds a reference to this object through these handlers for as long as
			// they stay subscribed.
			doc.MeasurementUnitsChanged += new MeasurementUnitsChangedEventHandler(this.ContainingDocument_MeasurementUnitsChanged) ;
			doc.CustomStylesRemoved += new StyleEventHandler(ContainingDocument_CustomStylesRemoved) ;
		}

		public DiagramObject(PersistableDocument doc, Guid id) : base(doc, id) {
			_CanBeSelected = true ;
			_AllowMove = true ;
			_ResizeBoxes = new ResizeBoxCollection() ;
			_Links = new ArrayList() ;
			_StyleOverrides = new Hashtable() ;

			doc.MeasurementUnitsChanged += new MeasurementUnitsChangedEventHandler(this.ContainingDocument_MeasurementUnitsChanged) ;
		}

		#endregion

		#region Base Method Implementations

		[ComVisible(true)]
		public virtual DiagramObject Copy(PersistableDocument newDoc) {
			DiagramObject result = (DiagramObject)CopyToDocument(newDoc) ;

			// Modified copying code to reflect v2's copying methods
			//
			result.Resized = null ;
			result.LocationChanged = null ;
			result.FirstTargetChanged = null ;
			result.TextEditControllerChanged = null ;
			result.StylePropertyChanged = null ;
			result.CustomStyleChanged = null ;
			result.ParentChanged = null ;

			result.Parent = null ;
			// The boxes are deep-copied so that dragging the copy's handles cannot move this
			// object's boxes.
			result._ResizeBoxes = ResizeBoxes.DeepCopy(newDoc) ;

			newDoc.MeasurementUnitsChanged += new MeasurementUnitsChangedEventHandler(result.ContainingDocument_MeasurementUnitsChanged) ;
			// Converts the copied location from this document's units into the target document's
			// units.
			result.ConvertUnits(newDoc.MeasurementUnits, ContainingDocument.MeasurementUnits) ;

			if ( _Name != null ) result._Name = _Name ;
			
			result._Links = new ArrayList() ;
			foreach ( Link oldLink in _Links ) {
				Link newLink = oldLink.Copy(newDoc, result) ;
				result._Links.Add(newLink) ;
			}

			// A shallow Hashtable clone is enough because the override values are strings and
			// boxed value types.
			result._StyleOverrides = (Hashtable)_StyleOverrides.Clone() ;

			if ( _CustomStyle != null )
				result._CustomStyle = _CustomStyle.Copy(newDoc) ;
			
			// Copy the Annotation of this object if it exists
			Annotation oldAnnotation = ContainingDocument.GetAnnotation(this) ;
			if ( oldAnnotation != null ) {
				// The annotation is keyed by object in the new document, so it must be added after
				// the copy exists.
				Annotation newAnnotation = oldAnnotation.Copy(newDoc, result) ;
				newDoc.AddAnnotation(result, newAnnotation) ;
			}
			
			newDoc.CustomStylesRemoved += new StyleEventHandler(result.ContainingDocument_CustomStylesRemoved) ;

			return result ;
		}

		/// <summary>
		/// Adds a resize box to this diagram object.
		/// </summary>
		protected void AddResizeBox(ResizeBox box) {
			ResizeBoxes.Add(box) ;
		}

		/// <summary>
		/// Converts the location of this object from the old measurement units to the new ones.
		/// </summary>
		private void ConvertUnits(DiagramUnits newUnits, DiagramUnits oldUnits) {
			// Writes _Location directly, so a change of units never raises LocationChanged.
			_Location = (PointF)UnitFunctions.Convert(newUnits, oldUnits, (DualPoint)_Location) ;
		}

		private void ContainingDocument_MeasurementUnitsChanged(object sender, MeasurementUnitsChangedEventArgs e) {
			ConvertUnits(ContainingDocument.MeasurementUnits, e.OldUnits) ;
		}
	
		[ComVisible(true)]
		public void Move(DualSize offset) {
			// Goes through the Location setter so that LocationChanged is raised.
			Location = new DualPoint(Location.X+offset.Width, Location.Y+offset.Height) ;
		}
		
		/// <summary>
		/// Called when a resize operation has been performed.
		/// </summary>
		[ComVisible(true)]
		public virtual void Resize() {
			// Commits the resize in two phases. First each box's pending MovementOffset is folded
			// into its Offset. Then the object is moved by the top-left box's offset and every box
			// is shifted back, so the top-left box always ends at offset (0,0). For example,
			// dragging the top-left box by (-5,-3) moves Location by (-5,-3) and adds (5,3) to
			// every box offset. This requires a TopLeft box to exist.
			foreach ( ResizeBox box in ResizeBoxes ) {
				box.Offset += box.MovementOffset ;
				box.MovementOffset = (DualSize)SizeF.Empty ;
			}
			ResizeBox tlBox = ResizeBoxes[ResizeBoxPosition.TopLeft] ;
			_Location.X += tlBox.Offset.Width ;
			_Location.Y += tlBox.Offset.Height ;
			DualSize delta = new DualSize(-tlBox.Offset.Width, -tlBox.Offset.Height) ;
			foreach ( ResizeBox box in ResizeBoxes ) {
				box.Offset += delta ;
			}
			OnResized(EventArgs.Empty) ;
		}

		[ComVisible(true)]
		public virtual void SetSize(DualSize s) {
			DualSize currentSize = Size ;
			// Size changes are expressed as a drag of the bottom-right box, then committed by
			// Resize. For example, a current size of 100x50 and a target of 120x40 moves that box
			// by (20,-10).
			ResizeBoxes[ResizeBoxPosition.BottomRight].MoveBox((SizeF)new DualSize(s.Width - currentSize.Width, s.Height - currentSize.Height),
				ResizeBoxMovementFreedom.LeftRight | ResizeBoxMovementFreedom.UpDown);
			Resize();
		}
		#endregion

		#region Utility Methods
		/// <summary>
		/// Gets the relative location of another point to this diagram object.
		/// </summary>
		/// <param name="diagramLocation">The diagram location to get the relative location of.</param>
		/// <returns>The relative location in terms of diagram units of the diagram location with respect to this diagram object.</returns>
		[ComVisible(true)]
		public DualPoint GetRelativeLocation(DualPoint diagramLocation) {
			return diagramLocation - this.Location ;
		}
		/// <summary>
		/// Determines the border width of this diagram object represented as a dual size, which is
		/// the width of the only border in device coordinates.
		/// </summary>
		/// <param name="gfx">The graphics to use when calculating the border size.</param>
		/// <returns>A DualSize instance whose NormalSize defines the device border width.</returns>
		protected DualSize GetWorldBorderSize(Graphics gfx) {
			// Zero or negative (including -1 when the capability is absent) means no border, so no
			// transform is done.
			if ( BorderWidth <= 0 ) {
				return new DualSize(0, 0) ;
			}
			// Transform the current border width from world to device coordinates
			DualSize pageBorderSize = DrawingFunctions.TransformSize(CoordinateSpace.World, CoordinateSpace.Device, new DualSize(BorderWidth, BorderWidth), gfx) ;
			return pageBorderSize ;
		}
		/// <summary>
		/// Returns a hash table indexable by resize box of the rectangles
		/// that represent the drawing location of each resize box.
		/// </summary>
		/// <param name="gfx">The graphics context in which to draw the borders.</param>
		/// <returns>A hash table of resize boxes to rectangles.</returns>
		protected virtual Hashtable GetResizeBoxRectangles(Graphics gfx) {
			Hashtable rbMap = new Hashtable() ;

			DualRectangle pageRect = Rectangle ;

			ResizeBoxCollection boxes = ResizeBoxes ;

			// The drag-square size is converted from world to device space with gfx, so the handle
			// size in device units depends on the current transform.
			DualSize pageDragSize = DrawingFunctions.TransformSize(
				CoordinateSpace.World, 
				CoordinateSpace.Device, 
				(DualSize)_DragRectangleSize, 
				gfx
				) ;

			// Half the drag size is subtracted so that each drag square is centred on its box
			// offset. For example, if the drag size comes out as 8x8, each square starts 4 units
			// left of and above the offset.
			DualSize pageOffsetCorrection = new DualSize(pageDragSize.Width / 2, pageDragSize.Height / 2) ;

			for ( int i = 0 ; i < boxes.Count ; i++ ) {
				rbMap[boxes[i]] = new DualRectangle(
					DrawingFunctions.OffsetPoint((PointF)pageRect.Location, (SizeF)(boxes[i].Offset - pageOffsetCorrection)),
					(SizeF)pageDragSize
					) ;
			}
			return rbMap ;
		}

		/// <summary>
		/// Returns a hash table indexable by resize box of the rectangles
		/// that represent the drawing location of each resize box if the movement offset
		/// of each resize box was added to its offset.  Same function as GetResizeBoxRectangles,
		/// but add the movement offset of each resize box, so shows live moving.
		/// </summary>
		/// <param name="gfx">The graphics context in which to draw the borders.</param>
		/// <returns>A hash table of resize boxes to rectangles.</returns>
		protected virtual Hashtable GetOffsetResizeBoxRectangles(Graphics gfx) {
			Hashtable rbMap = new Hashtable() ;

			RectangleF pageRect = (RectangleF)Rectangle ;

			ResizeBoxCollection boxes = ResizeBoxes ;

			SizeF pageDragSize = (SizeF)DrawingFunctions.TransformSize(
				CoordinateSpace.World, 
				CoordinateSpace.Device, 
				(DualSize)_DragRectangleSize, 
				gfx
				) ;

			DualSize pageOffsetCorrection = new DualSize(pageDragSize.Width / 2, pageDragSize.Height / 2) ;

			for ( int i = 0 ; i < boxes.Count ; i++ ) {
				rbMap[boxes[i]] = new DualRectangle(
					DrawingFunctions.OffsetPoint(pageRect.Location, (SizeF)(boxes[i].Offset+boxes[i].MovementOffset - pageOffsetCorrection)),
					pageDragSize
					) ;
			}
			return rbMap ;
		}

		/// <summary>
		/// Returns a legacy-compatible version of the styles applied to this object
		/// and its children, including the position and size of this diagram object.
		/// </summary>
		[ComVisible(true)]
		public virtual string GetBaseStyles(ReferenceDiagramObject containingReference) {
			string u = UnitFunctions.HtmlUnits(ContainingDocument.MeasurementUnits) ;
			// Emits inline CSS for absolute positioning in the document's HTML units. The string
			// is formatted with the invariant culture so that decimals always use a period.
			string format = "position:absolute; left:{0}"+u+"; top:{1}"+u+"; width:{2}"+u+"; height:{3}"+u+"; {4}; {5}; {6} " ;
			// If there's a containing reference, then add the offset of
			// containing reference rectangle into the left position calculation
			DualRectangle targetContainedCorrection = GetContainingReferenceOffset(containingReference) ;
			DualRectangle pocorrection = GetParentOffsetRectangle()  ;
			// Left and top add the accumulated parent offset and, when inside a reference, the
			// reference placement offset. Only X and Y of those rectangles are used here.
			object[] args = new object[] {
											 containingReference != null ? RoundSingle(this.Rectangle.Left + pocorrection.Left + targetContainedCorrection.Left) : RoundSingle(this.Rectangle.Left + pocorrection.Left),
											 containingReference != null ? RoundSingle(this.Rectangle.Top + pocorrection.Top + targetContainedCorrection.Top) : RoundSingle(this.Rectangle.Top + pocorrection.Top),
											 RoundSingle(this.Rectangle.Width),
											 RoundSingle(this.Rectangle.Height),
											 BorderWidth >= 0 ? GetBorderStyles() : "",
											 FillColor != Color.Transparent ? GetBackgroundStyles() : "",
											 GetTextAlignment()
										 } ;
			return string.Format(_BaseCulture, format, args) ;
		}

		/// <summary>
		/// Returns the offset of rdo from another containing rectangle.
		/// </summary>
		/// <param name="rdo"></param>
		/// <returns></returns>
		[ComVisible(true)]
		public DualRectangle GetContainingReferenceOffset(ReferenceDiagramObject rdo) {
			// Starts at (0,0) so that callers adding X and Y get no shift when there is no
			// reference.
			DualRectangle temp = new DualRectangle(0, 0, 1, 1) ;

			// If a containing reference is supplied, then get the bounding rectangle
			// of that reference's contained diagram objects, and use that as a placement
			// offset.  The result is that this rectangle object is placed relative to
			// the containing reference's rectangle. 
			if ( rdo != null ) {
				// The offset is the distance from the contained diagram's bounding box to the
				// reference's rectangle. For example, a reference at x=200 with contents bounded
				// from x=50 gives 150, so a contained object at left 60 is placed at 210. Width
				// and Height keep the bounding box's values and carry no meaning for callers.
				temp = (DualRectangle)rdo.ContainedReference.Diagram.DiagramObjects.BoundingRectangle ;
				DualRectangle t = rdo.Rectangle;
				temp.X = t.X - temp.X;
				t=rdo.Rectangle;
				temp.Y = t.Y - temp.Y;
			}

			return temp ;
		}
		
		[ComVisible(true)]
		public DualRectangle GetParentOffsetRectangle() {
			// Starts at (0,0) so that an object without a DiagramObject parent gets no offset.
			DualRectangle temp = new DualRectangle(0, 0, 1, 1) ;

			// Sums the rectangle positions of all DiagramObject ancestors, recursing upward. For
			// example, a parent at (30,20) inside a grandparent at (100,40) gives (130,60). The
			// recursion stops at the first parent that is not a DiagramObject.
			if ( this.Parent is DiagramObject ) {
				DualRectangle pocorrection = ((DiagramObject)Parent).GetParentOffsetRectangle();
				DualRectangle t = ((DiagramObject)Parent).Rectangle;
				temp.X = t.X + pocorrection.X;
				t = ((DiagramObject)Parent).Rectangle;
				temp.Y = t.Y + pocorrection.Y;
			}
			
			return temp ;
		}

		[ComVisible(true)]
		public float RoundSingle(float s) {
			// Rounds to 4 decimal places. For example, 12.345678 becomes 12.3457.
			return (float)Math.Round(s, 4) ;
		}

		protected string GetTextAlignment() {
				if ( HorizontalAlignment == StringAlignment.Center ) {
					return "text-align: center" ;
				} else if ( HorizontalAlignment == StringAlignment.Far ) {
					return "text-align: right" ;
				} else {
					// Near and any other value map to left.
					return "text-align: left" ;
				}
		}

		protected string GetBorderStyles() {
			string format = "border-style:solid; border-width:{0}; border-color:{1}" ;
			object[] args = new object[] {
											 BorderWidth != 0 ? BorderWidth+"px" : "1px",
											 GetHexRgbValue(BorderColor)
										 } ;
			return string.Format(format, args) ;
		}

		protected string GetBackgroundStyles() {
			string format = "background-color:{0}" ;
			object[] args = new object[] {
											 GetHexRgbValue(FillColor)
										 } ;
			return string.Format(format, args) ;
		}

		/// <summary>
		/// Gets a hex representation of this color.
		/// </summary>
		[ComVisible(true)]
		public string GetHexRgbValue(Color color) {
			// Alpha is dropped. For example, Color.FromArgb(128,255,0,0) gives "#FF0000".
			return string.Format("#{0:X2}{1:X2}{2:X2}", color.R, color.G, color.B) ;
		}

		#endregion

		#region Draw Selection Borders
		private void DrawSelectionBorder(Graphics gfx, RectangleF rect, 
			Hashtable rbRectTable) {
			// We have to temporarily transform graphic into the current diagram object's
			// parent space so we draw in the correct location
			if ( Parent == null )
				return ;

			// The conversion needs the parent's transform, so the state is saved, the transform is
			// replaced by the parent's and then restored. Without a parent there is no transform
			// to apply, which is why the method returns early above.
			GraphicsState prevState = gfx.Save() ;
			gfx.ResetTransform() ;
			Parent.ApplyCurrentTransform(gfx);
            ResizeBoxCollection resizeBoxes = ResizeBoxes;
            RectangleF pageRect = (RectangleF)DrawingFunctions.TransformRectangle(
                CoordinateSpace.Device,
                CoordinateSpace.World,
                (DualRectangle)rect,
                gfx
            );
            foreach (ResizeBox resizeBox in resizeBoxes)
            {
                DualRectangle resizeBoxRectangle = (DualRectangle)rbRectTable[resizeBox];
                // The entries in rbRectTable are replaced in place by their converted rectangles.
                // A table passed in here holds converted values afterwards and must not be
                // converted again.
                rbRectTable[resizeBox] = DrawingFunctions.TransformRectangle(
                    CoordinateSpace.Device,
                    CoordinateSpace.World,
                    resizeBoxRectangle,
                    gfx
                );
            }
			gfx.Restore(prevState) ;
			// Draw selection border (dashed line)
			prevState = gfx.Save() ;
			// Drawing happens with an identity transform in pixels, so the already-converted
			// rectangles land where they were computed. A pen width of 0 in GDI+ draws a one-pixel
			// line whatever the transform.
			gfx.ResetTransform() ;
			gfx.PageUnit = GraphicsUnit.Pixel ;
			Pen pen = new Pen(Brushes.Blue, 0) ;
			pen.DashStyle = DashStyle.Dash ;
			gfx.DrawRectangle(pen, pageRect.X, pageRect.Y, pageRect.Width, pageRect.Height) ;
			pen.Dispose() ;
			// Draw resize widgets (filled-in boxes)
			foreach ( ResizeBox resizeBox in resizeBoxes ) {
				DualRectangle rbRect = (DualRectangle)rbRectTable[resizeBox] ;
				Color color = resizeBox.AllowUserMove ? _AllowMoveDragRectangleColor : _NoMoveDragRectangleColor ;
				Brush brush = new SolidBrush(color) ;
				gfx.FillRectangle(brush, (RectangleF)rbRect) ;
				brush.Dispose() ;
				pen = new Pen(Color.Black, 0) ;
				gfx.DrawRectangle(pen, rbRect.X, rbRect.Y, rbRect.Width, rbRect.Height) ;
				pen.Dispose() ;
			}
			gfx.Restore(prevState) ;
		}

        /// <summary>
        /// Draws a selection border around the specified diagram object, using
        /// the minimum and maximum points of the outside bounding box and 
        /// the specified resize box rectangles, which display small rectangles
        /// at each resize location.  This method is broken out such that
        /// objects can override the bounding box and resize box locations
        /// used by subclasses.  
        /// This method also transforms the particular rectangles into the
        /// correct coordinate system, given the current parent's
        /// transform.  This newly transformed graphics context 
        /// is then further transformed in order to position and scale the objects 
        /// properly on the page, allowing use of this utility method for 
        /// items that may render on the screen or to a print context.
        /// </summary>
        /// <param name="gfx"></param>
        /// <returns></returns>
		[ComVisible(true)]
		public virtual void DrawSelectionBorder(Graphics gfx) {
			// A fresh table is built for each call, because DrawSelectionBorder overwrites its
			// entries.
			DrawSelectionBorder(gfx, (RectangleF)Rectangle, GetResizeBoxRectangles(gfx)) ;
		}

		/// <summary>
		/// Draws a selection border around the moved objected, using
		/// the minimum and maximum points of the outside bounding box and 
		/// the specified resize box rectangles, which display small rectangles
		/// at each resize location.  Use when in the middle of moving the object.
		/// Same as DrawSelectionBorder, but using GetOffsetResizeBoxRectangles 
		/// instead of GetResizeBoxRectangles to account for live moving.
		/// </summary>
		/// <param name="gfx"></param>
		[ComVisible(true)]
		public virtual void DrawMoveSelectionBorder(Graphics gfx)
		{
			// Uses MovedRectangle and the offsets that include pending movement, so handles follow
			// a drag in progress.
			DrawSelectionBorder(gfx, (RectangleF)MovedRectangle, GetOffsetResizeBoxRectangles(gfx));
		}

		#endregion
		#region Invalidation Rectangle Determination
		/// <summary>
		/// Returns a value indicating the invalid rectangle for this object,
		/// based on the value of the selected flag, which denotes whether the resize boxes
		/// should be invalidated.
		/// </summary>
		/// <param name="gfx"></param>
		/// <param name="selected"></param>
		[ComVisible(true)]
		public virtual RectangleF GetInvalidRectangle(Graphics gfx, bool selected) {
			return GetInvalidRectangleFor(gfx, selected, (RectangleF)Rectangle) ;
		}
		[ComVisible(true)]
		public virtual RectangleF GetInvalidMovedRectangle(Graphics gfx, bool selected) {
			return GetInvalidRectangleFor(gfx, selected, (RectangleF)MovedRectangle) ;
		}

        /// <summary>
        /// Obtains a rectangle that should be invalidated after a render
        /// operation.  This rectangle takes into account the border sizing and drag rectangles,
        /// if any.  The location of the rectangle denotes the top left corner, with the width
        /// and height denoting the dimensions of the rectangle.  
        /// </summary>
        private RectangleF GetInvalidRectangleFor(Graphics gfx, bool selected, RectangleF rect) {
            if (Parent != null)
            {
                if (selected)
                {
                    SizeF pageDragSize = (SizeF)DrawingFunctions.TransformSize(
                        CoordinateSpace.World,
                        CoordinateSpace.Device,
                        new DualSize(_DragRectangleSize.Width, _DragRectangleSize.Height),
                        gfx
                    );
                    SizeF pageBorderSize = (SizeF)DrawingFunctions.TransformSize(
                        CoordinateSpace.World,
                        CoordinateSpace.Device,
                        new DualSize(1, 1),
                        gfx
                    );
				// When selected, the area grows by half a drag square on the left and top, and by
				// a full drag square plus one border unit in width and height, to cover the
				// handles. For example, a rect of (10,10,100,50) with a drag size of 8x8 and a
				// border of 2x2 gives (6,6,110,60).
				return new RectangleF(
						rect.X - pageDragSize.Width/2, 
						rect.Y - pageDragSize.Height/2, 
						rect.Width + pageDragSize.Width + pageBorderSize.Width,
						rect.Height + pageDragSize.Height + pageBorderSize.Height
					) ;
                }
                else
                {
                    SizeF pageBorderSize = (SizeF)DrawingFunctions.TransformSize(
                        CoordinateSpace.World,
                        CoordinateSpace.Device,
                        new DualSize(1, 1),
                        gfx
                    );
                    return new RectangleF(
                        rect.X,
                        rect.Y,
                        rect.Width + pageBorderSize.Width,
                        rect.Height + pageBorderSize.Height
                    );
                }
            }
            else
            {
                // Without a parent nothing is drawn (DrawSelectionBorder returns early), so there
                // is nothing to invalidate.
                return (RectangleF)DualRectangle.Empty;
            }
		}	
	
		#endregion

		#region Style Methods

		/// <summary>
		/// Clears all stlye overrides (locally applied formatting) for this object.
		/// </summary>
		[ComVisible(true)]
		public void ClearStyleOverrides() {
			_StyleOverrides.Clear() ;
		}

		/// <summary>
		/// Copies the style properties from the specified object into this one.  All
		/// local overrides are cleared, and replaced with properties resulting from the
		/// formatting of the new object.
		/// </summary>
		[ComVisible(true)]
		public void CopyStylePropertiesFrom(DiagramObject obj) {
			// Each assignment goes through this object's own setter. Values equal to this object's
			// applied style therefore remove the override rather than storing it. If the source
			// object lacks a capability, its reported Transparent or -1 is what gets copied.
			BorderColor = obj.BorderColor ;
			FillColor = obj.FillColor ;
			FontName = obj.FontName ;
			FontSize = obj.FontSize ;
			Bold = obj.Bold ;
			Italic = obj.Italic ;
			Underline = obj.Underline ;
			ForeColor = obj.ForeColor ;
			BorderWidth = obj.BorderWidth ;
			VerticalAlignment = obj.VerticalAlignment ;
			HorizontalAlignment = obj.HorizontalAlignment ;
		}

		/// <summary>
		/// Replace the applied styles with the override values
		/// </summary>
		[ComVisible(true)]
		public virtual void CommitOverridesToStyle() {
			// Writes every override into the applied style, which may be the document default for
			// this type. The overrides are then cleared. No StylePropertyChanged is raised.
			Style style = AppliedStyle ;
			if (_StyleOverrides.ContainsKey("border-color"))
				style.BorderColor = (Color)_StyleOverrides["border-color"] ;
			if (_StyleOverrides.ContainsKey("fill-color"))
				style.FillColor = (Color)_StyleOverrides["fill-color"] ;
			if (_StyleOverrides.ContainsKey("font-name"))
				style.FontName = (string)_StyleOverrides["font-name"] ;
			if (_StyleOverrides.ContainsKey("font-size"))
				style.FontSize = (float)_StyleOverrides["font-size"] ;
			if (_StyleOverrides.ContainsKey("font-bold"))
				style.Bold = (bool)_StyleOverrides["font-bold"] ;
			if (_StyleOverrides.ContainsKey("font-italic"))
				style.Italic = (bool)_StyleOverrides["font-italic"] ;
			if (_StyleOverrides.ContainsKey("font-underline"))
				style.Underline = (bool)_StyleOverrides["font-underline"] ;
			if (_StyleOverrides.ContainsKey("fore-color"))
				style.ForeColor = (Color)_StyleOverrides["fore-color"] ;
			if (_StyleOverrides.ContainsKey("border-width"))
				style.BorderWidth = (float)_StyleOverrides["border-width"] ;
			if (_StyleOverrides.ContainsKey("vertical-alignment"))
				style.VerticalAlignment = (StringAlignment)_StyleOverrides["vertical-alignment"] ;
			if (_StyleOverrides.ContainsKey("horizontal-alignment"))
				style.HorizontalAlignment = (StringAlignment)_StyleOverrides["horizontal-alignment"];
			_StyleOverrides.Clear();
		}
		#endregion

		#region Saveable Implementation
		/// <summary>
		/// Saves this object's values into the current object context.
		/// </summary>
		[ComVisible(true)]
		public override void CommitObjectData() {
			// Save annotation object
			Annotation annotation = new Annotation(this.ContainingDocument, this) ;
			
			// The annotation may be null for objects without one.
			annotation = this.ContainingDocument.GetAnnotation(this); // calls the method to grab the current annotation on the diagram object 
			
			AssociatedContext.SaveEntry("annotation", new ObjectReference(annotation, AssociatedContext.DocumentContext)) ;

			AssociatedContext.SaveEntry("size-width", new Scalar(ScalarType.Single, Size.Width.ToString(), AssociatedContext.DocumentContext)) ;
			AssociatedContext.SaveEntry("size-height", new Scalar(ScalarType.Single, Size.Height.ToString(), AssociatedContext.DocumentContext)) ;
			AssociatedContext.SaveEntry("is-locked", _IsLocked.ToString()) ;

			// Saved through the Name getter, which may fill _Name from the annotation first.
			AssociatedContext.SaveEntry("name", Name) ;

			AssociatedContext.SaveEntry("location-x", new Scalar(_Location.X, AssociatedContext.DocumentContext)) ;
			AssociatedContext.SaveEntry("location-y", new Scalar(_Location.Y, AssociatedContext.DocumentContext)) ;

			if ( _CustomStyle != null ) {
				AssociatedContext.SaveEntry("custom-style-name", new Scalar(_CustomStyle.Name, AssociatedContext.DocumentContext)) ;
			}
			// Only overrides are written, not the full applied style.
			SaveVersion3Styles() ;

			AssociatedContext.SaveEntry("parent", new ObjectReference((PersistableObject)_Parent, AssociatedContext.DocumentContext)) ;
			AssociatedContext.SaveEntry("can-be-selected", _CanBeSelected.ToString()) ;
			AssociatedContext.SaveEntry("allow-move", _AllowMove.ToString()) ;
			AssociatedContext.SaveEntry("interactionmap", new ObjectReference(_InteractionMap,AssociatedContext.DocumentContext));
		}

        /// <summary>
        /// Save style overrides for document versions 3 and later.
        /// </summary>
		private void SaveVersion3Styles() {
			KeyedDictionary styles = new KeyedDictionary(AssociatedContext.DocumentContext) ;
			AssociatedContext.SaveEntry("style-overrides", styles) ;

            if (_StyleOverrides.ContainsKey("border-color"))
                styles.SaveEntry("border-color", new Scalar(((Color)_StyleOverrides["border-color"]).ToArgb(), AssociatedContext.DocumentContext));
            if (_StyleOverrides.ContainsKey("fill-color"))
                styles.SaveEntry("fill-color", new Scalar(((Color)_StyleOverrides["fill-color"]).ToArgb(), AssociatedContext.DocumentContext));
            if (_StyleOverrides.ContainsKey("font-name"))
                styles.SaveEntry("font-name", (string)_StyleOverrides["font-name"]);
            if (_StyleOverrides.ContainsKey("font-size"))
                styles.SaveEntry("font-size", new Scalar(_StyleOverrides["font-size"], AssociatedContext.DocumentContext));
            if (_StyleOverrides.ContainsKey("font-bold"))
                styles.SaveEntry("font-bold", _StyleOverrides["font-bold"].ToString());
            if (_StyleOverrides.ContainsKey("font-italic"))
                styles.SaveEntry("font-italic", _StyleOverrides["font-italic"].ToString());
            if (_StyleOverrides.ContainsKey("font-underline"))
                styles.SaveEntry("font-underline", _StyleOverrides["font-underline"].ToString());
            if (_StyleOverrides.ContainsKey("fore-color"))
                styles.SaveEntry("fore-color", new Scalar(((Color)_StyleOverrides["fore-color"]).ToArgb(), AssociatedContext.DocumentContext));
            // The stored border width is snapped to one of -1, 1, 2, 3, 4 or 5. Negative values
            // become -1. Zero and 0.5 become 1. Anything else is floored, and a result outside the
            // set becomes 1. For example, 2.7 is saved as 2, 0.8 floors to 0 and is saved as 1,
            // and 7 is saved as 1. The in-memory override keeps the unsnapped value, so after a
            // save and reload the width can differ from what was set.
            if (_StyleOverrides.ContainsKey("border-width")) {
				// As of halver 1.5.4 (file format 3.7), we have to fix the border width to one of a number of select sizes.  I round
				// up to the nearest value larger than the one specified unless that value is set to 0, in which case I set it to
				// 1.
				float px = (float)_StyleOverrides["border-width"] ;
				float bw ;
				if ( px < 0 ) {
					bw = -1 ;
				} else if ( px == 0 ) {
					bw = 1 ;
				} else if ( px == 0.5 ) {
					bw = 1 ;
				} else {
					bw = (float)Math.Floor(px) ;
				}
				if ( bw != -1 && bw != 1 && bw != 2 && bw != 3 && bw != 4 && bw != 5 ) { 
					bw = 1 ;
				}
                styles.SaveEntry("border-width", new Scalar(bw, AssociatedContext.DocumentContext));
			}
            if (_StyleOverrides.ContainsKey("vertical-alignment"))
                styles.SaveEntry("vertical-alignment", AlignmentFunctions.GetString((StringAlignment)_StyleOverrides["vertical-alignment"]));
            if (_StyleOverrides.ContainsKey("horizontal-alignment"))
                styles.SaveEntry("horizontal-alignment", AlignmentFunctions.GetString((StringAlignment)_StyleOverrides["horizontal-alignment"]));

		}

		/// <summary>
		/// Loads styles for document versions 3 and later.
		/// </summary>
		private void LoadVersion3Styles() {
			KeyedDictionary styles = (KeyedDictionary)AssociatedContext.GetEntry("style-overrides") ;

			if ( styles.ContainsKey("border-color") ) {
				Color cl = Color.FromArgb((int) ((Scalar) styles.GetEntry("border-color")).Value) ;
				// Color.FromArgb returns an unnamed color, and Color equality also compares the
				// known-color identity. Mapping the stored transparent value back to
				// Color.Transparent lets checks such as FillColor != Color.Transparent in
				// GetBaseStyles treat it as transparent.
				if ( cl.ToArgb() == _TRANSPARENT_ARGB ) cl = Color.Transparent;
				_StyleOverrides["border-color"] = cl;
			}

			if ( styles.ContainsKey("fill-color") ) {
				Color cl = Color.FromArgb((int) ((Scalar) styles.GetEntry("fill-color")).Value) ;
				if ( cl.ToArgb() == _TRANSPARENT_ARGB )
					cl = Color.Transparent;
				_StyleOverrides["fill-color"] = cl;
			}

			if ( styles.ContainsKey("font-name") ) {
				_StyleOverrides["font-name"] = (string)((Scalar)styles.GetEntry("font-name")).Value ;
			}

			if ( styles.ContainsKey("font-size") ) {
				_StyleOverrides["font-size"] = (float)((Scalar)styles.GetEntry("font-size")).Value ;
			}

			if ( styles.ContainsKey("font-bold") ) {
				_StyleOverrides["font-bold"] = Boolean.Parse(((Scalar)styles.GetEntry("font-bold")).Value.ToString()) ;
			}

			if ( styles.ContainsKey("font-italic") ) {
				_StyleOverrides["font-italic"] = Boolean.Parse(((Scalar)styles.GetEntry("font-italic")).Value.ToString()) ;
			}

			if ( styles.ContainsKey("font-underline") ) {
				_StyleOverrides["font-underline"] = Boolean.Parse(((Scalar)styles.GetEntry("font-underline")).Value.ToString()) ;
			}

			if ( styles.ContainsKey("fore-color") ) {
				_StyleOverrides["fore-color"] = Color.FromArgb((int) ((Scalar) styles.GetEntry("fore-color")).Value) ;
			}

			if ( styles.ContainsKey("border-width") ) {
				_StyleOverrides["border-width"] = (float)((Scalar) styles.GetEntry("border-width")).Value ;
			}

			if ( styles.ContainsKey("vertical-alignment") ) {
				_StyleOverrides["vertical-alignment"] = AlignmentFunctions.GetStringAlignment((string)((Scalar) styles.GetEntry("vertical-alignment")).Value) ;
			}

			if ( styles.ContainsKey("horizontal-alignment") ) {
				_StyleOverrides["horizontal-alignment"] = AlignmentFunctions.GetStringAlignment((string)((Scalar) styles.GetEntry("horizontal-alignment")).Value) ;
			}
		}

		/// <summary>
		/// Loads styles for document versions 2 and earlier.  The older version of Halver
		/// did not store text color, border width, alignment, and many other properties.
		/// </summary>
		private void LoadVersion2Styles() {
			// Load style properties
			Color borderColor = Color.FromArgb((int)((Scalar)AssociatedContext.GetEntry("border-color")).Value) ;
			if ( borderColor.ToArgb() == _TRANSPARENT_ARGB ) borderColor = Color.Transparent ;
			Color fillColor = Color.FromArgb((int)((Scalar)AssociatedContext.GetEntry("fill-color")).Value) ;
			if ( fillColor.ToArgb() == _TRANSPARENT_ARGB ) fillColor = Color.Transparent ;
			string fontName = (string)((Scalar)AssociatedContext.GetEntry("font-name")).Value ;
			float fontSize = (float)((Scalar)AssociatedContext.GetEntry("font-size")).Value ;
			bool bold = bool.Parse(((Scalar)AssociatedContext.GetEntry("font-bold")).Value.ToString()) ;
			bool italic = bool.Parse(((Scalar)AssociatedContext.GetEntry("font-italic")).Value.ToString()) ;
			bool underline = bool.Parse(((Scalar)AssociatedContext.GetEntry("font-underline")).Value.ToString()) ;
			Color foreColor = Color.FromArgb((int)((Scalar)AssociatedContext.GetEntry("fore-color")).Value) ;
			float borderWidth = (float)((Scalar)AssociatedContext.GetEntry("border-width")).Value ;
			StringAlignment vertAlign = AlignmentFunctions.GetStringAlignment((string)((Scalar)AssociatedContext.GetEntry("vertical-alignment")).Value) ;
			StringAlignment horiAlign = AlignmentFunctions.GetStringAlignment((string)((Scalar)AssociatedContext.GetEntry("horizontal-alignment")).Value) ;

			// Emulate style checks with older version
			PersistableDocument template = AssociatedContext.DocumentContext.DocumentTemplate ;
			// Version 2 files stored every property. Only values that differ from the template's
			// default style become overrides, which keeps the same rule the setters keep.
			Style defaultStyle = template.GetDefaultStyle(TypeName) ;

			// Only add style overrides for those different than that of the template
			if ( defaultStyle.BorderColor.ToArgb() != borderColor.ToArgb() ) {
				_StyleOverrides["border-color"] = borderColor ;
			}
			if ( defaultStyle.FillColor.ToArgb() != fillColor.ToArgb() ) {
				_StyleOverrides["fill-color"] = fillColor ;
			}
			if ( !defaultStyle.FontName.Equals(fontName) ) {
				_StyleOverrides["font-name"] = fontName ;
			}
			if ( defaultStyle.FontSize != fontSize ) {
				_StyleOverrides["font-size"] = fontSize ;
			}
			if ( defaultStyle.Bold != bold ) {
				_StyleOverrides["font-bold"] = bold ;
			}
			if ( defaultStyle.Italic != italic ) {
				_StyleOverrides["font-italic"] = italic ;
			}
			if ( defaultStyle.Underline != underline ) {
				_StyleOverrides["font-underline"] = underline ;
			}
			if ( defaultStyle.ForeColor.ToArgb() != foreColor.ToArgb() ) {
				_StyleOverrides["fore-color"] = foreColor ;
			}
			if ( defaultStyle.BorderWidth != borderWidth ) {
				_StyleOverrides["border-width"] = borderWidth ;
			}
			if ( defaultStyle.VerticalAlignment != vertAlign ) {
				_StyleOverrides["vertical-alignment"] = vertAlign ;
			}
			if ( defaultStyle.HorizontalAlignment != horiAlign ) {
				_StyleOverrides["horizontal-alignment"] = horiAlign ;
			}
		}

		/// <summary>
		/// Loads this object from the associated data context.
		/// </summary>
		[ComVisible(true)]
		public override void LoadObjectData() {
			// Subscribed first so that link conversion runs only after all referenced objects have
			// been loaded.
			ContainingDocument.FinishedLoading += new EventHandler(this.ContainingDocument_FinishedLoading) ;

			// Load geometric properties
			_Location.X = (float)((Scalar)AssociatedContext.GetEntry("location-x")).Value ;
			_Location.Y = (float)((Scalar)AssociatedContext.GetEntry("location-y")).Value ;
			// (Size is loaded on a lazy basis by subclasses)

			// Load style properties
			_CustomStyle = (Style)((ObjectReference)AssociatedContext.GetEntry("custom-style"))?.ReferredObject ;

			// Load general properties
			if ( AssociatedContext.DocumentContext.DocumentVersion.Major < 3 ) {
				// File format prior to version 3
				LoadVersion2Styles() ;
				// Null here makes the Name getter fall back to the annotation label on first read.
				_Name = null ; // I'll get it lazily
			} else {
				// File format after version 3
				LoadVersion3Styles() ;
				if ( AssociatedContext.ContainsKey("name") ) { 
					_Name = (string)((Scalar)AssociatedContext.GetEntry("name")).Value ;
				} else {
					// Null lets the Name getter fall back to the annotation or to "".
					_Name = null ;
				}
			}

			// Resize boxes
			OrderedList resizeBoxes = (OrderedList)AssociatedContext.GetEntry("resize-boxes") ;
			foreach ( ObjectReference boxRef in resizeBoxes.Entries ) {
				AddResizeBox((ResizeBox)boxRef.ReferredObject) ;
			}

			// for forward compatibility - make sure put back in higher version of halver containnig-diagram (and not parent)
			ObjectReference ref2 = ((ObjectReference)AssociatedContext.GetEntry("containing-diagram"));
			// "containing-diagram" takes precedence over "parent" when both are present.
			if( ref2 !=null)
				_Parent= (IDiagramObjectContainer) ref2.ReferredObject ;
			
			// this is the real thing this code is used for the old version
			else
				_Parent =(IDiagramObjectContainer) ((ObjectReference)AssociatedContext.GetEntry("parent")).ReferredObject ;

			// Versions 3.1+ saves these
			Scalar refc = (Scalar)AssociatedContext.GetEntry("can-be-selected") ;
			// When the entry is absent, the value set by the constructor, true, is kept.
			if (refc != null ) 
				_CanBeSelected = Boolean.Parse(refc.Value.ToString()) ;

			Scalar refa = (Scalar)AssociatedContext.GetEntry("allow-move") ;
			if (refa != null ) 
				_AllowMove = Boolean.Parse(refa.Value.ToString()) ;

			Scalar refl = (Scalar)AssociatedContext.GetEntry("is-locked") ;
			if (refl != null ) 
				_IsLocked = Boolean.Parse(refl.Value.ToString()) ;

			
			// if default value is not save, must explicitly push out default values 
			AssociatedContext.SaveEntry("can-be-selected", _CanBeSelected.ToString()) ;
			AssociatedContext.SaveEntry("allow-move", _AllowMove.ToString()) ;

			// Link
			OrderedList links = (OrderedList)AssociatedContext.GetEntry("links") ;
			foreach ( ObjectReference linkRef in links.Entries ) {
				Link l = (Link)linkRef.ReferredObject ;
				_Links.Add(l) ;
				// Each loaded link forwards its first-target changes through this object's
				// FirstTargetChanged event.
				l.FirstTargetChanged += new EventHandler(this.Link_FirstTargetChanged) ;
			}

			ContainingDocument.CustomStylesRemoved += new StyleEventHandler(ContainingDocument_CustomStylesRemoved) ;
			// The interaction map is rebuilt on every load. Only the default events are created
			// here, and links are converted into it later, in ContainingDocument_FinishedLoading.
			_InteractionMap = new InteractionTreeMap (ContainingDocument) ;

			// Add default interactions
			if (!(this is ReferenceDiagramObject)) {
		
				// Add OnClick event
				//
				
				InteractionEvent ioc = new InteractionEvent(ContainingDocument);
				ioc.EventType = InteractionEventType.OnClick ;
				// OnClick is placed at index 0, which is the node
				// ContainingDocument_FinishedLoading looks up to attach converted links.
				_InteractionMap.AddNode(null, _InteractionMap.Tree, 0, ioc);

			}	
			
			// Only these three types get mouse-over and mouse-out events.
			if (this is ImageBox || this is RectangleObject || this is RichTextPanel) {
				// Add Onmouseover, Onmouseout events before order is important
				InteractionEvent ign = new InteractionEvent(ContainingDocument);
				ign.EventType = InteractionEventType.OnMouseOver ;
				// Indices 1 and 2 follow the OnClick node at 0, so mouse-over comes before
				// mouse-out.
				_InteractionMap.AddNode(null, _InteractionMap.Tree, 1, ign);

				InteractionEvent igo = new InteractionEvent(ContainingDocument);
				igo.EventType = InteractionEventType.OnMouseOut;
				_InteractionMap.AddNode(null, _InteractionMap.Tree, 2, igo);
			}
		}

		/// <summary>
		/// Runs once, after the whole document has loaded, so that link targets and pages are
		/// resolved before they are copied. Only the first link is converted. Each of its targets
		/// becomes one case under the OnClick event node, in target order.
		/// </summary>
		private void ContainingDocument_FinishedLoading(object sender, EventArgs e) {
			// Instantiate subordinate item tree from link information.  Added new interaction
			// classes to support multiple actions/conditional actions in a file format v3.1+
			
			ContainingDocument.FinishedLoading -= new EventHandler(this.ContainingDocument_FinishedLoading) ;

			Link editingLink = GetEditingLink() ;
			if ( editingLink != null ) {

				// Iterate thru the list of old links and copy over their values to 
				// OnClick interaction and the appropriate actions and conditional actions.
				//
				
				_InteractionMap.GetEvent(InteractionEventType.OnClick);
				Node eventNode = _InteractionMap.GetEventNode(InteractionEventType.OnClick);
				        
				// Without an OnClick node there is nowhere to attach the converted cases, so the
				// conversion is skipped.
				if ( eventNode == null ) return ;
				
				// convert linktargets into conditional actions
				foreach ( Target t in editingLink.Targets ) {
					// A leaf node has no children, so index 0 is used. Otherwise the case is
					// appended at Children.Length, which keeps cases in the same order as the old
					// targets.
					Node target = _InteractionMap.AddNode(null, eventNode, eventNode.IsLeafNode ? 0 :  eventNode.Children.Length,
						new InteractionCase(ContainingDocument){Description=t.Text.Length>0?t.Text:"Case"});
					
					// Flag mapping: no window flags gives a current-window link. CloseWindow
					// together with RedirectMainWindow gives a parent-window link. NewWindow gives
					// a popup. RedirectMainWindow without CloseWindow, and not NewWindow, adds no
					// link action, so such a case ends up empty.
					if (!t.NewWindow && !t.RedirectMainWindow && !t.CloseWindow) {
						// change page current  window


						InteractionLinkCurrentAction ia = new InteractionLinkCurrentAction(ContainingDocument);
						ia.Target.TargetIsPage = t.TargetIsPage;
						if ( t.TargetIsPage ){
							ia.Target.TargetPage = t.TargetPage ;
						}else{
							ia.Target.Hyperlink = t.Hyperlink ;
						}
						_InteractionMap.AddNode(null, target, 0, ia);
					} else if ( t.CloseWindow && t.RedirectMainWindow ){ // close window new window and main window now
					
						// change page in main/ parent window 
						InteractionLinkParentAction ipa = new InteractionLinkParentAction(ContainingDocument);
						ipa.Target.TargetIsPage = t.TargetIsPage;

						if ( t.TargetIsPage ) {
							ipa.Target.TargetPage = t.TargetPage ;
						}else{
							ipa.Target.Hyperlink = t.Hyperlink ;
						}
						_InteractionMap.AddNode(null, target, 0, ipa);
					} else if ( t.NewWindow == true )
					{
						// window popup
						InteractionLinkPopupAction igpopup = new InteractionLinkPopupAction(ContainingDocument);
						igpopup.Target.TargetIsPage = t.TargetIsPage;

						if ( t.TargetIsPage ){
							igpopup.Target.TargetPage = t.TargetPage ;
						}else{
							igpopup.Target.Hyperlink = t.Hyperlink ;
						}
						igpopup.Popup.PopupCenterWindow = t.PopupCenterWindow;
						igpopup.Popup.PopupHeight = t.PopupHeight;
						igpopup.Popup.PopupIsResizable = t.PopupIsResizable;
						igpopup.Popup.PopupLeft = t.PopupLeft;
						igpopup.Popup.PopupShowDirectories = t.PopupShowDirectories;
						igpopup.Popup.PopupShowLocation = t.PopupShowLocation;
						igpopup.Popup.PopupShowMenubar = t.PopupShowMenubar;
						igpopup.Popup.PopupShowScrollbars = t.PopupShowScrollbars;
						igpopup.Popup.PopupShowStatus = t.PopupShowStatus;
						igpopup.Popup.PopupShowToolbar = t.PopupShowToolbar;
						igpopup.Popup.PopupTop = t.PopupTop;
						igpopup.Popup.PopupWidth = t.PopupWidth;						

						_InteractionMap.AddNode(null, target, 0, igpopup);
					}
					// The close action is appended after any link action already added to the
					// case, so the navigation comes before the close.
					if ( t.CloseWindow ){
						InteractionCloseCurrentAction ic = new InteractionCloseCurrentAction(ContainingDocument);

						_InteractionMap.AddNode(null, target, target.IsLeafNode ? 0 :  target.Children.Length, ic);
					}
				}
			}
		}

		#endregion

		#region Link methods

		/// <summary>
		/// Returns whether this diagram object has any links applied.
		/// </summary>
		[ComVisible(true)]
		public bool HasLinks(bool checkTargets) {
			if ( _Links.Count == 0 ) {
				return false ;
			} else {
				if ( checkTargets ) {
					// With checkTargets, only the first link's targets are examined.
					Link editingLink = (Link)_Links[0] ;
					if ( editingLink.Targets.Length > 0 )
						return true ;
					else
						return false ;
				} else {
					return true ;
				}
			}
		}

		/// <summary>
		/// Gets the first link associated with this object, or null if none exist.
		/// </summary>
		/// <returns>The first link associated with this diagram object.</returns>
		[ComVisible(true)]
		public Link GetEditingLink() {
			// Only the first link is ever the one being edited.
			if ( HasLinks(false) ) {
				return (Link)_Links[0] ;
			} else {
				return null ;
			}
		}

		/// <summary>
		/// Creates a new link for this object.
		/// </summary>
		/// <returns>The new link created.</returns>
		[ComVisible(true)]
		public Link AddLink() {
			Link l = new Link(ContainingDocument, this) ;
			return AddLink(l) ;
		}
		
		/// <summary>
		/// Adds the specified link to this object.
		/// </summary>
		/// <returns>The link added.</returns>
		[ComVisible(true)]
		public Link AddLink(Link l) {
			// The link is subscribed to, and FirstTargetChanged is raised, even when this is not
			// the first link.
			_Links.Add(l) ;
			l.FirstTargetChanged += new EventHandler(this.Link_FirstTargetChanged) ;
			OnFirstTargetChanged(EventArgs.Empty) ;
			return l ;
		}

		/// <summary>
		/// Removes the current link.
		/// </summary>
		[ComVisible(true)]
		public void RemoveLink() {
			// Removes every link, not only the first, and notifies listeners once.
			_Links.Clear() ;
			OnFirstTargetChanged(EventArgs.Empty) ;
		}

		#endregion
		#region Event Handler Implementations
		/// <summary>
		/// Re-raises a link's change as this object's own event, with the same arguments.
		/// </summary>
		private void Link_FirstTargetChanged(object sender, EventArgs e) {
			OnFirstTargetChanged(e) ;
		}

		private void ContainingDocument_CustomStylesRemoved(object sender, StyleEventArgs e) {
			// Reference comparison: only the exact style instance that was removed is detached.
			// Going through the property raises CustomStyleChanged, and the object falls back to
			// the default style.
			if ( CustomStyleApplied && (object)e.Style == (object)CustomStyle ) {
				CustomStyle = null ;
			}
		}

		#endregion
		#endregion
	}
}
