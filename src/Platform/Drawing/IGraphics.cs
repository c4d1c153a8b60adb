/*
 * Describes a drawing surface that callers reach only through the platform's own types. Besides
 * drawing and measuring, it offers calls that change a transform (ResetTransform, ScaleTransform,
 * TranslateTransform) and a clip (SetClip, ExcludeClip). Save returns an IGraphicsState that
 * Restore takes back. It extends IDisposable, so whoever holds the surface disposes it when done.
 */
using System;

namespace Quaratia.Platform.Drawing
{
    /// <summary>
    /// A drawing surface. Save and Restore bracket changes to the clip and the transform.
    /// </summary>
    public interface IGraphics : IPlatformObject, IDisposable
    {
        /// <summary>
        /// Read-only; the clip changes only through SetClip and ExcludeClip.
        /// </summary>
        AxRectangleF ClipBounds { get; }
        InterpolationMode InterpolationMode { get; set; }
        float PageScale { get; set; }
        AxGraphicsUnit PageUnit { get; set; }
        PixelOffsetMode PixelOffsetMode { get; set; }
        AxSmoothingMode AxSmoothingMode { get; set; }
        /// <summary>
        /// The surface this one draws through; a plain surface gives itself.
        /// </summary>
        IGraphics BackingGraphics { get; }

        void DrawImage(IImage image, int x, int y, int width, int height);
        void DrawImage(IImage image, AxRectangleF rect, float transparency);
        void DrawImage(IImage image, AxRectangleF rect);
        /// <summary>
        /// srcUnit gives the unit that srcRect is measured in; AxGraphicsUnit names only Display
        /// and Pixel.
        /// </summary>
        void DrawImage(IImage image, AxRectangleF destRect, AxRectangleF srcRect, AxGraphicsUnit srcUnit);
        void DrawLine(AxPen pen, float x1, float y1, float x2, float y2);
        void DrawLines(AxPen pen, AxPointF[] points);
        void DrawPath(AxPen pen, AxGraphicsPath path);
        void DrawRectangle(AxPen pen, AxRectangleF rect);
        void DrawRectangle(AxPen pen, float x, float y, float width, float height);
        void DrawString(string s, AxFont font, AxBrush brush, AxRectangleF layoutRectangle);
        void DrawString(string s, AxFont font, AxBrush brush, AxRectangleF layoutRectangle, AxStringFormat format);
        void ExcludeClip(AxRectangleF rect);
        void SetClip(AxRectangleF rect, CombineMode combineMode);
        void FillPath(AxBrush brush, AxGraphicsPath path);
        void FillRectangle(AxBrush brush, AxRectangleF rect);
        void FillRectangle(AxBrush brush, float x, float y, float width, float height);
        /// <summary>
        /// Each handle from GetHdc goes back through ReleaseHdc.
        /// </summary>
        IntPtr GetHdc();
        void ReleaseHdc(IntPtr hdc);
        AxSizeF MeasureString(string text, AxFont font);
        AxSizeF MeasureString(string text, AxFont font, float width);
        void ResetTransform();
        IGraphicsState Save();
        /// <summary>
        /// Takes the state object that Save returned.
        /// </summary>
        void Restore(IGraphicsState gstate);
        void ScaleTransform(float sx, float sy);
        void TranslateTransform(AxPointF point);
        void TranslateTransform(float dx, float dy);
        /// <summary>
        /// Maps the points in place from srcSpace to destSpace.
        /// </summary>
        void TransformPoints(AxCoordinateSpace destSpace, AxCoordinateSpace srcSpace, AxPointF[] pts);
    }
}
