/*
 * Draws a vertical line object to two outputs. For graphics it strokes a line from top to bottom
 * through the horizontal middle of the rectangle (or the moved rectangle while dragging) in
 * BorderColor. For HTML it writes an absolutely placed empty DIV whose left border is the line,
 * with its position and border built by GetVLineBaseStyles, then passes the context to the base. A
 * negative BorderWidth gives no line in either output.
 */
using System;
using System.Drawing;

using Quaratia.Legacy.Version3_1.DocumentModel.DiagramEditor;
using Quaratia.Legacy.Version3_1.Drawing;

namespace Quaratia.Legacy.Version3_1.DocumentModel.Objects
{
	/// <summary>
	/// A line drawn vertically through the horizontal middle of its rectangle, the upright twin of
	/// HorizontalLine: the rectangle's width only positions the line, and BorderWidth sets its
	/// thickness.
	/// </summary>
	internal class VerticalLine : RectangularDiagramObject
	{
		public VerticalLine( PersistableDocument doc )
			: base( doc )
		{
			// Only the top and bottom handles stay, so the line's width is never dragged.
			this.ResizeBoxes[ ResizeBoxPosition.Left ].AllowUserMove = false;
			this.ResizeBoxes[ ResizeBoxPosition.TopLeft ].AllowUserMove = false;
			this.ResizeBoxes[ ResizeBoxPosition.BottomLeft ].AllowUserMove = false;
			this.ResizeBoxes[ ResizeBoxPosition.Right ].AllowUserMove = false;
			this.ResizeBoxes[ ResizeBoxPosition.TopRight ].AllowUserMove = false;
			this.ResizeBoxes[ ResizeBoxPosition.BottomRight ].AllowUserMove = false;
		}

		/// <summary>
		/// This constructor does not lock the side and corner handles.
		/// </summary>
		public VerticalLine( PersistableDocument doc, Guid id ) : base( doc, id )
		{
		}

		[System.Runtime.InteropServices.ComVisibleAttribute(true)]
		public override string TypeName
		{
			get { return "Quaratia:DiagramObject:VerticalLine"; }
		}

		[System.Runtime.InteropServices.ComVisibleAttribute(true)]
		public override void Render( DiagramRenderingContext ctx )
		{
			if ( ctx.Type == DiagramRenderType.Graphics )
			{
				Render( (Graphics) ctx.Context, (RectangleF) this.Rectangle );
			}
			else if ( ctx.Type == DiagramRenderType.Html )
			{
				Render( (HtmlRenderingContext) ctx.Context );
				base.Render( ctx );
			}
		}

		private void Render( HtmlRenderingContext hrc )
		{
			// The DIV has no content; only its left border shows.
			hrc.Html.AppendFormat( string.Format(
				"\r\n" +
				"<DIV id={0} style=\"{1};\">\r\n" +
				"</DIV>\r\n", hrc.CurrentScriptObjectId, this.GetVLineBaseStyles( hrc.ContainingReference ) ) );
		}

		/// <summary>
		/// Centres the line's left edge on the rectangle's middle, in pixels, as HorizontalLine
		/// does for the top edge.
		/// </summary>
		private string GetVLineBaseStyles( ReferenceDiagramObject containingReference )
		{
			// The HTML unit string for the document's units is also the suffix on every number in
			// the style.
			string unit = UnitFunctions.HtmlUnits( this.ContainingDocument.MeasurementUnits );

			DualRectangle rp = this.GetContainingReferenceOffset( containingReference );
			DualRectangle r = this.GetParentOffsetRectangle();

			float LeftPos = this.Rectangle.Left;
			float WidthSet = this.Rectangle.Width;
			if ( unit != "px" )
			{
				LeftPos = UnitFunctions.Convert( DiagramUnits.Pixels, this.ContainingDocument.MeasurementUnits, LeftPos );
				WidthSet = UnitFunctions.Convert( DiagramUnits.Pixels, this.ContainingDocument.MeasurementUnits, WidthSet );
			}
			// Shifts the left edge to the middle, less half the border rounded down; for example,
			// in pixels, left 100, width 20 and BorderWidth 3 give 100 + 10 - 1 = 109.
			LeftPos = this.RoundSingle( LeftPos + ( WidthSet / 2 ) - (float) Math.Floor( this.BorderWidth / 2 ) );
			if ( unit != "px" )
			{
				LeftPos = UnitFunctions.Convert( this.ContainingDocument.MeasurementUnits, DiagramUnits.Pixels, LeftPos );
			}
			// Left and top add the parent offset, and also the containing reference's offset when
			// there is one; the DIV's width is BorderWidth, and its height is the rectangle's
			// height.
			return string.Format( _BaseCulture,
				"position:absolute; left:{0}" + unit + "; top:{1}" + unit + "; width:{2}" + unit + "; height:{3}" + unit + "; {4}; ",
				( containingReference != null ? this.RoundSingle( LeftPos + r.Left + rp.Left ) : this.RoundSingle( LeftPos + r.Left ) ),
				( containingReference != null ? this.RoundSingle( this.Rectangle.Top + r.Top + rp.Top ) : this.RoundSingle( this.Rectangle.Top + r.Top ) ),
				this.RoundSingle( this.BorderWidth ),
				this.RoundSingle( this.Rectangle.Height ),
				( this.BorderWidth < 0.0f ? "" : string.Format( "BORDER-LEFT:{0} {1} {2}", "solid",
					( this.BorderWidth != 0.0f ? this.BorderWidth.ToString() + "px" : "1px" ), GetHexRgbValue( this.BorderColor ) ) ) );
		}

		[System.Runtime.InteropServices.ComVisibleAttribute(true)]
		public override void RenderMove( DiagramRenderingContext ctx )
		{
			if ( ctx.Type == DiagramRenderType.Graphics )
			{
				Render( (Graphics) ctx.Context, (RectangleF) this.MovedRectangle );
			}
		}

		private void Render( Graphics gfx, RectangleF rect )
		{
			// A negative BorderWidth means no line at all.
			if ( this.BorderWidth < 0.0f )
				return;

			// Both ends sit at the horizontal middle; for example, X 100 and width 20 put the line
			// at 110.
			PointF startPoint = new PointF( rect.X + ( rect.Width / 2 ), rect.Top );
			PointF endPoint = new PointF( rect.X + ( rect.Width / 2 ), rect.Bottom );

			// A positive BorderWidth is converted to world units through GetWorldBorderSize; 0
			// gives a pen of width 0, which GDI+ draws as its thinnest line.
			Pen pen = new Pen( this.BorderColor, this.BorderWidth > 0.0f ? this.GetWorldBorderSize( gfx ).Width : 0.0f );
			gfx.DrawLine( pen, startPoint, endPoint );
			pen.Dispose();
		}

		[System.Runtime.InteropServices.ComVisibleAttribute(true)]
		public override TextEditCapabilities TextEditCapabilities
		{
			// Only border color and width are editable, since the line has no fill or text.
			get { return TextEditCapabilities.BorderColor | TextEditCapabilities.BorderWidth; }
		}
	}
}
