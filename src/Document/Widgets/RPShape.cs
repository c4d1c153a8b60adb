/*
 * Shape widget wrapper that classifies the wrapped rectangle-based object into an RPShapeType
 * once, at construction, and can render a rollover picture. Plain rectangle objects become
 * Rectangle. Button and flow shapes map their own enum value to the matching RPShapeType. Any
 * other subtype, or an enum value with no case, leaves the field at the default value of
 * RPShapeType. HasRollover looks for a non-empty mouse-over style. GetRolloverScreenshot copies a
 * button shape, sets a state style on the copy from its mouse-over style, and renders the copy
 * inside a temporary diagram.
 */
using Quaratia.DocumentModel.Objects;
using Quaratia.DocumentModel;
using Quaratia.Platform.Drawing;
using Quaratia.Platform.Win32;
using Quaratia.Document.Utils;

namespace Quaratia.Document.Widgets
{
    public class RPShape : RPWidget
    {
        internal RPShape(RectangleObjectBase r)
            : base(r)
        {
            // The type is computed only here, so a change to the underlying shape after
            // construction is not seen by ShapeType.
            SetShapeType();
        }

        void SetShapeType()
        {
            var ro = GetObjectTypedAs<RectangleObjectBase>();
            if (ro is RectangleObject)
            {
                _ShapeType = RPShapeType.Rectangle;
            }
            else if (ro is ButtonShape)
            {
                ButtonShape bs = (ButtonShape) ro;
                // A button value with no case below leaves _ShapeType at its default.
                switch (bs.ButtonShapeType)
                {
                    case ButtonShapeType.Rectangle:
                        _ShapeType = RPShapeType.Rectangle;
                        break;
                    // Rounded maps to RoundedRectangle, and flow shapes use the same member, so
                    // buttons and flow shapes report rounded corners alike.
                    case ButtonShapeType.Rounded:
                        _ShapeType = RPShapeType.RoundedRectangle;
                        break;
                    case ButtonShapeType.RoundedTop:
                        _ShapeType = RPShapeType.RoundedTop;
                        break;
                    case ButtonShapeType.RoundedBottom:
                        _ShapeType = RPShapeType.RoundedBottom;
                        break;
                    case ButtonShapeType.RoundedLeft:
                        _ShapeType = RPShapeType.RoundedLeft;
                        break;
                    case ButtonShapeType.RoundedRight:
                        _ShapeType = RPShapeType.RoundedRight;
                        break;
                    case ButtonShapeType.TabLeft:
                        _ShapeType = RPShapeType.TabLeft;
                        break;
                    case ButtonShapeType.TabRight:
                        _ShapeType = RPShapeType.TabRight;
                        break;
                    case ButtonShapeType.TabBottomLeft:
                        _ShapeType = RPShapeType.TabBottomLeft;
                        break;
                    case ButtonShapeType.TabBottomRight:
                        _ShapeType = RPShapeType.TabBottomRight;
                        break;
                    case ButtonShapeType.Placeholder:
                        _ShapeType = RPShapeType.Placeholder;
                        break;
                    case ButtonShapeType.TriangleUp:
                        _ShapeType = RPShapeType.TriangleUp;
                        break;
                    case ButtonShapeType.TriangleRight:
                        _ShapeType = RPShapeType.TriangleRight;
                        break;
                    case ButtonShapeType.TriangleDown:
                        _ShapeType = RPShapeType.TriangleDown;
                        break;
                    case ButtonShapeType.TriangleLeft:
                        _ShapeType = RPShapeType.TriangleLeft;
                        break;
                    case ButtonShapeType.Ellipse:
                        _ShapeType = RPShapeType.Ellipse;
                        break;
                }
            }
            else if (ro is FlowShape)
            {
                FlowShape fs = (FlowShape) ro;
                // Flow shape values map mostly one to one; Rounded again becomes RoundedRectangle.
                switch (fs.FlowShapeType)
                {
                    case FlowShapeType.Rectangle:
                        _ShapeType = RPShapeType.Rectangle;
                        break;
                    case FlowShapeType.Rounded:
                        _ShapeType = RPShapeType.RoundedRectangle;
                        break;
                    case FlowShapeType.BeveledRectangle:
                        _ShapeType = RPShapeType.BeveledRectangle;
                        break;
                    case FlowShapeType.Diamond:
                        _ShapeType = RPShapeType.Diamond;
                        break;
                    case FlowShapeType.File:
                        _ShapeType = RPShapeType.File;
                        break;
                    case FlowShapeType.Bracket:
                        _ShapeType = RPShapeType.Bracket;
                        break;
                    case FlowShapeType.Semicircle:
                        _ShapeType = RPShapeType.Semicircle;
                        break;
                    case FlowShapeType.Triangle:
                        _ShapeType = RPShapeType.Triangle;
                        break;
                    case FlowShapeType.Trapezoid:
                        _ShapeType = RPShapeType.Trapezoid;
                        break;
                    case FlowShapeType.Ellipse:
                        _ShapeType = RPShapeType.Ellipse;
                        break;
                    case FlowShapeType.Hexagon:
                        _ShapeType = RPShapeType.Hexagon;
                        break;
                    case FlowShapeType.Parallelogram:
                        _ShapeType = RPShapeType.Parallelogram;
                        break;
                    case FlowShapeType.Actor:
                        _ShapeType = RPShapeType.Actor;
                        break;
                    case FlowShapeType.Database:
                        _ShapeType = RPShapeType.Database;
                        break;
                    // Unlisted flow values leave _ShapeType unchanged, the same as for buttons.
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Written only by SetShapeType during construction.
        /// </summary>
        RPShapeType _ShapeType;

        public RPShapeType ShapeType { get { return _ShapeType;} }

        public bool HasRollover
        {
            // This checks any diagram object, while GetRolloverScreenshot renders only a
            // ButtonShape, so a non-button shape can report a rollover and still get null from
            // that method.
            get { var ro = GetObjectTypedAs<DiagramObject>(); return !Style.IsNullOrEmpty(ro[StyleState.MouseOver]); }
        }

        public IImage GetRolloverScreenshot()
        {
            var ro = GetObjectTypedAs<RectangleObjectBase>();
            var bs = ro as ButtonShape;
            // A non-button shape, or a button without a mouse-over style, returns null.
            if (bs != null && !Style.IsNullOrEmpty(bs[StyleState.MouseOver]))
            {
                // The temporary diagram shares the original's owner and hosts the copy so it can
                // be rendered; it is disposed once the bitmap exists.
                var dgm = new Diagram(ro.Owner);
                // The copy is restyled instead of the original, so the shape in the document keeps
                // its own styles.
                var bsCopy = (ButtonShape)bs.Copy(bs.Owner);
                // The copy's state style is set from its mouse-over style before it is rendered.
                bsCopy.SetStateStyle(bsCopy[StyleState.MouseOver], null);
                dgm.DiagramObjects.Add(bsCopy);

                var rslt = Utils.DrawingFunctions.RenderObjectBitmap(bsCopy, false);
                dgm.Dispose();
                return rslt;
            }
            return null;
        }
    }
}
