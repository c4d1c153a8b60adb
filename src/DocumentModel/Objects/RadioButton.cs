using System;
using System.Collections.Generic;
using System.Linq;
using Quaratia.DocumentModel.DiagramEditor;
using Quaratia.DocumentModel.Interaction;
using Quaratia.DocumentModel.Saving;
using Quaratia.Platform;
using Quaratia.Platform.Drawing;
using Quaratia.Platform.Controls;
using System.Runtime.InteropServices;

namespace Quaratia.DocumentModel.Objects
{
	/// <summary>
	/// Defines a radio button.
	/// </summary>
	internal class RadioButton : SelectionButton
	{
		/// <summary>
		/// The types of events that are currently supported by this type of object.
		/// </summary>
		private static readonly InteractionEventType[] SUPPORTED_EVENT_TYPES = new InteractionEventType[] 
		{
			InteractionEventType.OnClick,
			InteractionEventType.OnFocus,
			InteractionEventType.OnLostFocus 
		};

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
		public RadioButton( PackageObject owner )
			: base( owner )
		{
			// New buttons start ungrouped. The id constructor leaves the group for LoadObjectData
			// to set.
			RadioGroup = String.Empty;
		}

		/// <summary>
		/// Object constructor
		/// </summary>
		/// <param name="owner">The (potential) parent of this object.  It is not required that
		/// this object be added to the parent's collection.</param>
		/// <param name="id">The guid to use as an identifier of this object</param>
		public RadioButton( PackageObject owner, Guid id )
			: base( owner, id )
		{
		}

		/// <summary>
		/// Gets or sets the group.
		/// </summary>
		[ComVisible(true)]
		public string RadioGroup
		{
			[ComVisible(true)]
			get { return _radioGroup; }
			[ComVisible(true)]
			set { _radioGroup = value; }
		}

		/// <summary>
		/// Gets the type name of this object.
		/// </summary>
		[ComVisible(true)]
		public override string TypeName
		{
			[ComVisible(true)]
			get { return "Quaratia:DiagramObject:RadioButton"; }
		}

		/// <summary>
		/// Gets the friendly type name of the object.
		/// </summary>
		[ComVisible(true)]
		public override string FriendlyTypeName
		{
			[ComVisible(true)]
			get
			{
				return QuaratiaType.ToRegularName(TypeName);
			}
		}

		/// <summary>
		/// Perform some action after data has been committed.
		/// </summary>
		[ComVisible(true)]
		public override void CommitObjectData()
		{
			base.CommitObjectData();
			// The group is saved as a raw string, and an empty string means no group.
			AssociatedContext[ "radio-group" ] = RadioGroup;
		}

		/// <summary>
		/// Load data after parsing in the package.
		/// </summary>
		[ComVisible(true)]
		public override void LoadObjectData()
		{
			base.LoadObjectData();
			// The entry must be a string or null; any other type makes this cast throw.
			RadioGroup = ( string )AssociatedContext[ "radio-group" ];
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
			// Kept in a local because the loop below points hrc.CurrentObject at each child before
			// the INPUT is written.
			string thisObjectId = hrc.CurrentScriptObjectId;
			hrc.Html.AppendFormat(
				"\r\n<DIV id={0}container style=\"{1}\" {2}>",
				hrc.CurrentScriptObjectId,
				GetBaseStyles( hrc.ReferenceOffset, hrc.PositionType, false ),
				( ToolTip.Length > 0 ) ? ( "title=\"" + ToolTip.GetHtmlFromText() + "\"" ) : "" );

			// Children render at a zero offset, so they are placed relative to the container DIV.
			// The outer offset is restored afterwards.
			AxRectangleF backup = hrc.ReferenceOffset;
			hrc.ReferenceOffset = new AxRectangleF(0, 0, 1, 1);

			// We need to put the text inside the label!
			hrc.Html.AppendFormat( String.Format( "\r\n<LABEL for={0}>", thisObjectId ) );

			foreach( DiagramObject subObject in DiagramObjects )
			{
				hrc.CurrentObject = subObject;
				subObject.Render( new DiagramRenderingContext( hrc, DiagramRenderType.Html ) );
			}

			hrc.Html.Append( "\r\n</LABEL>" );

			// This must be restored before the INPUT is built, since GetSelectButtonBaseStyles
			// reads hrc.ReferenceOffset.
			hrc.CurrentObject = this;
			hrc.ReferenceOffset = backup;

			// Radios with the same name are grouped by the browser. An empty group falls back to
			// the button's own id, which makes it a group of one. Double quotes become "_" so the
			// group name cannot end the name attribute early.
			hrc.Html.Append(
				String.Format( "\r\n<INPUT id={0} name=\"{4}\" style=\"{1}\" type=radio value=radio {2} {3}>",
					thisObjectId,
					GetSelectButtonBaseStyles( hrc.ReferenceOffset, hrc.PositionType ),
					( Selected ? "checked" : "" ),
					( Disabled ? "disabled" : "" ),
					!String.IsNullOrEmpty( RadioGroup ) ? RadioGroup.Replace( "\"", "_" ) : thisObjectId ) );
			hrc.Html.Append( "\r\n</DIV>" );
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
			// Get selection rect
			AxRectangleF selectionBox = GetSelectionBoxRectangle(gfx);
			// Shifts the circle 1 unit right and shrinks it by 2 each way. For example, a 13x13
			// box at (0,0) becomes 11x11 at (1,0).
			selectionBox = new AxRectangleF(selectionBox.X + 1, selectionBox.Y, selectionBox.Width - 2, selectionBox.Height - 2);

			// Fill the back to hide the radio group selection box
			gfx.FillRectangle( Fill.GetBrush( rect ), rect );

			// The state is saved because anti-aliasing is switched on below; Restore turns it back
			// off for whatever draws next.
			IGraphicsState renderState = gfx.Save();

			AxGraphicsPath path = new AxGraphicsPath();
			path.AddEllipse( selectionBox.X, selectionBox.Y, selectionBox.Width, selectionBox.Height );
			gfx.AxSmoothingMode = AxSmoothingMode.AntiAlias;
			DrawingFunctions.DrawButton( gfx, path, selectionBox, Disabled );

			if( Selected )
			{
				AxSolidBrush brush = ( Disabled ? new AxSolidBrush( AxPlatform.PlatformColors.GrayText ) : new AxSolidBrush( AxColor.FromArgb( 100, 100, 100 ) ) );
				path = new AxGraphicsPath();
				// The dot is inset 3 units on every side, so an 11-wide circle gets a 5-wide dot.
				path.AddEllipse( selectionBox.X + 3, selectionBox.Y + 3, selectionBox.Width - 6, selectionBox.Height - 6 );
				gfx.FillPath( brush, path );
				gfx.DrawPath( new AxPen( brush, 1 ), path );
			}

			gfx.Restore( renderState );
		}

		/// <summary>
		/// The name of the group this radio button belongs to.
		/// </summary>
		private string _radioGroup;
	}
}
