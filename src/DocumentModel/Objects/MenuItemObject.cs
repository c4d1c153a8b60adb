/*
 * Draws a rectangular menu-item diagram object either onto a graphics surface or as HTML markup,
 * then passes the same rendering context to the base class. For graphics output it fills the
 * object's rectangle with its fill brush and can outline it with a border pen. For HTML it writes
 * an empty styled DIV followed by a transparent image element that carries the current script
 * object id, both positioned from the context's reference offset and position type.
 */
using System;
using Quaratia.DocumentModel.DiagramEditor;
using Quaratia.Platform.Drawing;

namespace Quaratia.DocumentModel.Objects
{
    internal class MenuItemObject : RectangularDiagramObject
    {
        #region Constructors and Destructors

        public MenuItemObject(PackageObject owner)
            : base(owner)
        {
        }

        public MenuItemObject(PackageObject owner, Guid id)
            : base(owner, id)
        {
        }

        #endregion Constructors and Destructors

        #region Properties

        public override string TypeName
        {
            get { return "Quaratia:DiagramObject:MenuItemObject"; }
        }

        #endregion Properties

        #region Public Methods

        /// <summary>
        /// Only Graphics and Html contexts get drawing of their own here; any other render type
        /// goes straight to base.Render, which runs after the drawing for every type.
        /// </summary>
        public override void Render(DiagramRenderingContext ctx)
        {
            if (ctx.Type == DiagramRenderType.Graphics)
            {
                Render((IGraphics)ctx.Context);
            }
            else if (ctx.Type == DiagramRenderType.Html)
            {
                Render((HtmlRenderingContext)ctx.Context);
            }
            base.Render(ctx);
        }

        #endregion Public Methods

        #region Private Methods

        private void Render(HtmlRenderingContext hrc)
        {
            // The DIV takes GetBaseStyles (with the false flag as passed) while the IMG takes
            // GetBaseStylesNoBorder; both use the same reference offset and position type.
            hrc.Html.AppendFormat("\n<DIV style=\"{0};\">\n</DIV>", GetBaseStyles(hrc.ReferenceOffset, hrc.PositionType, false));
            hrc.Html.AppendFormat(
                "\n<IMG id={0} src=\"resources/images/transparent.gif\" style=\"{1}\">\n"
                , hrc.CurrentScriptObjectId
                , GetBaseStylesNoBorder(hrc.ReferenceOffset, hrc.PositionType)
                );
        }

        private void Render(IGraphics gfx)
        {
            Render(gfx, Rectangle);
        }
        #endregion Private Methods

        #region Private Methods
        private void Render(IGraphics gfx, AxRectangleF rect)
        {
            gfx.FillRectangle(Fill.GetBrush(rect), rect);

            // The border is drawn when BorderWidth is zero or greater, and only a negative width
            // skips it. The pen width comes from GetWorldBorderSize, not from BorderWidth
            // directly.
            if (BorderWidth >= 0f)
            {
                AxBrush borderBrush = BorderFill.GetBrush(rect);

                AxPen borderPen;
                AxSizeF borderSize = GetWorldBorderSize();
                borderPen = new AxPen(borderBrush, borderSize.Width);

                gfx.DrawRectangle(borderPen, rect.X, rect.Y, rect.Width, rect.Height);
            }
        }
        #endregion Private Methods
    }
}
