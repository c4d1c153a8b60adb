using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

using Quaratia.Platform.Drawing;

using Quaratia.DocumentModel.Interaction;
using Quaratia.DocumentModel.DiagramEditor;

namespace Quaratia.DocumentModel.Objects
{
    /// <summary>
    /// Draws a horizontal line across the vertical centre of its rectangle. Resizing keeps the
    /// current height, so only the width follows the user.
    /// </summary>
    internal class HorizontalLine : Quaratia.DocumentModel.Objects.LineObjectBase
    {
        /// <summary>
        /// The only event type offered is the zero value of InteractionEventType.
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
        public HorizontalLine(PackageObject owner) : base(owner)
        {
        }

        ///<summary></summary>
        public HorizontalLine( PackageObject owner, Guid id ) : base( owner, id )
        {
        }

        ///<summary></summary>
        [ComVisible(true)]
        public override string TypeName
        {
            get { return "Quaratia:DiagramObject:HorizontalLine"; }
        }

        ///<summary></summary>
        [ComVisible(true)]
        public override string FriendlyTypeName
        {
            get { return Quaratia.International.Local.GetString("Horizontal Line"); }
        }

        ///<summary></summary>
        [ComVisible(true)]
        public override void Render(DiagramRenderingContext ctx)
        {
            // As VerticalLine: only Graphics and Html contexts draw, and only Html calls
            // base.Render.
            if (ctx.Type == DiagramRenderType.Graphics)
                Render((Quaratia.Platform.Drawing.IGraphics)ctx.Context);
            else if (ctx.Type == DiagramRenderType.Html)
            {
                Render((HtmlRenderingContext)ctx.Context);
                base.Render(ctx);
            }
        }

        private void Render(Quaratia.Platform.Drawing.IGraphics gfx)
        {
            Render(gfx, this.Rectangle);
        }

        ///<summary></summary>
        private void Render(IGraphics gfx, AxRectangleF rect)
        {
            // Both points are relative to the translated origin at the left middle. Start is the
            // left end of the line and end is rect.Width to its right.
            AxPointF start = new AxPointF(0, 0);
            AxPointF end = new AxPointF(rect.Width, 0);

            AxBrush brush = this.BorderFill.GetBrush(rect);

            IGraphicsState state = gfx.Save();

            // Move the origin to the left middle of the line
            gfx.TranslateTransform(rect.X, rect.Y + rect.Height/2);

            // negative Width unsets the border
            if (this.BorderWidth < 0)
            {
                gfx.Restore(state);
                brush.Dispose();
                return;
            }

            AxPen pen;

            if (this.BorderWidth > 0)
            {
                // The world size is used for the pen, as for the vertical line.
                AxSizeF borderSize = this.GetWorldBorderSize();
                pen = new AxPen(brush, borderSize.Height);
            }
            else
            {
                pen = new AxPen(brush, 0);
            }

            if (this.LinePattern != ConnectorLineStyle.None)
            {
                pen.DashCap = AxDashCap.Round;

                Object dash = Connector.ConnectorStyleToDashStyle[this.LinePattern];

                if (dash is AxDashStyle)
                    pen.DashStyle = (AxDashStyle)dash;
                else
                {
                    pen.DashStyle = AxDashStyle.Custom;
                    pen.DashPattern = (float[])dash;
                }
            }

            // The line runs one unit past the width, like the vertical line past its height.
            gfx.DrawLine(pen, 0, 0, rect.Width + 1, 0);

            pen.DashStyle = AxDashStyle.Solid;
            pen.DashCap = AxDashCap.Flat;

            // The first end sits at the left and is drawn pointing Right, the second at the right
            // pointing Left.
            if (this.LineEnds.First != ConnectorArrowStyle.None)
            {
                Quaratia.DocumentModel.Objects.ConnectorArrowDrawing.DrawArrow(
                    gfx,
                    brush,
                    start,
                    LineEnds.First,
                    ArrowDirection.Right,
                    this.BorderWidth);
            }

            if (this.LineEnds.Second != ConnectorArrowStyle.None)
            {
                Quaratia.DocumentModel.Objects.ConnectorArrowDrawing.DrawArrow(
                    gfx,
                    brush,
                    end,
                    LineEnds.Second,
                    ArrowDirection.Left,
                    this.BorderWidth);
            }

            gfx.Restore(state);

            brush.Dispose();
        }

        ///<summary></summary>
        [ComVisible(true)]
        public override Quaratia.Platform.Controls.TextEditCapabilities TextEditCapabilities
        {
            get
            {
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
            // Affirms the lines height through resize operations: a positive current height
            // overrides the requested height.
            AxSizeF fixedSize = this.Size;

            if (fixedSize.Height > 0)
            {
                s = new AxSizeF(s.Width, fixedSize.Height);
            }

            base.SetSize(s);
        }

        ///<summary></summary>
        [ComVisible(true)]
        public override AxRectangleF GetLineRectangle(bool withSketch)
        {
            AxRectangleF rect = this.Rectangle;

            AxPointF start = new AxPointF(rect.Left, rect.Y + rect.Height / 2);

            // Zero or negative border widths fall back to a 1-unit hit band.
            float r = 1;

            if (this.BorderWidth > 0)
                r = this.BorderWidth;

            // hack, sketched lines are always 4 pixels
            if (withSketch)
                r = 4;

            // prevent bounds errors that happen while rotating diag objects 90 or 270 degrees
            if (Math.Floor(r / 2) != r / 2)
                r = r + 1;

            return new AxRectangleF(start.X, start.Y - (r / 2), rect.Width, r + 1);
        }

        ///<summary></summary>
        [ComVisible(true)]
        public override AxRectangleF GetStartRectangle()
        {
            AxRectangleF rect = this.Rectangle;

            AxPointF start = new AxPointF(rect.Left, rect.Y + rect.Height / 2);

            // The start handle is a 10x20 box centred on the line, running right from the left
            // end.
            return new AxRectangleF(start.X, start.Y - 10, 10, 20);
        }

        ///<summary></summary>
        [ComVisible(true)]
        public override AxRectangleF GetEndRectangle()
        {
            AxRectangleF rect = this.Rectangle;

            AxPointF end = new AxPointF(rect.Right, rect.Y + rect.Height / 2);

            // The end handle is a 10x20 box whose left is 9 left of the right end, so it reaches
            // 1 unit past the line's end.
            return new AxRectangleF(end.X - 9, end.Y - 10, 10, 20);
        }
    }
}
