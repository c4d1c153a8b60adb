using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Quaratia.DocumentModel.DiagramEditor;
using Quaratia.DocumentModel.Interaction;
using Quaratia.DocumentModel.Saving;
using Quaratia.Platform.Drawing;
using Quaratia.Platform.Controls;
using System.Runtime.InteropServices;

namespace Quaratia.DocumentModel.Objects
{
	/// <summary>
	/// The text area widget.
	/// </summary>
	internal class TextArea : PlainTextObject
	{
		/// <summary>
		/// Saved as "True" or "False" and read back in LoadObjectData; false until loaded or set.
		/// </summary>
		private bool _readOnly;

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
		public TextArea( PackageObject owner )
			: base( owner )
		{
			// Only this constructor turns word wrap on; the id constructor leaves WordWrap at the
			// base default.
			WordWrap = true;
		}

		/// <summary>
		/// Object constructor
		/// </summary>
		/// <param name="owner">The (potential) parent of this object.  It is not required that
		/// this object be added to the parent's collection.</param>
		/// <param name="id">The guid to use as an identifier of this object</param>
		public TextArea( PackageObject owner, Guid id )
			: base( owner, id )
		{
		}

		/// <summary>
		/// Gets or sets whether or not the text can be changed.
		/// </summary>
		[ComVisible(true)]
		public bool ReadOnly
		{
			[ComVisible(true)]
			get { return _readOnly; }
			[ComVisible(true)]
			set { _readOnly = value; }
		}

		/// <summary>
		/// Gets the type name of this object.
		/// </summary>
		[ComVisible(true)]
		public override string TypeName
		{
			[ComVisible(true)]
			get { return "Quaratia:DiagramObject:TextArea"; }
		}

		/// <summary>
		/// Gets the friendly type name of the object.
		/// </summary>
		[ComVisible(true)]
		public override string FriendlyTypeName
		{
			[ComVisible(true)]
			get { return International.Local.GetString( "Text Area" ); }
		}

		[ComVisible(true)]
		public override AxRectangleF GetTextRectangle()
		{
			// The text box starts 2 units right and 1 down from the widget, and skips the scroll
			// bar plus 3 more units. For example, a 200-wide box with a 16-wide scroll bar leaves
			// 181 for text.
			AxRectangleF rect = Rectangle + new AxPointF( 2, 1 );
			rect.Width -= DrawingFunctions.VerticalScrollBarWidth + 3;
			return rect;
		}

		/// <summary>
		/// Perform some action after data has been committed.
		/// </summary>
		[ComVisible(true)]
		public override void CommitObjectData()
		{
			base.CommitObjectData();
			// Stored as bool.ToString(), so the saved value is always "True" or "False".
			AssociatedContext.SaveEntry( "readonly", new Scalar( ReadOnly.ToString() ) );
		}

		/// <summary>
		/// Load data after parsing in the package.
		/// </summary>
		[ComVisible(true)]
		public override void LoadObjectData()
		{
			base.LoadObjectData();
			Scalar readOnlyObject = (Scalar)AssociatedContext.GetEntry( "readonly" );
			// A missing entry leaves ReadOnly as it was. The test is case-sensitive: any value
			// other than exactly "False" loads as read-only.
			if( readOnlyObject != null )
				ReadOnly = !readOnlyObject.Value.Equals( "False" );
		}

		/// <summary>
		/// Renders this object to the given rendering context.  This doesn't mean that this object explicitly
		/// uses the associated rendering context, just that it knows how to use it.
		/// </summary>
		/// <param name="ctx">The rendering context to use.</param>
		/// <remarks>This method is called by the diagram container when its time to display
		/// objects.</remarks>
		[ComVisible(true)]
		public override void Render( DiagramRenderingContext ctx )
		{
			// Each context type gets its own drawing, and the base render runs after it in both
			// cases.
			if( ctx.Type == DiagramRenderType.Graphics )
				Render( ctx.Context as IGraphics );
			else if( ctx.Type == DiagramRenderType.Html )
				Render( ctx.Context as HtmlRenderingContext );
			base.Render( ctx );
		}
		/// <summary>
		/// Perform rendering in HTML style
		/// </summary>
		/// <param name="hrc">The HTML rendering context to use.</param>
		private void Render( HtmlRenderingContext hrc )
		{
			if( hrc.HasSketchShapeChanges )
				RenderSketchImageHtml( hrc );

			string textString = TextAsHtml;
			// A TEXTAREA shows its content as raw text, so line breaks must be real newlines. Only
			// the exact forms "<br>" and "<BR>" are converted.
			textString = textString.Replace( "<br>", "\n" ).Replace( "<BR>", "\n" );

			// The class list is always the object id. " form_sketch" is added when the sketch
			// shape changed, and "<id>_text_sketch" when the sketch text changed. Unused flags
			// leave blank gaps, which HTML ignores.
			hrc.Html.AppendFormat(
				"\r\n<TEXTAREA id={0} " +
				" class=\"{1}\" {2} {3} {4}>{5}" +
				"</TEXTAREA>\r\n",
				hrc.CurrentScriptObjectId,
				hrc.CurrentScriptObjectId +
					( !hrc.HasSketchShapeChanges ? "" : " form_sketch" ) +
					( !hrc.HasSketchTextChanges ? "" : " " + hrc.CurrentScriptObjectId + "_text_sketch" ),
				(Disabled ? "disabled" : ""),
				( ReadOnly ? "readonly" : "" ),
				( ToolTip.Length > 0 ) ? ( "title=\"" + ToolTip.GetHtmlFromText() + "\"" ) : "",
				textString );

			// The CSS for the element is written after the element itself.
			RenderPlainTextCss( hrc, true );
		}

		/// <summary>
		/// Render this object using a graphics context.
		/// </summary>
		private void Render( IGraphics gfx )
		{
			Render( gfx, Rectangle );
		}

		private void Render( IGraphics gfx, AxRectangleF rect )
		{
			// Draw the basic rectangle.
			gfx.FillRectangle( Disabled ? new AxSolidBrush( AxColor.FromArgb( 240, 240, 240 ) ) : Fill.GetBrush( rect ), rect );
			// The border goes on after the fill so the fill cannot cover it.
			DrawingFunctions.DrawBorder3D( gfx, rect );

			// Draw the scroll bar
			AxSizeF offset = new AxSizeF( 1, 2 );
			int buttonDimension = DrawingFunctions.VerticalScrollBarWidth;
			// Puts the scroll bar flush with the right edge. For example, X=10, Width=200 and a
			// 16-wide button give x = 10+200-1-16+1 = 194, so the bar ends at 210.
			float x = rect.X + rect.Width - offset.Width - buttonDimension + 1;
			float y = rect.Y + offset.Height;

			// The height works out to rect.Height - 2, because the 2-unit top and bottom insets
			// are offset by +2.
			AxRectangleF scrollbarRect = new AxRectangleF( x, y, buttonDimension, rect.Height - 2 * offset.Height + 2 );
			DrawingFunctions.DrawScrollbar( gfx, scrollbarRect, false );

			// draw the scroll buttons
			DrawingFunctions.DrawScrollButton( gfx, new AxRectangleF( x, y, buttonDimension, buttonDimension ), AxScrollButton.Min );
			// The down button sits at the bottom of the bar and the Min button at its top.
			DrawingFunctions.DrawScrollButton( gfx, new AxRectangleF( x, scrollbarRect.Bottom - buttonDimension, buttonDimension, buttonDimension ), AxScrollButton.Down );
		}

		/// <summary>
		/// The types of events that are currently supported by this type of object.
		/// </summary>
		private static readonly InteractionEventType[] SUPPORTED_EVENT_TYPES = new InteractionEventType[] {
			InteractionEventType.OnClick,
			InteractionEventType.OnKeyUp,
			InteractionEventType.OnFocus,
			InteractionEventType.OnLostFocus
		};
	}
}
