/*
 * Represents one cell of a Table: a rectangle, fixed in place when created new, that pads and
 * fills a child object. It reports minimum width and height from its first child plus padding,
 * converted into the document's units. Graphics rendering paints only an opaque background. HTML
 * rendering emits an absolutely positioned DIV with position, border, background and alignment
 * styles, renders the children, then adds a transparent image over the same area carrying the
 * script object id.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Text;

using Quaratia.Legacy.Version3_1.Drawing;
using Quaratia.Legacy.Version3_1.DocumentModel.DiagramEditor;
using Quaratia.Legacy.Version3_1.DocumentModel.Saving;

namespace Quaratia.Legacy.Version3_1.DocumentModel.Objects
{
	internal class TableCell : TextRectangleBase
	{
		private const float _PADDING = 2.0F; // Default padding in px
		private const float _MIN_WIDTH = 20;

		public TableCell(PersistableDocument doc) :base(doc)
		{
			AllowMove = false;

			foreach ( ResizeBox box in ResizeBoxes )
				box.AllowUserMove = false;
		}

		public TableCell(PersistableDocument doc, Guid id) :base(doc, id)
		{
		}

		public override string TypeName { get { return "Quaratia:DiagramObject:TableCell"; } }

	    public override TextEditCapabilities TextEditCapabilities
	    {
	        get
	        {
	            return TextEditCapabilities.FontFamily | TextEditCapabilities.FontSize |
	                   TextEditCapabilities.Bold | TextEditCapabilities.Italic |
	                   TextEditCapabilities.Underline | TextEditCapabilities.FontColor |
	                   TextEditCapabilities.FillColor | TextEditCapabilities.HorizontalAlignLeft |
	                   TextEditCapabilities.HorizontalAlignCenter | TextEditCapabilities.HorizontalAlignRight |
	                   TextEditCapabilities.VerticalAlignTop | TextEditCapabilities.VerticalAlignMiddle |
	                   TextEditCapabilities.VerticalAlignBottom | TextEditCapabilities.StyleName;
	        }
	    }

	    public override bool AllowTransparentFillColor { get { return false; } }

		#region Padding and Sizes

		/// <summary>
		/// Converts the fixed pixel padding into the document's current measurement units on each
		/// read.
		/// </summary>
		private float ConvertedPadding
		{
			get
			{
				return UnitFunctions.Convert(ContainingDocument.MeasurementUnits,
					DiagramUnits.Pixels, _PADDING);
			}
		}

		/// <summary>
		/// Expects at least one child, since it reads index 0. A RichTextPanel child gives the
		/// fixed minimum width. Any other child gives its width plus padding on both sides, e.g. a
		/// width of 50 with padding 2 yields 54.
		/// </summary>
		public float GetMinCellWidth()
		{
			DiagramObject child = (DiagramObject) DiagramObjects[0];

			if (child is RichTextPanel)
				return UnitFunctions.Convert(ContainingDocument.MeasurementUnits,
					DiagramUnits.Pixels, _MIN_WIDTH);
			return child.Size.Width + 2.0F * ConvertedPadding;
		}

		public float GetMinCellHeight()
		{
			// Returns 0 until the cell has a parent and a positive width; after that it is the
			// first child's height plus padding above and below.
			if (Parent != null && Size.Width > 0)
			{
				DiagramObject child = (DiagramObject) DiagramObjects[0];
				return child.Size.Height + 2.0F * ConvertedPadding;
			}
			return 0;
		}

		#endregion

		public override FootnoteLocation FootnoteLocation { get {return FootnoteLocation.InsideCorner; } }

		public override void Render(DiagramRenderingContext context)
		{
			if (context.Context is Graphics)
			{
				Render((Graphics) context.Context);
			}
			else if (context.Type == DiagramRenderType.Html)
			{
				Render((HtmlRenderingContext) context.Context);
			}
		}

		/// <summary>
		/// Renders the TableCell to a graphics surface
		/// </summary>
		/// <param name="gfx">The graphics context to render on</param>
		public void Render(Graphics gfx)
		{
			DualRectangle renderRect = Rectangle;

			// Alpha is forced to 255, so a translucent fill color is painted opaque, in line with
			// AllowTransparentFillColor being false.
			Color opaqueFillColor = Color.FromArgb(255, FillColor.R, FillColor.G,
				FillColor.B);
			Brush fillBrush = new SolidBrush(opaqueFillColor);
			gfx.FillRectangle(fillBrush, renderRect.X, renderRect.Y, 
				renderRect.Width, renderRect.Height);
			fillBrush.Dispose();
		}

		private void Render(HtmlRenderingContext hrc)
		{
			string cellBaseStyles = GetCellBaseStyles(hrc.ContainingReference); 
			
			StringBuilder html = hrc.Html;

			string divElement = @"
<DIV style=""{0}; {1}; {2}; {3};"">
</DIV>
";

			// The DIV is written before the children and the transparent image after them, so the
			// image follows the cell's content in the markup.
			html.AppendFormat(string.Format(divElement, cellBaseStyles, GetCellBorderStyles(), 
				GetCellBackgroundStyles(), GetTextAlignment() ));
			
			foreach (DiagramObject obj in DiagramObjects)
			{
				// CurrentObject points at each child while it renders and is reset to this cell
				// before the image, so the image takes this cell's script id.
				hrc.CurrentObject = obj;
				obj.Render(new DiagramRenderingContext(hrc, DiagramRenderType.Html));
			}

			
			hrc.CurrentObject = this;
			string transImg = @"
<IMG id={0} src=""Resources/transparent.gif"" style=""{1}"">
";
			hrc.Html.AppendFormat(string.Format(transImg, hrc.CurrentScriptObjectId, cellBaseStyles));
		}

		public string GetCellBaseStyles(ReferenceDiagramObject containingReference)
		{
			
			string units = UnitFunctions.HtmlUnits(ContainingDocument.MeasurementUnits);

			//Get Offset Points
			DualRectangle offsetRect = GetContainingReferenceOffset(containingReference);
	
			DualRectangle parentRect = GetParentOffsetRectangle();

			string baseString = "position:absolute; left:{0}" + units + "; top:{1}" + units + "; width:{2}" + 
				units + "; height:{3}" + units;

			// Left and top add the parent's offset, plus the reference's offset when rendered
			// inside one. For example, a cell left of 10, parent 100 and reference 30 gives
			// left:140. Width and height come from the bounding rectangle.
			return string.Format(_BaseCulture, baseString, 
				RoundSingle(Rectangle.Left + parentRect.Left + (containingReference == null ? 0 : offsetRect.Left)),
				RoundSingle(Rectangle.Top + parentRect.Top +(containingReference == null ? 0 : offsetRect.Top)),
				RoundSingle(BoundingRectangle.Width),
				RoundSingle(BoundingRectangle.Height));
		}

		#region HTML border stuff

		/// <summary>
		/// Gets the css border styles.
		/// </summary>
		private string GetCellBorderStyles()
		{
			Table table = (Table)this.Parent;
			int row, column;
			
			table.GetPosition(this, out row, out column);

			//Bottom and right borders are only added to cells on the last row or column of the table
            string borderStyles = @"BORDER-TOP: {0} solid {1}; BORDER-LEFT: {0} solid {1};";
		    // A table border width of 0 still produces 1px, so HTML cells always get a visible
		    // border.
		    string borderTopLeftWidth = table.BorderWidth != 0 ? (table.BorderWidth.ToString() + "px") : "1px"; 
		
			borderStyles = string.Format(borderStyles, borderTopLeftWidth, GetHexRgbValue(table.BorderColor));

			int tableRowCount = ((Table)this.Parent).Rows;
			int tableColCount = ((Table)this.Parent).Columns; 

			// In a 3-row, 4-column table, cell (2, 3) gets all four borders, while cell (0, 0)
			// gets only top and left.
			if (row == tableRowCount - 1)
			{
                string borderStyle = " BORDER-BOTTOM: {0} solid {1};";
                string borderWidth = table.BorderWidth != 0 ? (table.BorderWidth.ToString() + "px") : "1px";
                borderStyles += string.Format(borderStyle, borderWidth, GetHexRgbValue(table.BorderColor));
			}
			if (column == tableColCount - 1)
			{
                string borderStyle = " BORDER-RIGHT: {0} solid {1};";
                string borderWidth = table.BorderWidth != 0 ? (table.BorderWidth.ToString() + "px") : "1px";
                borderStyles += string.Format(borderStyle, borderWidth, GetHexRgbValue(table.BorderColor));
			}
			
			return borderStyles;
		}

		#endregion

		#region HTML Background stuff
		private string GetCellBackgroundStyles()
		{
			// Only a fill exactly equal to Color.Transparent is written as white; every other
			// color is written as its hex RGB value.
			if (FillColor == Color.Transparent)
				return string.Format("background-color:{0}", "#FFFFFF");
			else
				return string.Format("background-color:{0}", GetHexRgbValue(FillColor));
		}

		#endregion
		
		/// <summary>
		/// Draws no feedback while the cell is being moved.
		/// </summary>
		public override void RenderMove(DiagramRenderingContext context)
		{

		}
	}
}
