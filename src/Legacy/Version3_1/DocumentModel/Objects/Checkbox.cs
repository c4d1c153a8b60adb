/*
 * Draws a checkbox diagram object and supplies the control used to edit it. On a Graphics context
 * it fills the object's rectangle with its fill color. It then paints a system-style check-box
 * glyph at the button rectangle that SelectionButton computes, checked when Selected is true. Move
 * rendering reuses the same drawing with MovedRectangle. Every instance hands out one shared
 * WinForms CheckBox as its selection box control.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using Quaratia.Legacy.Version3_1.Drawing;
using Quaratia.Legacy.Version3_1.DocumentModel.Saving;
using Quaratia.Legacy.Version3_1.DocumentModel.DiagramEditor;
using Quaratia.Legacy.Version3_1.DocumentModel.Interaction;

namespace Quaratia.Legacy.Version3_1.DocumentModel.Objects
{
	internal class Checkbox : SelectionButton
	{
		/// <summary>
		/// Shared by all Checkbox instances: created once in the static constructor and returned by
		/// SelectionBoxControl.
		/// </summary>
		private static CheckBox _CHECKBOX;
		static Checkbox()
		{
			_CHECKBOX = new System.Windows.Forms.CheckBox();
			_CHECKBOX.FlatStyle = FlatStyle.System;
		}

		public Checkbox( PersistableDocument doc ):base( doc )
		{}
		
		public Checkbox( PersistableDocument doc, Guid id ):base( doc, id )
		{}

		public override void Render( DiagramRenderingContext ctx )
		{
			if( ctx.Type == DiagramRenderType.Graphics )
			{
				Render( (Graphics)ctx.Context );
			}
			else if( ctx.Type == DiagramRenderType.Html )
			{
				Render( (HtmlRenderingContext)ctx.Context );
			}
			// Runs after the type-specific drawing, so whatever the base class draws lands on top
			// of the fill.
			base.Render( ctx );
		}

		private void Render( HtmlRenderingContext hrc )
		{
		}

		/// <summary>
		/// Only Graphics contexts are handled, and base.RenderMove is not called.
		/// </summary>
		public override void RenderMove( DiagramRenderingContext ctx )
		{
			if( ctx.Type == DiagramRenderType.Graphics )
			{
				RenderMove( (Graphics)ctx.Context );
			}
		}

		private void Render( Graphics gfx )
		{
			Render( gfx, (RectangleF)Rectangle );
		}

		private void RenderMove( Graphics gfx )
		{
			Render( gfx, (RectangleF)MovedRectangle );
		}

		private void Render( Graphics gfx, RectangleF rect )
		{
			try
			{
				// Converts the button rectangle with TransformRectangle before it is cast to the
				// integer Rectangle that ControlPaint.DrawCheckBox takes.
				DualRectangle cbRect = DrawingFunctions.TransformRectangle(
					System.Drawing.Drawing2D.CoordinateSpace.Device,
					System.Drawing.Drawing2D.CoordinateSpace.World,
					GetSelectionBoxRectangle( gfx ),
					gfx );
				Rectangle checkboxRect = (Rectangle)cbRect;
				
				Brush b = new SolidBrush( this.FillColor );
				gfx.FillRectangle( b, rect );

				b.Dispose();

				// The caller's state is saved so the glyph can be drawn with pixel units and an
				// identity transform, placing it at checkboxRect without the page scale or zoom.
				// Restore then puts the transform and unit back before base.Render draws.
				GraphicsState gs = gfx.Save();
				gfx.PageUnit = GraphicsUnit.Pixel;
				gfx.ResetTransform();
				ControlPaint.DrawCheckBox( gfx, checkboxRect,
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
				return _CHECKBOX;
			}
		}

		public override string TypeName
		{
			get
			{
				return "Quaratia:DiagramObject:Checkbox";
			}
		}

		public override bool AllowTransparentFillColor
		{
			get
			{
				return true;
			}
		}

		public override void CommitObjectData()
		{
			base.CommitObjectData ();
		}
	}
}
