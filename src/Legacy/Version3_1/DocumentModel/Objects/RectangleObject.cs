/*
 * A filled rectangle with a text panel child. When rendering to graphics, it paints FillColor over
 * its rectangle, or over the moved rectangle while being dragged, before the base draws on top.
 * Its capability flags tell the editor which shape, fill, border, alignment and style settings
 * apply.
 */
using System;
using System.Drawing;
using Quaratia.Legacy.Version3_1.DocumentModel.DiagramEditor;

namespace Quaratia.Legacy.Version3_1.DocumentModel.Objects
{
	/// <summary>
	/// A filled, bordered rectangle with a text panel inside. The fill is drawn here; the base
	/// draws the border, since the capabilities include Shape.
	/// </summary>
	internal class RectangleObject : TextRectangleBase
	{
		public RectangleObject( PersistableDocument doc ) : base( doc )
		{}

		public RectangleObject( PersistableDocument doc, Guid id ) : base( doc, id )
		{}

		public override string TypeName
		{
			get { return "Quaratia:DiagramObject:Rectangle"; }
		}

		public override void Render( DiagramRenderingContext ctx )
		{
			// The fill comes before the base call, so the base's border and text land on top of
			// it.
			if( ctx.Type == DiagramRenderType.Graphics )
				Fill( (Graphics)ctx.Context, Rectangle );
			base.Render( ctx );
		}

		public override void RenderMove( DiagramRenderingContext ctx )
		{
			if( ctx.Type == DiagramRenderType.Graphics )
				Fill( (Graphics)ctx.Context, MovedRectangle );
			// Unlike RadioButton, drag feedback also passes to the base, so the border and text
			// move with the fill.
			base.RenderMove( ctx );
		}

		private void Fill( Graphics gfx, RectangleF rect )
		{
			// A new brush is made for each fill and disposed right after use.
			Brush b = new SolidBrush( this.FillColor );
			gfx.FillRectangle( b, rect );
			b.Dispose();
		}

		public override TextEditCapabilities TextEditCapabilities
		{
			get
			{
				// The flags are combined with OR; settings not listed here are not offered for
				// this object.
				return TextEditCapabilities.Shape |
					TextEditCapabilities.FillColor |
					TextEditCapabilities.BorderColor |
					TextEditCapabilities.BorderWidth |
					TextEditCapabilities.HorizontalAlignLeft |
					TextEditCapabilities.HorizontalAlignCenter |
					TextEditCapabilities.HorizontalAlignRight |
					TextEditCapabilities.VerticalAlignTop |
					TextEditCapabilities.VerticalAlignMiddle |
					TextEditCapabilities.VerticalAlignBottom |
					TextEditCapabilities.StyleName;
			}
		}
	}
}
