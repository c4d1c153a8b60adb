using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using Quaratia.Legacy.Version3_1.Drawing;
using Quaratia.Legacy.Version3_1.DocumentModel.DiagramEditor;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Text;
using Quaratia.Legacy.Version3_1.DocumentModel.Saving;

namespace Quaratia.Legacy.Version3_1.DocumentModel.Objects
{
	/// <summary>
	/// Defines a textbox object.
	/// </summary>
	internal class TextBox : PlainTextObject
	{
		/// <summary>
		/// Creates a new empty text box constructed in a given document.
		/// </summary>
		/// <param name="doc">Document for this text object.</param>
		public TextBox(PersistableDocument doc) : base(doc)
		{
            // Only this constructor turns word wrap off; the identifier constructor leaves the
            // base setting.
            this.Wordwrap = false;
		}

		/// <summary>
		/// Construct a new TextBox with a given identifier.
		/// </summary>
		/// <param name="doc">Document for this text object.</param>
		/// <param name="id">Identifier of the text box.</param>
		public TextBox( PersistableDocument doc, Guid id ) : base( doc, id )
		{
		}

		// reduces the base text rectangle so that the text fits inside the border
		[ComVisible(true)]
        public override Drawing.DualRectangle GetTextRectangle(Graphics gfx)
        {
            // Converts a 1x1 world size into device units so the border inset stays one screen
            // pixel wide at any zoom.
            DualSize onePixelDown=DrawingFunctions.TransformSize(CoordinateSpace.World,CoordinateSpace.Device,new DualSize(1,1),gfx);
            DualRectangle rect=base.GetTextRectangle(gfx);
            // Shifts the origin 4 pixels in but shrinks the size by only 6, leaving 2 pixels of
            // margin on the right and bottom.
            rect.X+=4*onePixelDown.Width;
            rect.Y+=4*onePixelDown.Height;
            rect.Width-=6*onePixelDown.Width;
            rect.Height-=6*onePixelDown.Height;

            return rect;
        }

		// deal with main rendering
		[ComVisible(true)]		
        public override void Render(DiagramRenderingContext ctx)
		{
			if (ctx.Type == DiagramRenderType.Graphics )
			{
				Render( (Graphics)ctx.Context);
			}
            else if (ctx.Type == DiagramRenderType.Html)
            {
				Render((HtmlRenderingContext)ctx.Context);
            }
            
			// The base rendering runs after the white box so it paints on top of it.
			base.Render(ctx);
		}

        private void Render(HtmlRenderingContext hrc)
        {
			// put out base text stuff
			StringBuilder sb = hrc.Html;
			// Index order differs from position: {2} is the value and {1} the base styles, which
			// come before the font styles {3}.
			sb.AppendFormat(@"
<INPUT id={0} type=text value=""{2}"" style=""{1}; {3}"">
",hrc.CurrentScriptObjectId,this.GetBaseStyles(hrc.ContainingReference),this.TextAsHtml,GetFontStyles());
        }

		// deal with moving
		[ComVisible(true)]
		public override void RenderMove(DiagramRenderingContext ctx)
		{
			// Only graphics contexts get a move preview; other render types draw nothing while
			// moving.
			if( ctx.Type == DiagramRenderType.Graphics )
				RenderMove(  (Graphics)ctx.Context );
		}
		
		private void Render(System.Drawing.Graphics gfx)
		{
			Render(gfx, Rectangle);
		}

		private void RenderMove(System.Drawing.Graphics gfx)
		{
			Render(gfx, MovedRectangle);
		}

		private void Render(Graphics gfx, RectangleF rect)
		{
			// just fill with white and draw a 3D sunken border
			DualRectangle drawingRect = DrawingFunctions.TransformRectangle(CoordinateSpace.Device, CoordinateSpace.World, rect, gfx);
            // The cast yields whole pixels for the border, and adding 1 to width and height makes
            // the border reach the far edge of the filled area.
            Rectangle roundRect = (Rectangle)drawingRect;
            roundRect.Width += 1;
            roundRect.Height += 1;

			Brush brush = new SolidBrush(Color.White);
			// Fills the unrounded rectangle, while the border uses the rounded one drawn on top.
			gfx.FillRectangle(brush, rect);
			brush.Dispose();

            ControlPaint.DrawBorder3D(gfx, roundRect, Border3DStyle.Sunken);
		}

		/// <summary>
		/// Type name of "Quaratia:DiagramObject:TextBox" for text boxes.
		/// </summary>
		[ComVisible(true)]    
		public override string TypeName
		{
			[ComVisible(true)]    
			get{ return "Quaratia:DiagramObject:TextBox"; }
		}
	}
}
