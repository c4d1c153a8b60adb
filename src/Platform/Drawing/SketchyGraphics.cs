/*
 * Wraps a graphics surface so that drawing calls pass through sketch filters before reaching it.
 * Get decides once whether any wrapping is needed. After that, each pen, brush, font and point
 * array handed to a drawing method runs through a Sketch overload that reads the current Style
 * values, then goes on to the inner surface. Lines and rectangles are turned into point arrays so
 * their edges can stray, while paths and fills keep their shape and images pass unchanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaratia.International;

namespace Quaratia.Platform.Drawing
{
    /// <summary>
    /// Draws through another surface with a page's sketch effects: outlines stray from their
    /// course by the sketch factor and are widened by the border width, colours lose saturation,
    /// and text takes the sketch font. Clip, transform and measuring go to the backing surface
    /// unchanged.
    /// </summary>
    public class SketchyGraphics : IGraphics
    {
        /// <summary>
        /// The font name that stands for each text's own font.
        /// </summary>
        public static readonly string APPLIED_FONT_STRING = Local.GetString("Applied Font");

        /// <summary>
        /// Outlines are broken into pieces of about this length before they stray.
        /// </summary>
        private const float SEGMENT_LENGTH = 10f;

        /// <summary>
        /// The surface that all output and state go to; this class keeps no drawing state besides
        /// it and Style.
        /// </summary>
        private readonly IGraphics _Graphics;

        /// <summary>
        /// Private, so every instance comes through Get and its check of the style's flags.
        /// </summary>
        private SketchyGraphics(IGraphics gfx, ISketchStyle style)
        {
            _Graphics = gfx;
            Style = style;
        }

        /// <summary>
        /// The surface itself when there is no style or the style changes nothing, else a sketchy
        /// surface drawing through it.
        /// </summary>
        public static IGraphics Get(IGraphics gfx, ISketchStyle style)
        {
            // The three flags are read only here, so a surface returned by Get keeps this choice
            // even if the style's flags change later.
            if (style == null || !(style.HasSketchShapeChanges || style.HasSketchImageChanges || style.HasSketchTextChanges))
                return gfx;
            return new SketchyGraphics(gfx, style);
        }

        public ISketchStyle Style { get; private set; }

        public object NativeObject { get { return _Graphics.NativeObject; } }
        /// <summary>
        /// Gives the inner surface's own backing graphics, not the inner surface itself.
        /// </summary>
        public IGraphics BackingGraphics { get { return _Graphics.BackingGraphics; } }
        public AxRectangleF ClipBounds { get { return _Graphics.ClipBounds; } }
        /// <summary>
        /// These setters write straight to the inner surface, so the settings stay on it after this
        /// wrapper is no longer used.
        /// </summary>
        public InterpolationMode InterpolationMode { get { return _Graphics.InterpolationMode; } set { _Graphics.InterpolationMode = value; } }
        public float PageScale { get { return _Graphics.PageScale; } set { _Graphics.PageScale = value; } }
        public AxGraphicsUnit PageUnit { get { return _Graphics.PageUnit; } set { _Graphics.PageUnit = value; } }
        public PixelOffsetMode PixelOffsetMode { get { return _Graphics.PixelOffsetMode; } set { _Graphics.PixelOffsetMode = value; } }
        public AxSmoothingMode AxSmoothingMode { get { return _Graphics.AxSmoothingMode; } set { _Graphics.AxSmoothingMode = value; } }

        #region Sketch effects

        private AxPen Sketch(AxPen pen)
        {
            // The width grows by the border width: a pen 1 wide with a BorderWidthProp of 2 draws
            // 3 wide.
            var p = pen.GetSaturatedPen(Style.ColorSaturation);
            p.Width += Style.BorderWidthProp.Value;
            return p;
        }

        private AxBrush Sketch(AxBrush brush)
        {
            return brush.GetSaturatedBrush(Style.ColorSaturation);
        }

        private AxFont Sketch(AxFont font)
        {
            var name = Style.FontNameProp.Value;
            // Compared by value with APPLIED_FONT_STRING; any other name builds a new font that
            // keeps the size in points and the style, so a 12 pt bold font becomes the sketch font
            // at 12 pt bold.
            return name == APPLIED_FONT_STRING ? font : new AxFont(name, font.SizeInPoints, font.FontStyle);
        }

        /// <summary>
        /// The polyline through the points, each edge broken into pieces whose inner ends are moved
        /// across the edge by up to a 25th of the sketch factor. The offsets come from the
        /// positions, so a shape looks the same each time it is drawn.
        /// </summary>
        private AxPointF[] Sketch(AxPointF[] points)
        {
            // A sketch factor of 50 gives an amplitude of 2, so inner points move less than 2
            // units either side of their edge; a factor of 0 or below returns the points as they
            // came.
            float amplitude = Style.SketchFactorProp.Value / 25f;
            // With fewer than two points there is no edge, and the same array comes back.
            if (amplitude <= 0 || points.Length < 2)
                return points;
            // The first point and each edge's end point are added unmoved, so corners stay in
            // place and only the inner points stray.
            var result = new List<AxPointF> { points[0] };
            for (int i = 1; i < points.Length; i++)
            {
                AxPointF a = points[i - 1], b = points[i];
                float dx = b.X - a.X, dy = b.Y - a.Y;
                float length = (float)Math.Sqrt(dx * dx + dy * dy);
                // An edge 35 long gives 3 pieces and 2 inner points, at t = 1/3 and 2/3; an edge
                // shorter than 20 gives 1 piece, no inner point and a straight edge.
                int steps = Math.Max(1, (int)(length / SEGMENT_LENGTH));
                // The unit normal is the edge turned a quarter turn; a zero-length edge gets a
                // zero normal rather than dividing by zero, and adds only its end point.
                float nx = length == 0 ? 0 : -dy / length, ny = length == 0 ? 0 : dx / length;
                for (int s = 1; s < steps; s++)
                {
                    float t = (float)s / steps;
                    float x = a.X + dx * t, y = a.Y + dy * t;
                    // The offset comes from the inner point's own position, so the same shape at
                    // the same place strays the same way on every draw.
                    float offset = amplitude * Noise(x, y);
                    result.Add(new AxPointF(x + nx * offset, y + ny * offset));
                }
                result.Add(b);
            }
            return result.ToArray();
        }

        /// <summary>
        /// A value in [-1, 1] that depends only on the position.
        /// </summary>
        private static float Noise(float x, float y)
        {
            // Positions are scaled, cast to int and mixed; the result is masked to 31 bits and
            // divided by 2^30, giving 0 up to just under 2, which 1 minus maps into (-1, 1].
            int h = (int)(x * 73856093) ^ (int)(y * 19349663);
            h = (h << 13) ^ h;
            return 1f - ((h * (h * h * 15731 + 789221) + 1376312589) & 0x7fffffff) / 1073741824f;
        }

        #endregion

        #region Drawing

        /// <summary>
        /// Images go to the inner surface untouched.
        /// </summary>
        public void DrawImage(IImage image, int x, int y, int width, int height) { _Graphics.DrawImage(image, x, y, width, height); }
        public void DrawImage(IImage image, AxRectangleF rect, float transparency) { _Graphics.DrawImage(image, rect, transparency); }
        public void DrawImage(IImage image, AxRectangleF rect) { _Graphics.DrawImage(image, rect); }
        public void DrawImage(IImage image, AxRectangleF destRect, AxRectangleF srcRect, AxGraphicsUnit srcUnit) { _Graphics.DrawImage(image, destRect, srcRect, srcUnit); }

        /// <summary>
        /// A single line goes through DrawLines, so it is broken into pieces and strays like any
        /// other outline.
        /// </summary>
        public void DrawLine(AxPen pen, float x1, float y1, float x2, float y2)
        {
            DrawLines(pen, new[] { new AxPointF(x1, y1), new AxPointF(x2, y2) });
        }

        public void DrawLines(AxPen pen, AxPointF[] points)
        {
            _Graphics.DrawLines(Sketch(pen), Sketch(points));
        }

        /// <summary>
        /// Paths keep their geometry; only the pen is sketched.
        /// </summary>
        public void DrawPath(AxPen pen, AxGraphicsPath path) { _Graphics.DrawPath(Sketch(pen), path); }

        public void DrawRectangle(AxPen pen, AxRectangleF rect)
        {
            DrawRectangle(pen, rect.X, rect.Y, rect.Width, rect.Height);
        }

        public void DrawRectangle(AxPen pen, float x, float y, float width, float height)
        {
            // Five points, the last repeating the first, so each of the four sides is sketched as
            // its own edge and the outline closes.
            DrawLines(pen, new[] { new AxPointF(x, y), new AxPointF(x + width, y), new AxPointF(x + width, y + height), new AxPointF(x, y + height), new AxPointF(x, y) });
        }

        /// <summary>
        /// Text takes the sketch font and the desaturated brush, while the layout rectangle stays
        /// unchanged.
        /// </summary>
        public void DrawString(string s, AxFont font, AxBrush brush, AxRectangleF layoutRectangle) { _Graphics.DrawString(s, Sketch(font), Sketch(brush), layoutRectangle); }
        public void DrawString(string s, AxFont font, AxBrush brush, AxRectangleF layoutRectangle, AxStringFormat format) { _Graphics.DrawString(s, Sketch(font), Sketch(brush), layoutRectangle, format); }
        /// <summary>
        /// Fills keep their shapes; only the brush colours are desaturated.
        /// </summary>
        public void FillPath(AxBrush brush, AxGraphicsPath path) { _Graphics.FillPath(Sketch(brush), path); }
        public void FillRectangle(AxBrush brush, AxRectangleF rect) { _Graphics.FillRectangle(Sketch(brush), rect); }
        public void FillRectangle(AxBrush brush, float x, float y, float width, float height) { _Graphics.FillRectangle(Sketch(brush), x, y, width, height); }

        #endregion

        #region Passed on unchanged

        public void ExcludeClip(AxRectangleF rect) { _Graphics.ExcludeClip(rect); }
        public void SetClip(AxRectangleF rect, CombineMode combineMode) { _Graphics.SetClip(rect, combineMode); }
        public IntPtr GetHdc() { return _Graphics.GetHdc(); }
        public void ReleaseHdc(IntPtr hdc) { _Graphics.ReleaseHdc(hdc); }
        /// <summary>
        /// Measuring uses the sketch font too, so the sizes match what DrawString draws.
        /// </summary>
        public AxSizeF MeasureString(string text, AxFont font) { return _Graphics.MeasureString(text, Sketch(font)); }
        public AxSizeF MeasureString(string text, AxFont font, float width) { return _Graphics.MeasureString(text, Sketch(font), width); }
        public void ResetTransform() { _Graphics.ResetTransform(); }
        /// <summary>
        /// States come from the inner surface and go back to it, so Save and Restore pair as they
        /// would without this wrapper.
        /// </summary>
        public IGraphicsState Save() { return _Graphics.Save(); }
        public void Restore(IGraphicsState gstate) { _Graphics.Restore(gstate); }
        public void ScaleTransform(float sx, float sy) { _Graphics.ScaleTransform(sx, sy); }
        public void TranslateTransform(AxPointF point) { _Graphics.TranslateTransform(point); }
        public void TranslateTransform(float dx, float dy) { _Graphics.TranslateTransform(dx, dy); }
        public void TransformPoints(AxCoordinateSpace destSpace, AxCoordinateSpace srcSpace, AxPointF[] pts) { _Graphics.TransformPoints(destSpace, srcSpace, pts); }
        /// <summary>
        /// Disposing this wrapper disposes the inner surface as well.
        /// </summary>
        public void Dispose() { _Graphics.Dispose(); }

        #endregion
    }
}
