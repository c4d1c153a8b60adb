/*
 * Diagram shape drawn as a button with a selectable outline: a plain or rounded rectangle, a
 * rectangle rounded on one side, a slanted tab, a triangle, an ellipse, or a crossed placeholder.
 * ButtonShapeType picks the outline. Render builds it as geometry paths in the shape's local
 * coordinates, fills it with Fill, and then strokes a border path using BorderFill, BorderWidth
 * and LinePattern. Tab outlines are laid out once for the top-left case and mirrored by
 * ScaleAndTranslatePoints for the other three. The outline type is saved as an integer alongside
 * the base shape data, and GetBitmapWithText produces an image of the shape with its text
 * optionally drawn on top.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using Quaratia.DocumentModel.DiagramEditor;
using Quaratia.Platform;
using Quaratia.Platform.Drawing;
using Quaratia.DocumentModel.Saving;

namespace Quaratia.DocumentModel.Objects
{
    /// <summary>
    /// Representes a shape that behaves like a button. It can be rectanglular, round or oval.
    /// </summary>
	internal class ButtonShape : ShapeBase
	{
        /// <summary>
        /// Backing field; its default value 0 is also what LoadObjectData uses when no saved type
        /// exists.
        /// </summary>
        private ButtonShapeType _ButtonShapeType;

        /// <summary>
        /// Puts the initial caption into the text panel; the id overload leaves the text to be
        /// filled by loading.
        /// </summary>
        public ButtonShape(PackageObject owner, string text = "")
            : base(owner)
        {
            RichTextPanel.Text = text;
        }

        public ButtonShape(PackageObject owner, System.Guid id)
            : base(owner, id)
        {
        }

        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public ButtonShapeType ButtonShapeType
        {
            [System.Runtime.InteropServices.ComVisibleAttribute(true)]
            get
            {
                return _ButtonShapeType;
            }
            [System.Runtime.InteropServices.ComVisibleAttribute(true)]
            set
            {
                // Raises ButtonShapeTypeChanged on every assignment, even when the value is
                // unchanged.
                _ButtonShapeType = value;
                OnButtonShapeTypeChanged(EventArgs.Empty);
            }
        }

        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public override string TypeName
        {
            get { return "Quaratia:DiagramObject:ButtonShape"; }
        }

        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public override string FriendlyTypeName
        {
            get { return Quaratia.International.Local.GetString("Button Shape"); }
        }

        protected override string ShapeName
        {
            // Name string for the current outline, taken from ButtonShapeTypeFunctions.
            get { return ButtonShapeTypeFunctions.GetButtonShapeTypeString(_ButtonShapeType); }
        }

        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public override IDictionary<string, ConnectorPoint> ConnectorPoints
        {
            // A button shape offers no connector points.
            [System.Runtime.InteropServices.ComVisibleAttribute(true)]
            get { return null; }
        }


        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public override void Render(DiagramRenderingContext ctx)
        {
            // Graphics contexts get the path drawing below and Html contexts get the base HTML
            // rendering; in every case, including any other type, base.Render(ctx) runs
            // afterwards.
            switch (ctx.Type)
            {
                case DiagramRenderType.Graphics:
                    Render((IGraphics)ctx.Context);
                    break;
                case DiagramRenderType.Html:
                    base.Render((HtmlRenderingContext)ctx.Context);
                    break;
            }

            base.Render(ctx);
        }

        private void Render(IGraphics gfx)
        {
            // Draws within the shape's own Rectangle.
            Render(gfx, Rectangle);
        }

        private void Render(IGraphics gfx, AxRectangleF rect)
        {
            // The saved state is restored on both exits, which undoes the translation and any clip
            // exclusions made for the placeholder text.
            IGraphicsState state = gfx.Save();

            // After this translation every path is built in local coordinates running from (0,0)
            // to (Width, Height).
            gfx.TranslateTransform(rect.X, rect.Y);
            // Construct shape path
            var interiorPath = new AxGraphicsPath();
            // exteriorPath is a closed copy that gets filled; linePath is stroked as the border
            // and may stay open on one side; subPaths holds extra strokes drawn with the border
            // pen.
            AxGraphicsPath linePath = null;
            AxGraphicsPath exteriorPath = null;
            var subPaths = new List<AxGraphicsPath>();

            // CornerRadius is only a starting value: the rounded cases clamp it and the tab cases
            // replace it.
            float radius = CornerRadius;
            var matrix = new AxMatrix();
            var shapeType = ButtonShapeType;

            switch (shapeType)
            {
                case ButtonShapeType.Rectangle:
                    interiorPath.AddLine(new AxPointF(0, 0), new AxPointF(rect.Width, 0));
                    interiorPath.AddLine(new AxPointF(rect.Width, 0), new AxPointF(rect.Width, rect.Height));
                    interiorPath.AddLine(new AxPointF(rect.Width, rect.Height), new AxPointF(0, rect.Height));
                    interiorPath.CloseFigure();
                    // The figure is closed before cloning, so the border goes all the way round.
                    linePath = interiorPath.Clone();
                    exteriorPath = interiorPath.Clone();
                    break;
                case ButtonShapeType.Rounded:
                    // The radius is capped at half the smaller side: CornerRadius 30 on a 100 by
                    // 40 box gives 20, which makes the short ends full semicircles.
                    radius = (float)Math.Min(radius, Math.Min(rect.Height, rect.Width) * 0.5);
                    // Walks clockwise from the top-left corner, with each 90-degree arc joining
                    // two straight sides.
                    interiorPath.AddArc(0, 0, 2 * radius, 2 * radius, 180, 90);
                    interiorPath.AddLine(radius, 0, rect.Width - radius, 0);
                    interiorPath.AddArc(rect.Width - 2 * radius, 0, 2 * radius, 2 * radius, 270, 90);
                    interiorPath.AddLine(rect.Width, radius, rect.Width, rect.Height - radius);
                    interiorPath.AddArc(rect.Width - 2 * radius, rect.Height - 2 * radius, 2 * radius, 2 * radius, 0, 90);
                    interiorPath.AddLine(rect.Width - radius, rect.Height, radius, rect.Height);
                    interiorPath.AddArc(0, rect.Height - 2 * radius, 2 * radius, 2 * radius, 90, 90);
                    interiorPath.CloseFigure();
                    linePath = interiorPath.Clone();
                    exteriorPath = interiorPath.Clone();
                    break;
                case ButtonShapeType.RoundedTop:
					// Only the top corners are rounded, so the cap uses the full height and half
					// the width: CornerRadius 30 on a 100 by 20 box gives 20.
					radius = (float)Math.Min(radius, Math.Min(rect.Height, rect.Width * 0.5));
                    // Starts at the bottom-left and ends at the bottom-right, which leaves the
                    // bottom edge out of the open path.
                    interiorPath.AddLine(0, rect.Height, 0, radius);
                    interiorPath.AddArc(0, 0, 2 * radius, 2 * radius, 180, 90);
                    interiorPath.AddLine(radius, 0, rect.Width - radius, 0);
                    interiorPath.AddArc(rect.Width - 2 * radius, 0, 2 * radius, 2 * radius, 270, 90);
                    interiorPath.AddLine(rect.Width, radius, rect.Width, rect.Height);
                    // Cloned before CloseFigure, so the border omits the bottom edge while the
                    // filled exterior is closed.
                    linePath = interiorPath.Clone();
                    interiorPath.CloseFigure();
                    exteriorPath = interiorPath.Clone();
                    break;
                case ButtonShapeType.RoundedBottom:
					// Same clamp as RoundedTop; the path runs from the top-right around the bottom
					// to the top-left, so the top edge stays unstroked.
					radius = (float)Math.Min(radius, Math.Min(rect.Height, rect.Width * 0.5));
                    interiorPath.AddLine(rect.Width, 0, rect.Width, rect.Height - radius);
                    interiorPath.AddArc(rect.Width - 2 * radius, rect.Height - 2 * radius, 2 * radius, 2 * radius, 0, 90);
                    interiorPath.AddLine(rect.Width - radius, rect.Height, radius, rect.Height);
                    interiorPath.AddArc(0, rect.Height - 2 * radius, 2 * radius, 2 * radius, 90, 90);
                    interiorPath.AddLine(0, rect.Height - radius, 0, 0);
                    linePath = interiorPath.Clone();
                    interiorPath.CloseFigure();
                    exteriorPath = interiorPath.Clone();
                    break;
                case ButtonShapeType.RoundedLeft:
					// For left or right rounding, the cap is half the height and the full width.
					radius = (float)Math.Min(radius, Math.Min(rect.Height * 0.5, rect.Width));
                    interiorPath.AddLine(rect.Width, rect.Height, radius, rect.Height);
                    interiorPath.AddArc(0, rect.Height - 2 * radius, 2 * radius, 2 * radius, 90, 90);
                    interiorPath.AddLine(0, rect.Height - radius, 0, radius);
                    interiorPath.AddArc(0, 0, 2 * radius, 2 * radius, 180, 90);
                    interiorPath.AddLine(radius, 0, rect.Width, 0);
                    // Here the right edge is left unstroked; RoundedRight below leaves the left
                    // edge open instead.
                    linePath = interiorPath.Clone();
                    interiorPath.CloseFigure();
                    exteriorPath = interiorPath.Clone();
                    break;
                case ButtonShapeType.RoundedRight:
					radius = (float)Math.Min(radius, Math.Min(rect.Height * 0.5, rect.Width));
                    interiorPath.AddLine(0, 0, rect.Width - radius, 0);
                    interiorPath.AddArc(rect.Width - 2 * radius, 0, 2 * radius, 2 * radius, 270, 90);
                    interiorPath.AddLine(rect.Width, radius, rect.Width, rect.Height - radius);
                    interiorPath.AddArc(rect.Width - 2 * radius, rect.Height - 2 * radius, 2 * radius, 2 * radius, 0, 90);
                    interiorPath.AddLine(rect.Width - radius, rect.Height, 0, rect.Height);
                    linePath = interiorPath.Clone();
                    interiorPath.CloseFigure();
                    exteriorPath = interiorPath.Clone();
                    break;
                case ButtonShapeType.TabLeft:
                case ButtonShapeType.TabRight:
                case ButtonShapeType.TabBottomLeft:
                case ButtonShapeType.TabBottomRight:
                    // Tab geometry scales with the height alone: the corner radius is 10% and the
                    // slope fillet 30% of Height, and the left edge is slanted at 50 degrees.
                    radius = (float)(rect.Height * 0.1);
                    float filletWidth = (float)(rect.Height * 0.3);
                    // Horizontal run of a 50-degree edge rising the full height: a Height of 20
                    // gives about 16.78.
                    float lineLength = (float)(rect.Height / Math.Tan((float)(50 * 3.1415926535 / 180)));
                    List<AxPointF> points = new List<AxPointF>();
                    // Point where the slanted edge meets the fillet: with Height 20 the fillet is
                    // 6, so dip is about (16.78 - 4.60, 6 * 0.357) = (12.18, 2.14).
                    AxPointF dip = new AxPointF(lineLength - filletWidth * (float)Math.Sin((float)(50 * 3.1415926535 / 180)), filletWidth * (1 - (float)Math.Cos((float)(50 * 3.1415926535 / 180))));
                    // Three layouts follow, chosen by width: the full tab when the fillet and
                    // corner fit, a slope with a flat top when only the slope fits, and a bare
                    // triangle when the slope alone is wider than the box.
                    if (dip.X < rect.Width)
                    {
                        points.Add(new AxPointF(0, rect.Height));
                        points.Add(dip);
                        // The full layout needs room for the fillet and the corner after the dip:
                        // about 12.18 + 6 + 2 = 20.18 for Height 20.
                        if ((dip.X + filletWidth + radius) < rect.Width)
                        {
                            // Indices 2 and 5 are the top-left corners of the arcs' bounding
                            // boxes; the other points are line endpoints, ending at the
                            // bottom-right (Width, Height).
                            points.Add(new AxPointF(lineLength - filletWidth, 0));
                            points.Add(new AxPointF(dip.X + filletWidth, 0));
                            points.Add(new AxPointF(rect.Width - radius, 0));
                            points.Add(new AxPointF(rect.Width - 2 * radius, 0));
                            points.Add(new AxPointF(rect.Width, radius));
                            points.Add(new AxPointF(rect.Width, rect.Height));

                            // TabLeft uses the layout as built; the others mirror it horizontally,
                            // vertically or both within the box.
                            switch (this.ButtonShapeType)
                            {
                                case ButtonShapeType.TabRight:
                                    points = ScaleAndTranslatePoints(points, -1, 1, rect.Width, 0);
                                    break;
                                case ButtonShapeType.TabBottomLeft:
                                    points = ScaleAndTranslatePoints(points, 1, -1, 0, rect.Height);
                                    break;
                                case ButtonShapeType.TabBottomRight:
                                    points = ScaleAndTranslatePoints(points, -1, -1, rect.Width, rect.Height);
                                    break;
                            }

                            // A mirror turns an arc box's top-left corner into a different corner,
                            // so the mirrored cases subtract the box size from the stored point
                            // and shift the start angles. A single mirror also reverses the
                            // walking direction, so TabRight and TabBottomLeft add segments from
                            // the last point back to the first to keep the path continuous.
                            switch (this.ButtonShapeType)
                            {
                                case ButtonShapeType.TabLeft:
                                    interiorPath.AddLine(points[0], points[1]);
                                    interiorPath.AddArc(points[2].X, points[2].Y, 2 * filletWidth, 2 * filletWidth, 220, 50);
                                    interiorPath.AddLine(points[3], points[4]);
                                    interiorPath.AddArc(points[5].X, points[5].Y, 2 * radius, 2 * radius, 270, 90);
                                    interiorPath.AddLine(points[6], points[7]);
                                    break;
                                case ButtonShapeType.TabRight:
                                    interiorPath.AddLine(points[7], points[6]);
                                    interiorPath.AddArc(points[5].X - 2 * radius, points[5].Y, 2 * radius, 2 * radius, 180, 90);
                                    interiorPath.AddLine(points[4], points[3]);
                                    interiorPath.AddArc(points[2].X - 2 * filletWidth, points[2].Y, 2 * filletWidth, 2 * filletWidth, 270, 50);
                                    interiorPath.AddLine(points[1], points[0]);
                                    break;
                                case ButtonShapeType.TabBottomLeft:
                                    interiorPath.AddLine(points[7], points[6]);
                                    interiorPath.AddArc(points[5].X, points[5].Y - 2 * radius, 2 * radius, 2 * radius, 0, 90);
                                    interiorPath.AddLine(points[4], points[3]);
                                    interiorPath.AddArc(points[2].X, points[2].Y - 2 * filletWidth, 2 * filletWidth, 2 * filletWidth, 90, 50);
                                    interiorPath.AddLine(points[1], points[0]);
                                    break;
                                case ButtonShapeType.TabBottomRight:
                                    interiorPath.AddLine(points[0], points[1]);
                                    interiorPath.AddArc(points[2].X - 2 * filletWidth, points[2].Y - 2 * filletWidth, 2 * filletWidth, 2 * filletWidth, 40, 50);
                                    interiorPath.AddLine(points[3], points[4]);
                                    interiorPath.AddArc(points[5].X - 2 * radius, points[5].Y - 2 * radius, 2 * radius, 2 * radius, 90, 90);
                                    interiorPath.AddLine(points[6], points[7]);
                                    break;
                            }
                        }
                        else
                        {
                            // Narrow case: the slope reaches the dip, and then a straight top at
                            // the dip's height runs to the right edge, with no fillet or corner
                            // arcs.
                            points.Add(new AxPointF(rect.Width, dip.Y));
                            points.Add(new AxPointF(rect.Width, rect.Height));

                            switch (this.ButtonShapeType)
                            {
                                case ButtonShapeType.TabRight:
                                    points = ScaleAndTranslatePoints(points, -1, 1, rect.Width, 0);
                                    break;
                                case ButtonShapeType.TabBottomLeft:
                                    points = ScaleAndTranslatePoints(points, 1, -1, 0, rect.Height);
                                    break;
                                case ButtonShapeType.TabBottomRight:
                                    points = ScaleAndTranslatePoints(points, -1, -1, rect.Width, rect.Height);
                                    break;
                            }

                            // Same ordering rule as the full layout: the double mirror of
                            // TabBottomRight keeps the forward order.
                            switch (this.ButtonShapeType)
                            {
                                case ButtonShapeType.TabLeft:
                                case ButtonShapeType.TabBottomRight:
                                    interiorPath.AddLine(points[0], points[1]);
                                    interiorPath.AddLine(points[1], points[2]);
                                    interiorPath.AddLine(points[2], points[3]);
                                    break;
                                case ButtonShapeType.TabRight:
                                case ButtonShapeType.TabBottomLeft:
                                    interiorPath.AddLine(points[3], points[2]);
                                    interiorPath.AddLine(points[2], points[1]);
                                    interiorPath.AddLine(points[1], points[0]);
                                    break;
                            }
                        }
                    }
                    else
                    {
                        // The slope is cut off at the right edge, at the height a 50-degree line
                        // climbs over the width: a Width of 10 gives about 11.92.
                        float height = (float)(rect.Width * Math.Tan((float)(50 * 3.1415926535 / 180)));
                        points.Add(new AxPointF(0, rect.Height));
                        points.Add(new AxPointF(rect.Width, rect.Height - height));
                        points.Add(new AxPointF(rect.Width, rect.Height));

                        switch (this.ButtonShapeType)
                        {
                            case ButtonShapeType.TabRight:
                                points = ScaleAndTranslatePoints(points, -1, 1, rect.Width, 0);
                                break;
                            case ButtonShapeType.TabBottomLeft:
                                points = ScaleAndTranslatePoints(points, 1, -1, 0, rect.Height);
                                break;
                            case ButtonShapeType.TabBottomRight:
                                points = ScaleAndTranslatePoints(points, -1, -1, rect.Width, rect.Height);
                                break;
                        }

                        switch (this.ButtonShapeType)
                        {
                            case ButtonShapeType.TabLeft:
                            case ButtonShapeType.TabBottomRight:
                                interiorPath.AddLine(points[0], points[1]);
                                interiorPath.AddLine(points[1], points[2]);
                                break;
                            case ButtonShapeType.TabRight:
                            case ButtonShapeType.TabBottomLeft:
                                interiorPath.AddLine(points[2], points[1]);
                                interiorPath.AddLine(points[1], points[0]);
                                break;
                        }
                    }
                    // For every tab the border is taken before closing, so the bottom edge from
                    // the last point back to the first is filled but not stroked.
                    linePath = interiorPath.Clone();
                    interiorPath.CloseFigure();
                    exteriorPath = interiorPath.Clone();
                    break;
                case ButtonShapeType.Placeholder:
                    interiorPath.AddLine(new AxPointF(0, 0), new AxPointF(rect.Width, 0));
                    interiorPath.AddLine(new AxPointF(rect.Width, 0), new AxPointF(rect.Width, rect.Height));
                    interiorPath.AddLine(new AxPointF(rect.Width, rect.Height), new AxPointF(0, rect.Height));
                    interiorPath.CloseFigure();
                    linePath = interiorPath.Clone();
                    exteriorPath = interiorPath.Clone();
                    // The two diagonals form the placeholder cross; they are drawn after the
                    // border with the same pen.
                    AxGraphicsPath p = new AxGraphicsPath();
                    p.AddLine(new AxPointF(0, 0), new AxPointF(rect.Width, rect.Height));
                    subPaths.Add(p);
                    AxGraphicsPath q = new AxGraphicsPath();
                    q.AddLine(new AxPointF(rect.Width, 0), new AxPointF(0, rect.Height));
                    subPaths.Add(q);
                    break;
                case ButtonShapeType.TriangleUp:
                case ButtonShapeType.TriangleDown:
                    // Apex at the top centre; TriangleDown mirrors this vertically within the box.
                    interiorPath.AddLine(0, rect.Height, rect.Width / 2, 0);
                    interiorPath.AddLine(rect.Width / 2, 0, rect.Width, rect.Height);
                    interiorPath.CloseFigure();
                    if (ButtonShapeType == ButtonShapeType.TriangleDown)
                    {
                        matrix.Reset();
                        matrix.Scale(1, -1);
                        matrix.Translate(0, -rect.Height);
                        interiorPath.Transform(matrix);
                    }
                    linePath = interiorPath.Clone();
                    exteriorPath = interiorPath.Clone();
                    break;
                case ButtonShapeType.TriangleRight:
                case ButtonShapeType.TriangleLeft:
                    // Apex at the middle of the right edge; TriangleLeft mirrors this horizontally
                    // within the box.
                    interiorPath.AddLine(0, 0, rect.Width, rect.Height / 2);
                    interiorPath.AddLine(rect.Width, rect.Height / 2, 0, rect.Height);
                    interiorPath.CloseFigure();
                    if (ButtonShapeType == ButtonShapeType.TriangleLeft)
                    {
                        matrix.Reset();
                        matrix.Scale(-1, 1);
                        matrix.Translate(-rect.Width, 0);
                        interiorPath.Transform(matrix);
                    }
                    linePath = interiorPath.Clone();
                    exteriorPath = interiorPath.Clone();
                    break;
                case ButtonShapeType.Ellipse:
                    // The ellipse is inscribed in the whole local box.
                    interiorPath.AddEllipse(0, 0, rect.Width, rect.Height);
                    linePath = interiorPath.Clone();
                    exteriorPath = interiorPath.Clone();
                    break;
            }

            gfx.AxSmoothingMode = AxSmoothingMode.AntiAlias;
            AxBrush fillBrush = Fill.GetBrush(rect);
            // The closed exterior is filled and its edge is also stroked one unit wide with the
            // fill brush, before any border is drawn.
            gfx.FillPath(fillBrush, exteriorPath);
            gfx.DrawPath(new AxPen(fillBrush, 1), exteriorPath);

            // Draw border
            AxBrush brush = BorderFill.GetBrush(new AxRectangleF(0, 0, rect.Width + 2 * BorderWidth, rect.Height + 2 * BorderWidth));
            // A negative BorderWidth draws neither the border nor the placeholder cross; the state
            // is still restored before returning.
            if (BorderWidth < 0)
            {
                gfx.Restore(state);
                return;
            }

            AxPen pen;
            if (BorderWidth > 0)
            {
                // The pen width comes from GetWorldBorderSize, and a linear gradient brush is
                // shifted back by that same width.
                var worldBorderSize = GetWorldBorderSize();

                if (brush is AxLinearGradientBrush)
                    ((AxLinearGradientBrush)brush).TranslateTransform(-worldBorderSize.Width, -worldBorderSize.Width);
                pen = new AxPen(brush, worldBorderSize.Width);
            }
            else
            {
                // A zero BorderWidth still strokes the border, using a pen of width 0.
                pen = new AxPen(brush, 0);
            }

            if (LinePattern != ConnectorLineStyle.None)
            {
                pen.DashCap = AxDashCap.Round;

                // The lookup yields either a built-in dash style or a float array, which is
                // applied as a custom dash pattern.
                var style = Connector.ConnectorStyleToDashStyle[LinePattern];
                if (style is AxDashStyle)
                {
                    pen.DashStyle = (AxDashStyle)style;
                }
                else
                {
                    pen.DashStyle = AxDashStyle.Custom;
                    pen.DashPattern = (float[])style;
                }
            }

            // The border uses linePath, which skips one side for the open outlines.
            gfx.DrawPath(pen, linePath);

            foreach (AxGraphicsPath path in subPaths)
            {
                // Placeholder cross lines are clipped so that they do not run through the caption.
                if (this.ButtonShapeType == ButtonShapeType.Placeholder)
                {
                    // Expects the first child object to be the text panel; the cast throws for any
                    // other type.
                    RichTextPanel textPanel = (RichTextPanel)DiagramObjects[0];
                    if(textPanel.Text.Length > 0)
                    {
                        var textRect = textPanel.BoundingRectangle;
                        AxSizeF textSize = textRect.Size;
                        
                        // The gap sits 20 units in from each side of the shape: a 120-wide shape
                        // gives an 80-wide gap.
                        float width = rect.Width - 40;
                        float height = textSize.Height + 9;
                        var v = textPanel.BoundingRectangle;
                        // Adds the shape's Location to the text panel's location and shifts the
                        // result 20 right and 4 up; subtracting rect's origin below brings it into
                        // the translated drawing space.
                        AxPoint p = (AxPoint)(v.Location + Location + new AxSizeF(20, -4));
                        
                        p = p - new AxPoint((int)rect.X, (int)rect.Y);
                        AxSize fillMarkerSize = new AxSize((int)width, (int)height);
                        var r = new AxRectangle(p, fillMarkerSize);
                        // Exclusions accumulate on the clip, so the same gap applies to both
                        // diagonals until the state is restored.
                        gfx.ExcludeClip(r);
                    }
                    
                }
                gfx.DrawPath(pen, path);
            }

            gfx.Restore(state);
        }


        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public IImage GetBitmapWithText(bool renderText, PageStyle style, AxRectangleF imageOffset, AxSizeF imageSize, AxSizeF borderSize)
        {
            // The shape is rendered first; text is drawn on top only when requested.
            IImage image = RenderToImage(style, imageSize, borderSize);

            if (renderText)
            {
                IGraphics g = AxPlatform.DrawingServices.GraphicsFromImage(image);
                // Shifts by the image offset so the text lands where the shape sits in the image.
                g.TranslateTransform(-imageOffset.X, -imageOffset.Y); 
                var ctx = new DiagramRenderingContext(SketchyGraphics.Get(g, style), DiagramRenderType.Graphics, false, false, false, false, false);
                RichTextPanel.Render(ctx);
                // The graphics object created here is disposed here, while the image itself is
                // returned to the caller.
                g.Dispose();
            }

            return image;
        }

        public event EventHandler ButtonShapeTypeChanged;

        private void OnButtonShapeTypeChanged(EventArgs e)
        {
            if (ButtonShapeTypeChanged != null)
                ButtonShapeTypeChanged(this, e);
        }

        /// <summary>
        /// Maps each point to (x*sx + dx, y*sy + dy): with sx -1 and dx equal to Width, (0, H)
        /// becomes (Width, H), mirroring the point across the vertical centre line.
        /// </summary>
        private static List<AxPointF> ScaleAndTranslatePoints(IEnumerable<AxPointF> oldPoints, float sx, float sy, float dx, float dy)
        {
            List<AxPointF> newPoints = new List<AxPointF>();
            foreach (AxPointF p in oldPoints)
                newPoints.Add(new AxPointF(p.X * sx + dx, p.Y * sy + dy));
            return newPoints;
        }

        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public override void CommitObjectData()
        {
            base.CommitObjectData();
            // Stored as the enum's integer value, so renumbering ButtonShapeType would change the
            // meaning of saved data.
            AssociatedContext["button-shape-type"] = (int)_ButtonShapeType;
        }

        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public override void LoadObjectData()
        {
            base.LoadObjectData();
            Saveable shapeTypeEntry = AssociatedContext["button-shape-type"];
            // A missing entry falls back to 0, the default ButtonShapeType.
            _ButtonShapeType = (ButtonShapeType)(shapeTypeEntry == null ? 0 : (int)shapeTypeEntry);
        }
	}
}
