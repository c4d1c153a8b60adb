using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Net;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;
using Quaratia.Legacy.Version3_1.DocumentModel.DiagramEditor;
using Quaratia.Legacy.Version3_1.Drawing;

using DrawingUtil = Quaratia.Legacy.Version3_1.Drawing.DrawingFunctions;

namespace Quaratia.Legacy.Version3_1.DocumentModel.Objects {
	/// <summary>
	/// ListBox provides a multiple-option list box.
	/// </summary>
	internal class ListBox : ListObject {
		
		/// <summary>
		/// Instantiates a new ListBox ands add it 
		/// the the specified document.
		/// </summary>
		/// <param name="doc">
		/// The document that this object
		/// should be added to.
		/// </param>
		public ListBox(PersistableDocument doc) : base(doc) {
		}
		
		/// <summary>
		/// Instantiates a new ListBox with the specified Id 
		/// and add it the the specified document.
		/// </summary>
		/// <param name="doc">
		/// The document that this object
		/// should be added to.
		/// </param>
		/// <param name="id">
		/// The id assigned to this object.  This should
		/// be unique within the scope of the document's
		/// diagram.
		/// </param>
		public ListBox(PersistableDocument doc, Guid id) : base(doc, id) {
		}

		[ComVisible(true)]
		public override void Render(DiagramRenderingContext ctx) {

			if (ctx.Type == DiagramRenderType.Graphics) {
				Render((Graphics) ctx.Context);
			}
			else if (ctx.Type == DiagramRenderType.Html) {
				Render((HtmlRenderingContext) ctx.Context);
			}
			
			// The base render runs after the element's own drawing, for both render types.
			base.Render(ctx);
		}

		private void Render(HtmlRenderingContext hrc) {
			StringBuilder htmlOutput = hrc.Html;
			// size=2 gives the exported select a two-row list; the multiple attribute is written
			// only when Multiple is set.
			htmlOutput.Append(string.Format("\r\n<SELECT id={0} size=2 {2} style=\"{1}; {3}\">",
			                                      hrc.CurrentScriptObjectId,
			                                      GetBaseStyles(hrc.ContainingReference),
			                                      (Multiple ? "multiple" : ""),
			                                      GetFontStyles()));

			foreach(SelectObject option in Options) {
				// Option text is HTML-encoded so markup characters in a value show as text in the
				// exported page.
				htmlOutput.Append(string.Format("\r\n<OPTION {1}>{0}</OPTION>", WebUtility.HtmlEncode(option.TextValue), (option.Selected ? "selected" : "")));
			}

			hrc.Html.Append("\r\n</SELECT>\r\n");
		}

		[ComVisible(true)]
		public override void RenderMove(DiagramRenderingContext ctx) {

			if (ctx.Type == DiagramRenderType.Graphics) {
				RenderMove((Graphics) ctx.Context);
			}
		}

		private void Render(Graphics gfx) {
			Render(gfx, Rectangle);
		}

		/// <summary>
		/// One hatch brush is shared by all list boxes and is never disposed.
		/// </summary>
		private static Brush _ScrollbarBrush = new HatchBrush(HatchStyle.Percent50, SystemColors.ScrollBar, Color.White);

		private void RenderMove(Graphics gfx) {
			Render(gfx, MovedRectangle);
		}

		private void Render(Graphics gfx, RectangleF rect) {
			Brush foreBrush = new SolidBrush(this.ForeColor);

			gfx.FillRectangle(Brushes.White, rect);
			Rectangle outputRect = (Rectangle) DrawingUtil.TransformRectangle(CoordinateSpace.Device, CoordinateSpace.World, (DualRectangle) rect, gfx);
			// The extra pixel in width and height lets the 3D border reach the right and bottom
			// edges of the transformed rectangle.
			outputRect.Width += 1;
			outputRect.Height += 1;

			GraphicsState gfxState = gfx.Save();

			// Pixel units with no transform make the border and scroll bar sizes from
			// SystemInformation map one to one onto the device.
			gfx.PageUnit = GraphicsUnit.Pixel;   // reset this after rendering.
			gfx.ResetTransform();
                
			// clear background
			Brush brush = new SolidBrush(FillColor);
			gfx.FillRectangle(brush, outputRect);
			brush.Dispose();

			ControlPaint.DrawBorder3D(gfx, outputRect, Border3DStyle.Sunken); 
			DualSize borderWidth = (DualSize) SystemInformation.Border3DSize;
			int scrollBarWidth = SystemInformation.VerticalScrollBarWidth;

			// draw scroll bar
			DualRectangle scrollBar = new DualRectangle(outputRect.X + outputRect.Width - borderWidth.Width - scrollBarWidth, outputRect.Y + borderWidth.Height, scrollBarWidth, outputRect.Height - (2 * borderWidth.Height));
            
			gfx.FillRectangle(_ScrollbarBrush, (RectangleF) scrollBar);

			// draw up arrow at top of scroll bar
			DualRectangle scrollHeadControl = new DualRectangle(scrollBar.X, scrollBar.Y, scrollBar.Width, scrollBar.Width);
			ControlPaint.DrawScrollButton(gfx, scrollHeadControl, ScrollButton.Up, ButtonState.Normal);

			// draw down arrow at bottom of scroll bar
			DualRectangle scrollTailControl = new DualRectangle(scrollBar.X, scrollBar.Bottom - scrollBar.Width, scrollBar.Width, scrollBar.Width);
			ControlPaint.DrawScrollButton(gfx, scrollTailControl, ScrollButton.Down, ButtonState.Normal);

            // The state is restored before the items are drawn, so the text below goes back to the
            // caller's page unit and transform, while the frame and scroll bar above were drawn in
            // raw pixels.
            gfx.Restore(gfxState);
			StringFormat strFormat = new StringFormat();
			strFormat.Trimming = StringTrimming.Character;

			// draw shaded list rectangles and text
			DualSize textSize = (DualSize) gfx.MeasureString("a", Font, 1);
			DualSize margin = DrawingUtil.TransformSize(CoordinateSpace.World, CoordinateSpace.Device, borderWidth, gfx);
			DualRectangle itemRectDev = DrawingUtil.TransformRectangle(CoordinateSpace.World, CoordinateSpace.Device, scrollBar, gfx);
			// The item row spans the inner width less both borders and the scroll bar, converted
			// back to the caller's coordinates, and is one line of text tall as measured for "a".
			DualRectangle itemRectLog = new DualRectangle(rect.X + margin.Width,
			                                              rect.Y + margin.Height, 
			                                              rect.Width - (2 * margin.Width) - itemRectDev.Width, 
			                                              textSize.Height);

			ArrayList options = Options;
			int ind = 0;
			// Fetches the first option, or null when the list is empty; the same pattern at the
			// end of the loop advances ind, so each option is read once in order.
			SelectObject selectObject = options.Count > ind ? options[ind++] as SelectObject : null;

			// Items are drawn one text line apart from the top inner border and stop at the first
			// row whose bottom would pass the element's bottom edge, so options that do not fit
			// are left undrawn; an empty Options list draws no rows.
			while(itemRectLog.Bottom <= rect.Bottom && selectObject != null) {
				if (selectObject.Selected) {
					gfx.FillRectangle(SystemBrushes.Highlight, (RectangleF) itemRectLog);
					gfx.DrawString(selectObject.TextValue, Font, SystemBrushes.HighlightText, itemRectLog);
				}
				else {
					gfx.DrawString(selectObject.TextValue, Font, foreBrush, itemRectLog);
				}
				itemRectLog.Y += textSize.Height;

				selectObject = options.Count > ind ? options[ind++] as SelectObject : null;
			}
			
			foreBrush.Dispose();
		}
		#region AllowMultiple

		/// <summary>
		/// Indicates wether or not muliple SelectionObject's can 
		/// be added to this object.  
		/// </summary>
		[ComVisible(true)]
		public override bool AllowMultiple {
			[ComVisible(true)]
			get {
				// A list box always permits more than one selected option.
				return true;
			}
		}
		#endregion		

		#region TypeName

		/// <summary>
		/// Returns a string representation of the object type.
		/// </summary>
		[ComVisible(true)]
		public override string TypeName {
			[ComVisible(true)]
			get {
				return "Quaratia:DiagramObject:ListBox";
			}
		}
		#endregion
	}
}
