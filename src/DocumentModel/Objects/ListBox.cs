/*
 * Draws a list box diagram object that allows multiple selection. Graphics rendering paints a box
 * with a 3D border, a vertical scrollbar and as many options as fit, highlighting the selected
 * ones. HTML rendering emits a SELECT element with one OPTION per option, followed by plain-text
 * CSS. Render picks the form by context type and then calls base.Render.
 */
using System;
using System.Runtime.InteropServices;
using Quaratia.Platform.Drawing;
using Quaratia.DocumentModel.DiagramEditor;
using Quaratia.Platform;
using Quaratia.Platform.Controls;
using System.Collections.Generic;
using System.Text;
using Quaratia.DocumentModel.Interaction;

namespace Quaratia.DocumentModel.Objects
{
	/// <summary>
	/// Summary description for ListBox.
	/// </summary>
	internal class ListBox : ListObject
	{
		private const string TYPE_NAME = "Quaratia:DiagramObject:ListBox";

		#region Constructors and Destructor ********************
		
		public ListBox(PackageObject owner)
			: base(owner)
		{
		}
		
		public ListBox(PackageObject owner, Guid id)
			: base(owner, id)
		{
		}

		#endregion ErrorSafe methods ***************************
		
		#region Properties *************************************
		
		[ComVisible(true)]
        public override bool AllowMultiple
		{
			get { return true; }
		}

        [ComVisible (true)]
        public override string TypeName
        {
            get { return TYPE_NAME; }
        }

        [ComVisible(true)]
        public override string FriendlyTypeName
        {
            get { return QuaratiaType.ToRegularName(TYPE_NAME); }
        }

        /// <summary>
        /// Shared by every instance and returned as is: the default event type plus change, focus
        /// and lost focus.
        /// </summary>
        private static readonly InteractionEventType[] SUPPORTED_EVENT_TYPES =
            new[] { default(InteractionEventType), InteractionEventType.OnChange, InteractionEventType.OnFocus, InteractionEventType.OnLostFocus };

        [ComVisible(true)]
        public override IEnumerable<InteractionEventType> SupportedInteractionEventTypes
        {
            get { return SUPPORTED_EVENT_TYPES; }
        }

		#endregion Properties ***********************************
		
		#region Methods ****************************************

		[ComVisible(true)]
		public override void Render(DiagramRenderingContext ctx)
		{
			// Graphics rendering draws onto the graphics context and HTML rendering writes
			// markup. base.Render runs afterwards for every render type.
			if (ctx.Type == DiagramRenderType.Graphics)
				this.Render((IGraphics)ctx.Context, ctx.RenderPlainText);	
			else if (ctx.Type == DiagramRenderType.Html)
				this.Render((HtmlRenderingContext)ctx.Context);
			
			base.Render (ctx);
		}

		private void Render(HtmlRenderingContext hrc)
		{
			if (hrc.HasSketchShapeChanges)
				RenderSketchImageHtml(hrc);

			StringBuilder sb = hrc.Html;
			// size=2 makes the browser show two rows. The class is the script object id, plus "
			// form_sketch" when there are sketch shape changes and "<id>_text_sketch" when there
			// are sketch text changes; for id o1 with both, class="o1 form_sketch o1_text_sketch".
			// The title attribute appears only for a non-empty ToolTip.
			sb.AppendFormat("\r\n<SELECT id={0} size=2 class=\"{1}\" {2} {3} {4}>",
							hrc.CurrentScriptObjectId,
			                hrc.CurrentScriptObjectId + (hrc.HasSketchShapeChanges ? " form_sketch" : "") + (hrc.HasSketchTextChanges ? " " + hrc.CurrentScriptObjectId + "_text_sketch" : ""),
			                Multiple == false ? "" : "multiple",
			                Disabled == false ? "" : "disabled",
			                ToolTip.Length > 0 ? "title=\"" + HtmlFunctions.GetHtmlFromText(ToolTip) + "\"" : ""
			                );

			foreach (SelectObject so in Options)
			{
				sb = hrc.Html;

               	// The visible text is HTML-escaped, while the value attribute uses the escaping
               	// that keeps spaces, so values with repeated spaces survive.
               	sb.AppendFormat("\r\n<OPTION {1} value=\"{2}\">{0}</OPTION>", HtmlFunctions.GetHtmlFromText(so.TextValue), so.Selected ? "selected" : "", HtmlFunctions.GetHtmlFromTextPreserveSpaces(so.TextValue));
			}

			hrc.Html.Append("\r\n</SELECT>\r\n");

			RenderPlainTextCss(hrc, true);
		}

		private void Render(IGraphics gfx, bool renderText)
		{
			this.Render(gfx, Rectangle, renderText);
		}

		private void Render(IGraphics gfx, AxRectangleF rect, bool renderText)		
		{
			AxBrush foreBrush, textBrush;
			
			// A disabled box draws all text gray; otherwise unselected text uses the foreground
			// fill and selected text the system highlight-text color.
			if (this.Disabled == true)
			{
				foreBrush = new AxSolidBrush(AxPlatform.PlatformColors.GrayText);
				textBrush = new AxSolidBrush(AxPlatform.PlatformColors.GrayText);
			}
			else
			{
				foreBrush = this.ForeGroundFill.GetBrush(rect);
				textBrush = new AxSolidBrush(AxPlatform.PlatformColors.HighlightText);
			}

			gfx.FillRectangle((AxBrush)AxBrushes.White, rect);

			AxRectangleF r = rect;
			int scrollbarWidth = DrawingFunctions.VerticalScrollBarWidth;
			float bWidth = scrollbarWidth;


			// A disabled box gets a fixed light gray background instead of its Fill brush; the
			// brush is disposed right after use.
			AxBrush b = this.Disabled == true ? (AxBrush)new AxSolidBrush(AxColor.FromArgb(240, 240, 240)) : this.Fill.GetBrush(rect);
			gfx.FillRectangle(b, r);
			b.Dispose();

			DrawingFunctions.DrawBorder3D(gfx, r);

			if (renderText == true)
			{
				AxSizeF borderthickness = new AxSizeF(2, 2);

				#region Listbox
				
				#region Scrollbar
				
				// The scrollbar sits inside the 2-unit border at the right edge: with X 0, Width
				// 100 and a scrollbar width of 16, its X is 0 + 100 - 2 - 16 + 1 = 83, and its
				// height is the box height minus 4.
				AxRectangleF scrollRect = new AxRectangleF(r.X + r.Width - borderthickness.Width - bWidth + 1, r.Y + borderthickness.Height + 1, bWidth, r.Height - borderthickness.Height * 2);

				DrawingFunctions.DrawScrollbar(gfx, scrollRect, false);

				AxRectangleF minRect = new AxRectangleF(scrollRect.X, scrollRect.Y, scrollRect.Width, scrollRect.Width);

				DrawingFunctions.DrawScrollButton(gfx, (AxRectangle)minRect, AxScrollButton.Min);

				AxRectangleF maxRect = new AxRectangleF(scrollRect.X, scrollRect.Bottom - scrollRect.Width, scrollRect.Width, scrollRect.Width);

				DrawingFunctions.DrawScrollButton(gfx, (AxRectangle)maxRect, AxScrollButton.Down);
				
				#endregion
				

				// Row height is the measured height of one character in the box font; rows start 4
				// units right of and 3 below the box corner and stop short of the scrollbar.
				AxSizeF size = gfx.MeasureString("a", this.Font, 1);
				AxRectangleF itemRect = new AxRectangleF(rect.X + 4, rect.Y + 3, rect.Width - 4 - scrollbarWidth, size.Height);

				var ie = this.Options.GetEnumerator();
				SelectObject so = ie.MoveNext() == true ? ie.Current : null;

				// Rows are drawn only while they fit completely and options remain: with Y 0,
				// height 40 and row height 13, rows end at 16, 29 and 42, so only two are drawn
				// and later options are skipped.
				while (itemRect.Bottom <= rect.Bottom && so != (SelectObject)null)
				{
					
					if (so.Selected == true)
					{
						gfx.FillRectangle(AxPlatform.PlatformBrushes.Highlight, itemRect);
						gfx.DrawString(so.TextValue, this.Font, textBrush, itemRect);
					}
					else
					{
						gfx.DrawString(so.TextValue, this.Font, foreBrush, itemRect);
					}

					itemRect.Y += size.Height;
					
					so = ie.MoveNext() == true ? ie.Current : null;
				}
				
				#endregion Listbox

				foreBrush.Dispose();
			}
		}

		#endregion methods
	}
}
