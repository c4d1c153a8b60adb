/*
 * A diagram line drawn vertically through the horizontal center of its rectangle, with an optional
 * dash pattern and arrowheads at either end. Render sends graphics output to a private drawing
 * routine and HTML output to an HTML routine followed by the base renderer. SetSize keeps a
 * positive width fixed, so resizing changes only the height. The line, start and end rectangles
 * give thin hit areas centered on the vertical axis.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.InteropServices;

using Quaratia.Platform.Drawing;

using Quaratia.DocumentModel.Saving;
using Quaratia.DocumentModel.Interaction;
using Quaratia.DocumentModel.DiagramEditor;
using Quaratia.DocumentModel.Expressions;

namespace Quaratia.DocumentModel.Objects
{
    internal class VerticalLine : Quaratia.DocumentModel.Objects.LineObjectBase
    {
        /// <summary>
        /// Holds a single event type, the enum's default value.
        /// </summary>
        static readonly InteractionEventType[] SUPPORTED_EVENT_TYPES =
			new InteractionEventType[]
			{
				default(InteractionEventType)
			};

        ///<summary></summary>
        [ComVisible(true)]
        public override IEnumerable<InteractionEventType> SupportedInteractionEventTypes
        {
            get { return SUPPORTED_EVENT_TYPES; }
        }

        ///<summary></summary>
        public VerticalLine(PackageObject owner) : base(owner) 
        {
        }

        ///<summary></summary>
        public VerticalLine( PackageObject owner, Guid id ) : base( owner, id ) 
        {
        }

        ///<summary></summary>
        [ComVisible(true)]
        public override string TypeName
        {
            get { return "Quaratia:DiagramObject:VerticalLine"; }
        }

        ///<summary></summary>
        [ComVisible(true)]
        public override string FriendlyTypeName
        {
            get { return Quaratia.International.Local.GetString("Vertical Line"); }
        }

        ///<summary></summary>
        [ComVisible(true)]
        public override void Render(DiagramRenderingContext ctx)
        {				
            // Render types other than Graphics and Html draw nothing.
            if (ctx.Type == DiagramRenderType.Graphics)			
                Render((Quaratia.Platform.Drawing.IGraphics)ctx.Context);            
            else if (ctx.Type == DiagramRenderType.Html)
            {
                Render((HtmlRenderingContext)ctx.Context);
                // Only HTML output also runs the base renderer, after this object's own HTML.
                base.Render(ctx);
            }            
        }

        private void Render(Quaratia.Platform.Drawing.IGraphics gfx)
        {
            // Graphics output is drawn within the object's own Rectangle.
            Render(gfx, this.Rectangle);
        }

        ///<summary></summary>
        private void Render(IGraphics gfx, AxRectangleF rect)
        {
            // Both points are in translated coordinates: the top and bottom of the line at x = 0.
            AxPointF start = new AxPointF(0, 0);
            AxPointF end = new AxPointF(0, rect.Height);
			
            // Create a brush and pen for the border and fill
            AxBrush brush = this.BorderFill.GetBrush(rect);

            // Save graphics state so we don't change the next drawing operations
            IGraphicsState state = gfx.Save();
			
            // Move the origin to the top center of the line
            gfx.TranslateTransform(rect.X + rect.Width/2, rect.Y);

            // negative Width unsets the border                               
            if (this.BorderWidth < 0)
            {
                // restore graphics state
                gfx.Restore(state);
				
                // The brush is disposed on this early exit as well as at the normal end.
                brush.Dispose();
				
                return;
            }
            
            // Create a pen
            AxPen pen;
            
            // A positive width uses the world-scaled border size; zero gives a pen of width 0.
            if (this.BorderWidth > 0)
            {
                // Get the world size		
                AxSizeF borderSize = this.GetWorldBorderSize();
                
                // Create the pen
                pen = new AxPen(brush, borderSize.Width);					

            }
            else
            {
                // Create pen for 0 borders
                pen = new AxPen(brush, 0);					

            }

            // set line pattern
            if (this.LinePattern != ConnectorLineStyle.None)
            {
                pen.DashCap = AxDashCap.Round;

                // The style table holds either a predefined AxDashStyle or a float array used as a
                // custom dash pattern.
                Object dash = Connector.ConnectorStyleToDashStyle[this.LinePattern];

                if (dash is AxDashStyle)
                    pen.DashStyle = (AxDashStyle)dash;
                else
                {
                    pen.DashStyle = AxDashStyle.Custom;
                    pen.DashPattern = (float[])dash;
                }

            }
            
            // The line runs one unit past the rectangle's height.
            gfx.DrawLine(pen, 0, 0, 0, rect.Height + 1);
            
            // The pen is reset to solid with flat caps so the arrowheads are not dashed.
            pen.DashStyle = AxDashStyle.Solid;
            pen.DashCap = AxDashCap.Flat;

            // The first arrow sits at the top point with direction Down, and the second at the
            // bottom with direction Up.
            if (this.LineEnds.First != ConnectorArrowStyle.None)
            {
                Quaratia.DocumentModel.Objects.ConnectorArrowDrawing.DrawArrow(
                    gfx,
                    brush,
                    start,
                    LineEnds.First,
                    ArrowDirection.Down,
                    this.BorderWidth);
            }

            if (this.LineEnds.Second != ConnectorArrowStyle.None)
            {
                Quaratia.DocumentModel.Objects.ConnectorArrowDrawing.DrawArrow(
                    gfx,
                    brush,
                    end,
                    LineEnds.Second,
                    ArrowDirection.Up,
                    this.BorderWidth);
            }

            
            // The state is restored before the brush is disposed, so later drawing uses the
            // untranslated origin.
            gfx.Restore(state);
            
            brush.Dispose();
        }

        ///<summary></summary>
        [ComVisible(true)]
        public override Quaratia.Platform.Controls.TextEditCapabilities TextEditCapabilities
        {
            get
            {
                // Editing is limited to the border fill, width, line pattern and line ends, with
                // gradient, alpha and no-fill options for the border fill.
                return Quaratia.Platform.Controls.TextEditCapabilities.BorderFill |
                    Quaratia.Platform.Controls.TextEditCapabilities.BorderWidth |
                    Quaratia.Platform.Controls.TextEditCapabilities.LinePattern |
                    Quaratia.Platform.Controls.TextEditCapabilities.LineEnds |
                    Quaratia.Platform.Controls.TextEditCapabilities.BorderFillWithGradient |
                    Quaratia.Platform.Controls.TextEditCapabilities.BorderFillWithAlpha |
                    Quaratia.Platform.Controls.TextEditCapabilities.BorderFillWithNoFill;
            }
        }

        ///<summary></summary>
        [ComVisible(true)]
        public override void SetSize(AxSizeF s)
        {
            // Affirms the lines width through resize operations.
            AxSizeF fixedSize = this.Size;		

            // Example: a current size of 10x50 and a request for 30x80 become 10x80; a current
            // width of 0 takes the requested size unchanged.
            if (fixedSize.Width > 0)
            {
                AxSizeF tmpFixedSize = this.Size;                
                s = new AxSizeF(tmpFixedSize.Width, s.Height);		
            }
                        
            base.SetSize(s);
        }

        ///<summary></summary>
        [ComVisible(true)]
        public override AxRectangleF GetLineRectangle(bool withSketch)
        {
            // Get Object Rectangle 
            AxRectangleF rect = this.Rectangle;  
                     
            AxPointF start = new AxPointF(rect.X + rect.Width / 2, rect.Top);
            AxPointF end = new AxPointF(rect.X + rect.Width / 2, rect.Bottom);

            // Thickness starts at 1, becomes the border width when that is positive, and is set to
            // 4 for sketched lines.
            float r = 1;

            if (this.BorderWidth > 0)
                r = this.BorderWidth;

            // hack, sketched lines are always 4 pixels
            if (withSketch)
                r = 4;

            // prevent bounds errors that happen while rotating diag objects 90 or 270 degrees
            if (Math.Floor(r / 2) != r / 2)
                r = r + 1;

            // Example: X=100, Width=20 and border 3 give r=4 after rounding up and a center of
            // 110, so the rectangle starts at X=108 with width 5 and spans the full height.
            return new AxRectangleF(start.X - (r / 2), start.Y, r + 1, rect.Height);
        }

        ///<summary></summary>
        [ComVisible(true)]
        public override AxRectangleF GetStartRectangle()
        {
            // Get Object Rectangle
            AxRectangleF rect = this.Rectangle;  
                     
            AxPointF start = new AxPointF(rect.X + rect.Width / 2, rect.Top);

            // A 20-wide, 10-high box hanging down from the top center; a center of 110 and a top
            // of 40 give (100, 40, 20, 10).
            return new AxRectangleF(start.X - 10, start.Y , 20, 10);
        }

        ///<summary></summary>
        [ComVisible(true)]
        public override AxRectangleF GetEndRectangle()
        {
            // Get Object Rectangle
            AxRectangleF rect = this.Rectangle;  

            AxPointF end = new AxPointF(rect.X + rect.Width / 2, rect.Bottom);

            // A box of the same size reaching from Bottom - 9 to Bottom + 1 around the bottom
            // center.
            return new AxRectangleF(end.X - 10, end.Y - 9, 20, 10);
        }
    }
}
