/*
 * Renders a set of widgets into one bitmap with a white background. The widgets are unwrapped to
 * diagram objects, their rectangles are joined into one bounding rectangle, and that rectangle is
 * padded for footnotes and mapped to device pixels through a 1x1 scratch graphics that carries the
 * diagram's magnification. A fast bitmap of that size is created, magnified and shifted so the
 * bounds start at its origin, and each object is rendered into it, children relative to their
 * parent. The result is copied out as an image and the scratch resources are released. The first
 * object's diagram supplies the units, magnification and sketch style for every object.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Wintellect.PowerCollections;

using Quaratia.Platform.Drawing;
using Quaratia.Drawing;
using Quaratia.DocumentModel;
using Quaratia.DocumentModel.DiagramEditor;
using Quaratia.DocumentModel.Objects;
using System.Drawing.Drawing2D;
using System.Drawing;
using Quaratia.Platform;
using D = Quaratia.DocumentModel;
using Quaratia.Linq;
using System.Linq;

namespace Quaratia.Document
    {
    public class ScreenshotRenderer
        {
        /// <summary>
        /// The footnote box size in inches, which Render converts to the document's measurement
        /// units before using it.
        /// </summary>
        const float FOOTNOTE_WIDTH = 0.14f;
        const float FOOTNOTE_HEIGHT = 0.14f;

        public static IImage Render(IEnumerable<Pair<RPWidget, ScreenShotOptions>> toRender, bool disableSketchOptions)
            {
            var renders = from renderPair in toRender
                          let dObj = renderPair.First.GetObjectTypedAs<D.DiagramObject>()
                          select new Pair<D.DiagramObject, ScreenShotOptions>(dObj, renderPair.Second);

            // First() throws on an empty sequence, so at least one widget is required.
            Diagram parentDiagram = renders.First().First.ParentDiagram;
            AxSizeF footnoteSize = UnitFunctions.Convert(parentDiagram.ParentDocument.MeasurementUnits, DiagramUnits.Inches, new AxSizeF(FOOTNOTE_WIDTH, FOOTNOTE_HEIGHT));

            // calculate the sizes
            AxRectangleF boundRect = CalculateBoundingRect(renders);
            // Only width and height grow, by half a footnote each, so the origin of the bounds
            // stays where it was.
            boundRect = PadForFootnotes(boundRect, parentDiagram, footnoteSize);

            // convert to device space
            IGraphics gfx;
            // The 1x1 bitmap only provides a graphics whose transform maps the bounds to pixels
            // and whose device context backs the fast bitmap.
            IImage gfxBitmap = AxPlatform.DrawingServices.CreateBitmapWithGraphics(1, 1, out gfx);
            // Bounds are mapped after magnification is applied to gfx.
            ApplyCurrentTransform(gfx, parentDiagram);
            AxRectangle boundDevice = GetRectangle(boundRect, gfx);
            boundDevice.Width++;
            boundDevice.Height++;

            // create a Device-space GDI+ bitmap
            AxSize bitmapSize = GetBitmapSize(boundDevice);
            // The device context stays held until the fast bitmap has been copied out and released
            // at the end.
            IntPtr hdc = gfx.GetHdc();
            Wintellect.PowerCollections.Pair<IntPtr, IGraphics> fastBitmap = AxPlatform.DrawingServices.GetFastBitmap(hdc, bitmapSize.Width, bitmapSize.Height);
            IGraphics bmpGfx = fastBitmap.Second;
            AxBrush bgBrush = new AxSolidBrush(AxColor.White);
            AxPen whitePen = new AxPen(bgBrush);

            bmpGfx.FillRectangle(bgBrush, 0, 0, bitmapSize.Width, bitmapSize.Height);
            bmpGfx.DrawRectangle(whitePen, 0, 0, bitmapSize.Width, bitmapSize.Width);
            whitePen.Dispose();
            bgBrush.Dispose();

            // The bitmap graphics gets the same magnification as the scratch graphics, so drawing
            // fills the pixel size computed from it.
            ApplyCurrentTransform(bmpGfx, parentDiagram);

            // Draw objects
            IGraphics renderGfx = disableSketchOptions ? bmpGfx : SketchyGraphics.Get(bmpGfx, ((PageFragment)parentDiagram.Owner).Style);
            DiagramRenderingContext ctx = new DiagramRenderingContext(renderGfx, DiagramRenderType.Graphics, false, false, false, false, false);
            ctx.IgnoreVisibilityInEditor = true;
            // For example, with bounds at (40, 25), an object at (50, 30) is drawn at (10, 5) in
            // diagram units.
            bmpGfx.TranslateTransform(-boundRect.X, -boundRect.Y);

            foreach (var renderPair in renders)
                {
                DiagramObject dobj = renderPair.First;
                IGraphicsState gfxState = null;
                DiagramObject parent = dobj.Parent as DiagramObject;
                // A child object is drawn relative to its parent. The transform is replaced by the
                // parent's offset inside the bounds, plus half a footnote down, and restored
                // afterwards. Magnification is applied again before the offset.
                if (parent != null)
                    {
                    gfxState = bmpGfx.Save();
                    // For example, a parent at (60, 40) with bounds at (40, 25) gives (20, 15),
                    // and the child is then shifted by (20, 15 plus half the footnote height).
                    AxPointF locationInDoc = parent.LocationInDiagram - boundRect.Location;
                    bmpGfx.ResetTransform();
                    ApplyCurrentTransform(bmpGfx, parentDiagram);
                    bmpGfx.TranslateTransform(locationInDoc.X, locationInDoc.Y + footnoteSize.Height / 2f);
                    }

                dobj.Render(ctx);

                if (gfxState != null)
                    {
                    bmpGfx.Restore(gfxState);
                    }
                }

            // The bitmap graphics is disposed before the pixels are copied out of the fast bitmap.
            bmpGfx.Dispose();

            IImage retVal = AxPlatform.DrawingServices.GetBitmapFromFastBitmap(fastBitmap.First);
            AxPlatform.DrawingServices.ReleaseFastBitmap(fastBitmap.First);
            gfx.ReleaseHdc(hdc);
            gfx.Dispose();
            gfxBitmap.Dispose();

            return retVal;
            }

        private static AxSize GetBitmapSize(AxRectangle boundDevice)
            {
            AxSize size = new AxSize(boundDevice.Width, boundDevice.Height);
            // Clamps each side to at least one pixel, so a computed width of 0 still gives a
            // 1-pixel-wide bitmap.
            size.Width = Math.Max(size.Width, 1);
            size.Height = Math.Max(size.Height, 1);
            return size;
            }

        private static void ApplyCurrentTransform(IGraphics gfx, Diagram diag)
            {
            // Scales both axes by the same magnification and adds to whatever transform is already
            // on the graphics.
            gfx.ScaleTransform(diag.Magnification, diag.Magnification);
            }

        static AxRectangle GetRectangle(AxRectangleF boundF, IGraphics gfx)
            {
            // The mapping uses the graphics' current transform, so the pixel result depends on
            // what has already been applied to gfx.
            AxRectangleF transBoundF = DrawingFunctions.TransformRectangle(AxCoordinateSpace.Device, AxCoordinateSpace.World, boundF, gfx);
            AxRectangle deviceBounds = (AxRectangle)transBoundF;
            return deviceBounds;
            }

        static AxRectangleF PadForFootnotes(AxRectangleF boundRect, Diagram parentDiagram, AxSizeF footnoteSize)
            {
            AxRectangleF paddedRect = boundRect;
            paddedRect.Width += footnoteSize.Width / 2;
            paddedRect.Height += footnoteSize.Height / 2;
            return paddedRect;
            }

        static AxRectangleF CalculateBoundingRect(IEnumerable<Pair<D.DiagramObject, ScreenShotOptions>> toRender)
            {
            // Starting from infinities lets the first rectangle set all four edges; with no items,
            // left and top stay at positive infinity and width and height come out as negative
            // infinity.
            float top = float.PositiveInfinity;
            float left = float.PositiveInfinity;
            float bot = float.NegativeInfinity;
            float right = float.NegativeInfinity;
            foreach (var renderPair in toRender)
                {
                // Positions come from LocationInDiagram and only the size from BoundingRectangle;
                // for example, (10, 10, 20, 20) and (50, 5, 10, 10) give the rectangle (10, 5, 50,
                // 25).
                AxRectangleF renderRect = new AxRectangleF(renderPair.First.LocationInDiagram, renderPair.First.BoundingRectangle.Size);
                top = Math.Min(renderRect.Top, top);
                left = Math.Min(renderRect.Left, left);
                bot = Math.Max(renderRect.Bottom, bot);
                right = Math.Max(renderRect.Right, right);
                }
            return new AxRectangleF(left, top, right - left, bot - top);
            }
        }

    }
