using System;
using System.IO;
using Quaratia.Platform.Drawing;
using Wintellect.PowerCollections;

namespace Quaratia.Platform
{
    /// <summary>
    /// Makes images and the graphics that draw on them.
    /// </summary>
    internal interface IDrawingServices
    {
        IImage ResizeImage(IImage image, AxSize size);
        IImage CreateBitmapWithGraphics(float width, float height, out IGraphics graphics);
        IImage ImageFromStream(Stream stream);
        IGraphics GraphicsFromImage(IImage image);

        /// <summary>
        /// A graphics not bound to any image, for measuring.
        /// </summary>
        IGraphics GetPlatformGraphics();

        void GetDiagramPreview(IImage preview, Stream stream);

        /// <summary>
        /// Returns the bitmap handle and a graphics drawing on it. The handle is passed to
        /// GetBitmapFromFastBitmap for the image and to ReleaseFastBitmap when done.
        /// </summary>
        Pair<IntPtr, IGraphics> GetFastBitmap(IntPtr screenDC, int width, int height);
        IImage GetBitmapFromFastBitmap(IntPtr hBitmap);
        void ReleaseFastBitmap(IntPtr hBitmap);
    }
}
