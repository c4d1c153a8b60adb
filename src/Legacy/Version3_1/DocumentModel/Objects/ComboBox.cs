/*
 * Renders a single-selection list object in one of two ways. On a Graphics context it draws a
 * drop-down box: a white and fill-coloured rectangle, a sunken 3D border, a combo button at the
 * right edge and the first selected option's text. On an HTML context it writes a SELECT element
 * with one OPTION per item. RenderMove draws the same box at MovedRectangle, and only for
 * Graphics. When the object loads it subscribes once to the document's FinishedLoading event,
 * which resets its height from a value of 22 converted between pixels and the document's units and
 * then unsubscribes.
 */
using System;
using System.Linq;
using System.Text;

using Quaratia.Legacy.Version3_1.DocumentModel;
using Quaratia.Legacy.Version3_1.DocumentModel.DiagramEditor;
using Quaratia.Legacy.Version3_1.Drawing;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Quaratia.Legacy.Version3_1.DocumentModel.Objects
{
    internal class ComboBox : ListObject
    {
        public ComboBox(PersistableDocument doc) : base(doc) { }

        public ComboBox(PersistableDocument doc, Guid id) : base(doc, id) { }

        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public override void Render(DiagramRenderingContext ctx)
        {
            // Render types other than Graphics and Html add no drawing of their own, but
            // base.Render still runs after either branch.
            if(ctx.Type == DiagramRenderType.Graphics)
                Render((Graphics)ctx.Context);
            else if(ctx.Type == DiagramRenderType.Html)
                Render((HtmlRenderingContext)ctx.Context);

            base.Render(ctx);
        }

        private void Render(HtmlRenderingContext hrc)
        {
            // The id comes from the context's current script object id, and the style attribute
            // joins the base styles of the containing reference with the font styles.
            hrc.Html.AppendFormat(@"
<SELECT id={0} style=""{1}; {2}"">", hrc.CurrentScriptObjectId, GetBaseStyles(hrc.ContainingReference), GetFontStyles());

            // Option text is HTML-encoded. Each option whose Selected flag is set receives the
            // selected attribute, so more than one option can be marked.
            foreach(SelectObject so in this.Options)
                hrc.Html.AppendFormat(@"
<OPTION {1}>{0}</OPTION>", System.Net.WebUtility.HtmlEncode(so.TextValue), so.Selected ? "selected" : "");

            hrc.Html.Append(@"
</SELECT>
");
        }

        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public override void RenderMove(DiagramRenderingContext ctx)
        {
            // Only Graphics contexts get a move preview, and HTML output draws nothing here.
            if(ctx.Type == DiagramRenderType.Graphics)
                RenderMove((Graphics)ctx.Context);
        }

        private void Render(Graphics gfx)
        {
            Render(gfx, (RectangleF)this.Rectangle);
        }
        private void RenderMove(Graphics gfx)
        {
            Render(gfx, (RectangleF)this.MovedRectangle);
        }

        private void Render(Graphics gfx, RectangleF rect)
        {
            Brush foreBrush = new SolidBrush(this.ForeColor);
            // The white fill uses the untransformed rect before the page unit and transform are
            // changed below.
            gfx.FillRectangle(Brushes.White, rect);

            DualRectangle dualRect = DrawingFunctions.TransformRectangle(CoordinateSpace.Device,
                CoordinateSpace.World, rect, gfx);
            // The cast gives integer coordinates that are valid after ResetTransform. One pixel is
            // then added to each size.
            Rectangle intRect = (Rectangle)dualRect;
            ++intRect.Width;
            ++intRect.Height;

            // Saving the state lets Restore undo the Display unit and the reset transform, so the
            // selected text below is drawn in the original coordinates.
            GraphicsState gs = gfx.Save();

            gfx.PageUnit = GraphicsUnit.Display;
            gfx.ResetTransform();

            Brush fillBrush = new SolidBrush(this.FillColor);
            gfx.FillRectangle(fillBrush, intRect);
            fillBrush.Dispose();


            ControlPaint.DrawBorder3D(
                gfx,    // Graphics 
                intRect,    // Rectangle 
                Border3DStyle.Sunken  //Border3DStyle
                );

            Size border = SystemInformation.Border3DSize;

            int buttonWidth = SystemInformation.HorizontalScrollBarThumbWidth;

            // For example, with X 10, Width 100, a button width of 17 and a border of 2, the
            // button's X is 10+100-17-2 = 91. Its height is the box height minus both borders.
            Rectangle buttonRect = new Rectangle(
                intRect.X + intRect.Width - buttonWidth - border.Width, // X
                intRect.Y + border.Width, // Y
                buttonWidth, // Width
                intRect.Height - 2 * border.Height // Height
                );

            ControlPaint.DrawComboButton(gfx, buttonRect, ButtonState.Normal);

            gfx.Restore(gs);

            //---------------------------------------------------------
            // Render selected text
            //---------------------------------------------------------
            SelectObject selectedObject = this.SelectedObjects.FirstOrDefault<SelectObject>();
            // Only the first selected option is drawn. With no selection only the empty box shows.
            if(selectedObject != null)
            {
                // The text area leaves out the button's width and is mapped back for drawing after
                // Restore.
                DualRectangle adjustedRect = new DualRectangle(intRect.X, intRect.Y, intRect.Width - buttonWidth, intRect.Height);
                DualRectangle pageRect = DrawingFunctions.TransformRectangle(CoordinateSpace.World,
                    CoordinateSpace.Device, adjustedRect, gfx);
                // The height of one measured "a" limits the layout rectangle to a single line of
                // text.
                DualSize fontHeightPoints = (DualSize)gfx.MeasureString("a", this.Font, 1);
                pageRect.Height = fontHeightPoints.Height;

                StringFormat sf = new StringFormat();
				
				// Text too long for the box is cut at a character boundary.
				sf.Trimming = StringTrimming.Character;
				
				
				gfx.DrawString(selectedObject.TextValue, this.Font, foreBrush, (RectangleF)pageRect, sf);
            }

            // The fore brush lives until here because the text drawing also uses it.
            foreBrush.Dispose();
        }

        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public override bool AllowMultiple
        {
            // This list never allows more than one selection.
            [System.Runtime.InteropServices.ComVisibleAttribute(true)]
            get { return false; }
        }

        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public override string TypeName
        {
            [System.Runtime.InteropServices.ComVisibleAttribute(true)]
            get { return "Quaratia:DiagramObject:ComboBox"; }
        }

        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public override void LoadObjectData()
        {
            // The handler is attached before base loading and removes itself the first time it
            // runs.
            this.ContainingDocument.FinishedLoading += new EventHandler(ContainingDocument_FinishedLoading);

            base.LoadObjectData();
        }

        private void ContainingDocument_FinishedLoading(Object sender, EventArgs e)
        {
            // The stored width is kept, and only the height is replaced by the converted value.
            DualSize dsh = UnitFunctions.Convert(this.ContainingDocument.MeasurementUnits, 
                DiagramUnits.Pixels, new DualSize(0, 22));

            float newHeight = dsh.Height;

            DualSize origSize = Size;

            this.SetSize(new DualSize(origSize.Width, newHeight));

            this.ContainingDocument.FinishedLoading -= new EventHandler(ContainingDocument_FinishedLoading);
        }

    }
}
