/*
 * Draws a button diagram object. For HTML output it appends a submit INPUT element with the base
 * and font styles; for GDI+ it paints a standard Windows button at the object's rectangle, or at
 * its moved rectangle for RenderMove. Render then calls the base render for every render type.
 */
namespace Quaratia.Legacy.Version3_1.DocumentModel.Objects
{
	using System;
	using System.Linq;
	using System.Text;
	using System.Drawing;
	using System.Drawing.Drawing2D;
	using System.Windows.Forms;

	using Quaratia.Legacy.Version3_1.DocumentModel;
	using Quaratia.Legacy.Version3_1.DocumentModel.DiagramEditor;
	using Quaratia.Legacy.Version3_1.Drawing;
	using System.Runtime.InteropServices;

	internal class Button : PlainTextObject
	{
		public Button(PersistableDocument doc) : base (doc)
		{
			// New buttons turn word wrap off, while the id constructor keeps whatever the base
			// sets.
			this.Wordwrap = false;
		}

		public Button(PersistableDocument doc, Guid id) : base(doc, id) {}

		[ComVisible(true)]
		public override void Render(DiagramRenderingContext ctx)
		{
			if(ctx.Type == DiagramRenderType.Html)
			{
				Render((HtmlRenderingContext)ctx.Context);
			}
			else if(ctx.Type == DiagramRenderType.Graphics)
			{
				Render((Graphics)ctx.Context);
			}
			// Runs after the button is drawn, so anything the base draws lands on top.
			base.Render(ctx);
		}

		private void Render(HtmlRenderingContext hrc)
		{
			StringBuilder s = hrc.Html;
			s.Append(string.Format(@"
<INPUT id={0} type=submit value=""{2}"" style=""{1}; {3}"">
", hrc.CurrentScriptObjectId, GetBaseStyles(hrc.ContainingReference), TextAsHtml, GetFontStyles()));
		}

		[ComVisible(true)]
		public override void RenderMove(DiagramRenderingContext ctx)
		{
			if(ctx.Type == DiagramRenderType.Graphics)
				RenderMove((Graphics)ctx.Context);
		}

		#region Old GDI+ shit

		private void Render(Graphics gfx)
		{
			Render(gfx, this.Rectangle);
		}

		private void RenderMove(Graphics gfx)
		{
			Render(gfx, this.MovedRectangle);
		}

		private void Render(Graphics gfx, System.Drawing.RectangleF rect)
		{
			Rectangle r = DrawingFunctions.TransformRectangle(CoordinateSpace.Device, CoordinateSpace.World, rect, gfx);

			r.Width += 1;
			r.Height += 1;

			// Saving state lets the transform and page unit be reset so the device rectangle is
			// drawn unscaled, then restored for later drawing.
			GraphicsState state = gfx.Save();
			gfx.ResetTransform();
			gfx.PageUnit = GraphicsUnit.Display;
			gfx.PageScale = 1f;
			ControlPaint.DrawButton(gfx, r, ButtonState.Normal);
			gfx.Restore(state);
		}

		#endregion

		[ComVisible(true)]
		public override bool CanEdit
		{
			[ComVisible(true)]
			get { return true; }
		}

		[ComVisible(true)]
		public override string TypeName
		{
			[ComVisible(true)]
			get { return "Quaratia:DiagramObject:Button"; }
		}
	}
}
