/*
 * Gives a diagram object a rectangle built from its location and a stored size, and derives its
 * bounding, hit-test, footnote and sizing geometry from that rectangle. Size changes go through
 * SetSize, which raises Resized only on a real change, and the size and tooltip are saved to and
 * loaded from the associated context. Most other members build inline CSS for HTML export: they
 * add the ancestor offset from GetParentOffsetRectangle to the rectangle, round with RoundSingle
 * and format with _BaseCulture. Render picks a path by context type: graphics output only overlays
 * translucent reference or template masks, and HTML output only emits an annotation marker.
 * AppendTransparentGif separately writes a transparent image, optionally wrapped in a link, and
 * registers its CSS.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Quaratia.Constants;
using Quaratia.DocumentModel.DiagramEditor;
using Quaratia.DocumentModel.Interaction;
using Quaratia.DocumentModel.Saving;
using Quaratia.Platform.Drawing;
using Quaratia.Platform.Controls;

namespace Quaratia.DocumentModel.Objects
{
    public abstract class RectangularDiagramObject : DiagramObject
    {
        protected RectangularDiagramObject(PackageObject owner) : base(owner)
        {
            // The tooltip starts empty rather than null because AppendTransparentGif reads
            // ToolTip.Length without a null check.
            this.ToolTip = "";
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="RectangularDiagramObject"/> class.
        /// </summary>
        protected RectangularDiagramObject(PackageObject owner, Guid id) : base(owner, id)
        {
            this.ToolTip = "";
        }

        [ComVisible(true)]
        public AxPointF GetWorldFromUnitLoc(AxPointF cpUnit)
        {
            // Scales a unit-square point by the rectangle's size, then offsets it by Location; for
            // example, a 200x100 rectangle at (10,20) maps unit point (0.5,0.5) to (110,70).
            var rect = Rectangle;
            return new AxPointF(rect.Width * cpUnit.X, rect.Height * cpUnit.Y) + Location;
        }

        /// <value>The rectangle.</value>
        [ComVisible(true)]
        public virtual AxRectangleF Rectangle
        {
            // Built from the rounded Size, so every geometry and CSS value derived from Rectangle
            // uses whole-number dimensions.
            get { return new AxRectangleF(Location, Size); }
        }

        /// <value>The rectangle in world space.</value>
        [ComVisible(true)]
        public override AxRectangleF BoundingRectangle
        {
            // Merges whatever GetBoundingRectangles yields; here that is just Rectangle, but
            // subclasses that yield more rectangles widen the bounds automatically.
            get { return DrawingFunctions.GetBoundingRectangle(GetBoundingRectangles()); }
        }

        /// <value>The rectangle in diagram space.</value>
        [ComVisible(true)]
        public override AxRectangleF BoundingRectangleInDiagram
        {
            // Same merge as BoundingRectangle, but in diagram space, through
            // GetBoundingRectanglesInDiagram and LocationInDiagram.
            get { return DrawingFunctions.GetBoundingRectangle(GetBoundingRectanglesInDiagram()); }
        }

        /// <value>The rectangle used in sizing the object.</value>
        [ComVisible(true)]
        public override AxRectangleF SizingRectangle
        {
            get { return BoundingRectangle; }
        }

        /// <param name="newSize">The new size.</param>
        [ComVisible(true)]
        public virtual void SetSize(AxSizeF newSize)
        {
            // Compares against the raw stored size, not the rounded Size, so a change from 10.2 to
            // 10.4 still raises Resized even though Size reports 10 both times.
            if (!newSize.Equals(_Size))
            {
                _Size = newSize;
                OnResized(EventArgs.Empty);
            }
        }

        /// <value>The size.</value>
        [ComVisible(true)]
        public virtual AxSizeF Size
        {
            // Math.Round with no mode rounds halves to even, so a stored width of 10.5 reads as 10
            // and 11.5 reads as 12.
            get { return new AxSizeF((float)Math.Round(_Size.Width), (float)Math.Round(_Size.Height)); }
        }

        [method: ComVisible(true)]
        public event EventHandler Resized;
        /// <summary>
        /// Only SetSize calls this in this class, and only after _Size has already been updated, so
        /// handlers see the new size.
        /// </summary>
        protected virtual void OnResized(EventArgs e)
        {
            if (Resized != null)
                Resized(this, e);
        }

        /// <summary>
        /// Holds the unrounded size; only SetSize and the persistence methods touch it directly,
        /// and everything else reads the rounded Size.
        /// </summary>
        private AxSizeF _Size;
        private String _ToolTip;

        /// <value>The tool tip.</value>
        [ComVisible(true)]
        public string ToolTip
        {
            get { return _ToolTip; }
            set { _ToolTip = value; }
        }

        [ComVisible(true)]
        public override IEnumerable<AxRectangleF> GetBoundingRectangles()
        {
            yield return Rectangle;
        }

        [ComVisible(true)]
        public override IEnumerable<AxRectangleF> GetBoundingRectanglesInDiagram()
        {
            // Uses LocationInDiagram, so IsAtPoint tests diagram coordinates, whereas
            // IntersectsRectangle works on the world-space Rectangle.
            yield return new AxRectangleF(LocationInDiagram, Size);
        }

        [ComVisible(true)]
        public override bool IntersectsRectangle(AxRectangleF rect)
        {
            var myRect = Rectangle;
            // The comparisons are inclusive, so rectangles that only share an edge count as
            // intersecting; for example, Right 50 against Left 50 returns true.
            return (
                       myRect.Right >= rect.Left &&
                       myRect.Left <= rect.Right &&
                       myRect.Bottom >= rect.Top &&
                       myRect.Top <= rect.Bottom
                       );
        }

        [ComVisible(true)]
        public override bool IsAtPoint(AxPointF point)
        {
            // A point hits the object if it lies in any of the diagram-space rectangles, so
            // subclasses that yield several rectangles get hit-testing across all of them.
            foreach (var rect in GetBoundingRectanglesInDiagram())
            {
                if (DrawingFunctions.Contains(rect, point))
                    return true;
            }
            return false;
        }

        [ComVisible(true)]
        public override AxPointF GetFootnoteLocation()
        {
            // The footnote anchors to the top-right corner of the world rectangle.
            return new AxPointF(Rectangle.Right,
                                Rectangle.Top);
        }

        /// <summary>
        /// Emits pixel units whatever the document's measurement units are. A border is added only
        /// when the width is non-negative, the border fill is visible and the object is not
        /// contained. A background is left out when the object is contained, the fill is
        /// transparent, or noWhite is set and the fill is solid white. Text alignment is appended
        /// only if AllowTextAlign allows it.
        /// </summary>
        protected String GetBaseStyles(AxRectangleF refOffsetRect, String positionType, bool noWhite = false)
        {
            Fill fill = Fill;

            return string.Format(_BaseCulture, "position:" + positionType + "; left:{0}px; top:{1}px; width:{2}px; height:{3}px; {4}; {5}; {6};",
                                 new object[]
                                         {
                                             RoundSingle(Rectangle.Left + refOffsetRect.Left),
                                             RoundSingle(Rectangle.Top + refOffsetRect.Top),
                                             RoundSingle(Rectangle.Width),
                                             RoundSingle(Rectangle.Height),
                                             (BorderWidth >= 0 && !BorderFill.IsTransparent && !IsContained)
                                                 ? GetBorderStyles()
                                                 : "",
                                             (IsContained || fill.IsTransparent || (noWhite && fill is SolidFill && ((SolidFill)fill).Color == AxColor.White))
                                                 ? ""
                                                 : GetBackgroundStyles(),
                                             !AllowTextAlign() ? "" : GetTextAlignment()
                                         });
        }

        protected virtual bool AllowTextAlign()
        {
            // Overridable gate: the default emits text-align only when the object's text-edit
            // capabilities allow some horizontal alignment.
            return TextEditCapabilitiesFunctions.AnyHorizontalAlign(TextEditCapabilities);
        }

        [ComVisible(true)]
        public virtual String GetBaseStylesNoBorder(AxRectangleF refOffsetRect, String positionType)
        {
            // The unit suffix comes from the document's measurement units. Only left and top get
            // the reference offset added; width and height are the object's own.
            var unitsHtml = Quaratia.Drawing.UnitFunctions.HtmlUnits(ParentDocument.MeasurementUnits);
            return string.Format(_BaseCulture, "position:" + positionType + "; left:{0}" + unitsHtml + "; top:{1}" + unitsHtml + "; width:{2}" + unitsHtml + "; height:{3}" + unitsHtml, new object[] { RoundSingle(Rectangle.Left + refOffsetRect.Left), RoundSingle(Rectangle.Top + refOffsetRect.Top), RoundSingle(Rectangle.Width), RoundSingle(Rectangle.Height) });
        }

        protected virtual String GetAnnotationStyles(AxRectangleF refOffsetRect, String positionType)
        {
            var unitsHtml = Quaratia.Drawing.UnitFunctions.HtmlUnits(ParentDocument.MeasurementUnits);
            // Places a 1x1 marker 9 units in from the right edge and 4 units above the top. For
            // example, with a zero offset, a rectangle at left 100 with width 50 gives left 141.
            return string.Format(_BaseCulture, "position:" + positionType + "; left:{0}" + unitsHtml + "; top:{1}" + unitsHtml + "; width:{2}" + unitsHtml + "; height:{3}" + unitsHtml, RoundSingle(Rectangle.Left + refOffsetRect.Left + Rectangle.Width - 9), RoundSingle(Rectangle.Top + refOffsetRect.Top - 4), RoundSingle(1), RoundSingle(1));
        }

        [ComVisible(true)]
        public AxRectangleF GetParentOffsetRectangle()
        {
            // Starts at a zero origin; only X and Y are accumulated below.
            AxRectangleF refOffsetRect = new AxRectangleF(0f, 0f, 1f, 1f);
            RectangularDiagramObject rdo = Parent as RectangularDiagramObject;
            if (rdo != null)
            {
                // The recursion adds the location of each RectangularDiagramObject ancestor until
                // it reaches a parent of another type. For example, a parent at (30,40) inside a
                // parent at (5,5) under a Diagram gives (35,45). The object's own location is not
                // included.
                AxRectangleF refRdoRect = rdo.GetParentOffsetRectangle();
                AxRectangleF innerRdoRect = rdo.Rectangle;

                refOffsetRect.X = innerRdoRect.X + refRdoRect.X;
                refOffsetRect.Y = innerRdoRect.Y + refRdoRect.Y;
            }
            return refOffsetRect;
        }

        [ComVisible(true)]
        public virtual Single HtmlContainerPadding
        {
            // Added to the width and height by GetSurroundBaseStyles; subclasses override it to
            // enlarge the surrounding box.
            get { return 0; }
        }

        protected String GetSurroundBaseStyles(AxRectangleF refOffsetRect, String positionType)
        {
            var unitsHtml = Quaratia.Drawing.UnitFunctions.HtmlUnits(ParentDocument.MeasurementUnits);
            // The padding is added after rounding, so it is applied to the rounded width and
            // height.
            return string.Format(_BaseCulture, "position:" + positionType + "; left:{0}" + unitsHtml + "; top:{1}" + unitsHtml + "; width:{2}" + unitsHtml + "; height:{3}" + unitsHtml + ";",
                            new object[]
                                {
                                    RoundSingle(Rectangle.Left + refOffsetRect.Left),
                                    RoundSingle(Rectangle.Top + refOffsetRect.Top),
                                    RoundSingle(Rectangle.Width) + this.HtmlContainerPadding,
                                    RoundSingle(Rectangle.Height) + this.HtmlContainerPadding
                                });
        }

        protected String GetSurroundBaseStylesNoSize(AxRectangleF refOffsetRect, String positionType)
        {
            var unitsHtml = Quaratia.Drawing.UnitFunctions.HtmlUnits(ParentDocument.MeasurementUnits);
            // Keeps the object's position but fixes the size at 1x1 in document units.
            return string.Format(_BaseCulture, "position:" + positionType + "; left:{0}" + unitsHtml + "; top:{1}" + unitsHtml + "; width:{2}" + unitsHtml + "; height:{3}" + unitsHtml +";",
                                 new object[]{RoundSingle(Rectangle.Left + refOffsetRect.Left), RoundSingle(Rectangle.Top + refOffsetRect.Top), 1, 1});
        }

        protected static float RoundSingle(float num)
        {
            // Keeps four decimal places, for example 12.345678 becomes 12.3457.
            return (float)Math.Round((double)num, 4);
        }

        protected static int RoundInt(float num)
        {
            // Rounds halves away from zero, so 2.5 gives 3 and -2.5 gives -3, unlike the
            // half-to-even rounding used by Size.
            return (int)Math.Round(num, 0, MidpointRounding.AwayFromZero);
        }

        private string GetTextAlignment()
        {
            // The alignment comes from the style chain: Center maps to center, Far to right, and
            // every other value falls back to left.
            var horizontalAlign = (AxStringAlignment)Chain[StyleDefinitions.HORIZONTAL_ALIGNMENT];
            switch (horizontalAlign)
            {
                case AxStringAlignment.Center:
                    return "text-align: center;";
                case AxStringAlignment.Far:
                    return "text-align: right;";
                default:
                    return "text-align: left;";
            }
        }

        private string GetBorderStyles()
        {
            const string cmpstr =
                "border-style:solid; border-width:{0}; border-color:{1};";
            // A border width of zero still renders as 1px. GetBaseStyles has already excluded
            // negative widths before this method is called.
            string borderWidth = BorderWidth != 0
                                     ? String.Concat(BorderWidth, "px")
                                     : "1px";
            return string.Format(cmpstr, borderWidth,
                                 GetHexRgbValue(BorderFill));
        }

        private string GetBackgroundStyles()
        {
            return string.Format("background-color:{0};", GetHexRgbValue(Fill));
        }

        protected static string GetHexRgbValue(AxColor color)
        {
            // Writes each channel as two uppercase hex digits and drops alpha; for example, R=255,
            // G=128, B=0 gives #FF8000.
            return (string.Format("#{0:X2}{1:X2}{2:X2}", color.R, color.G, color.B));
        }

        protected static string GetHexRgbValue(Fill fill)
        {
            // Only solid fills produce a value: a transparent solid fill gives "transparent", and
            // any other fill type gives an empty string.
            var solidFill = fill as SolidFill;
            if (solidFill != null)
            {
                if (solidFill.IsTransparent)
                {
                    return "transparent";
                }

                AxColor color = solidFill.Color;
                return string.Format("#{0:X2}{1:X2}{2:X2}", color.R, color.G, color.B);
            }

            else
                return ("");
        }

        #region Persistence

        [ComVisible(true)]
        public override void LoadObjectData()
        {
            base.LoadObjectData();
            var properties = AssociatedContext;
            // Whether size-width is present decides the branch. When it is missing the size
            // defaults to 1x1, and when it is present size-height is read as well.
            _Size = properties.GetEntry("size-width") == null
                                   ? new AxSizeF(1f, 1f)
                                   : new AxSizeF((float) properties["size-width"],
                                                 (float) properties["size-height"]);
            // When there is no tooltip entry, the empty tooltip set by the constructor is kept.
            if (properties.ContainsKey("tooltip"))
            {
                this.ToolTip = (String)properties["tooltip"];
            }
        }

        [ComVisible(true)]
        public override void CommitObjectData()
        {
            base.CommitObjectData();
            var properties = AssociatedContext;
            // Saves the raw _Size rather than the rounded Size, so a reload restores the exact
            // stored value.
            properties["size-width"] = _Size.Width;
            properties["size-height"] = _Size.Height;
            properties["tooltip"] = this.ToolTip;
        }

        #endregion

        [ComVisible(true)]
        public static void ApplyReferenceMask(IGraphics gfx, AxRectangleF rect)
        {
            // Fills with alpha 48 so the object stays visible beneath the tint, and extends the
            // fill one unit beyond the width and height.
            gfx.FillRectangle(new AxSolidBrush(AxColor.FromArgb(48, AxColor.LightCoral)), rect.X, rect.Y, rect.Width + 1, rect.Height + 1);
        }

        [ComVisible(true)]
        public static void ApplyTemplateMask(IGraphics gfx, AxRectangleF rect)
        {
            gfx.FillRectangle(new AxSolidBrush(AxColor.FromArgb(48, AxColor.LightGray)), rect.X, rect.Y, rect.Width + 1, rect.Height + 1);
        }

        #region Rendering

        /// <summary>
        /// Requests this object to render itself within a blank Html page
        /// </summary>
        /// <param name="ctx">The context with which the rendering process should occur.</param>
        [ComVisible(true)]
        public override void Render(DiagramRenderingContext ctx)
        {
            // The graphics path draws no shape content here; it only masks top-level objects
            // (those whose parent is a Diagram), and only when MaskReferenceObjects is set.
            // Reference and template masks can both be applied. Other render types do nothing.
            switch (ctx.Type)
            {
                case DiagramRenderType.Graphics:
                    var g = (IGraphics)ctx.Context;
                    if (ctx.ReferenceMode && ctx.MaskReferenceObjects && Parent is Diagram)
                    {
                        ApplyReferenceMask(g.BackingGraphics, this.Rectangle);
                    }
                    if (ctx.TemplateMode && ctx.MaskReferenceObjects && Parent is Diagram)
                    {
                        ApplyTemplateMask(g.BackingGraphics, this.Rectangle);
                    }
                    break;
                case DiagramRenderType.Html:
                    Render((HtmlRenderingContext)ctx.Context);
                    break;
            }
        }

        private void Render(HtmlRenderingContext hrc)
        {
            // The marker DIV is written only when the object has an annotation, or when it is a
            // FlowShape with a non-empty reference page id. Its id is the current script object id
            // with "ann" appended.
            if (Annotation != null || this is FlowShape && ((FlowShape)this).ReferencePagePackageId != Guid.Empty)
            {
                hrc.Html.AppendFormat("\n<DIV id={0}ann style=\"font-size:1px; {1}; overflow:{2}\"></DIV>\n", (hrc.CurrentScriptObjectId), (GetAnnotationStyles(hrc.ReferenceOffset, hrc.PositionType)), "visible");
            }
        }

        [ComVisible(true)]
        public void AppendTransparentGif(HtmlRenderingContext hrc, string currentScriptObjectId, string ros)
        {
            InteractionLinkAction basicLinkAction = null;
            // The link path needs all three conditions: the context allows basic links, the object
            // handles its own link, and its onclick holds a single basic link action.
            var hasBasicLink = hrc.AllowBasicLinksInHtml && HandlesOwnHtmlLink() && HasSingleBasicLinkInOnClick(out basicLinkAction);
            var imgElementName = "<IMG";

            // Clickable objects without a basic link become image inputs instead of plain images.
            if (HasOnClickActions() && !hasBasicLink)
                imgElementName = "<INPUT type=\"image\"";

            string transparentGifStyle = GetBaseStylesNoBorder(hrc.ReferenceOffset, hrc.PositionType);

            if (hasBasicLink)
            {
                // Inside the link wrapper, the image sits at a zero offset, because the wrapping
                // DIV already carries the absolute position from GetBaseStylesNoBorder.
                transparentGifStyle = GetBaseStylesNoBorderOffsetNoLocation(hrc.PositionType, AxRectangleF.Empty) + " border-style:none;";

                var target = "";
                // A current-window link leaves the target empty, so the browser uses its default
                // same-frame navigation.
                if (basicLinkAction is InteractionLinkCurrentAction)
                {
                }
                else if (basicLinkAction is InteractionLinkNewTabAction)
                {
                    target = "_blank";
                }
                else if (basicLinkAction is InteractionLinkParentFrameAction)
                {
                    target = "_parent";
                }

                hrc.Html.AppendFormat("\r\n<DIV style=\"{0}\"><a href=\"{1}\" target=\"{2}\">", GetBaseStylesNoBorder(hrc.ReferenceOffset, hrc.PositionType), basicLinkAction.Target.GetHyperlinkForPrototype(hrc.PageIdToPageFileName), target);
            }

            // The tooltip is HTML-encoded and used for both alt and title. The class equals the id
            // so that the CSS rule registered below matches this element. The selectiongroup
            // attribute is written only when a selected style group is set.
            hrc.Html.AppendFormat("\r\n{0} id={1} src=\"resources/images/transparent.gif\" class=\"{1}\" {2} {3} {4} {5}>\r\n", imgElementName, currentScriptObjectId, ros, (ToolTip.Length <= 0 ? "" : "alt=\"" + HtmlFunctions.GetHtmlFromText(ToolTip) + "\""), (ToolTip.Length <= 0 ? "" : "title=\"" + HtmlFunctions.GetHtmlFromText(ToolTip) + "\""), !string.IsNullOrEmpty(SelectedStyleGroup) ? "selectiongroup=\"" + SelectedStyleGroup + "\"" : "");

            // The style is registered as a CSS rule under the class selector instead of being
            // written inline on the element.
            RectangleObjectBase.AppendCss(hrc, "." + currentScriptObjectId, transparentGifStyle);

            if (hasBasicLink)
            {
                hrc.Html.AppendFormat("</a></DIV>\r\n");
            }

        }

        [ComVisible(true)]
        public String GetBaseStylesNoBorderOffsetNoLocation(String positionType, AxRectangleF imageOffset)
        {
            var unitsHtml = Quaratia.Drawing.UnitFunctions.HtmlUnits(ParentDocument.MeasurementUnits);
            // The image offset moves the position and also widens the size; with
            // AxRectangleF.Empty this reduces to left 0, top 0 and the object's own width and
            // height.
            return string.Format(_BaseCulture, "position:" + positionType + "; left:{0}" + unitsHtml + "; top:{1}" + unitsHtml + "; width:{2}" + unitsHtml + "; height:{3}" + unitsHtml + ";", RoundSingle(imageOffset.X), RoundSingle(imageOffset.Y), RoundSingle(Rectangle.Width + imageOffset.Width), RoundSingle(Rectangle.Height + imageOffset.Height));
        }

        #endregion
    }
}
