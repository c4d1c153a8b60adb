/*
 * Represents a rectangular image map region on a diagram. Graphics rendering draws only a
 * translucent light-green mask, and only when the rendering context asks for masking. HTML
 * rendering writes an empty positioned DIV followed by a transparent GIF, and base rendering
 * follows in both cases. Alt text read from an optional saved entry is held until loading
 * completes and then becomes the ToolTip.
 */
using System;
using System.Text;
using Quaratia.Platform.Drawing;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.InteropServices;
using Quaratia.DocumentModel;
using Quaratia.DocumentModel.Saving;
using Quaratia.DocumentModel.DiagramEditor;
using Quaratia.Platform;
using Quaratia.DocumentModel.Interaction;


namespace Quaratia.DocumentModel.Objects
{
	/// <summary>
	/// Summary description for ImageMapRegion.
	/// </summary>
	internal class ImageMapRegion : RectangularDiagramObject
	{
		#region Constructors and Destructor ********************
		
		public ImageMapRegion(PackageObject owner)
			: base(owner)
		{
		}
		
		public ImageMapRegion(PackageObject owner, Guid id)
			: base(owner, id)
		{
		}

		#endregion ErrorSafe methods ***************************
		
		#region Properties *************************************
		
		[ComVisible(true)]
        public override string TypeName
        {
            get { return "Quaratia:DiagramObject:ImageMapRegion"; }
        }

        [ComVisible(true)]
        public override string FriendlyTypeName
        {
            get { return Quaratia.International.Local.GetString("Image Map Region"); }
        }

        [ComVisible(true)]
        public override bool HandlesOwnHtmlLink()
        {
            return true;
        }

		#endregion Properties ***********************************
		
		#region Methods ****************************************

        /// <summary>
        /// Returned directly by SupportedInteractionEventTypes, so every instance shares this one
        /// array: the default event type plus mouse over and mouse out.
        /// </summary>
        private static readonly InteractionEventType[] SUPPORTED_EVENT_TYPES = new[] { 
            default(InteractionEventType),
            InteractionEventType.OnMouseOver, 
            InteractionEventType.OnMouseOut};

        [ComVisible(true)]
        public override IEnumerable<InteractionEventType> SupportedInteractionEventTypes
        {
            get { return SUPPORTED_EVENT_TYPES; }
        }

        [ComVisible(true)]
        public override void Render(DiagramRenderingContext ctx)
        {
            if (ctx.Type == DiagramRenderType.Graphics)
            {
				IGraphics gfx = ((IGraphics)ctx.Context).BackingGraphics;
				
				// When MaskImageMapRegions is false, graphics rendering draws nothing for this
				// region.
				this.Render(gfx, this.Rectangle, ctx.MaskImageMapRegions);
            }
            else if (ctx.Type == DiagramRenderType.Html)
            {
                this.Render((HtmlRenderingContext)ctx.Context);
            }

            base.Render(ctx);
		}


        private void Render(HtmlRenderingContext hrc)
        {
            // The DIV carries only the base position and size styles for the current reference
            // offset and position type; the transparent GIF is appended for the current script
            // object id.
            hrc.Html.AppendFormat(String.Format(
						"\r\n<DIV style=\"{0};\">\r\n</DIV>", 
						this.GetBaseStyles(hrc.ReferenceOffset, hrc.PositionType, false)));
		
			this.AppendTransparentGif(hrc, hrc.CurrentScriptObjectId, "");
        }


        [ComVisible(true)]
		public void Render(IGraphics gfx, AxRectangleF rect, bool mask)
		{
			if (mask == true)
			{
				// Alpha 65 of 255 keeps the fill about a quarter opaque; width and height grow by
				// one so the fill also covers the rectangle's right and bottom edges.
				AxSolidBrush fore = new AxSolidBrush(AxColor.FromArgb(65, AxColor.LightGreen));
				gfx.FillRectangle((AxBrush)fore, rect.X, rect.Y, rect.Width + 1, rect.Height + 1);
			}
		}

        [ComVisible(true)]
        public override void CommitObjectData()
        {
			// Saves only what the base class saves; the alt-text entry read in LoadObjectData is
			// not written here.
			base.CommitObjectData ();
        }
        
         
        [ComVisible(true)]
        public override void LoadObjectData()
        {
			base.LoadObjectData ();
			
			// The alt-text entry is optional; when it is absent, _TempAltText stays null and
			// OnLoadComplete leaves the ToolTip alone.
			if (this.AssociatedContext.GetEntry("alt-text") != null)
				_TempAltText = ((Scalar)this.AssociatedContext.GetEntry("alt-text")).Value.ToString();
		}

		private string _TempAltText;
		
		protected override void OnLoadComplete(EventArgs e)
		{
			base.OnLoadComplete(e);
			
			// Runs after base.OnLoadComplete; only a non-null, non-empty alt text overwrites the
			// ToolTip.
			if (_TempAltText != null && _TempAltText.Length > 0)
				this.ToolTip = _TempAltText;
		}
		
			
		#endregion methods
	}
}
