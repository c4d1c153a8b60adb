/*
 * Draws a diagram shape whose outline is one of several flowchart forms, picked by a type value,
 * and can link the shape to a page package whose name it shows as its text. Linking goes through
 * SetReferencePagePackageId, which unhooks the name-change handler from the old package, stores
 * the new id and hooks the new package. Hooking copies the package name into RichTextPanel and
 * raises OnDataChanged. Loading sets the id field directly and defers hooking to OnLoadComplete.
 * Rendering builds outline, fill and extra-line paths in shape-local coordinates, fills first,
 * then strokes the border and extra lines with one pen.
 */
#region

using System;
using System.Collections;
using System.Drawing.Design;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;
using Quaratia.DocumentModel.DiagramEditor;
using Quaratia.Platform.Drawing;
using Quaratia.DocumentModel.Saving;

#endregion

namespace Quaratia.DocumentModel.Objects {
    internal class FlowShape : ShapeBase {
        /// <summary>
        /// Selects the outline Render builds; persisted as an int under "flow-shape-type", and
        /// until set or loaded it holds the enum's zero value.
        /// </summary>
        private FlowShapeType _FlowShapeType;

        /// <summary>
        /// Guid.Empty means no linked page, and ReferencePagePackageInfo then yields null.
        /// </summary>
        private Guid _ReferencePagePackageId = Guid.Empty;
        [ComVisible(true)]
        public Guid ReferencePagePackageId {
            [ComVisible(true)]
            get{ return _ReferencePagePackageId;}
        }
        [ComVisible(true)]
        public PackageInfo ReferencePagePackageInfo {
            [ComVisible(true)]
            get {
                // Resolves only when an id is set and the parent document, which must be a
                // DesignDocument for this cast, still contains that page package; an id for a
                // package no longer present gives null instead of a lookup.
                if( _ReferencePagePackageId != Guid.Empty && ((DesignDocument)ParentDocument).ContainsPagePackageId( _ReferencePagePackageId)) {
                    PackageInfo packageInfo = ParentDocument.GetPackageInfo( _ReferencePagePackageId);
                    return packageInfo;
                }
                return null;
            }
        }
        [ComVisible(true)]
        public void SetReferencePagePackageId(Guid id) {
            // Detaching must run before the field changes, because DettachReferencePageEvent finds
            // the package through the stored id; reversing the order would leave the handler on
            // the old package, which would keep overwriting this shape's text.
            DettachReferencePageEvent();
            _ReferencePagePackageId = id;
            AttachReferencePageEvent();
        }
        /// <summary>
        /// When the id resolves, the shape text is replaced with the package name immediately and a
        /// data change is raised; an unresolvable id leaves the text as it is and subscribes
        /// nothing.
        /// </summary>
        private void AttachReferencePageEvent() {
            PackageInfo packageInfo = this.ReferencePagePackageInfo;
            if( packageInfo != null) {
                RichTextPanel.Text = packageInfo.PackageName;
                OnDataChanged( EventArgs.Empty);
                packageInfo.PackageNameChanged += new EventHandler(ReferencePage_PackageNameChanged);
            }
        }
        private void DettachReferencePageEvent() {
            PackageInfo packageInfo = this.ReferencePagePackageInfo;
            if( packageInfo != null) {
                // Unsubscribing with a fresh delegate works because delegates compare equal by
                // target and method.
                packageInfo.PackageNameChanged -= new EventHandler(ReferencePage_PackageNameChanged);
            }
        }
        private void ReferencePage_PackageNameChanged (object sender, EventArgs e) {
            // Re-resolves through the stored id rather than using sender, so if the id no longer
            // resolves the text is left untouched.
            PackageInfo packageInfo = this.ReferencePagePackageInfo;
            if( packageInfo != null) {
                RichTextPanel.Text = packageInfo.PackageName;
                OnDataChanged( EventArgs.Empty);
            }
        }

        /// <summary>
        /// Neither constructor hooks a page; that happens through SetReferencePagePackageId or
        /// after loading in OnLoadComplete.
        /// </summary>
        public FlowShape( PackageObject owner) :base( owner) {
        }
        public FlowShape( PackageObject owner, Guid id) : base( owner, id) {
        }
        [ComVisible(true)]
        public override void Dispose() {
            // Unhooking resolves the package through ParentDocument, so it is skipped once that
            // document is already disposed.
            if( !ParentDocument.Disposed) {
                DettachReferencePageEvent();
            }
            base.Dispose();
        }

        #region proprties
                [ComVisible(true)]
        public FlowShapeType FlowShapeType {
            [ComVisible(true)]
            get { return _FlowShapeType; }
            [ComVisible(true)]
            set { _FlowShapeType = value; }
        }

        protected override string ShapeName {
            // The shape's name text comes from the current flow shape type, so changing
            // FlowShapeType changes it too.
            get{ return FlowShapeTypeFunctions.GetFlowShapeTypeString( _FlowShapeType);}
        }
        [ComVisible(true)]
        public override string TypeName {
            [ComVisible(true)]
            get { return "Quaratia:DiagramObject:FlowShape"; }
        }
        [ComVisible(true)]
        public override string FriendlyTypeName {
            [ComVisible(true)]
            get { return International.Local.GetString( "Flow Shape"); }
        }
        #endregion

        #region rendering
        [ComVisible(true)]
        public override void Render(DiagramRenderingContext ctx){
            // Graphics contexts use the private path-based drawing, HTML contexts go to the base
            // HTML renderer, and every context type still reaches base.Render(ctx) afterwards.
            if( ctx.Type == DiagramRenderType.Graphics)
                Render( (IGraphics)ctx.Context);
            else if( ctx.Type == DiagramRenderType.Html)
                base.Render( (HtmlRenderingContext)ctx.Context);
            //base.Render shoud be called in the last
            base.Render( ctx);
        }

        private void Render( IGraphics gfx) {
            // Draws into the shape's own Rectangle.
            Render( gfx, Rectangle);
        }

        /// <summary>
        /// After the translate, every point is local, running from 0 to Width and 0 to Height. path
        /// is the outline, fillPath is filled, borderPath is stroked, and each entry of extraLines
        /// is an open path that is stroked with the border pen but never filled.
        /// </summary>
        private void Render(IGraphics gfx, AxRectangleF rect) {
            IGraphicsState state = gfx.Save();
            gfx.TranslateTransform(rect.X, rect.Y);

            AxGraphicsPath path = new AxGraphicsPath();
            AxGraphicsPath borderPath = null;
            AxGraphicsPath fillPath = null;
            AxGraphicsPath borderPath4Actor = null;
            ArrayList extraLines = new ArrayList();
            float lineLength;
            switch (this._FlowShapeType) {
            case FlowShapeType.Rectangle:
                path.AddLine(new AxPointF(0, 0), new AxPointF(rect.Width, 0));
                path.AddLine(new AxPointF(rect.Width, 0), new AxPointF(rect.Width, rect.Height));
                path.AddLine(new AxPointF(rect.Width, rect.Height), new AxPointF(0, rect.Height));
                path.AddLine(new AxPointF(0, rect.Height), new AxPointF(0, 0));

                borderPath = (AxGraphicsPath)path.Clone();
                fillPath = (AxGraphicsPath)path.Clone();
                break;
            case FlowShapeType.Rounded:
                // Corner radius is 15% of the shorter side: a 100×40 shape gives 40 × 0.3 / 2 = 6,
                // so each corner arc sits in a 12×12 box.
                lineLength = (float)(Math.Min(rect.Height, rect.Width) * 0.3) / 2;
                path.AddArc(0, 0, 2 * lineLength, 2 * lineLength, 180, 90);
                path.AddLine(lineLength, 0, rect.Width - lineLength, 0);
                path.AddArc(rect.Width - 2 * lineLength, 0, 2 * lineLength, 2 * lineLength, 270, 90);
                path.AddLine(rect.Width, lineLength, rect.Width, rect.Height - lineLength);
                path.AddArc(rect.Width - 2 * lineLength, rect.Height - 2 * lineLength, 2 * lineLength,
                    2 * lineLength, 0, 90);
                path.AddLine(rect.Width - lineLength, rect.Height, lineLength, rect.Height);
                path.AddArc(0, rect.Height - 2 * lineLength, 2 * lineLength, 2 * lineLength, 90, 90);
                path.CloseFigure();

                borderPath = (AxGraphicsPath)path.Clone();
                fillPath = (AxGraphicsPath)path.Clone();
                break;
            case FlowShapeType.BeveledRectangle:
                lineLength = (float)Math.Min(rect.Width, rect.Height);
                // Corner cut is 15% of the shorter side: 200×80 gives a 12-unit bevel on each
                // corner.
                float line = lineLength*0.15f;

                path.AddLine(0, line, line, 0);
                path.AddLine(line, 0, rect.Width - line, 0);
                path.AddLine(rect.Width - line, 0, rect.Width, line);
                path.AddLine(rect.Width, line, rect.Width,
                    rect.Height - line);
                path.AddLine(rect.Width , rect.Height - line, rect.Width - line, rect.Height);
                path.AddLine(rect.Width - line, rect.Height, line, rect.Height);
                path.AddLine(line, rect.Height, 0, rect.Height - line);
                path.CloseFigure();

                borderPath = (AxGraphicsPath)path.Clone();
                fillPath = (AxGraphicsPath)path.Clone();
                break;
            case FlowShapeType.Diamond:
                path.AddLine(0, rect.Height/2, rect.Width/2, 0);
                path.AddLine(rect.Width/2, 0, rect.Width, rect.Height/2);
                path.AddLine(rect.Width, rect.Height/2, rect.Width/2, rect.Height);
                // Only three edges are added; CloseFigure draws the fourth from the bottom point
                // back to the left midpoint.
                path.CloseFigure();

                borderPath = (AxGraphicsPath)path.Clone();
                fillPath = (AxGraphicsPath)path.Clone();
                break;
            case FlowShapeType.File:
                lineLength = (float)Math.Min(rect.Width, rect.Height);
                // The folded corner is 20% of the shorter side; its fold lines go into extraLines,
                // so they are stroked but not part of the filled outline.
                float lineLength1 = lineLength*0.2f;

                path.AddLine(0, 0, rect.Width - lineLength1, 0);
                path.AddLine(rect.Width - lineLength1, 0, rect.Width, lineLength1);
                path.AddLine(rect.Width, lineLength1, rect.Width, rect.Height);
                path.AddLine(rect.Width, rect.Height, 0, rect.Height);
                path.CloseFigure();

                borderPath4Actor = new AxGraphicsPath();
                borderPath4Actor.AddLine(rect.Width - lineLength1, 0, rect.Width - lineLength1, lineLength1);
                borderPath4Actor.AddLine(rect.Width - lineLength1, lineLength1, rect.Width, lineLength1);
                extraLines.Add(borderPath4Actor);

                borderPath = path.Clone();                
                fillPath = (AxGraphicsPath)path.Clone();
                break;
            case FlowShapeType.Bracket:
                lineLength = (float)Math.Min(rect.Width, rect.Height);
                // Bracket arms are 10% of the shorter side, e.g. 5 for 100×50. The left bracket is
                // the border path and the right one an extra line, while fillPath is the whole
                // rectangle, so the area between brackets is filled with no top or bottom edge
                // drawn.
                float lineLength2 = lineLength*0.1f;

                path.AddLine(lineLength2, 0, 0, 0);
                path.AddLine(0, 0, 0, rect.Height);
                path.AddLine(0, rect.Height, lineLength2, rect.Height);

                borderPath4Actor = new AxGraphicsPath();
                borderPath4Actor.AddLine(rect.Width - lineLength2, 0, rect.Width, 0);
                borderPath4Actor.AddLine(rect.Width, 0, rect.Width, rect.Height);
                borderPath4Actor.AddLine(rect.Width, rect.Height, rect.Width - lineLength2, rect.Height);
                extraLines.Add(borderPath4Actor);

                borderPath = (AxGraphicsPath)path.Clone();
                fillPath = new AxGraphicsPath();
                fillPath.AddLine(new AxPointF(0, 0), new AxPointF(rect.Width, 0));
                fillPath.AddLine(new AxPointF(rect.Width, 0), new AxPointF(rect.Width, rect.Height));
                fillPath.AddLine(new AxPointF(rect.Width, rect.Height), new AxPointF(0, rect.Height));
                fillPath.AddLine(new AxPointF(0, rect.Height), new AxPointF(0, 0));
                break;
            case FlowShapeType.Semicircle:
                // The ellipse box is twice the height, and the 180° sweep from 180° covers its
                // upper half, so the curve spans the shape and the flat edge lies on y = Height.
                path.AddArc(0, 0, rect.Width, rect.Height*2, 180, 180);
                path.CloseFigure();

                borderPath = (AxGraphicsPath)path.Clone();
                fillPath = (AxGraphicsPath)path.Clone();
                break;
            case FlowShapeType.Triangle:
                path.AddLine(0, rect.Height, rect.Width/2, 0);
                path.AddLine(rect.Width/2, 0, rect.Width, rect.Height);
                path.CloseFigure();

                borderPath = (AxGraphicsPath)path.Clone();
                fillPath = (AxGraphicsPath)path.Clone();
                break;
            case FlowShapeType.Trapezoid:
                lineLength = (float)Math.Min(rect.Width, rect.Height);
                // Top edge is inset on both sides by 30% of the shorter side: 100×50 gives 15.
                float lineLength3 = lineLength*0.3f;

                path.AddLine(0, rect.Height, lineLength3, 0);
                path.AddLine(lineLength3, 0, rect.Width - lineLength3, 0);
                path.AddLine(rect.Width - lineLength3, 0, rect.Width, rect.Height);
                path.CloseFigure();

                borderPath = (AxGraphicsPath)path.Clone();
                fillPath = (AxGraphicsPath)path.Clone();
                break;
            case FlowShapeType.Ellipse:
                path.AddEllipse(0, 0, rect.Width, rect.Height);

                borderPath = path.Clone();
                fillPath = path.Clone();
                break;
            case FlowShapeType.Hexagon:
                lineLength = (float)Math.Min(rect.Width, rect.Height);
                // Both side points sit at half height, with the top and bottom edges inset by 30%
                // of the shorter side.
                float lineLength4 = lineLength*0.3f;

                path.AddLine(0, rect.Height/2, lineLength4, 0);
                path.AddLine(lineLength4, 0, rect.Width - lineLength4, 0);
                path.AddLine(rect.Width - lineLength4, 0, rect.Width, rect.Height/2);
                path.AddLine(rect.Width, rect.Height/2, rect.Width - lineLength4, rect.Height);
                path.AddLine(rect.Width - lineLength4, rect.Height, lineLength4, rect.Height);
                path.CloseFigure();

                borderPath = (AxGraphicsPath)path.Clone();
                fillPath = (AxGraphicsPath)path.Clone();
                break;
            case FlowShapeType.Parallelogram:
                lineLength = (float)Math.Min(rect.Width, rect.Height);
                // The top edge is shifted right by 30% of the shorter side relative to the bottom
                // edge.
                float lineLength5 = lineLength*0.3f;

                path.AddLine(0, rect.Height, lineLength5, 0);
                path.AddLine(lineLength5, 0, rect.Width, 0);
                path.AddLine(rect.Width, 0, rect.Width - lineLength5, rect.Height);
                path.CloseFigure();

                borderPath = (AxGraphicsPath)path.Clone();
                fillPath = (AxGraphicsPath)path.Clone();
                break;
            case FlowShapeType.Actor:
                lineLength = (float)Math.Min(rect.Width, rect.Height);
                // Unit u is 20% of the shorter side. For 50×100: u = 10, head diameter 20 centred
                // at the top, arms at y = 30 across the full width, and middle = max(40, 100 − 25)
                // = 75. The body runs from y = 20 to 75, and the legs go from (5, 100) to (25, 75)
                // to (45, 100). Only the head is in fillPath.
                float lineLength6 = lineLength * 0.2f;

                path.AddEllipse((rect.Width - 2 * lineLength6)/2, 0, (lineLength6*2), (lineLength6*2));
                borderPath = (AxGraphicsPath)path.Clone();
                fillPath = (AxGraphicsPath)path.Clone();

                borderPath4Actor = new AxGraphicsPath();
                borderPath4Actor.AddLine(new AxPointF(0, lineLength6*3), new AxPointF(rect.Width, lineLength6*3));
                extraLines.Add(borderPath4Actor);

                float middle = Math.Max(lineLength6*4, rect.Height-lineLength6*2.5f);
                AxGraphicsPath extraPath2 = new AxGraphicsPath();
                extraPath2.AddLine(new AxPointF(rect.Width / 2, lineLength6*2), new AxPointF(rect.Width / 2, middle));
                extraLines.Add(extraPath2);

                AxGraphicsPath extraPath3 = new AxGraphicsPath();
                extraPath3.AddLine(new AxPointF(lineLength * 0.1f, rect.Height), new AxPointF(rect.Width / 2, middle));
                extraPath3.AddLine(new AxPointF(rect.Width / 2, middle), new AxPointF(rect.Width - lineLength * 0.1f, rect.Height));
                extraLines.Add(extraPath3);
                break;
            case FlowShapeType.Database:
                lineLength = (float)Math.Min(rect.Width, rect.Height);
                // The cap ellipse height is 2u, with u being 20% of the shorter side. The outline
                // runs along the lower half of the bottom ellipse, up the left side and over the
                // upper half of the top ellipse, and CloseFigure draws the right side. The lower
                // half of the top ellipse is added as an extra line to show the lid's front edge.
                float lineLength7 = lineLength*0.2f;

                path.AddArc(0, rect.Height - 2*lineLength7, rect.Width, lineLength7*2, 0, 180);
                
                path.AddLine(0, rect.Height-lineLength7, 0, lineLength7);
                path.AddArc(0, 0, rect.Width, lineLength7*2, 180, 180);
                path.CloseFigure();

                borderPath = (AxGraphicsPath)path.Clone();

                fillPath = (AxGraphicsPath)path.Clone();

                borderPath4Actor = new AxGraphicsPath();
                borderPath4Actor.AddArc(0, 0, rect.Width, lineLength7*2, 0, 180);
                extraLines.Add(borderPath4Actor);
                break;
            }

            gfx.AxSmoothingMode = AxSmoothingMode.AntiAlias;


            // The fill is drawn before any border so the border strokes lie on top of it; the fill
            // brush is sized to the shape rectangle.
            AxBrush fillBrush = Fill.GetBrush( rect);
            gfx.FillPath( fillBrush, fillPath);
            gfx.DrawPath(new AxPen( fillBrush, 1), fillPath);
            fillBrush.Dispose();
            fillPath.Dispose();
            
            // Border brush bounds start at the local origin and are enlarged by twice BorderWidth
            // in each dimension.
            AxBrush brush = BorderFill.GetBrush( new AxRectangleF( 0, 0, rect.Width + 2 * BorderWidth, rect.Height + 2 * BorderWidth));

            // A negative BorderWidth skips the border and all extra lines, so File folds, Bracket
            // right arms, Actor limbs and the Database lid edge are not drawn either; the graphics
            // state is restored before this early return.
            if( BorderWidth < 0) {
                //don't draw the border
                gfx.Restore( state);
                borderPath.Dispose();
                if (borderPath4Actor != null) {
                    borderPath4Actor.Dispose();
                }
                path.Dispose();
                return;
            }
            AxSizeF worldBorderSize1;
            AxPen pen;
            // A positive width is converted to a world-space size and its Width is used for the
            // pen; zero gives a pen of width 0.
            if(BorderWidth>0){
                worldBorderSize1=GetWorldBorderSize();
                pen=new AxPen( brush,worldBorderSize1.Width);
            }
            else {
                pen = new AxPen( brush, 0);
            }
            if (this.LinePattern != ConnectorLineStyle.None) {
                pen.DashCap = AxDashCap.Round;
                // Table entries are either a predefined AxDashStyle or, if not, cast to a float
                // array used as a custom dash pattern.
                object pattern = Connector.ConnectorStyleToDashStyle[this.LinePattern];
                if (pattern is AxDashStyle) {
                    pen.DashStyle = (AxDashStyle)pattern;
                } else {
                    pen.DashStyle = AxDashStyle.Custom;
                    pen.DashPattern = (float[])pattern;
                }
            }

            gfx.DrawPath( pen, borderPath);

            borderPath.Dispose();
            // Extra lines use the same pen and dash style as the border.
            foreach (AxGraphicsPath extraPath in extraLines) {
                gfx.DrawPath(pen, extraPath);
                extraPath.Dispose();
            }
            path.Dispose();
            brush.Dispose();
            pen.Dispose();

            // Restores the transform so later drawing on gfx is not offset by the translate.
            gfx.Restore( state);
        }
        #endregion rendering
        #region data io
        [ComVisible(true)]
        public override void CommitObjectData() {
            // The entry keys written here must match those read in LoadObjectData.
            base.CommitObjectData();
            AssociatedContext.SaveEntry("flow-shape-type", new Scalar((int)_FlowShapeType));
            // The id is written even when it is Guid.Empty, tagged with the page package type
            // name.
            AssociatedContext.SaveEntry("reference-page-package-id", new PackageId(_ReferencePagePackageId, "Quaratia:Page"));
        }
        [ComVisible(true)]
        public override void LoadObjectData() {
            base.LoadObjectData();
            // Sets the fields directly instead of going through SetReferencePagePackageId, so no
            // handler is hooked and no text is refreshed until OnLoadComplete.
            _FlowShapeType = (FlowShapeType)((int)((Scalar)AssociatedContext.GetEntry("flow-shape-type")).Value);
            PackageId id = (PackageId)AssociatedContext.GetEntry("reference-page-package-id").ConvertTo(typeof(PackageId));
            _ReferencePagePackageId = id.Value;
        }

        #endregion

        protected override void OnLoadComplete( EventArgs e) {
            base.OnLoadComplete (e);
            // Once loading completes, hooks the linked page, refreshes the text from its current
            // name and raises a data change; nothing happens if the stored id does not resolve.
            AttachReferencePageEvent();
        }
    }
}
