/*
 * Provides geometry helpers for the platform's float rectangles, points and sizes, conversions
 * between coordinate spaces through IGraphics.TransformPoints, and drawing routines for 3D
 * borders, scrollbars, buttons, resize boxes and tiled images. The class holds no state: every
 * drawing routine paints on the IGraphics its caller passes in. DrawScrollButton and DrawResizeBox
 * change the transform, smoothing or page settings, so they wrap their work in Save and Restore
 * and hand the caller's state back unchanged. Beyond its arguments, the code reads only the
 * double-click size from AxPlatform.PlatformInformation, and FitToSize creates images through
 * AxPlatform.DrawingServices.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaratia.Platform.Controls;
using Quaratia.Platform.WindowlessControls;

namespace Quaratia.Platform.Drawing
{
    static class DrawingFunctions
    {
        #region Geometry extensions

        /// <summary>
        /// All four bounds are inclusive, so a point lying exactly on Right or Bottom counts as
        /// inside. For example, rectangle (0,0,10,10) contains point (10,10).
        /// </summary>
        public static bool Contains(this AxRectangleF rect, AxPointF point)
        {
            if (point.X < rect.Left) return false;
            if (point.Y < rect.Top) return false;
            if (point.X > rect.Right) return false;
            if (point.Y > rect.Bottom) return false;
            return true;
        }

        /// <summary>
        /// Tests the four corners of insideRect against rect. For axis-aligned rectangles, all four
        /// corners inside means the whole rectangle is inside. Because edges are inclusive, two
        /// equal rectangles contain each other.
        /// </summary>
        public static bool Contains(this AxRectangleF rect, AxRectangleF insideRect)
        {
            if (!rect.Contains(insideRect.Location)) return false;
            if (!rect.Contains(new AxPointF(insideRect.X, insideRect.Bottom))) return false;
            if (!rect.Contains(new AxPointF(insideRect.Right, insideRect.Y))) return false;
            if (!rect.Contains(new AxPointF(insideRect.Right, insideRect.Bottom))) return false;
            return true;
        }


        /// <summary>
        /// Only rect's size is used. Its current location is discarded and replaced by the centred
        /// one.
        /// </summary>
        public static AxRectangleF Center(this AxRectangleF rect, AxRectangleF outsideRect)
        {
            return rect.Size.Center(outsideRect);
        }

        /// <summary>
        /// The location is floored to whole units. Where size is larger than outsideRect along an
        /// axis, Math.Max clamps the offset to 0, so the rectangle starts at outsideRect's near
        /// edge and overhangs only the far side. For example, size 30x10 in (5,5,20,20) gives x = 5
        /// + max(-5,0) = 5 and y = 5 + 5 = 10, which is (5,10,30,10).
        /// </summary>
        public static AxRectangleF Center(this AxSizeF size, AxRectangleF outsideRect)
        {
            AxRectangleF rect = new AxRectangleF(AxPointF.Empty, size);
            rect.Location = new AxPointF(
                    (float)Math.Floor((double)(outsideRect.X + Math.Max((outsideRect.Width - rect.Width) / 2, 0f))),
                    (float)Math.Floor((double)(outsideRect.Y + Math.Max((outsideRect.Height - rect.Height) / 2, 0f)))
                );
            return rect;
        }

        public static AxRectangleF Translate(this AxRectangleF rect, float dx, float dy)
        {
            return new AxRectangleF(rect.X + dx, rect.Y + dy, rect.Width, rect.Height);
        }

        public static AxPointF Translate(this AxPointF point, float dx, float dy)
        {
            return new AxPointF(point.X + dx, point.Y + dy);
        }

        /// <summary>
        /// Position is scaled along with size, so the scaling is about the origin and not about the
        /// rectangle's own corner. For example, (2,3,4,5) scaled by 2,2 becomes (4,6,8,10).
        /// </summary>
        public static AxRectangleF Scale(this AxRectangleF rect, float sx, float sy)
        {
            return new AxRectangleF(rect.X * sx, rect.Y * sy, rect.Width * sx, rect.Height * sy);
        }

        public static float Area(this AxSizeF size)
        {
            return size.Width * size.Height;
        }

        public static AxSizeF Scale(this AxSizeF size, float sx, float sy)
        {
            return new AxSizeF(size.Width * sx, size.Height * sy);
        }

        public static AxSizeF Subtract(this AxSizeF size, AxSizeF other)
        {
            return new AxSizeF(size.Width - other.Width, size.Height - other.Height);
        }

        /// <summary>
        /// The integer rectangles are converted to float and back, so both overloads share
        /// Intersection's rule for empty results.
        /// </summary>
        public static AxRectangle Intersect(this AxRectangle r1, AxRectangle r2)
        {
            return (AxRectangle)(Intersection((AxRectangleF)r1, (AxRectangleF)r2));
        }

        public static AxRectangleF Intersect(this AxRectangleF r1, AxRectangleF r2)
        {
            return Intersection(r1, r2);
        }

        /// <summary>
        /// The overlap is bounded by the larger near edges and the smaller far edges. Any
        /// non-positive width or height gives Empty, and that includes rectangles that only touch.
        /// For example, (0,0,10,10) and (10,0,5,5) give left 10 and right 10, so width 0 returns
        /// Empty, while IntersectsRectangle reports the same pair as intersecting.
        /// </summary>
        public static AxRectangleF Intersection(AxRectangleF r1, AxRectangleF r2)
        {
            float left = Math.Max(r1.Left, r2.Left);
            float top = Math.Max(r1.Top, r2.Top);
            float right = Math.Min(r1.Right, r2.Right);
            float bottom = Math.Min(r1.Bottom, r2.Bottom);
            AxRectangleF rect = new AxRectangleF(left, top, right - left, bottom - top);
            if (rect.Width <= 0 || rect.Height <= 0) return AxRectangleF.Empty;
            return rect;
        }

        /// <summary>
        /// Returns the bounding box of both rectangles, not their combined area, so any gap between
        /// them is included. The result is Empty only when that box has no width or no height, for
        /// example when both rectangles have zero height at the same Y.
        /// </summary>
        public static AxRectangleF Union(AxRectangleF r1, AxRectangleF r2)
        {
            float left = Math.Min(r1.Left, r2.Left);
            float top = Math.Min(r1.Top, r2.Top);
            float right = Math.Max(r1.Right, r2.Right);
            float bottom = Math.Max(r1.Bottom, r2.Bottom);
            AxRectangleF rect = new AxRectangleF(left, top, right - left, bottom - top);
            if (rect.Width > 0 && rect.Height > 0) return rect;
            return AxRectangleF.Empty;
        }

        /// <summary>
        /// Accepts the two corners in any order and builds a rectangle with non-negative size. For
        /// example, (5,8) and (2,3) give (2,3,3,5).
        /// </summary>
        public static AxRectangleF GetRectangle(AxPointF p1, AxPointF p2)
        {
            AxRectangleF ret = AxRectangleF.Empty;
            ret.X = Math.Min(p1.X, p2.X);
            ret.Y = Math.Min(p1.Y, p2.Y);
            ret.Width = Math.Abs(p2.X - p1.X);
            ret.Height = Math.Abs(p2.Y - p1.Y);
            return ret;
        }

        /// <summary>
        /// Builds a square with side 2 * offset centred on point. For example, point (10,10) with
        /// offset 3 gives (7,7,6,6).
        /// </summary>
        public static AxRectangleF GetRectangle(this AxPointF point, float offset)
        {
            return new AxRectangleF(point.X - offset, point.Y - offset,
                offset * 2, offset * 2);
        }

        public static AxRectangleF GetRectangle(this AxRectangleF rect, float delta)
        {
            return new AxRectangleF(rect.Location - delta, rect.Size + (2 * delta));
        }

        /// <summary>
        /// Only the top-left and bottom-right corners are mapped, and the rectangle is rebuilt from
        /// them. A transform that mirrors an axis therefore yields a negative size along that axis.
        /// </summary>
        public static AxRectangleF TransformRectangle(AxCoordinateSpace dest, AxCoordinateSpace src, AxRectangleF rect, IGraphics gfx)
        {
            AxPointF[] points = new[]{
                rect.Location,
                new AxPointF(rect.Right, rect.Bottom)
            };

            // TransformPoints rewrites the array in place, and the results are read back from the
            // same array.
            gfx.TransformPoints(dest, src, points);

            return new AxRectangleF(points[0],
                new AxSizeF(points[1].X - points[0].X, points[1].Y - points[0].Y));
        }

        /// <summary>
        /// Maps the origin and (Width, Height) and takes their difference, so translation cancels
        /// out and only scaling remains. For example, a transform that scales by 2 and offsets by
        /// 10 maps (0,0) to (10,10) and (3,4) to (16,18), which gives a size of 6x8.
        /// </summary>
        public static AxSizeF TransformSize(AxCoordinateSpace dest, AxCoordinateSpace src, AxSizeF size, IGraphics gfx)
        {
            AxPointF[] points = new[]{
                new AxPointF(0, 0),
                new AxPointF(size.Width, size.Height)
            };

            gfx.TransformPoints(dest, src, points);

            return new AxSizeF(points[1].X - points[0].X, points[1].Y - points[0].Y);
        }

        public static AxPointF TransformPoint(AxCoordinateSpace dest, AxCoordinateSpace src, AxPointF point, IGraphics gfx)
        {
            AxPointF[] points = new[]{
                point
            };

            gfx.TransformPoints(dest, src, points);

            return points[0];
        }

        /// <summary>
        /// Each element is overwritten in place, so the caller's array holds the transformed
        /// rectangles afterwards.
        /// </summary>
        public static void TransformRectangles(AxCoordinateSpace dest, AxCoordinateSpace src, AxRectangleF[] rect, IGraphics gfx)
        {
            for (int i = 0; i < rect.Length; ++i)
            {
                rect[i] = DrawingFunctions.TransformRectangle(dest, src, rect[i], gfx);
            }
        }

        /// <summary>
        /// Builds a box of the platform's double-click size centred on the first click, and tests
        /// the second click against it with inclusive edges. For example, a 4x4 size with loc1 at
        /// (10,10) gives the box (8,8,4,4), and loc2 at (12,12) still counts as inside.
        /// </summary>
        public static bool IsClickInDoubleRegion(AxPointF loc1, AxPointF loc2)
        {
            AxSize doubleClickSize = AxPlatform.PlatformInformation.DoubleClickSize;
            AxRectangleF doubleClickRect =
                new AxRectangleF(loc1.X - doubleClickSize.Width / 2f, loc1.Y - doubleClickSize.Height / 2f,
                    doubleClickSize.Width, doubleClickSize.Height);

            return ContainsPoint(doubleClickRect, loc2);
        }

        public static float DistanceBetween(AxPointF p1, AxPointF p2)
        {
            return (float)Math.Sqrt(Math.Pow(p1.X - p2.X, 2) + Math.Pow(p1.Y - p2.Y, 2));
        }

        /// <summary>
        /// The params array is forwarded as a sequence, so both overloads share one implementation.
        /// </summary>
        public static AxRectangleF GetBoundingRectangle(params AxRectangleF[] rects)
        {
            return GetBoundingRectangle(rects as IEnumerable<AxRectangleF>);
        }

        /// <summary>
        /// The extremes start inverted, so the first rectangle sets all four edges. An empty
        /// sequence leaves right below left and returns Empty. Empty is also returned when the
        /// combined bounds have zero width or zero height.
        /// </summary>
        public static AxRectangleF GetBoundingRectangle(IEnumerable<AxRectangleF> rects)
        {
            float left = float.MaxValue;
            float top = float.MaxValue;
            float right = float.MinValue;
            float bottom = float.MinValue;

            foreach (AxRectangleF rect in rects)
            {
                left = Math.Min(left, rect.X);
                top = Math.Min(top, rect.Y);
                right = Math.Max(right, rect.Right);
                bottom = Math.Max(bottom, rect.Bottom);
            }

            if (right <= left || bottom <= top) return AxRectangleF.Empty;
            return new AxRectangleF(left, top, right - left, bottom - top);
        }

        /// <summary>
        /// Forwards to the inclusive Contains, so points on the edges count as inside.
        /// </summary>
        public static bool ContainsPoint(this AxRectangleF rectangle, AxPointF pointToCheck)
        {
            return rectangle.Contains(pointToCheck);
        }

        public static float CalculateDistance(AxPointF p1, AxPointF p2)
        {
            return (float)(Math.Sqrt(Math.Pow(p1.X - p2.X, 2) + Math.Pow(p1.Y - p2.Y, 2)));
        }

        /// <summary>
        /// The offset runs from p1 to p2, so OffsetPoint(p1, GetOffset(p1, p2)) gives back p2.
        /// </summary>
        public static AxSizeF GetOffset(AxPointF p1, AxPointF p2)
        {
            return new AxSizeF(p2.X - p1.X, p2.Y - p1.Y);
        }

        public static AxPointF OffsetPoint(AxPointF p, AxSizeF s)
        {
            return new AxPointF(p.X + s.Width, p.Y + s.Height);
        }

        /// <summary>
        /// A twip is a twentieth of a point. For example, 12 points is 240 twips, and TwipsToPoints
        /// reverses the conversion.
        /// </summary>
        public static float PointsToTwips(float point)
        {
            return point * 20;
        }

        public static float TwipsToPoints(float twips)
        {
            return twips / 20;
        }

        /// <summary>
        /// One device pixel is converted into world units, so the pen width and the inset of the
        /// second line stay one pixel wide at any zoom. For example, when world units are drawn at
        /// twice device size, one pixel is 0.5 world units. The top edge is dark, the line below it
        /// and the two sides are mid-tone, and the bottom edge is light.
        /// </summary>
        public static void DrawBorder3D(IGraphics gfx, AxRectangleF rect)
        {
            AxSizeF oneRectangle = TransformSize(AxCoordinateSpace.World, AxCoordinateSpace.Device, new AxSizeF(1, 1), gfx);

            AxPen dark = new AxPen(AxColor.FromArgb(120, 120, 120), oneRectangle.Width);
            AxPen mid = new AxPen(AxColor.FromArgb(190, 190, 190), oneRectangle.Width);
            AxPen light = new AxPen(AxColor.FromArgb(220, 220, 220), oneRectangle.Width);

            // top
            gfx.DrawLine(dark, rect.X, rect.Y,
                rect.Right, rect.Y);

            // left,ish
            gfx.DrawLine(mid, rect.X, rect.Y + oneRectangle.Height,
                rect.Right, rect.Y + oneRectangle.Height);

            gfx.DrawLine(mid, rect.X, rect.Y + oneRectangle.Height,
                rect.X, rect.Bottom);

            // right
            gfx.DrawLine(mid, rect.Right, rect.Y + oneRectangle.Height,
                rect.Right, rect.Bottom);

            // bottom
            gfx.DrawLine(light, rect.X, rect.Bottom,
                rect.Right, rect.Bottom);
        }

        /// <summary>
        /// The comparisons are strict, so rectangles that share only an edge still count as
        /// intersecting. For example, (0,0,10,10) and (10,0,5,5) return true.
        /// </summary>
        public static bool IntersectsRectangle(AxRectangleF thisRect, AxRectangleF rect)
        {
            return !(thisRect.Right < rect.Left || thisRect.Left > rect.Right || thisRect.Bottom < rect.Top || thisRect.Top > rect.Bottom);
        }

        /// <summary>
        /// Traces the outline clockwise from the top-left corner: each corner is a 90-degree arc,
        /// joined to the next by a straight edge, and CloseFigure adds the final left edge. The
        /// corners fit only while 2 * cornerRadius is no more than the rectangle's width and
        /// height.
        /// </summary>
        public static AxGraphicsPath GetRoundedRectPath(AxRectangleF rect, float cornerRadius)
        {
            AxGraphicsPath path = new AxGraphicsPath();
            path.AddArc(0, 0,
                2 * cornerRadius, 2 * cornerRadius,
                180, 90);

            path.AddLine(cornerRadius, 0,
                rect.Width - cornerRadius, 0);

            path.AddArc(rect.Width - 2 * cornerRadius, 0,
                2 * cornerRadius, 2 * cornerRadius,
                270, 90);

            path.AddLine(rect.Width, cornerRadius,
                rect.Width, rect.Height - cornerRadius);

            path.AddArc(rect.Width - 2 * cornerRadius, rect.Height - 2 * cornerRadius,
                2 * cornerRadius, 2 * cornerRadius,
                0, 90);

            path.AddLine(rect.Width - cornerRadius, rect.Height,
                cornerRadius, rect.Height);

            path.AddArc(0, rect.Height - 2 * cornerRadius,
                2 * cornerRadius, 2 * cornerRadius,
                90, 90);

            path.CloseFigure();

            // The path is built at the origin so the arc arithmetic does not depend on position.
            // This matrix is a pure translation that moves it to rect's location.
            path.Transform(new AxMatrix(1, 0, 0, 1, rect.X, rect.Y));
            return path;
        }

        /// <summary>
        /// Without aspect ratio, the image is stretched to size, converted to integers, by the
        /// platform resize service. With aspect ratio, an image already at the target size is
        /// returned as the same instance. Otherwise a new bitmap of the target size is created, and
        /// the source is drawn centred in it, scaled down if needed but never scaled up.
        /// </summary>
        public static IImage FitToSize(this IImage image, AxSizeF size, bool maintainAspectRatio)
        {
            if (maintainAspectRatio == false)
                return AxPlatform.DrawingServices.ResizeImage(image, (AxSize)size);
            else
            {
                if ((AxSizeF)image.Size == size)
                    return image;
                else
                {
                    float destWidth = size.Width,
                          destHeight = size.Height;

                    int sourceWidth = image.Width,
                        sourceHeight = image.Height;

                    float resizeFactor, heightResizeFactor, widthResizeFactor;

                    // Each factor is the source size divided by the target size, so a value above
                    // 1 means the source is larger than the target along that axis.
                    widthResizeFactor = sourceWidth / destWidth;
                    heightResizeFactor = sourceHeight / destHeight;

                    IGraphics gfx;
                    // The target dimensions are truncated to integers. The graphics object created
                    // with the bitmap is disposed after the single draw, before the bitmap is
                    // returned.
                    IImage img = AxPlatform.DrawingServices.CreateBitmapWithGraphics((int)destWidth, (int)destHeight, out gfx);

                    AxRectangleF sourceRect = new AxRectangleF(0, 0, sourceWidth, sourceHeight);
                    AxRectangleF destRect = new AxRectangleF(0, 0, destWidth, destHeight);

                    AxRectangleF finalRect;

                    // When either axis is too large, the image is shrunk by the larger factor so
                    // it fits on both axes. For example, a 200x100 source into 100x100 gives
                    // factors 2 and 1, so it is drawn at 100x50 at (0,25). A 50x40 source has both
                    // factors below 1 and is drawn at its natural size at (25,30).
                    if (widthResizeFactor > 1 || heightResizeFactor > 1)
                    {
                        if (widthResizeFactor <= heightResizeFactor)
                            finalRect = new AxSizeF(sourceWidth / heightResizeFactor, destHeight).Center(destRect);
                        else
                            finalRect = new AxSizeF(destWidth, sourceHeight / widthResizeFactor).Center(destRect);
                    }
                    else
                        finalRect = sourceRect.Center(destRect);


                    gfx.InterpolationMode = InterpolationMode.HighQualityBicubic;
                    gfx.DrawImage(image, finalRect, sourceRect, AxGraphicsUnit.Pixel);

                    gfx.Dispose();

                    return img.Refresh();
                }
            }
        }

        #endregion

        #region Scrollbars

        /// <summary>
        /// These scrollbar sizes are fixed values and are not read from the platform.
        /// </summary>
        public static int VerticalScrollBarWidth { get { return 17; } }
        public static int HorizontalScrollBarHeight { get { return 17; } }

        /// <summary>
        /// The brush rectangle is set to rect, so the three gradient stops at 0, 0.4 and 1 span
        /// exactly the bar being filled.
        /// </summary>
        public static void DrawScrollbar(IGraphics gfx, AxRectangleF rect, bool isHorizontal)
        {
            AxLinearGradientBrush brush = new AxLinearGradientBrush();
            brush.FillAngle = isHorizontal ? 90 : 0;
            brush.Stops = new List<GradientStop>{
                new GradientStop(0.0f, AxColor.FromArgb(230, 230, 230)),
                new GradientStop(0.4f, AxColor.FromArgb(245, 245, 245)),
                new GradientStop(1.0f, AxColor.FromArgb(250, 250, 250))
            };
            brush.Rectangle = rect;

            AxBrush axBrush = brush;
            gfx.FillRectangle(axBrush, rect);
        }

        /// <summary>
        /// Paints the gradient background first, then a one-unit border kept inside rect by pulling
        /// the right and bottom lines in by 1, then an arrow glyph centred in an 8x8 box.
        /// </summary>
        public static void DrawScrollButton(IGraphics gfx, AxRectangleF rect, AxScrollButton type)
        {
            AxLinearGradientBrush brush = new AxLinearGradientBrush();
            brush.FillAngle = type == AxScrollButton.Left || type == AxScrollButton.Right ? 90 : 0;
            brush.Stops = new List<GradientStop>{
                new GradientStop(0.0f, AxColor.FromArgb(250, 250, 250)),
                new GradientStop(0.5f, AxColor.FromArgb(230, 230, 230)),
                new GradientStop(1.0f, AxColor.FromArgb(250, 250, 250))
            };
            brush.Rectangle = rect;

            AxBrush axBrush = brush;
            gfx.FillRectangle(axBrush, rect);

            AxPen borderPen = new AxPen(AxColor.FromArgb(230, 230, 230));
            gfx.DrawLine(borderPen, rect.X, rect.Y, rect.X, rect.Bottom - 1);
            gfx.DrawLine(borderPen, rect.Right - 1, rect.Y, rect.Right - 1, rect.Bottom - 1);
            gfx.DrawLine(borderPen, rect.X, rect.Y, rect.Right - 1, rect.Y);
            gfx.DrawLine(borderPen, rect.X, rect.Bottom - 1, rect.Right - 1, rect.Bottom - 1);

            // The 8x8 arrow box is centred without rounding, so odd sizes give half-unit
            // positions. For example, a 17x17 button at the origin gives (4.5,4.5,8,8).
            rect = new AxRectangleF(rect.X + ((rect.Width - 8) / 2), rect.Y + ((rect.Height - 8) / 2), 8, 8);
            // The state is saved before anti-aliasing and the translation are applied, so the
            // caller gets its settings back at the end. After the translation, path coordinates
            // are relative to the arrow box.
            IGraphicsState state = gfx.Save();
            gfx.AxSmoothingMode = AxSmoothingMode.AntiAlias;
            gfx.TranslateTransform(rect.X, rect.Y);

            AxGraphicsPath path = new AxGraphicsPath();

            // The right-pointing triangle runs from (2,0) to the tip at (8,4) to (2,8). The Left
            // case transforms the same triangle with a mirror in x combined with a shift by the
            // box width.
            if (type == AxScrollButton.Left || type == AxScrollButton.Right)
            {
                path.AddLine(2, 0, rect.Width, rect.Height / 2);
                path.AddLine(rect.Width, rect.Height / 2, 2, rect.Height);
                path.CloseFigure();

                if (type == AxScrollButton.Left)
                {
                    AxMatrix mat = new AxMatrix();
                    mat.Reset();
                    mat.Scale(-1, 1);
                    mat.Translate(-rect.Width, 0);
                    path.Transform(mat);
                }
            }
            else
            {
                // The upward triangle has its base along y = 7 and its apex at (4,1). The Down
                // case applies the matching mirror in y combined with a shift by the box height.
                path.AddLine(
                    0, rect.Height - 1,
                    rect.Width / 2, 1);

                path.AddLine(
                    rect.Width / 2, 1,
                    rect.Width, rect.Height - 1);

                path.CloseFigure();

                if (type == AxScrollButton.Down)
                {
                    AxMatrix mat = new AxMatrix();
                    mat.Reset();
                    mat.Scale(1, -1);
                    mat.Translate(0, -rect.Height);
                    path.Transform(mat);
                }
            }

            // Each clone, brush and pen created below is disposed before the saved state is
            // restored.
            AxGraphicsPath path1 = path.Clone();
            AxGraphicsPath path2 = path.Clone();

            axBrush = new AxSolidBrush(AxColor.FromArgb(120, 120, 120));
            gfx.FillPath(axBrush, path2);
            gfx.DrawPath(new AxPen(axBrush, 1), path2);
            axBrush.Dispose();
            path2.Dispose();

            AxBrush brushBlack = new AxSolidBrush(AxColor.FromArgb(120, 120, 120));
            AxPen penBlack = new AxPen(brushBlack, 1);
            gfx.DrawPath(penBlack, path1);

            path1.Dispose();
            path.Dispose();
            brushBlack.Dispose();
            penBlack.Dispose();

            gfx.Restore(state);
        }

        #endregion

        #region Button

        /// <summary>
        /// The caller's path is cloned for the fill and for the border, so the caller's path is
        /// neither changed nor disposed here. The gradient is laid out over rect's size from (0,0),
        /// so it lines up with the path only when the button's path starts at the origin.
        /// </summary>
        public static void DrawButton(IGraphics gfx, AxGraphicsPath path, AxRectangleF rect, bool disabled)
        {
            AxGraphicsPath pathBorder = path.Clone();
            AxGraphicsPath pathFill = path.Clone();

            AxLinearGradientBrush brush = new AxLinearGradientBrush();
            brush.FillAngle = 90;
            // The disabled state uses a flat fill. The enabled state runs from white at the top to
            // a darker band in the last tenth.
            brush.Stops = disabled ?
                    new List<GradientStop>{
                        new GradientStop(0.0f, AxColor.FromArgb(240,240,240)),
                        new GradientStop(1.0f, AxColor.FromArgb(240,240,240))}
                    :
                    new List<GradientStop>{
                        new GradientStop(0.0f, AxColor.White),
                        new GradientStop(0.2f, AxColor.FromArgb(245, 245, 245)),
                        new GradientStop(0.9f, AxColor.FromArgb(240, 240, 240)),
                        new GradientStop(1.0f, AxColor.FromArgb(210, 210, 210))};

            brush.Rectangle = new AxRectangleF(0, 0, rect.Width, rect.Height);

            AxBrush axBrush = brush;
            gfx.FillPath(axBrush, pathFill);
            gfx.DrawPath(new AxPen(axBrush, 1), pathFill);
            axBrush.Dispose();
            pathFill.Dispose();

            // The border is drawn after the fill so it sits on top. A disabled button gets a
            // lighter border.
            AxBrush brushBlack = disabled ? (AxBrush)new AxSolidBrush(AxColor.FromArgb(200, 200, 200)) : (AxBrush)new AxSolidBrush(AxColor.FromArgb(100, 100, 100));
            AxPen penBlack = new AxPen(brushBlack, 1);
            gfx.DrawPath(penBlack, pathBorder);

            pathBorder.Dispose();
            brushBlack.Dispose();
            penBlack.Dispose();
        }
        #endregion

        #region Resize markers

        /// <summary>
        /// The page unit, scale and transform are reset so rectDev is read in raw device pixels,
        /// and the caller's state is restored at the end. The pen width is 1 / penMag; for example,
        /// penMag 2 draws a 0.5 pixel outline.
        /// </summary>
        public static void DrawResizeBox(IGraphics gfx, AxRectangleF rectDev, bool locked, float penMag = 1.0f)
        {
            IGraphicsState savegfx = gfx.Save();

            gfx.PageUnit = AxGraphicsUnit.Pixel;
            gfx.PageScale = 1;
            gfx.ResetTransform();

            AxBrush fill = new AxSolidBrush(AxColor.FromArgb(150, 255, 255, 255));
            AxBrush title = new AxSolidBrush(AxColor.FromArgb(200, 255, 255, 255));
            AxBrush line = new AxSolidBrush(AxColor.FromArgb(0, 0, 0));

            // A locked box swaps in red-tinted translucent fills, while the outline colour stays
            // the same.
            if (locked)
            {
                fill = new AxSolidBrush(AxColor.FromArgb(150, 255, 0, 0));
                title = new AxSolidBrush(AxColor.FromArgb(200, 255, 160, 160));
                line = new AxSolidBrush(AxColor.FromArgb(0, 0, 0));
            }

            // The title band keeps the box's top edge and covers its top 30%. For example, a box
            // 40 pixels high gets a 12-pixel band.
            AxRectangleF titleRect = new AxRectangleF(rectDev.Location, rectDev.Size);
            titleRect.Height = 0.3f * (titleRect.Height);

            gfx.FillRectangle(fill, rectDev);
            gfx.FillRectangle(title, titleRect);
            AxPen pen = new AxPen(line, 1.0f / penMag);
            gfx.DrawRectangle(pen, rectDev.X, rectDev.Y, rectDev.Width, rectDev.Height);
            pen.Dispose();
            fill.Dispose();
            title.Dispose();
            line.Dispose();
            gfx.Restore(savegfx);
        }

        #endregion

        #region Image Tiling Drawing

        /// <summary>
        /// The tile is the image's own size unless an override is given, and the override also sets
        /// the drawn size. Alignment places the anchor tile relative to the viewport's width and
        /// height only, not its X and Y. Negative offsets are clamped to 0, so a tile larger than
        /// the viewport starts at the near edge. For example, with a viewport 100 wide and a tile
        /// 30 wide, Center gives xLoc 35 and Far gives 70, while a 150-wide tile with Far gives
        /// -50, which is clamped to 0.
        /// </summary>
        public static void DrawTileImage(IGraphics gfx, IImage image, AxRectangleF viewPortRect, AxRectangleF worldClipRect, TilingOptions options)
        {
            AxSize imageSize = image.Size;

            int width = imageSize.Width;
            int height = imageSize.Height;

            int xLoc = 0;
            int yLoc = 0;


            int tileWidth = width;
            int tileHeight = height;

            if (options.TileSizeOverride.HasValue)
            {
                tileWidth = width = options.TileSizeOverride.Value.Width;
                tileHeight = height = options.TileSizeOverride.Value.Height;
            }

            switch (options.HorizontalAlignment)
            {
                case LayoutAlignment.Center:
                    xLoc = (int)((viewPortRect.Width - tileWidth) / 2);
                    if (xLoc < 0)
                        xLoc = 0;
                    break;
                case LayoutAlignment.Far:
                    xLoc = (int)(viewPortRect.Width - tileWidth);
                    break;
                case LayoutAlignment.Near:
                default:
                    break;
            }

            switch (options.VerticalAlignment)
            {
                case LayoutAlignment.Center:
                    yLoc = (int)((viewPortRect.Height - tileHeight) / 2);
                    break;
                case LayoutAlignment.Far:
                    yLoc = (int)(viewPortRect.Height - tileHeight);
                    break;
                case LayoutAlignment.Near:
                default:
                    break;
            }

            if (xLoc < 0)
                xLoc = 0;

            if (yLoc < 0)
                yLoc = 0;

            // One tile is always drawn at the aligned spot. Repeats then step outward by the tile
            // size in both directions until they pass the clip rectangle, so width and height must
            // be positive.
            gfx.DrawImage(image, xLoc, yLoc, width, height);
            // The leftward loop runs while the tile's right edge is still past the clip's left
            // edge. For example, with xLoc 35, width 30 and clip X 0, tiles are drawn at 5 and
            // -25, and the loop stops at -55. The rightward loop runs while the tile's left edge
            // is before clip Right. For RepeatBoth, each column drawn this way also gets its
            // vertical repeats.
            switch (options.Repeat)
            {
                case ImageRepeat.RepeatBoth:
                    DrawBackgroundImageAlongYHelper(image, width, height, xLoc, yLoc, gfx, worldClipRect);
                    for (int i = xLoc - width; (i + width) > worldClipRect.X; i -= width)
                    {
                        gfx.DrawImage(image, i, yLoc, width, height);
                        DrawBackgroundImageAlongYHelper(image, width, height, i, yLoc, gfx, worldClipRect);
                    }
                    for (int i = xLoc + width; i < worldClipRect.Right; i += width)
                    {
                        gfx.DrawImage(image, i, yLoc, width, height);
                        DrawBackgroundImageAlongYHelper(image, width, height, i, yLoc, gfx, worldClipRect);
                    }
                    break;
                case ImageRepeat.RepeatHorizontally:
                    for (int i = xLoc - width; (i + width) > worldClipRect.X; i -= width)
                    {
                        gfx.DrawImage(image, i, yLoc, width, height);
                    }
                    for (int i = xLoc + width; i < worldClipRect.Right; i += width)
                    {
                        gfx.DrawImage(image, i, yLoc, width, height);
                    }
                    break;
                case ImageRepeat.RepeatVertically:
                    DrawBackgroundImageAlongYHelper(image, width, height, xLoc, yLoc, gfx, worldClipRect);
                    break;
                case ImageRepeat.RepeatNone:
                    break;
            }
        }

        /// <summary>
        /// Draws only the tiles above and below yLoc in one column at xLoc, using the same loop
        /// bounds against clipRect's Y and Bottom. The tile at yLoc itself is drawn by the caller.
        /// </summary>
        private static void DrawBackgroundImageAlongYHelper(IImage img, int width, int height, int xLoc, int yLoc, IGraphics gfx, AxRectangleF clipRect)
        {
            for (int i = yLoc - height; (i + height) > clipRect.Y; i -= height)
            {
                gfx.DrawImage(img, xLoc, i, width, height);
            }
            for (int i = yLoc + height; i < clipRect.Bottom; i += height)
            {
                gfx.DrawImage(img, xLoc, i, width, height);
            }
        }
        #endregion
    }
}
