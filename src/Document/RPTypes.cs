/*
 * Defines the core value and wrapper types of the public document API. RPObject holds a
 * document-model PersistableObject and hands out typed views of it. The package-info, master-info
 * and widget classes read each property from that wrapped object on demand instead of copying it.
 * When an RPWidget is constructed it builds a tree of wrappers: it converts each child diagram
 * object through a type switch and links each child back to its parent. It also keeps the child
 * list, annotation and interaction for later lookups such as ParentDiagram and footnote numbering.
 * RPSize is a value type around a float size with componentwise arithmetic.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Quaratia.Platform.Drawing;
using Quaratia.DocumentModel;
using Quaratia.Document.Utils;
using Quaratia.Document.Widgets;

namespace Quaratia.Document
{
	// size is a reserved keyword in F#
	public struct RPSize
	{
		public RPSize(float width, float height)
		{
            this._InnerSize = new AxSizeF(width, height);
		}

		public float Height 
		{ 
			get { return _InnerSize.Height; } 
			set { _InnerSize.Height = value; }		
		}
		
		public float Width 
		{ 
			get { return _InnerSize.Width; } 
			set { _InnerSize.Width = value; }		
		}

        public bool IsEmpty
        {
            get { return _InnerSize.IsEmpty; }
        }

        public static RPSize Empty
        {
            get { return RPSize.Convert(AxSizeF.Empty); }
        }

        public override string ToString()
        {
            return _InnerSize.ToString();
        }

        /// <summary>
        /// The integer AxSize overload widens each dimension to float. Empty is built from
        /// AxSizeF.Empty through this float overload.
        /// </summary>
        internal static RPSize Convert(AxSizeF sf)
        {
            return new RPSize(sf.Width, sf.Height);
        }

        internal static RPSize Convert(AxSize s)
        {
            return new RPSize(s.Width, s.Height);
        }

        /// <summary>
        /// Both operators work component by component. For example, (3,4) + (1,2) gives (4,6) and
        /// (3,4) - (1,2) gives (2,2). Nothing clamps the result, so subtraction can produce
        /// negative dimensions.
        /// </summary>
        public static RPSize operator+(RPSize p1, RPSize p2)
        {
            return new RPSize(p1.Width + p2.Width, p1.Height + p2.Height);
        }

        public static RPSize operator-(RPSize p1, RPSize p2)
        {
            return new RPSize(p1.Width - p2.Width, p1.Height - p2.Height);
        }

        /// <summary>
        /// Hashing and equality both defer to the inner AxSizeF, so two sizes that compare equal
        /// also hash alike.
        /// </summary>
        public override int GetHashCode()
        {
            return _InnerSize.GetHashCode();
        }

        public override bool Equals(object o)
        {
            RPSize other;
            // Unboxing a null or a boxed value of any other type throws, and the catch turns that
            // into a false result instead of an exception.
            try { other = (RPSize)o; } catch { return false; }
            return this._InnerSize == other._InnerSize;
        }
    
        public static bool operator ==(RPSize s1, RPSize s2) { return s1._InnerSize == s2._InnerSize; }
        public static bool operator !=(RPSize s1, RPSize s2) { return s1._InnerSize != s2._InnerSize; }

        private AxSizeF _InnerSize;
    }

	public class RPObject
	{
		PersistableObject _WrappedObject;

		internal RPObject(PersistableObject obj)
		{
			_WrappedObject = obj;
		}

		internal PersistableObject WrappedObject
		{
			get { return _WrappedObject; }
		}

		/// <summary>
		/// A new handle is created on each read from the wrapped object's UniqueIdentifier, so
		/// handles should be compared by value rather than by reference.
		/// </summary>
		public RPObjectHandle ObjectHandle
		{
			get { return new RPObjectHandle(WrappedObject.UniqueIdentifier); }
		}
        
        /// <summary>
        /// Uses an as-cast, so it returns null when the wrapped object is not a T. Callers that
        /// dereference the result depend on the wrapper having been built around the matching model
        /// type.
        /// </summary>
        internal T GetObjectTypedAs<T>() where T : PersistableObject
        {
            return WrappedObject as T;
        }
	}

    public class RPPackageInfo : RPObject
    {
        internal RPPackageInfo(PackageInfo info) : base(info)
        {
        }

        public RPPackageHandle PackageHandle
        {get {
                PackageInfo info = GetObjectTypedAs<PackageInfo>();
                return new RPPackageHandle(info.PackageId);
        }}

        public string PackageName
        {get {
                PackageInfo info = GetObjectTypedAs<PackageInfo>();
                return info.PackageName;
        }}

        /// <summary>
        /// Lazy iterator, run again on every enumeration. Only strong package dependencies that
        /// resolve to a package whose type name is exactly "Quaratia:Master" are yielded. Ids that
        /// do not resolve are skipped. A master listed twice is yielded twice.
        /// </summary>
        public IEnumerable<RPPackageHandle> UsedMasters
        {
            get {
                PackageInfo info = GetObjectTypedAs<PackageInfo>();
                foreach (ObjectDependency dependency in info.Dependencies)
                {
                    if (dependency.DependencyType == ObjectDependencyType.StrongPackage)
                    {
                        PackageInfo depInfo = info.ParentDocument.GetPackageInfo(dependency.DependencyId);
                        if (depInfo != null && depInfo.PackageTypeName.Equals("Quaratia:Master"))
                            yield return new RPPackageHandle(dependency.DependencyId);
                    }
                }
            }    
        }
    }

    public class RPMasterPackageInfo : RPPackageInfo
    {
        internal RPMasterPackageInfo(MasterPackageInfo mpi) : base(mpi)
        {
        }

        /// <summary>
        /// Only Background and CustomWidget have their own public values. Every other model mode,
        /// including any not named here, maps to Normal.
        /// </summary>
        RPMasterMode GetMode(MasterMode mm)
        {
            switch (mm)
            {
                case MasterMode.Background:
                    return RPMasterMode.Background;
                case MasterMode.CustomWidget:
                    return RPMasterMode.CustomWidget;
                default:
                    return RPMasterMode.Normal;
            }
        }

        public bool HasCircularReference
        {
            get
            {
                MasterPackageInfo mpi = GetObjectTypedAs<MasterPackageInfo>();
                return mpi.HasCircularChain();
            }
        }

        public RPMasterMode Mode
        {
            get
            {
                MasterPackageInfo mpi = GetObjectTypedAs<MasterPackageInfo>();
                return GetMode(mpi.Mode);
            }
        }
    }

    public abstract class RPWidget : RPObject, IRPWidgetContainer
	{
        private IRPWidgetContainer _Parent;
        private List<RPWidget> _Widgets;
        private RPAnnotation _Annotation;
        private RPInteraction _Interaction;

		/// <summary>
		/// Children are wrapped before the annotation and the interaction. Annotation and
		/// Interaction stay null unless the model object is annotated or has links, and those null
		/// fields are what IsAnnotated and HasInteraction test.
		/// </summary>
		internal RPWidget(DiagramObject dObj) : base(dObj)
		{
            PopulateWidgets();
            if (dObj.IsAnnotated)
            {
                _Annotation = new RPAnnotation(dObj.Annotation);
            }
            if (dObj.HasLinks())
            {
                _Interaction = new RPInteraction(dObj.InteractionMap);
            }
		}

        /// <summary>
        /// The checks run top to bottom and the first match wins, so a model type that derives from
        /// another listed type takes the earlier branch. Three shape kinds all map to RPShape. A
        /// type that matches no branch yields null, which PopulateWidgets skips, so such objects
        /// never appear in Widgets.
        /// </summary>
        internal static RPWidget GetWrappedObject(DiagramObject obj)
        {
            RPWidget ret = null;
            if (obj is Quaratia.DocumentModel.Objects.Button)
                ret = new RPButton((Quaratia.DocumentModel.Objects.Button)obj);
            else if (obj is Quaratia.DocumentModel.Objects.Checkbox)
                ret = new RPCheckbox((Quaratia.DocumentModel.Objects.Checkbox)obj);
            else if (obj is Quaratia.DocumentModel.Objects.Connector)
                ret = new RPConnector((Quaratia.DocumentModel.Objects.Connector)obj);
            else if (obj is Quaratia.DocumentModel.Objects.ComboBox)
                ret = new RPDropDownList((Quaratia.DocumentModel.Objects.ComboBox)obj);
            else if (obj is Quaratia.DocumentModel.Objects.DynamicPanel)
                ret = new RPDynamicPanel((Quaratia.DocumentModel.Objects.DynamicPanel)obj);
            else if (obj is Quaratia.DocumentModel.Objects.HorizontalLine)
                ret = new RPHorizontalLine((Quaratia.DocumentModel.Objects.HorizontalLine)obj);
            else if (obj is Quaratia.DocumentModel.Objects.Hyperlink)
                ret = new RPHyperlink((Quaratia.DocumentModel.Objects.Hyperlink)obj);
            else if (obj is Quaratia.DocumentModel.Objects.ImageBox)
                ret = new RPImage((Quaratia.DocumentModel.Objects.ImageBox)obj);
            else if (obj is Quaratia.DocumentModel.Objects.ImageMapRegion)
                ret = new RPImageMapRegion((Quaratia.DocumentModel.Objects.ImageMapRegion)obj);
            else if (obj is Quaratia.DocumentModel.Objects.InlineFrame)
                ret = new RPInlineFrame((Quaratia.DocumentModel.Objects.InlineFrame)obj);
            else if (obj is Quaratia.DocumentModel.Objects.ListBox)
                ret = new RPListbox((Quaratia.DocumentModel.Objects.ListBox)obj);
            else if (obj is Quaratia.DocumentModel.Objects.ReferenceDiagramObject)
                ret = new RPMasterInstance((Quaratia.DocumentModel.Objects.ReferenceDiagramObject)obj);
            else if (obj is Quaratia.DocumentModel.Objects.MenuObject)
                ret = new RPMenu((Quaratia.DocumentModel.Objects.MenuObject)obj);
            else if (obj is Quaratia.DocumentModel.Objects.RadioButton)
                ret = new RPRadioButton((Quaratia.DocumentModel.Objects.RadioButton)obj);
            else if (obj is Quaratia.DocumentModel.Objects.RectangleObject)
                ret = new RPShape((Quaratia.DocumentModel.Objects.RectangleObject)obj);
            else if (obj is Quaratia.DocumentModel.Objects.ButtonShape)
                ret = new RPShape((Quaratia.DocumentModel.Objects.ButtonShape)obj);
            else if (obj is Quaratia.DocumentModel.Objects.FlowShape)
                ret = new RPShape((Quaratia.DocumentModel.Objects.FlowShape)obj);
            else if (obj is Quaratia.DocumentModel.Objects.Table)
                ret = new RPTable((Quaratia.DocumentModel.Objects.Table)obj);
            else if (obj is Quaratia.DocumentModel.Objects.TableCell)
                ret = new RPTableCell((Quaratia.DocumentModel.Objects.TableCell)obj);
            else if (obj is Quaratia.DocumentModel.Objects.TextArea)
                ret = new RPTextArea((Quaratia.DocumentModel.Objects.TextArea)obj);
            else if (obj is Quaratia.DocumentModel.Objects.TextBox)
                ret = new RPTextbox((Quaratia.DocumentModel.Objects.TextBox)obj);
            else if (obj is Quaratia.DocumentModel.Objects.RichTextPanel)
                ret = new RPTextPanel((Quaratia.DocumentModel.Objects.RichTextPanel)obj);
            else if (obj is Quaratia.DocumentModel.Objects.VerticalLine)
                ret = new RPVerticalLine((Quaratia.DocumentModel.Objects.VerticalLine)obj);
            else if (obj is Quaratia.DocumentModel.Objects.TreeNodeObject)
                ret = new RPTreeNode((Quaratia.DocumentModel.Objects.TreeNodeObject)obj);
            return ret;
        }
        
        /// <summary>
        /// PopulateWidgets calls this on the parent while it wraps the children. A widget created
        /// any other way keeps a null parent until this runs.
        /// </summary>
        internal void SetParent(IRPWidgetContainer container)
        { _Parent = container; }

        public IRPWidgetContainer Parent
        { get { return _Parent; } }

        public string Name
        {get {
            DiagramObject dObj = this.GetObjectTypedAs<DiagramObject>();
            return dObj.Name;
        }}

        public RPDiagram ParentDiagram
        {get {
                IRPWidgetContainer container = this;
                // Starts from this widget itself and climbs the Parent links. The first RPDiagram
                // found is returned, and reaching a container with no parent gives null.
                while (container != null)
                {
                    if (container is RPDiagram)
                        return (RPDiagram)container;
                    container = ((RPWidget)container).Parent;
                }
                return null;
            }}

        public IEnumerable<RPWidget> Widgets
        {
            get { return this._Widgets; }
        }

        /// <summary>
        /// Searches direct children only, comparing each child's handle to the id in a linear scan.
        /// Grandchildren are not visited, and no match returns null.
        /// </summary>
        internal RPWidget GetChildWidgetById(Guid id)
        {
            foreach (RPWidget widget in Widgets)
                if (widget.ObjectHandle.Value == id)
                    return widget;
            return null;
        }

        private void PopulateWidgets()
        {
            this._Widgets = new List<RPWidget>();
            // Objects that are not diagram-object containers get an empty list rather than null,
            // so Widgets and HasChildren still work for leaf widgets.
            IDiagramObjectContainer container = (GetObjectTypedAs<DiagramObject>() as IDiagramObjectContainer);
            if (container != null)
            {
                foreach (DiagramObject childObject in container.DiagramObjects)
                {
                    RPWidget wrapper = RPWidget.GetWrappedObject(childObject);
                    if (wrapper == null)
                        continue;
                    // Setting the parent here is what lets ParentDiagram and FootnoteNumber climb
                    // from a nested widget up to its diagram.
                    wrapper.SetParent(this);
                    _Widgets.Add(wrapper);
                }
            }
        }

        /// <summary>
        /// Counts only wrapped children, so model children whose types GetWrappedObject does not
        /// recognize are not counted.
        /// </summary>
        public bool HasChildren
        { get { return _Widgets.Count > 0; } }

        public bool HasInteraction
        { get { return this._Interaction != null; } }

        public RPInteraction Interaction
        { get { return _Interaction; } }

		/// <summary>
		/// Rectangular objects report their own rectangle, connectors report the box that bounds
		/// them, and any other kind reports RPRectangle.Empty.
		/// </summary>
		public RPRectangle Rectangle
		{get {
                DiagramObject dObj = this.GetObjectTypedAs<DiagramObject>();
                var rdObj = (dObj as Quaratia.DocumentModel.Objects.RectangularDiagramObject);
                if (rdObj != null)
                    return RPRectangle.Convert(rdObj.Rectangle);
                var conObj = dObj as Quaratia.DocumentModel.Objects.Connector;
                if (conObj != null)
                    return RPRectangle.Convert(conObj.BoundingRectangle);
                return RPRectangle.Empty;
		}}

        public bool IsAnnotated
        { get { return _Annotation != null; } }

        public RPAnnotation Annotation
        { get { return _Annotation; } }

        /// <summary>
        /// Only plain-text objects and selection buttons carry a Disabled flag. Every other widget
        /// reports itself as enabled.
        /// </summary>
        public bool Enabled
        {get {
            DiagramObject dObj = this.GetObjectTypedAs<DiagramObject>();
            if (dObj is Quaratia.DocumentModel.Objects.PlainTextObject)
            {
                Quaratia.DocumentModel.Objects.PlainTextObject ptObj = (Quaratia.DocumentModel.Objects.PlainTextObject)dObj;
                return !ptObj.Disabled;
            }
            if (dObj is Quaratia.DocumentModel.Objects.SelectionButton)
            {
                Quaratia.DocumentModel.Objects.SelectionButton sbObj = (Quaratia.DocumentModel.Objects.SelectionButton)dObj;
                return !sbObj.Disabled;
            }
            return true;
        }}

        /// <summary>
        /// Returns the widget's position in its diagram's annotation link list, counted from one.
        /// The first entry gives 1, the third gives 3, and a widget not in the list gives -1.
        /// </summary>
        public int FootnoteNumber
        { get {
                RPDiagram diagram = this.ParentDiagram;
                Diagram dObj = diagram.GetObjectTypedAs<Diagram>();
                DiagramObject thisObj = this.GetObjectTypedAs<DiagramObject>();
                int ind = dObj.AnnLinkList.IndexOf(thisObj);
                if (ind < 0)
                    return -1;
                return ind + 1;
        }}

        /// <summary>
        /// Non-rectangular objects have no tooltip here and yield an empty string rather than null.
        /// </summary>
        public string ToolTip
        { get {
                DiagramObject dObj = this.GetObjectTypedAs<DiagramObject>();
                var rdObj = (dObj as Quaratia.DocumentModel.Objects.RectangularDiagramObject);
                if (rdObj != null)
                    return rdObj.ToolTip;
                return "";
        }}

        /// <summary>
        /// Both overloads pass the same helper a lambda that saves the rendered image in the chosen
        /// format, one to a stream and the other to a file path.
        /// </summary>
        public void GetScreenshot(System.IO.Stream s, RPImageFormat format = RPImageFormat.Png, bool showFootnotes = false)
        {
            GetScreenshotHelper(x => x.Save(s, format.ToAxImageFormat()), format, showFootnotes);
        }

        public void GetScreenshot(String filename, RPImageFormat format = RPImageFormat.Png, bool showFootnotes = false)
        {
            GetScreenshotHelper(x=>x.Save(filename, format.ToAxImageFormat()), format, showFootnotes);
        }

        private void GetScreenshotHelper(Action<IImage> savingFunc, RPImageFormat format, bool showFootnotes)
        {
            DiagramObject obj = this.GetObjectTypedAs<DiagramObject>();
            // Only rectangular diagram objects are rendered. For any other kind nothing is written
            // to the stream or file, and no exception is raised.
            if (obj is Quaratia.DocumentModel.Objects.RectangularDiagramObject)
            {
                var image = Utils.DrawingFunctions.RenderObjectBitmap((Quaratia.DocumentModel.Objects.RectangularDiagramObject)obj, showFootnotes);
                savingFunc(image);
                // The bitmap is released right after saving, because the caller receives only the
                // encoded output.
                image.Dispose();
            }
        }

        public RPColor LineColor
        { get {
                var fill = this.GetObjectTypedAs<DiagramObject>().Style.BorderFill;
                return GetColorFromFill(fill);
        }}

        /// <summary>
        /// A linear gradient yields the color of its first stop, and a gradient with no stops falls
        /// through to the later checks. A solid fill yields its own color. Any other fill,
        /// including null, gives white.
        /// </summary>
        private RPColor GetColorFromFill(Fill fill)
        { 
            if (fill is LinearGradientFill)
            {
                var gfill = fill as LinearGradientFill;
                foreach (var stop in gfill.Stops)
                    return stop.StopColor.ToRPColor();
            }
            if (fill is SolidFill)
                return ((SolidFill)fill).Color.ToRPColor();
            return AxColor.White.ToRPColor();
        }

        public RPColor FillColor
        { get {
                var fill = this.GetObjectTypedAs<DiagramObject>().Style.Fill;
                return GetColorFromFill(fill);
        }}

        public string FontName
        {get {
            DiagramObject obj = this.GetObjectTypedAs<DiagramObject>();
            return obj.Style.FontName;
        }}

        public float FontSize
        {get {
            DiagramObject obj = this.GetObjectTypedAs<DiagramObject>();
            return obj.Style.FontSize;
        }}

        public bool Bold
        {get {
            DiagramObject obj = this.GetObjectTypedAs<DiagramObject>();
            return obj.Style.Bold;
        }}

        public bool Italic
        {get {
            DiagramObject obj = this.GetObjectTypedAs<DiagramObject>();
            return obj.Style.Italic;
        }}

        public bool Underline
        {get {
            DiagramObject obj = this.GetObjectTypedAs<DiagramObject>();
            return obj.Style.Underline;
        }}

        public RPColor ForeColor
        { get {
                var fill = this.GetObjectTypedAs<DiagramObject>().Style.ForeGroundFill;
                return GetColorFromFill(fill);
        }}

        public float LineWidth
        {get {
            DiagramObject obj = this.GetObjectTypedAs<DiagramObject>();
            return obj.Style.BorderWidth;
        }}

        public RPStringAlignment VerticalAlignment
        {get {
            DiagramObject obj = this.GetObjectTypedAs<DiagramObject>();
            return obj.Style.VerticalAlignment.ToRPStringAlignment();
        }}

        public RPStringAlignment HorizontalAlignment
        {get {
            DiagramObject obj = this.GetObjectTypedAs<DiagramObject>();
            return obj.Style.HorizontalAlignment.ToRPStringAlignment();
        }}

        public Pair<RPLineEnding, RPLineEnding> LineEnds
        {get {
            DiagramObject obj = this.GetObjectTypedAs<DiagramObject>();
            var ap = obj.LineEnds;
            // Each end of the model's pair is converted separately, and First and Second keep
            // their order.
            return new Pair<RPLineEnding, RPLineEnding>(RPLineEndingFunctions.GetLineEnding(ap.First), RPLineEndingFunctions.GetLineEnding(ap.Second));
        }}

        public RPLinePattern LinePattern
        {get {
            DiagramObject obj = this.GetObjectTypedAs<DiagramObject>();
            ConnectorLineStyle s = obj.Style.LinePattern;
            return RPLinePatternFunctions.GetLinePattern(s);
        }}
	}
}
