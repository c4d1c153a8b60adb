/*
 * Draws a radio button object as a rectangle filled with FillColor, topped by a system-styled
 * round glyph that shows as checked when Selected is true. Full rendering and drag feedback both
 * go through the private Render, which saves the graphics state, switches to pixel units with no
 * transform for the glyph, and restores the state afterwards. One Windows Forms radio control is
 * made once for the whole class and handed out as the selection box control.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using Quaratia.Legacy.Version3_1.Drawing;
using Quaratia.Legacy.Version3_1.DocumentModel.DiagramEditor;

namespace Quaratia.Legacy.Version3_1.DocumentModel.Objects
{
	/// <summary>
	/// A radio button with its label, drawn like Checkbox with the round glyph.
	/// </summary>
	internal class RadioButton : SelectionButton
	{
		/// <summary>
		/// Shared by every RadioButton instance; FlatStyle.System gives it the system look.
		/// </summary>
		private static System.Windows.Forms.RadioButton _RADIOBUTTON;
		static RadioButton()
		{
			_RADIOBUTTON = new System.Windows.Forms.RadioButton();
			_RADIOBUTTON.FlatStyle = FlatStyle.System;
		}

		public RadioButton( PersistableDocument doc ):base( doc )
		{}

		public RadioButton( PersistableDocument doc, Guid id ):base( doc, id )
		{}

		public override void Render( DiagramRenderingContext ctx )
		{
			// Only graphics contexts get the fill and glyph; every context type is still passed to
			// the base.
			if( ctx.Type == DiagramRenderType.Graphics )
			{
				Render( (Graphics)ctx.Context, (RectangleF)Rectangle );
			}
			base.Render( ctx );
		}

		public override void RenderMove( DiagramRenderingContext ctx )
		{
			if( ctx.Type == DiagramRenderType.Graphics )
			{
				// Drag feedback draws at the moved rectangle and, unlike Render, skips the base.
				Render( (Graphics)ctx.Context, (RectangleF)MovedRectangle );
			}
		}

		private void Render( Graphics gfx, RectangleF rect )
		{
			// As in Checkbox, a failure while drawing is swallowed.
			try
			{
				Rectangle radioRect = DrawingFunctions.TransformRectangle(
					CoordinateSpace.Device,
					CoordinateSpace.World,
					GetSelectionBoxRectangle( gfx ),
					gfx );

				Brush b = new SolidBrush( this.FillColor );
				gfx.FillRectangle( b, rect );
				b.Dispose();

				// Saving the state first lets Restore bring back the page unit and transform that
				// the next objects draw with.
				GraphicsState gs = gfx.Save();
				gfx.PageUnit = GraphicsUnit.Pixel;
				gfx.ResetTransform();
				ControlPaint.DrawRadioButton( gfx, radioRect,
					( Selected == false ? ButtonState.Normal : ButtonState.Checked ) );
				gfx.Restore( gs );
			}
			catch
			{ }
		}

		public override Control SelectionBoxControl
		{
			get
			{
				// Every instance returns this same shared control.
				return _RADIOBUTTON;
			}
		}

		public override string TypeName
		{
			get
			{
				return "Quaratia:DiagramObject:RadioButton";
			}
		}
	}
}
