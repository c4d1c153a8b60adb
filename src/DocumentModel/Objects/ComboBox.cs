using System;
using System.Collections.Generic;
using System.Text;
using Quaratia.Linq;
using System.Linq;
using Quaratia.DocumentModel;
using Quaratia.Drawing;
using Quaratia.Platform;
using Quaratia.Platform.Drawing;
using Quaratia.Platform.Controls;
using Quaratia.DocumentModel.Interaction;
using Quaratia.DocumentModel.DiagramEditor;
using System.Runtime.InteropServices;

namespace Quaratia.DocumentModel.Objects
{
	/// <summary>
	/// Defines the style of combo box.
	/// </summary>
	internal class ComboBox : ListObject
	{
		[ComVisible(true)]
		public override IEnumerable<InteractionEventType> SupportedInteractionEventTypes
		{
			[ComVisible(true)]
			get { return SUPPORTED_EVENT_TYPES; }
		}

		/// <summary>
		/// Object constructor.  This is here to allow the PackageObject constructor to call it.
		/// </summary>
		/// <param name="owner">The (potential) parent of this object.  It is not required that
		/// this object be added to the parent's collection.</param>
		public ComboBox( PackageObject owner )
			: base( owner )
		{
		}

		/// <summary>
		/// Object constructor
		/// </summary>
		/// <param name="owner">The (potential) parent of this object.  It is not required that
		/// this object be added to the parent's collection.</param>
		/// <param name="id">The guid to use as an identifier of this object</param>
		public ComboBox( PackageObject owner, Guid id )
			: base( owner, id )
		{
		}

		/// <summary>
		/// Renders this object to the given rendering context.  This doesn't mean that this object explicitly
		/// uses the associated rendering context, just that it knows how to use it.
		/// </summary>
		/// <param name="ctx">The rendering context to use.</param>
		/// <remarks>This method is called by the diagram container when its time to display
		/// objects.</remarks>
		[ComVisible(true)]
		public override void Render(DiagramRenderingContext ctx)
		{
			// RenderPlainText decides whether the selected option's text is drawn on the canvas.
			if (ctx.Type == DiagramRenderType.Graphics)
				Render(ctx.Context as IGraphics, ctx.RenderPlainText);
			else if (ctx.Type == DiagramRenderType.Html) 
				Render(ctx.Context as HtmlRenderingContext);
			base.Render(ctx);
		}

		/// <summary>
		/// Perform rendering in HTML style
		/// </summary>
		/// <param name="hrc">The HTML rendering context to use.</param>
		private void Render(HtmlRenderingContext hrc)
		{
			if (hrc.HasSketchShapeChanges)
				RenderSketchImageHtml( hrc );

			// The class list follows the same sketch rules as the other form widgets: the id, plus
			// " form_sketch" and "<id>_text_sketch" when set.
			hrc.Html.AppendFormat(
				"\r\n<SELECT id={0} class=\"{1}\" {2} {3}>",
				hrc.CurrentScriptObjectId,
				hrc.CurrentScriptObjectId + ( !hrc.HasSketchShapeChanges ? "" : " form_sketch" ) + ( !hrc.HasSketchTextChanges ? "" : " " + hrc.CurrentScriptObjectId + "_text_sketch" ),
				(Disabled ? "disabled" : ""),
				( ToolTip.Length > 0 ) ? ( "title=\"" + ToolTip.GetHtmlFromText() + "\"" ) : "" );

			foreach (SelectObject item in Options)
			{
				// The displayed text is encoded with GetHtmlFromText, while the value uses the
				// space-preserving encoding, so the submitted value keeps its spacing. Note the
				// argument order {1}, {2}, {0}.
				hrc.Html.AppendFormat(
					"\r\n<OPTION {1} value=\"{2}\">{0}</OPTION>",
					item.TextValue.GetHtmlFromText(),
					(item.Selected ? "selected" : ""),
					item.TextValue.GetHtmlFromTextPreserveSpaces());
			}
			hrc.Html.Append("\r\n</SELECT>\r\n");

			RenderPlainTextCss(hrc, true);
		}

		/// <summary>
		/// Render this object using a graphics context.
		/// </summary>
		private void Render(IGraphics gfx, bool renderText)
		{
			Render(gfx, Rectangle, renderText);
		}

		private void Render(IGraphics gfx, AxRectangleF rect, bool renderText)
		{
			// Painting white first means a partly transparent fill shows over white rather than
			// over whatever lies beneath.
			gfx.FillRectangle(AxBrushes.White, rect);

			// The brush is disposed whichever branch created it.
			using ( AxBrush toUse = Disabled ? new AxSolidBrush( AxColor.FromArgb( 240, 240, 240 ) ) : Fill.GetBrush( rect ) )
			{
				gfx.FillRectangle( toUse, rect );
			}

			// The button is drawn after the background so the fill does not cover it. Its width
			// keeps the text clear of it.
			int buttonWidth = DrawSelectionButton( gfx );
			if (renderText)
				DrawComboBoxText( gfx, rect, buttonWidth );
		}

		/// <summary>
		/// Renders the selection button.
		/// </summary>
		/// <param name="gfx">The graphics device.</param>
		/// <returns>The width of the selection button.</returns>
		private int DrawSelectionButton(IGraphics gfx)
		{
			AxRectangleF rect = Rectangle;
			AxRectangleF box = rect;

			DrawingFunctions.DrawBorder3D(gfx, box);

			AxSize offset = new AxSize(2, 2);
			// For a box at X=0 that is 120 wide and 22 high, the button is at x = 120-17-2+1 =
			// 102, y = 3, and is 17x18, ending at 119.
			AxRectangleF innerRect = new AxRectangleF(
				box.X + box.Width - 17 - offset.Width + 1,
				box.Y + offset.Width + 1,
				17,
				box.Height - 2 * offset.Height );

			// The cast through AxRectangle puts the button on whole-pixel coordinates.
			DrawingFunctions.DrawScrollButton( gfx, (AxRectangleF)(AxRectangle)innerRect, AxScrollButton.Down );

			// Must match the 17 used for innerRect above, or the text will overlap the button.
			return 17;
		}


		/// <summary>
		/// Draws the text value of the combo box.
		/// </summary>
		/// <param name="gfx">The graphics device.</param>
		/// <param name="r">The rectangle that defines the target of this device.</param>
		/// <param name="buttonWidth">The width of the selection button.</param>
		private void DrawComboBoxText(IGraphics gfx, AxRectangleF r, int buttonWidth)
		{
			AxBrush brush = Disabled ? new AxSolidBrush( AxPlatform.PlatformColors.GrayText ) : ForeGroundFill.GetBrush( r );

			// Only the first selected option is drawn. With none selected, only the border and
			// button appear.
			SelectObject text = SelectedObjects.Count() > 0 ? SelectedObjects.First() : null;
			if (text != null)
			{
				// The text gets the width left of the button, minus a 2-unit left inset. For
				// example, width 120 and a 17-wide button leave 103, so text starts at X+2 with
				// 101 units.
				AxRectangleF rect = new AxRectangleF(r.Location, new AxSizeF(r.Width - buttonWidth, r.Height));
				rect.X += 2;
				rect.Width -= 2;
				gfx.DrawString( text.TextValue, Font, brush, rect, new AxStringFormat() { LineAlignment = AxStringAlignment.Center, Trimming = AxStringTrimming.Character } );
			}
			// The brush is disposed whether or not any text was drawn.
			brush.Dispose();
		}

		/// <summary>
		/// The types of events that are currently supported by this type of object.
		/// </summary>
		private static readonly InteractionEventType[] SUPPORTED_EVENT_TYPES = new InteractionEventType[] 
		{ 
			InteractionEventType.OnClick, 
			InteractionEventType.OnChange, 
			InteractionEventType.OnFocus, 
			InteractionEventType.OnLostFocus
		};

		/// <summary>
		/// Gets whether or not this object supports selection of more than one option.
		/// </summary>
		[ComVisible(true)]
		public override bool AllowMultiple
		{
			[ComVisible(true)]
			get { return false; }
		}

		/// <summary>
		/// Gets the type name of this object.
		/// </summary>
		[ComVisible(true)]
		public override string TypeName
		{
			[ComVisible(true)]
			get { return TYPE_NAME; }
		}

		/// <summary>
		/// Get the friendly type name of this object.
		/// </summary>
		[ComVisible(true)]
		public override string FriendlyTypeName
		{
			[ComVisible(true)]
			get { return International.Local.GetString( "Droplist" ); }
		}

		/// <summary>
		/// The name of this type.
		/// </summary>
		private const string TYPE_NAME = "Quaratia:DiagramObject:ComboBox";

		/// <summary>
		/// Called by the loading process just before the native document is closed.
		/// </summary>
		protected override void OnLoadComplete( EventArgs e )
		{
			// The target height is 22 pixels converted to the document's units, and the width is
			// kept. Because SetSize keeps any positive height, this only takes effect while the
			// height is still zero or less.
			SetSize( new AxSizeF( Size.Width, UnitFunctions.Convert( ParentDocument.MeasurementUnits, DiagramUnits.Pixels, new AxSizeF( 0, 22 ) ).Height ) );
			base.OnLoadComplete( e );
		}

		/// <summary>
		/// Sets the size.
		/// </summary>
		/// <param name="newSize"></param>
		[ComVisible(true)]
		public override void SetSize( AxSizeF newSize )
		{
			// Once the height is positive, only the width can change. A zero or negative height
			// accepts the new height as given.
			if ( Size.Height > 0 )
				newSize = new AxSizeF( newSize.Width, Size.Height );

			base.SetSize( newSize );
		}
	}
}
