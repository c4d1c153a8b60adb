/*
 * Wraps a GDI+ Image behind the platform IImage interface and forwards size, pixel depth, format
 * and save calls to it. When it is built from a Bitmap, it also makes a WPF BitmapSource once. It
 * does this by handing a temporary GDI bitmap handle to WPF interop and deleting the handle
 * afterwards. The wrapped image is the state every member reads. The parameterless constructor
 * leaves it unset, so members that read it need an image-backed instance. Clone wraps a GDI+ copy,
 * so the original and the copy can be disposed separately.
 */
#region REFERENCES
using System;
using System.IO;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
#endregion

namespace Quaratia.Platform.Win32.Drawing
{
    /// <summary>
    /// GDI+ Image.
    /// </summary>
    internal class W32Image : Quaratia.Platform.Drawing.IImage
    {
        #region MEMBERS
        /// <summary>
        /// The GDI+ image every member forwards to; only the constructor taking an Image assigns
        /// it.
        /// </summary>
        protected Image _NativeObject;

        /// <summary>
        /// Snapshot taken at construction only. It stays null for non-Bitmap images and for the
        /// parameterless constructor, and it does not follow later pixel changes in the GDI+ image.
        /// </summary>
        [System.Runtime.InteropServices.ComVisible(true)]        public System.Windows.Media.Imaging.BitmapSource WPFImageSource {[System.Runtime.InteropServices.ComVisible(true)] get; private set;}
        #endregion

        #region CONSTRUCTORS
        public W32Image() { }
        public W32Image( Image image )
        {
            this._NativeObject = image;
            if ( image is Bitmap )
            {
                // Only a Bitmap offers GetHbitmap, so other Image kinds get no WPF source.
                WPFImageSource = ConvertToWPFBitmapSource(image as Bitmap);
            }
        }
        #endregion

        /// <summary>
        /// Frees the GDI bitmap handle that GetHbitmap creates; the garbage collector does not
        /// release GDI handles.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("gdi32.dll")]
        private static extern bool DeleteObject(IntPtr hObject);

        private static System.Windows.Media.Imaging.BitmapSource ConvertToWPFBitmapSource(Bitmap bitmap)
        {
            // GetHbitmap creates a new GDI object that the caller owns and must delete.
            var hBitmap = bitmap.GetHbitmap();
            try
            {
                // WPF copies the pixels into its own BitmapSource, so the handle can be deleted
                // right after. IntPtr.Zero means no palette, and Int32Rect.Empty takes the whole
                // bitmap.
                return System.Windows.Interop.Imaging.CreateBitmapSourceFromHBitmap(
                    hBitmap, IntPtr.Zero, System.Windows.Int32Rect.Empty,
                    System.Windows.Media.Imaging.BitmapSizeOptions.FromEmptyOptions());
            }
            finally
            {
                // The handle is deleted in finally so it is released even if the conversion
                // throws; otherwise each conversion would leak one GDI object.
                DeleteObject(hBitmap);
            }
        }

        #region IImage Members

        [System.Runtime.InteropServices.ComVisible(true)]        public int Height
        {
            [System.Runtime.InteropServices.ComVisible(true)]            get { return this._NativeObject.Height; }
        }

        [System.Runtime.InteropServices.ComVisible(true)]        public Quaratia.Platform.Drawing.AxInterpolationMode InterpolationMode
        {
            [System.Runtime.InteropServices.ComVisible(true)]            get
            {
                throw new NotSupportedException();
                
            }
            [System.Runtime.InteropServices.ComVisible(true)]            set
            {
                throw new NotSupportedException();

            }
        }

        [System.Runtime.InteropServices.ComVisible(true)]        public bool IsBitmap
        {
            [System.Runtime.InteropServices.ComVisible(true)]            get { return this._NativeObject is Bitmap;}
        }

        [System.Runtime.InteropServices.ComVisible(true)]        public Quaratia.Platform.Drawing.AxImageFormat RawFormat
        {
            [System.Runtime.InteropServices.ComVisible(true)]            get
            {
                // Formats are compared by Guid rather than by ImageFormat reference. Any Guid not
                // listed, such as Emf, Wmf or Exif, falls through to Bmp below.
                if ( _NativeObject.RawFormat.Guid == ImageFormat.Bmp.Guid )
                    return Quaratia.Platform.Drawing.AxImageFormat.Bmp;
                else if ( _NativeObject.RawFormat.Guid == ImageFormat.Gif.Guid )
                    return Quaratia.Platform.Drawing.AxImageFormat.Gif;
                else if ( _NativeObject.RawFormat.Guid == ImageFormat.Icon.Guid )
                    return Quaratia.Platform.Drawing.AxImageFormat.Icon;
                else if ( _NativeObject.RawFormat.Guid == ImageFormat.Jpeg.Guid )
                    return Quaratia.Platform.Drawing.AxImageFormat.Jpeg;
                else if ( _NativeObject.RawFormat.Guid == ImageFormat.MemoryBmp.Guid )
                    return Quaratia.Platform.Drawing.AxImageFormat.MemoryBmp;
                else if ( _NativeObject.RawFormat.Guid == ImageFormat.Png.Guid )
                    return Quaratia.Platform.Drawing.AxImageFormat.Png;
                else if ( _NativeObject.RawFormat.Guid == ImageFormat.Tiff.Guid )
                    return Quaratia.Platform.Drawing.AxImageFormat.Tiff;

                return Quaratia.Platform.Drawing.AxImageFormat.Bmp;
            }
        }

        [System.Runtime.InteropServices.ComVisible(true)]        public int BitDepth
        {
            // Bits per pixel taken from the pixel format, e.g. Format32bppArgb gives 32 and
            // Format24bppRgb gives 24.
            [System.Runtime.InteropServices.ComVisible(true)]            get { return Image.GetPixelFormatSize( this._NativeObject.PixelFormat ); }
        }

        [System.Runtime.InteropServices.ComVisible(true)]        public Quaratia.Platform.Drawing.AxSize Size
        {
            [System.Runtime.InteropServices.ComVisible(true)]            get { return PlatformConverter.ToAxSize(this._NativeObject.Size); }
        }

        [System.Runtime.InteropServices.ComVisible(true)]        public int Width
        {
            [System.Runtime.InteropServices.ComVisible(true)]            get { return this._NativeObject.Width; }
        }

        [System.Runtime.InteropServices.ComVisible(true)]        public void Save( string filename, Quaratia.Platform.Drawing.AxImageFormat imgFormat )
        {
            // The platform format is mapped to a GDI+ ImageFormat, and GDI+ then picks the
            // matching encoder.
            this._NativeObject.Save( filename, AxPlatformConverter.ToW32ImageFormat( imgFormat ) );
        }

        [System.Runtime.InteropServices.ComVisible(true)]        public void Save( System.IO.Stream memstream, Quaratia.Platform.Drawing.AxImageFormat imgFormat )
        {
            this._NativeObject.Save( memstream, AxPlatformConverter.ToW32ImageFormat( imgFormat ) );
        }

        /// <summary>
        /// Takes GDI+ codec and encoder parameters directly, e.g. to set JPEG quality, with no
        /// platform mapping.
        /// </summary>
        [System.Runtime.InteropServices.ComVisible(true)]        public void Save( System.IO.Stream stream, System.Drawing.Imaging.ImageCodecInfo codec, System.Drawing.Imaging.EncoderParameters param )
        {
            this._NativeObject.Save( stream, codec, param );
        }

        [System.Runtime.InteropServices.ComVisible(true)]        public Quaratia.Platform.Drawing.IImage Clone()
        {
            // Goes through the Image constructor, so a cloned Bitmap gets its own WPFImageSource
            // built from the copy.
            return new W32Image( (Image)this._NativeObject.Clone() );
        }

        [System.Runtime.InteropServices.ComVisible(true)]        public Quaratia.Platform.Drawing.IImage Refresh()
        {
            // Hands back this same instance; nothing is reloaded.
            return this;
        }

        #endregion

        #region IDisposable Members

        [System.Runtime.InteropServices.ComVisible(true)]        public void Dispose()
        {
            // Disposes only the GDI+ image; WPFImageSource holds its own pixel copy and stays
            // usable.
            this._NativeObject.Dispose();
        }

        #endregion

        #region IPlatformObject Members

        [System.Runtime.InteropServices.ComVisible(true)]        public object NativeObject
        {
            [System.Runtime.InteropServices.ComVisible(true)]            get { return this._NativeObject; }
        }

        #endregion
    } // class
} // namespace
