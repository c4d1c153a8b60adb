/*
 * Draws a rich text object as a panel whose text area sits inside its border, and exports it to
 * HTML either as a DIV of generated rich text or, when the rendering context asks for rich text as
 * an image, as a PNG made by rendering the object alone in a temporary Diagram. Exported positions
 * come from the text editor rectangle measured with a RichTextBox's Graphics, and the fill color
 * stays Transparent whatever is assigned.
 */
using System;
using System.Text;
using System.Web;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;
using Style = Quaratia.Legacy.Version3_1.DocumentModel.Style;
using Annotation = Quaratia.Legacy.Version3_1.DocumentModel.Annotation;
using Quaratia.Legacy.Version3_1.DocumentModel.Edit;
using Quaratia.Legacy.Version3_1.DocumentModel.Saving;
using Quaratia.Legacy.Version3_1;
using Quaratia.Legacy.Version3_1.DocumentModel.DiagramEditor;
using Quaratia.Legacy.Version3_1.Drawing;
using System.Xml.Serialization;

namespace Quaratia.Legacy.Version3_1.DocumentModel.Objects
{
	internal class RichTextPanel : RichTextObject
	{
		private static RichTextBox _RICH_TEXT_EDITOR = new RichTextBox();

        public RichTextPanel(PersistableDocument doc) : base(doc) { }
        public RichTextPanel(PersistableDocument doc, Guid id) : base(doc, id) { }
    /// <summary>
    /// Takes the border off both sides: a 100 by 40 moved rectangle with a 2 by 2 world border
    /// gives 96 by 36, with its position unchanged.
    /// </summary>
    [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public override DualRectangle GetTextRectangle(Graphics gfx)
		{
			DualRectangle r = this.MovedRectangle;

			DualSize ds = this.GetWorldBorderSize(gfx);
			r.Width -= 2 * ds.Width;
			r.Height -= 2 * ds.Height;

			return r;
		}

    [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public override void Render(DiagramRenderingContext ctx)
		{
			if( ctx.Type == DiagramRenderType.Graphics )
			{
				this.Render((Graphics)ctx.Context);
			}
				
			else if( ctx.Type == DiagramRenderType.Html )
			{
				this.Render((HtmlRenderingContext)ctx.Context);
			}

			base.Render (ctx);
		}

		/// <summary>
		/// With RichTextAsImage false the DIV body comes from GenerateRichTextHtml, which throws on
		/// every call. Otherwise a new RichTextBox supplies a Graphics to measure the editor
		/// rectangle, the AlphaImageLoader markup links id.png, and that file is made by rendering
		/// a Diagram holding only this object; save errors are ignored.
		/// </summary>
		private void Render(HtmlRenderingContext hrc)
		{
			string htmlUnits = UnitFunctions.HtmlUnits(this.ContainingDocument.MeasurementUnits);

			if(hrc.RichTextAsImage == false)
			{
				object[] args = {hrc.CurrentScriptObjectId, GetBaseStyles(hrc.ContainingReference), this.GenerateRichTextHtml()};
				hrc.Html.AppendFormat(String.Format("\r\n<DIV id={0} style=\"{1}; font-family:Arial;\">\r\n{2}\r\n</DIV>\r\n", args));
			}
			else
			{
				//Get the width and height of the box (Copied from GetBaseStyles) 
				
				RichTextBox rtb = new RichTextBox();
				Graphics g = rtb.CreateGraphics();
				DualRectangle rteR = GetTextEditorRectangle(g);
				g.Dispose();

				System.Text.StringBuilder sb = hrc.Html;
				object[] args3 = {hrc.CurrentScriptObjectId, GetBaseStyles(hrc.ContainingReference), rteR.Width.ToString() + htmlUnits, rteR.Height.ToString() + htmlUnits, hrc.ResourcePath + "/" + hrc.CurrentScriptObjectId + ".png"};

				sb.AppendFormat(String.Format("\r\n<span id={0} style=\"{1}\">\r\n<span style=\"position:absolute;left:0px;top:0px;width:{2};height:{3};\r\nfilter:progid:DXImageTransform.Microsoft.AlphaImageLoader(src='{4}',sizingMethod='scale');\r\n\"><img style=\"filter:progid:DXImageTransform.Microsoft.Alpha(opacity=0);\" \r\nsrc=\"{4}\" border=\"0\" alt=\"\"></span>\r\n</span>\r\n", args3));

				Diagram dt = new Diagram(false, this.ContainingDocument, new DiagramObjectCollection(this)); 
				Image i = dt.RenderBitmap(true, false);

				try
				{
					i.Save(hrc.FullResourcePath + "\\" + hrc.CurrentScriptObjectId + ".png", ImageFormat.Png);
				}

				catch{}
			}
		}

    /// <summary>
    /// Positioned from the text editor rectangle with unrounded width and height, then border
    /// styles (left out when BorderWidth is negative), background styles (left out for Transparent,
    /// which this class's FillColor returns) and the text alignment.
    /// </summary>
    [System.Runtime.InteropServices.ComVisibleAttribute(true)]

        public override string GetBaseStyles(ReferenceDiagramObject containingReference)
		{
			string htmlUnits = UnitFunctions.HtmlUnits(ContainingDocument.MeasurementUnits);

			Graphics g = _RICH_TEXT_EDITOR.CreateGraphics();
			DualRectangle rteR = GetTextEditorRectangle(g);
			g.Dispose();

			DualRectangle containingReferenceOffset = GetContainingReferenceOffset(containingReference);
			DualRectangle parentOffsetRectangle = GetParentOffsetRectangle();

			string format = 
				@"position:absolute; left:{0}" + htmlUnits + @"; top:{1}" + 
				htmlUnits + @"; width:{2}" + htmlUnits + @"; height:{3}" + 
				htmlUnits + @"; {4}; {5}; {6} ";

			string s = String.Format(_BaseCulture, format,
				(containingReference == null ? RoundSingle(rteR.Left + parentOffsetRectangle.Left) : RoundSingle(rteR.Left + parentOffsetRectangle.Left + containingReferenceOffset.Left)),
				(containingReference == null ? RoundSingle(rteR.Top + parentOffsetRectangle.Top) : RoundSingle(rteR.Top + parentOffsetRectangle.Top + containingReferenceOffset.Top)),
				rteR.Width, rteR.Height, 
				(BorderWidth < 0 ? "" : GetBorderStyles()), 
				(FillColor == Color.Transparent ? "" : GetBackgroundStyles()),
				GetTextAlignment());
			return s;
		}

		private string GenerateRichTextHtml()
		{
			throw new Exception("Cannot use legacy library to generate rich text html.");
		}

    [System.Runtime.InteropServices.ComVisibleAttribute(true)]

        public override void RenderMove(DiagramRenderingContext ctx)
		{
			if( ctx.Type == DiagramRenderType.Graphics )
			{
				RenderMove((Graphics)ctx.Context);
			}
		}

    /// <summary>
    /// Always reports true, so the panel is treated as auto-sizing.
    /// </summary>
    [System.Runtime.InteropServices.ComVisibleAttribute(true)]

        public override bool AutoSize
		{
    [System.Runtime.InteropServices.ComVisibleAttribute(true)]

            get
			{
				return true;
			}
		}

    /// <summary>
    /// The getter returns Transparent and the setter stores Transparent in the base, whatever value
    /// is given.
    /// </summary>
    [System.Runtime.InteropServices.ComVisibleAttribute(true)]

    public override Color FillColor
		{
    [System.Runtime.InteropServices.ComVisibleAttribute(true)]
			get
			{
				return Color.Transparent;
			}

    [System.Runtime.InteropServices.ComVisibleAttribute(true)]
			set
			{
				base.FillColor = Color.Transparent;
			}
		}

		private void Render(Graphics gfx)
		{
			this.Render(gfx, this.Rectangle);
		}

		private void RenderMove(Graphics gfx)
		{
			this.Render(gfx, this.MovedRectangle);
		}

		private void Render(Graphics gfx, RectangleF rect)
		{
		}

    [System.Runtime.InteropServices.ComVisibleAttribute(true)]

        public override string TypeName
		{
    [System.Runtime.InteropServices.ComVisibleAttribute(true)]

            get
			{
				return "Quaratia:DiagramObject:RichTextPanel";
			}
		}
	}
}
