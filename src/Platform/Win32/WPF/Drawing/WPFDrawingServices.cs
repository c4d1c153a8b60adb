/*
 * Implements the drawing services on WPF, with every image handled as a WPFImage. Resizing and
 * cropping both save the image to a memory stream, decode it into a BitmapImage, apply a WPF scale
 * or crop, and re-encode the result into a new WPFImage. Drawable bitmaps are DrawingImages over
 * an empty DrawingGroup, and their graphics come from the image itself. Fast bitmaps are random
 * numeric handles that key a shared table of graphics/image pairs: GetFastBitmap adds an entry,
 * GetBitmapFromFastBitmap reads it while it is still registered, and ReleaseFastBitmap removes it.
 */
namespace Quaratia.Platform.Win32.WPF.Drawing {
using System;
using System.Collections.Generic;
using Wintellect.PowerCollections;
using Quaratia.Platform.Drawing;
using System.Drawing.Imaging;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Runtime.InteropServices;
using System.IO;
using Quaratia.Linq.Collections;
using SWM = System.Windows.Media;

class WPFDrawingServices : IDrawingServices{

    public WPFDrawingServices(){
    }

    /// <summary>
    /// A single static generator, shared by all instances, supplies the numbers used as fast-bitmap
    /// handles.
    /// </summary>
    private static Random random = new Random();

    [ComVisible(true)]
    public IImage ResizeImage(IImage image, AxSize size){
            // The cast throws InvalidCastException for any IImage that is not a WPFImage.
            var img = (WPFImage)image;
            System.IO.MemoryStream memStream = new MemoryStream();
            img.Save(memStream, img.RawFormat);

            BitmapImage binfo = new BitmapImage();
            binfo.BeginInit();
            // The stream is rewound so that the decoder reads the saved bytes from their start.
            memStream.Seek(0, SeekOrigin.Begin);
            binfo.StreamSource = memStream;
            binfo.EndInit();

            // Scale factors map the current size onto the target size: 200x100 resized to 100x100
            // gives 0.5 horizontally and 1.0 vertically.
            var transform = new ScaleTransform(size.Width / (double)img.Width, size.Height / (double)img.Height);
            var transformedBitmap = new System.Windows.Media.Imaging.TransformedBitmap(binfo, transform);

            System.Windows.Media.Imaging.BitmapFrame frame =
            System.Windows.Media.Imaging.BitmapFrame.Create(transformedBitmap);
            System.IO.MemoryStream stream2 = new MemoryStream();
            // The result is always JPEG-encoded, whatever the source format was.
            System.Windows.Media.Imaging.JpegBitmapEncoder jpgEncoder = new System.Windows.Media.Imaging.JpegBitmapEncoder();
            jpgEncoder.Frames.Add(frame);
            jpgEncoder.Save(stream2);

            return new WPFImage(stream2);
    }

    [ComVisible(true)]
    public IImage CreateBitmapWithGraphics(float width, float height, out IGraphics graphics){
        var drawing = new SWM.DrawingImage(){
            Drawing = new SWM.DrawingGroup()
        };
        // The fractional sizes are truncated, so a width of 10.9 becomes 10.
        var image = new WPFImage(drawing, new AxSize((int)width, (int)height));
        graphics = this.GraphicsFromImage(image);

        return image;
    }

    [ComVisible(true)]
    public IImage ImageFromStream(System.IO.Stream stream){
        return new WPFImage(stream);
    }
        
    [ComVisible(true)]
    public IGraphics GraphicsFromImage(IImage b){
        var image = (WPFImage)b;
        return image.GetGraphics();
    }

    [ComVisible(true)]
    public IGraphics GetPlatformGraphics(){
        SWM.DrawingGroup processDrawingGroup = new SWM.DrawingGroup();
        // The drawing context is opened on a new group that no image references.
        return new WPFGraphics(processDrawingGroup.Open());
    }

    [ComVisible(true)]
    public void GetDiagramPreview(IImage preview, System.IO.Stream stream){
        var memoryStream = new System.IO.MemoryStream();
        // The preview is always written as JPEG, then rewound and copied into the caller's stream.
        preview.Save(memoryStream, AxImageFormat.Jpeg);
        memoryStream.Seek(0, System.IO.SeekOrigin.Begin);
        memoryStream.CopyTo(stream);
    }

    /// <summary>
    /// Maps each handle from GetFastBitmap to its graphics and image; entries stay until
    /// ReleaseFastBitmap removes them.
    /// </summary>
    private Quaratia.Linq.Collections.TypedHashtable<IntPtr, AxPair<IGraphics, IImage>> _hBitMapToGfx = new Quaratia.Linq.Collections.TypedHashtable<IntPtr, AxPair<IGraphics,IImage>>();

    [ComVisible(true)]
    public Pair<IntPtr, IGraphics> GetFastBitmap(IntPtr screenDC, int width, int height){
        IGraphics gfx;
        var bmp = this.CreateBitmapWithGraphics(width, height, out gfx);
        // Random.Next yields a non-negative int, so every handle value is in the range 0 to
        // Int32.MaxValue - 1.
        var hBitmap = new IntPtr(random.Next());
        _hBitMapToGfx[hBitmap] = new AxPair<IGraphics, IImage>(gfx, bmp);

        return new Pair<IntPtr, IGraphics>(hBitmap, gfx);
    }

    [ComVisible(true)]
    public IImage GetBitmapFromFastBitmap(IntPtr hBitmap){
        var val = _hBitMapToGfx[hBitmap];
        var img = (WPFImage)val.Second;
        
        var width = img.Width;
        var height = img.Height;

        // With no stretch and top-left alignment, arranging the control at width x height lays the
        // image out at its own size for rendering.
        var wpfImage = new System.Windows.Controls.Image(){
            Stretch = Stretch.None,
            HorizontalAlignment = System.Windows.HorizontalAlignment.Left,
            VerticalAlignment = System.Windows.VerticalAlignment.Top,
            Source = img.ImageSource
        };

        // arrange
        wpfImage.Arrange(new System.Windows.Rect(0, 0, width, height));
        wpfImage.UpdateLayout();

        // At 96 DPI, one device-independent unit equals one pixel, so the render target is exactly
        // width x height pixels.
        var rendered = new RenderTargetBitmap(width, height, 96, 96, PixelFormats.Default);
        rendered.Render(wpfImage);
        rendered.Freeze();

        var retVal = new SWM.DrawingImage();

        var drawingGroup = new SWM.DrawingGroup(){
            ClipGeometry = new RectangleGeometry(new System.Windows.Rect(0, 0, WPFGraphics.LargeClipBound.Width, WPFGraphics.LargeClipBound.Height))
        };

        using (var gfx = drawingGroup.Open()){
                // These transparent 1x1 rectangles add no visible pixels but widen the group's
                // bounds; with a width of 100, the content spans x from 0 to 101.5 instead of 0 to
                // 100.
                gfx.DrawRectangle(SWM.Brushes.Transparent, null, new System.Windows.Rect(0.5, 0.5, 1, 1));
                gfx.DrawRectangle(SWM.Brushes.Transparent, null, new System.Windows.Rect(width + 0.5, height + 0.5, 1, 1));
                gfx.DrawImage(rendered, new System.Windows.Rect(0, 0, width, height));
        }

        retVal.Drawing = drawingGroup;
        var outputImage = new WPFImage(retVal, img.Size);
        outputImage._GraphicsInitialized = true;
        return outputImage;
    }

    [ComVisible(true)]
    public void ReleaseFastBitmap(IntPtr hBitmap){
        // After removal, the handle no longer maps to any pair in the table.
        _hBitMapToGfx.Remove(hBitmap);
    }

    [ComVisible(true)]
    public IImage CropImage(IImage b, AxRectangleF rect){
        var bitmap = b;
        // X and Y are truncated while the size is rounded, so (10.7, 5.2, 20.6, 8.4) becomes X 10,
        // Y 5, width 21, height 8.
        var cropRect = new System.Windows.Int32Rect((int)rect.X, (int)rect.Y, (int)Math.Round(rect.Width), (int)Math.Round(rect.Height));

        // The rectangle is clipped to the image: with a width of 100, X 90 and width 21 shrink to
        // width 10.
        if(cropRect.X + cropRect.Width > bitmap.Width){
            cropRect.Width = bitmap.Width - cropRect.X;
        }
        if(cropRect.Y + cropRect.Height > bitmap.Height){
            cropRect.Height = bitmap.Height - cropRect.Y;
        }

        // A rectangle that starts at or past the image edge ends up with zero or negative size,
        // and no image is returned.
        if(cropRect.Width <= 0|| cropRect.Height <= 0){
            return null;
        }

        var cropImage = (WPFImage)bitmap;
        System.IO.MemoryStream memStream = new System.IO.MemoryStream();
        cropImage.Save(memStream, cropImage.RawFormat);

        BitmapImage binfo = new BitmapImage();
        binfo.BeginInit();
        memStream.Seek(0, System.IO.SeekOrigin.Begin);
        binfo.StreamSource = memStream;
        binfo.EndInit();

        var crop = new CroppedBitmap(binfo, cropRect);
        // convert to a bitmap encoder
        BitmapFrame frame = BitmapFrame.Create(crop);
        System.IO.MemoryStream stream = new System.IO.MemoryStream();
        System.Windows.Media.Imaging.BitmapEncoder encoder = null;
        var rawFormat = cropImage.RawFormat;
        // The encoder matches the source format, so the crop keeps that format; every other format
        // throws, after decoding and cropping have already run.
        switch (rawFormat){
            case AxImageFormat.MemoryBmp:
            case AxImageFormat.Bmp:
                encoder = new BmpBitmapEncoder();
                break;
            case AxImageFormat.Gif:
                encoder = new GifBitmapEncoder();
                break;
            case AxImageFormat.Jpeg:
                encoder = new JpegBitmapEncoder();
                break;
            case AxImageFormat.Png:
                encoder = new PngBitmapEncoder();
                break;
            case AxImageFormat.Tiff:
                encoder = new TiffBitmapEncoder();
                break;
            case AxImageFormat.Emf:
            case AxImageFormat.Exif:
            case AxImageFormat.Icon:
            case AxImageFormat.Undefined:
            case AxImageFormat.Wmf:
            default:
                throw new ArgumentOutOfRangeException("RawFormat");
        }
        encoder.Frames.Add(frame);
        encoder.Save(stream);

        return new WPFImage(stream);        
    }

    [ComVisible(true)]
    public void ClearCache(){
        // Delegates directly to the static cache of WPFGraphics.
        WPFGraphics.ClearCache();
    }
}
}
