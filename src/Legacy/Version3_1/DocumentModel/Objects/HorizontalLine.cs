/*
 * Draws a diagram object as one horizontal line across its rectangle at the vertical middle, using
 * the border colour as the line colour and the border width as its thickness. Render picks the
 * output by context type. Graphics contexts draw a pen line, while HTML contexts emit an
 * absolutely positioned DIV whose top border is the line and then call the base render. RenderMove
 * draws the same line over MovedRectangle. A negative border width draws nothing on Graphics and
 * leaves the border style out of the HTML.
 */
using System;
using System.Drawing;
using System.Drawing.Text;
using System.Text;

using Quaratia.Legacy.Version3_1.DocumentModel.Saving;
using Quaratia.Legacy.Version3_1.DocumentModel.DiagramEditor;
using Quaratia.Legacy.Version3_1.Drawing;

namespace Quaratia.Legacy.Version3_1.DocumentModel.Objects
{
	internal class HorizontalLine : RectangularDiagramObject
	{
        #region Constructors

        public HorizontalLine( PersistableDocument doc )
			: base( doc )
		{
			// Locks the six top and bottom resize boxes so that dragging cannot change the line's
			// height.
			this.ResizeBoxes[ ResizeBoxPosition.Bottom ].AllowUserMove = false;
			this.ResizeBoxes[ ResizeBoxPosition.BottomLeft ].AllowUserMove = false;
			this.ResizeBoxes[ ResizeBoxPosition.BottomRight ].AllowUserMove = false;
			this.ResizeBoxes[ ResizeBoxPosition.Top ].AllowUserMove = false;
			this.ResizeBoxes[ ResizeBoxPosition.TopLeft ].AllowUserMove = false;
			this.ResizeBoxes[ ResizeBoxPosition.TopRight ].AllowUserMove = false;
		}
		
        public HorizontalLine( PersistableDocument doc, Guid id ) : base( doc, id )
		{
		}
		#endregion

		#region PersistableObject Overrides...

		[System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public override string TypeName
		{
			get { return "Quaratia:DiagramObject:HorizontalLine"; }
		}

		#endregion
		#region DiagramObject Overrides...

		[System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public override void Render( DiagramRenderingContext ctx )
		{
			// Any other render type produces no output here, and the base render runs only on the
			// HTML path.
			if ( ctx.Type == DiagramRenderType.Graphics )
			{
				Render( (Graphics) ctx.Context );
			}
			else if ( ctx.Type == DiagramRenderType.Html )
			{
				Render( (HtmlRenderingContext) ctx.Context );
				base.Render( ctx );
			}
		}
		private void Render( HtmlRenderingContext hrc )
		{
			hrc.Html.AppendFormat( string.Format(
				"\r\n" +
				"<DIV id={0} style=\"{1};\">\r\n" +
				"</DIV>\r\n", hrc.CurrentScriptObjectId, this.GetHLineBaseStyles( hrc.ContainingReference ) ) );

		}
		private string GetHLineBaseStyles( ReferenceDiagramObject containingReference)
		{
			string unit = UnitFunctions.HtmlUnits( this.ContainingDocument.MeasurementUnits );

			DualRectangle rp = this.GetContainingReferenceOffset(containingReference);

			DualRectangle r = this.GetParentOffsetRectangle();

			float TopPos = this.Rectangle.Top;
			float HeightSet = this.Rectangle.Height;
			if ( unit != "px" )
			{
				// In non-pixel documents the centring and rounding are done in pixels, as the border
				// width is, and the rounded value is then converted back to document units.
				TopPos = UnitFunctions.Convert( DiagramUnits.Pixels, this.ContainingDocument.MeasurementUnits, TopPos );
				HeightSet = UnitFunctions.Convert( DiagramUnits.Pixels, this.ContainingDocument.MeasurementUnits, HeightSet );
			}

			// Example in pixels: with top 10, height 20 and border width 3, the result is 10 + 10
			// - floor(1.5) = 19. The 3px top border then spans roughly 19 to 22, centred near the
			// rectangle's middle at 20.
			TopPos = this.RoundSingle( TopPos+( HeightSet/2 )-(float) Math.Floor( this.BorderWidth/2 ) );
			if ( unit != "px" )
			{
				TopPos = UnitFunctions.Convert( this.ContainingDocument.MeasurementUnits, DiagramUnits.Pixels, TopPos );
			}
			// Left and top add the parent offset, and also the containing reference's offset when
			// the line sits inside one. The DIV's height is the border width, so the box is as
			// tall as its own top border.
			return string.Format( _BaseCulture,
				"position:absolute; left:{0}" + unit + "; top:{1}" + unit + "; width:{2}" + unit + "; height:{3}" + unit + "; {4}; ",
				(containingReference != null ? this.RoundSingle( this.Rectangle.Left + r.Left + rp.Left ): this.RoundSingle( this.Rectangle.Left + r.Left ) ),
				(containingReference != null ? this.RoundSingle( TopPos + r.Top + rp.Top ): this.RoundSingle( TopPos + r.Top ) ),
				this.RoundSingle( this.Rectangle.Width ),
				this.RoundSingle( this.BorderWidth ),
				( this.BorderWidth < 0.0f ? "" : this.GetHLineBorderStyles() )
				);
		}

		private string GetHLineBorderStyles()
		{
			// A zero width is written as 1px so a thin line still shows, much as the zero-width
			// pen does on Graphics.
			return string.Format(
				"BORDER-TOP:{0} {1} {2}",
				"solid",
				(this.BorderWidth != 0.0f ? this.BorderWidth.ToString() + "px" : "1px" ),
				GetHexRgbValue( this.BorderColor ) );
		}

		[System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public override void RenderMove( DiagramRenderingContext ctx )
		{
			if ( ctx.Type == DiagramRenderType.Graphics )
			{
				RenderMove( (Graphics) ctx.Context );
			}
		}

		private void Render( Graphics gfx )
		{
			Render( gfx, (RectangleF) this.Rectangle);
		}

		private void RenderMove( Graphics gfx )
		{
			Render( gfx, (RectangleF) this.MovedRectangle);
		}

		private void Render( Graphics gfx, RectangleF rect )
		{
			DualPoint StartPoint = new DualPoint( rect.Left, rect.Y + ( rect.Height/2 ) );
			DualPoint EndPoint = new DualPoint( rect.Right, rect.Y + ( rect.Height/2 ) );

			// With a negative width, the method returns before any pen is created.
			if ( this.BorderWidth < 0.0f )
				return;

			Pen pen;
			if (this.BorderWidth > 0.0f )
			{
				// A positive width is passed through GetWorldBorderSize for this Graphics before
				// it becomes the pen width.
				DualSize borderSize = this.GetWorldBorderSize( gfx );
				pen = new Pen( this.BorderColor, borderSize.Width );
			}
			else
			{
				pen = new Pen( this.BorderColor, 0.0f );
			}

			// Render the border.
			gfx.DrawLine( pen, (PointF) (StartPoint), (PointF) (EndPoint) );
			pen.Dispose();
		}

		#endregion
		#region DiagramObject Content

		[System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public override TextEditCapabilities TextEditCapabilities
		{
			// Only border colour and border width are offered for editing on this object.
			get { return TextEditCapabilities.BorderColor | TextEditCapabilities.BorderWidth; }
		}

		#endregion

	}
}
