/*
 * Diagram object for an embedded inline frame, which it draws in two ways. For HTML output it
 * writes an IFRAME element whose src comes from the default interaction target, with the border
 * and scrolling attributes taken from its settings. For graphics output it paints a white box,
 * draws the diagram of PageForRender clipped inside it, then adds a 3D border and drawn
 * scrollbars. The target, the border flag and the scrollbar mode are saved and loaded as named
 * entries through the associated context.
 */
using System;
using System.Net;
using System.Text;
using System.Xml.Serialization;
using System.Drawing;
using Quaratia.International;
using Quaratia.DocumentModel.Interaction;
using Quaratia.DocumentModel.DiagramEditor;
using Quaratia.DocumentModel.Saving;
using Quaratia.Platform.Controls;
using Quaratia.Platform.Drawing;

namespace Quaratia.DocumentModel.Objects
{
    /// <summary>
    /// Summary description for InlineFrame.
    /// </summary>
    internal class InlineFrame : RectangularDiagramObject
    {
        private InteractionTarget _DefaultTarget;
        private bool _ShowBorder;
        private string _Scrollbars;

        /// <summary>
        /// The page whose diagram is drawn inside the frame during graphics rendering. When it is
        /// null, only the empty box, the border and the scrollbars are drawn.
        /// </summary>
        private Page m_PageForRender;
        
        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public Page PageForRender
        {
            get { return m_PageForRender; }
            set { m_PageForRender = value; }
        }

        /// <summary>
        /// A new frame registers itself with its owner and starts with a fresh target, a visible
        /// border and the scrollbar mode "Auto".
        /// </summary>
        public InlineFrame(PackageObject owner) : base(owner)
        {
            owner.RegisterObject(this);

            _DefaultTarget = new InteractionTarget(owner);
            _ShowBorder = true;
            _Scrollbars = "Auto";
        }

        /// <summary>
        /// Leaves the target, the border flag and the scrollbar mode unset. LoadObjectData assigns
        /// all three and registers the object.
        /// </summary>
        public InlineFrame(PackageObject owner, Guid id)
			: base(owner, id) { }

        public override string TypeName
        {
            get { return "Quaratia:DiagramObject:InlineFrame"; }
        }

        public override void Render(DiagramRenderingContext ctx)
        {
            // Other render types draw nothing in this method. base.Render runs after either branch
            // and also for every other type.
            if (ctx.Type == DiagramRenderType.Graphics)
			{
				Render(ctx, Rectangle);
			}
			else if (ctx.Type == DiagramRenderType.Html)
			{
                Render((HtmlRenderingContext)ctx.Context);
			}
                       
            base.Render(ctx);
        }

        private void Render(HtmlRenderingContext hrc)
        {
            // Generate url for iframe
            string url = "";
            if (_DefaultTarget != null)
            {
                url = _DefaultTarget.GetHyperlinkForPrototype(hrc.PageIdToPageFileName);
            }
            else
            {
                url = "#";
            }

            // Generate output
            StringBuilder html = hrc.Html;
			// The url and the lower-cased scrollbar mode are HTML-encoded, so "Auto" becomes
			// scrolling="auto". ShowBorder becomes frameborder 1 or 0, and GetBaseStyles builds
			// the position style from the context's offset and position type.
			html.Append(string.Format(@"
<IFRAME id={0} style=""{1};"" src=""{2}"" frameborder={3} scrolling=""{4}""></IFRAME>
", hrc.CurrentScriptObjectId, GetBaseStyles(hrc.ReferenceOffset, hrc.PositionType, false), WebUtility.HtmlEncode(url), _ShowBorder ? "1" : "0", WebUtility.HtmlEncode(_Scrollbars.ToLower())));
        }

        private void Render(DiagramRenderingContext ctx, AxRectangleF rect)
        {            
            IGraphics g = (IGraphics)ctx.Context;
            AxRectangleF rc = rect;
            // The bar thickness comes from the platform's scrollbar width and height. The same
            // size is used by the overflow test and by the bar layout below.
            AxSizeF barSize = new AxSizeF(DrawingFunctions.VerticalScrollBarWidth, DrawingFunctions.HorizontalScrollBarHeight);
                        
            // Paint background white
            AxBrush brush = new AxSolidBrush(AxColor.White);
            g.FillRectangle(brush, rc);
            brush.Dispose();
                                                            
            // Render embedded page
            bool bShowHorizontal = true;
            bool bShowVertical = true;
            if (this.PageForRender != null)
            {
                // The state is saved so that Restore removes the clip and translation set for the
                // embedded page before the border and scrollbars are drawn in the frame's own
                // coordinates.
                IGraphicsState gs = g.Save();

                // Grow the clipping bounds by 1 world unit to ensure entire inside is captured.
                AxSizeF worldClipOffset = DrawingFunctions.TransformSize(AxCoordinateSpace.World, AxCoordinateSpace.Device, new AxSizeF(1, 1), g);
                AxRectangleF clipRect = new AxRectangleF(rect.Location, rect.Size + worldClipOffset);
                g.SetClip(clipRect, CombineMode.Intersect);
                // Moves the origin to the frame's corner so that the embedded diagram draws from
                // the frame's top-left point.
                g.TranslateTransform(rect.X, rect.Y);
                Diagram diagram = this.PageForRender.Diagram;
                if (diagram != null)
                {
                    // The flag is set on the embedded diagram object itself and is not reset after
                    // rendering.
                    diagram.ShowFootnotes = false;
                    diagram.Render(ctx);

                    // Determine which scrollbars to show, based on whether there's content overflow
                    if (this.Scrollbars == "Auto")
                    {
                        // Auto mode hides a bar when the content fits, and counts the space the
                        // other bar takes. Take a 200 by 100 frame with 16-unit bars. Bounds
                        // ending at right 190 and bottom 95 hide both bars. If the bottom is 120
                        // instead, the vertical bar stays, and because 190 exceeds 200 - 16 = 184
                        // the horizontal bar is shown as well. Any other mode, or a null page or
                        // diagram, leaves both flags true.
                        AxRectangleF diagramBounds = diagram.Bounds;
                        if (diagramBounds.Right <= Size.Width) bShowHorizontal = false;
                        if (bShowHorizontal == false && diagramBounds.Bottom <= Size.Height) bShowVertical = false;
                        if (bShowHorizontal && diagramBounds.Bottom <= Size.Height - barSize.Height) bShowVertical = false;
                        if (bShowVertical)
                        {
                            if (diagramBounds.Right > Size.Width - barSize.Width)
                            {
                                bShowHorizontal = true;
                            }
                        }
                    }
                }
                g.Restore(gs);
            }

            // Draw inner border
            if (this.ShowBorder)
            {
                // The border is drawn after the embedded page so that it lies on top of the page
                // content.
                DrawingFunctions.DrawBorder3D(g, rc);
            }
            
            // Draw scrollbars
            if (this.Scrollbars != "No")
            {
                // Every mode except "No" reaches this block, and the two flags then decide which
                // bars are drawn. The margins inset the horizontal bar by 1 unit and the vertical
                // bar by 2 units.
                AxSizeF marginAdjust = new AxSizeF(1, 2);
                AxRectangleF vertRc = new AxRectangleF();
                AxRectangleF vertRcUp, vertRcDown;
                if (bShowVertical)
				{
                    // With a 100-high frame and 16-unit bars, the vertical bar runs from y+2 to
                    // y+84, because its height is 100 - 16 - 4 + 2 = 82. A square button sits at
                    // each end.
                    vertRc = new AxRectangleF(rc.X + rc.Width - barSize.Width, rc.Y + marginAdjust.Height, barSize.Width, rc.Height - barSize.Height - 2 * marginAdjust.Height + 2);
					DrawingFunctions.DrawScrollbar(g, vertRc, false);

					vertRcUp = new AxRectangleF(vertRc.X, vertRc.Y, vertRc.Width, vertRc.Width);
					DrawingFunctions.DrawScrollButton(g, (AxRectangle)vertRcUp, AxScrollButton.Min);

					vertRcDown = new AxRectangleF(vertRc.X, vertRc.Bottom - vertRc.Width, vertRc.Width, vertRc.Width);
					DrawingFunctions.DrawScrollButton(g, (AxRectangle)vertRcDown, AxScrollButton.Down);
				}
                AxRectangleF horzRc = new AxRectangleF();
                if (bShowHorizontal)
				{
                    // The horizontal bar starts 1 unit in and ends at rc.X + rc.Width -
                    // barSize.Width, which is where the vertical bar begins. The corner square
                    // below fills the gap between the two bars.
                    horzRc = new AxRectangleF(rc.X + marginAdjust.Width, rc.Y + rc.Height - barSize.Height, rc.Width - barSize.Width - marginAdjust.Width, barSize.Height);
					DrawingFunctions.DrawScrollbar(g, horzRc, true);

					AxRectangleF horzRcLeft = new AxRectangleF(horzRc.X, horzRc.Y, horzRc.Height, horzRc.Height);
					DrawingFunctions.DrawScrollButton(g, (AxRectangle)horzRcLeft, AxScrollButton.Left);

					AxRectangleF horzRcRight = new AxRectangleF(horzRc.Right - horzRc.Height, horzRc.Y, horzRc.Height, horzRc.Height);
					DrawingFunctions.DrawScrollButton(g, (AxRectangle)horzRcRight, AxScrollButton.Right);
				}
				// Paint lower right corner white if both scrollbars are visible
				if (bShowVertical && bShowHorizontal)
				{
					AxBrush wb = new AxSolidBrush(AxColor.White);
                    // Both bar rectangles are read here. Each is assigned only when its own flag
                    // is true, and this branch runs only when both flags are true.
                    g.FillRectangle(wb, new AxRectangleF(horzRc.Right, horzRc.Top, vertRc.Width, horzRc.Height));
					wb.Dispose();
				} 
			}
        }

        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public InteractionTarget DefaultTarget
        {
            get { return _DefaultTarget; }
            set { _DefaultTarget = value; }
        }

        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public bool ShowBorder
        {
            get { return _ShowBorder; }
            set { _ShowBorder = value; }
        }

        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public string Scrollbars
        {
            get { return _Scrollbars; }
            set { _Scrollbars = value; }
        }

        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public string NameForInteraction
        {
            get
            {
                // When Name is empty, the localized "Unlabeled" text is returned instead.
                if (Name.Length > 0)
                {
                    return Name;
                }

                return Quaratia.International.Local.GetString("Unlabeled");
            }
        }

        public override string FriendlyTypeName
        {
            get
            {
                return Quaratia.International.Local.GetString("Inline Frame");
            }
        }

        public override void CommitObjectData()
        {
            base.CommitObjectData();

            AssociatedContext.SaveEntry("default-target", new InternalObjectReference(this._DefaultTarget));
            // The flag is stored with bool.ToString(), as "True" or "False", and LoadObjectData
            // reads it back in that form.
            AssociatedContext.SaveEntry("show-border", new Scalar(this._ShowBorder.ToString()));
            AssociatedContext.SaveEntry("scrollbars", new Scalar(this._Scrollbars));
        }

        public override void LoadObjectData()
        {
            base.LoadObjectData();

            // Registers with the owner here, as the first constructor does.
            this.Owner.RegisterObject(this);
            this._DefaultTarget = (InteractionTarget)((ObjectReference)AssociatedContext.GetEntry("default-target")).ReferredObject;
            // Only the exact text "False" gives false, and any other stored value turns the border
            // on.
            this._ShowBorder = ((Scalar)AssociatedContext.GetEntry("show-border")).Value.ToString() == "False" ? false : true;
            this._Scrollbars = ((Scalar)AssociatedContext.GetEntry("scrollbars")).Value.ToString();
        }
    }
}
