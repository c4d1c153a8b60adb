/*
 * Renders a single diagram object to an image in one of two ways. It either draws the object alone
 * onto a fresh bitmap sized to its bounds, or asks the parent diagram to render it with footnote
 * visibility overridden for that call.
 */
using System;

using Quaratia.DocumentModel;
using Quaratia.DocumentModel.DiagramEditor;
using Quaratia.DocumentModel.Objects;
using Quaratia.Platform;
using Quaratia.Platform.Drawing;

namespace Quaratia.Document.Utils
{
    internal class DrawingFunctions
    {
        /// <summary>
        /// Private constructor, so the class is used only through its static methods.
        /// </summary>
        private DrawingFunctions()
        {
        }

        public static IImage RenderSimpleObjectBitmap(DiagramObject dObj)
        {
            var objRectangle = dObj.BoundingRectangle;
            // One pixel is added before rounding; a width of 99.6 becomes 100.6 and rounds to 101.
            var imageSize = new AxSize((int)Math.Round(objRectangle.Width + 1), (int)Math.Round(objRectangle.Height + 1));

            IGraphics g;
            var img = AxPlatform.DrawingServices.CreateBitmapWithGraphics(imageSize.Width, imageSize.Height, out g);
            // Shifts the origin so the object's location lands at the bitmap's top left; an object
            // at (40,25) draws from (0,0).
            g.TranslateTransform(-dObj.Location.X, -dObj.Location.Y);

            var renderContext = new DiagramRenderingContext(g, DiagramRenderType.Graphics, false, false, false, false, false);
            dObj.Render(renderContext);

            // Only the graphics is disposed here; the image goes to the caller.
            g.Dispose();
            return img;
        }

        public static IImage RenderObjectBitmap(RectangularDiagramObject dObj, bool showFootnotes)
        {
            var diag = dObj.ParentDiagram;
            var oldFootnoteSetting = diag.ShowFootnotes;
            IImage img = null;
            try
            {
                diag.ShowFootnotes = showFootnotes;
                img = diag.RenderDiagramObjectToImage(dObj);
            }
            finally
            {
                // Restored in finally, so the diagram keeps its own footnote setting even if
                // rendering throws.
                diag.ShowFootnotes = oldFootnoteSetting;
            }
            return img;
        }
    }
}
