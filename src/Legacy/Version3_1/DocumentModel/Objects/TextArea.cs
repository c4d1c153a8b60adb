/*
 * Draws a multi-line text box as a white, sunken rectangle with a painted vertical scrollbar, and
 * emits an HTML TEXTAREA for Html output. GetTextRectangle narrows the rectangle it reports as the
 * text area by the scrollbar width. Graphics drawing and the move preview share one routine and
 * differ only in the rectangle they pass, Rectangle or MovedRectangle. Render calls the base
 * renderer after its own output, and RenderMove does nothing for non-Graphics contexts.
 */
using System;

using System.Text;
using System.Linq;

using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;

using Quaratia.Legacy.Version3_1.DocumentModel.DiagramEditor;
using Quaratia.Legacy.Version3_1.Drawing;

namespace Quaratia.Legacy.Version3_1.DocumentModel.Objects
{
    internal class TextArea : PlainTextObject
    {
        /// <summary>
        /// Static, so one hatch brush serves every TextArea. The 50 percent hatch mixes the system
        /// scrollbar color with white to imitate a scrollbar track.
        /// </summary>
        private static Brush _ScrollbarBrush = new HatchBrush(HatchStyle.Percent50, SystemColors.ScrollBar, Color.White);

        public TextArea(PersistableDocument doc)
            : base(doc)
        {
            FillColor = Color.White;
            Wordwrap = true;
            HorizontalAlignment = StringAlignment.Near;
            VerticalAlignment = StringAlignment.Near;
            Font = new Font("Courier New", 10);
        }       

        /// <summary>
        /// Sets none of the defaults in the other constructor, leaving the base class to supply
        /// them.
        /// </summary>
        public TextArea(PersistableDocument doc, Guid id) : base(doc, id) { }

        public override DualRectangle GetTextRectangle(Graphics gfx)
        {
            DualSize tempOffset = new DualSize(SystemInformation.VerticalScrollBarWidth, 0);
            // The scrollbar width is a pixel count, and it goes through TransformSize from World
            // to Device space before it is subtracted. For example, with an identity transform, a
            // rectangle 200 wide and a 17 pixel bar leave a text width of 183.
            DualSize realOffset = DrawingFunctions.TransformSize(CoordinateSpace.World, CoordinateSpace.Device, tempOffset, gfx);
           
            DualRectangle textRect = Rectangle;
            textRect.Width = textRect.Width - realOffset.Width;
            return textRect;
        }

        public override void Render(DiagramRenderingContext ctx)
        {
            if (ctx.Type == DiagramRenderType.Graphics)
                Render((Graphics)ctx.Context);
            else if (ctx.Type == DiagramRenderType.Html)
                Render((HtmlRenderingContext)ctx.Context);

            base.Render(ctx);
        }

        private void Render(HtmlRenderingContext hrc)
        {
            StringBuilder buffer = hrc.Html;

            string textFormatString =
                @"
<TEXTAREA id={0} style=""{1}; {3}"">{2}</TEXTAREA>
";
            // The base styles and the font styles are joined into one style attribute, separated
            // by a semicolon.
            buffer.Append(string.Format(textFormatString, hrc.CurrentScriptObjectId, GetBaseStyles(hrc.ContainingReference), TextAsHtml, GetFontStyles()));
        }

        public override void RenderMove(DiagramRenderingContext ctx)
        {
            if (ctx.Type != DiagramRenderType.Graphics)
                return;

            RenderMove((Graphics)ctx.Context);
        }

        private void Render(Graphics gfx)
        {
            Render(gfx, Rectangle);
        }

        private void RenderMove(Graphics gfx)
        {
            Render(gfx, MovedRectangle);
        }

        private void Render(Graphics gfx, RectangleF rect)
        {
            DualRectangle r = DrawingFunctions.TransformRectangle(CoordinateSpace.Device, CoordinateSpace.World, (DualRectangle)rect, gfx);
            Rectangle showRect = r;
            showRect.Width = showRect.Width + 1;
            showRect.Height = showRect.Height + 1;

            GraphicsState state = gfx.Save();

            // Pixel units and an identity transform make the calls that follow draw at showRect's
            // raw coordinates. The state saved just above is restored at the end, so the caller
            // gets its own units and transform back.
            gfx.PageUnit = GraphicsUnit.Pixel;
            gfx.ResetTransform();

            // draw the BG
            Brush brush = new SolidBrush(Color.White);
            gfx.FillRectangle(brush, showRect);
            // The brush is created for this one fill and disposed right away, unlike the shared
            // scrollbar brush.
            brush.Dispose();

            // draw the scrollbar
            ControlPaint.DrawBorder3D(gfx, showRect, Border3DStyle.Sunken);

            DualSize border = (DualSize)SystemInformation.Border3DSize;
            int barWidth = SystemInformation.VerticalScrollBarWidth;
            // The bar sits just inside the 3D border at the right edge. For example, X 10, width
            // 201, a 2 by 2 border and a 17 pixel bar give x = 10 + 201 - 2 - 17 = 192, y at the
            // top plus 2, and a height 4 less than the box.
            DualRectangle bar = new DualRectangle(
                showRect.X + showRect.Width - border.Width - barWidth, showRect.Y + border.Height,
                barWidth, showRect.Height - 2f * border.Height);
            gfx.FillRectangle(_ScrollbarBrush, bar);

            // draw the scrollbar buttons
            DualRectangle topButton = new DualRectangle(bar.X, bar.Y, bar.Width, bar.Width);
            ControlPaint.DrawScrollButton(gfx, topButton, ScrollButton.Up, ButtonState.Normal);

            DualRectangle bottomButton = new DualRectangle(bar.X, bar.Bottom - bar.Width, bar.Width, bar.Width);
            ControlPaint.DrawScrollButton(gfx, bottomButton, ScrollButton.Down, ButtonState.Normal);

            gfx.Restore(state);
        }

        public override string TypeName
        {
            get
            {
                return "Quaratia:DiagramObject:TextArea";
            }
        }
    }
}
