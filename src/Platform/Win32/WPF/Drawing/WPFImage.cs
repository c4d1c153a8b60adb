/*
 * Wraps an image as a WPF ImageSource for the drawing layer and keeps the source bytes when the
 * image was built from a stream. Stream input is copied and decoded with a BitmapDecoder, first
 * retrying without the color profile, then retrying after a GDI+ re-encode. The first decoded
 * frame becomes the ImageSource. GetGraphics converts a bitmap into a DrawingImage once, pins its
 * size and appends a new DrawingGroup for each caller. Save copies the stored bytes when possible
 * and otherwise encodes the bitmap, or a 96-DPI render of the drawing.
 */
using System;
using System.IO;
using System.Drawing;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Quaratia.Platform.Win32.WPF.Drawing;
using System.Windows;
using System.Windows.Controls;
using Quaratia.IO;
using System.Security.Permissions;
using System.Collections.Generic;

namespace Quaratia.Platform.Win32.WPF.Drawing
{
	internal class WPFImage : Quaratia.Platform.Drawing.IImage, IDisposable, IPlatformObject
	{
		private Quaratia.Platform.Drawing.AxSize _Size;
		/// <summary>
		/// When true, Width, Height and Size return _Size instead of measuring ImageSource. This is
		/// set by the DrawingImage constructor and by GetGraphics.
		/// </summary>
		private bool _SizeOverride = false;
		private Stream _ImageStream;
		private System.Drawing.Image _Image;
		private BitmapDecoder _BitmapDecoder;
		internal bool _GraphicsInitialized;
		private ImageSource _ImageSource;
		private Quaratia.Platform.Drawing.AxInterpolationMode _InterpolationMode;

		public WPFImage(Stream imageStream)
		{
			// Copying from position 0 into a private stream lets the caller reuse or close its own
			// stream. The copy is kept for Save's verbatim path and for the lazy Image property.
			_ImageStream = new ChunkedMemoryStream();
			imageStream.Seek(0, SeekOrigin.Begin);
			imageStream.CopyTo(_ImageStream);
			try
			{
				Intialize(_ImageStream);
			}
			catch
			{
				// If WPF cannot decode even without the color profile, GDI+ redraws the image and
				// re-encodes it in its own raw format, and that copy is decoded instead.
				// _ImageStream still holds the original bytes.
				var stream = GetImageUsingGdi(_ImageStream);
				Intialize(stream);
			}
		}

		private void Intialize(Stream stream)
		{
			// On some bitmaps BitmapDecoder.Create throws.
			// Work around this by retrying while ignoring the color profile.
			try
			{
				stream.Seek(0, SeekOrigin.Begin);
				// OnLoad makes the decoder read the whole image up front.
				_BitmapDecoder = BitmapDecoder.Create(stream, BitmapCreateOptions.PreservePixelFormat, BitmapCacheOption.OnLoad);
			}
			catch
			{
				stream.Seek(0, SeekOrigin.Begin);
				_BitmapDecoder = BitmapDecoder.Create(stream, BitmapCreateOptions.PreservePixelFormat | BitmapCreateOptions.IgnoreColorProfile, BitmapCacheOption.OnLoad);
			}
			ImageSource = _BitmapDecoder.Frames[0];
		}

		public WPFImage(ImageSource imageSource)
		{
			ImageSource = imageSource;
		}

		public WPFImage(DrawingImage drawingImage, Quaratia.Platform.Drawing.AxSize size)
		    : this(drawingImage)
		{
			_SizeOverride = true;
			_Size = size;
		}

		public void Dispose()
		{
			if (_ImageStream != null)
			{
				_ImageStream.Close();
				_ImageStream.Dispose();
				_ImageStream = null;
			}
			_BitmapDecoder = null;
		}

        public object NativeObject { get { return ImageSource; } }

		/// <summary>
		/// Same as ImageSource, just more easily cast
		/// </summary>
		private BitmapSource _BitmapSource { get { return ImageSource as BitmapSource; } }

		/// <summary>
		/// Same as ImageSource, just more easily cast
		/// </summary>
		private DrawingImage _DrawingImage { get { return ImageSource as DrawingImage; } }

		/// <summary>
		/// GDI Image
		/// </summary>
		public System.Drawing.Image Image
		{
			get
			{
				// The GDI+ image is built once and cached. It comes from the stored bytes when
				// present, otherwise from a PNG encoding of the current image.
				if (_Image == null)
				{
					var stream = _ImageStream;
					if (stream == null)
					{
						stream = new MemoryStream();
						Save(stream, Quaratia.Platform.Drawing.AxImageFormat.Png);
					}
					stream.Seek(0, SeekOrigin.Begin);
					_Image = System.Drawing.Image.FromStream(stream);
				}
				return _Image;
			}
		}

		/// <summary>
		/// WPF ImageSource
		/// </summary>
		public ImageSource ImageSource
		{
			get { return _ImageSource; }
			private set { _ImageSource = value; }
		}

		public int Height
		{
			get
			{
				if (!_SizeOverride)
				{
					// Bitmaps report pixel counts rather than device-independent units. For
					// example, a 200-pixel-wide bitmap at 192 DPI has an ImageSource.Width of 100
					// but a Width of 200 here. Other sources have their size truncated to int.
					if (!IsBitmap)
						return (int)ImageSource.Height;
					else
						return _BitmapSource.PixelHeight;
				}
				else
					return _Size.Height;
			}
		}

		public int Width
		{
			get
			{
				if (!_SizeOverride)
				{
					if (!IsBitmap)
						return (int)ImageSource.Width;
					else
						return _BitmapSource.PixelWidth;
				}
				else
					return _Size.Width;
			}
		}

        public Quaratia.Platform.Drawing.AxSize Size
        {
            get
            {
                if (!_SizeOverride)
                {
                    return new Quaratia.Platform.Drawing.AxSize(Width, Height);
                }
                return _Size;
            }
        }

		public bool IsBitmap { get { return ImageSource is BitmapSource; } }

		public Quaratia.Platform.Drawing.AxInterpolationMode InterpolationMode
		{
			get { return _InterpolationMode; }
			set { _InterpolationMode = value; }
		}

		public Quaratia.Platform.Drawing.AxImageFormat RawFormat
		{
			get
			{
				// This is checked first, so an image converted by GetGraphics reports MemoryBmp
				// even though its decoder is still set.
				if (_DrawingImage != null)
					return Quaratia.Platform.Drawing.AxImageFormat.MemoryBmp;
				if (_BitmapDecoder != null)
				{
					var codecInfo = _BitmapDecoder.CodecInfo;
					var fileExt = codecInfo.FileExtensions;
					var fileExtension = fileExt;
					if (fileExtension != null)
					{
						// FileExtensions is one comma-joined string, so the BMP codec is matched
						// on its full list as well as on a single extension.
						switch (fileExtension)
						{
							case ".png":
								return Quaratia.Platform.Drawing.AxImageFormat.Png;
							case ".jpg":
							case ".jpeg":
								return Quaratia.Platform.Drawing.AxImageFormat.Jpeg;
							case ".gif":
								return Quaratia.Platform.Drawing.AxImageFormat.Gif;
							case ".bmp,.dib,.rle":
							case ".bmp":
								return Quaratia.Platform.Drawing.AxImageFormat.MemoryBmp;
						}
					}
				}
				var bitmapSource = ImageSource as BitmapSource;
				if (bitmapSource != null)
				{
					var metadata = bitmapSource.Metadata as BitmapMetadata;
					if (metadata != null)
					{
						// Without a decoder match, the format named in the bitmap metadata is
						// used, and anything unmatched falls through to Unsupported.
						switch (metadata.Format.ToLower())
						{
							case "png":
								return Quaratia.Platform.Drawing.AxImageFormat.Png;
							case "jpg":
							case "jpeg":
								return Quaratia.Platform.Drawing.AxImageFormat.Jpeg;
							case "gif":
								return Quaratia.Platform.Drawing.AxImageFormat.Gif;
						}
					}
				}
				return Quaratia.Platform.Drawing.AxImageFormat.Unsupported;
			}
		}

		public int BitDepth
		{
			get
			{
				var bitmapSource = _BitmapSource;
				// Non-bitmap sources report a fixed depth of 18.
				if (bitmapSource == null)
					return 18;
				return bitmapSource.Format.BitsPerPixel;
			}
		}

		public void Save(string filename, Quaratia.Platform.Drawing.AxImageFormat imgFormat)
		{
			using (var fs = new FileStream(filename, FileMode.Create))
			{
				Save(fs, imgFormat);
				fs.Flush();
				fs.Close();
			}
		}

		public Quaratia.Platform.Drawing.IImage Clone()
		{
			// The WPFImage constructor seeks the stream back to 0 itself, so the position left
			// after Save does not matter. An Unsupported format is re-encoded as PNG.
			var stream = AxPlatform.PlatformServices.CreateLargeMemoryStream();
			var format = RawFormat;
			if (format == Quaratia.Platform.Drawing.AxImageFormat.Unsupported)
				format = Quaratia.Platform.Drawing.AxImageFormat.Png;
			Save(stream, format);
			var image = new WPFImage(stream);
			return image;
		}

		public Quaratia.Platform.Drawing.IImage Refresh()
		{
			return this;
		}

		public void Save(Stream memstream, Quaratia.Platform.Drawing.AxImageFormat imgFormat)
		{
			// If nothing was drawn and the requested format equals RawFormat, the stored bytes
			// are copied verbatim with no re-encoding.
			if (_ImageStream != null && _DrawingImage == null && RawFormat == imgFormat)
			{
				_ImageStream.Seek(0, SeekOrigin.Begin);
				_ImageStream.CopyTo(memstream);
				return;
			}
			BitmapEncoder be = null;
			switch (imgFormat)
			{
				case Quaratia.Platform.Drawing.AxImageFormat.Bmp: be = new BmpBitmapEncoder(); break;
				case Quaratia.Platform.Drawing.AxImageFormat.Gif: be = new GifBitmapEncoder(); break;
				case Quaratia.Platform.Drawing.AxImageFormat.Jpeg: be = new JpegBitmapEncoder(); break;
				case Quaratia.Platform.Drawing.AxImageFormat.MemoryBmp: be = new BmpBitmapEncoder(); break;
				case Quaratia.Platform.Drawing.AxImageFormat.Png: be = new PngBitmapEncoder(); break;
				case Quaratia.Platform.Drawing.AxImageFormat.Tiff: be = new TiffBitmapEncoder(); break;
			}
			var bitmapSource = this._BitmapSource;
			// A drawing has no pixels yet, so it is laid out unstretched at the top-left of an
			// Image element and rendered at 96 DPI into a Width by Height bitmap.
			if (bitmapSource == null)
			{
				var imageEl = new System.Windows.Controls.Image();
				imageEl.Stretch = Stretch.None;
				imageEl.HorizontalAlignment = HorizontalAlignment.Left;
				imageEl.VerticalAlignment = VerticalAlignment.Top;
				imageEl.Source = this.ImageSource;
				var img = imageEl;
				img.Arrange(new Rect(0, 0, Width, Height));
				img.UpdateLayout();
				var bmp = new RenderTargetBitmap(Width, Height, 96, 96, PixelFormats.Default);
				bmp.Render(img);
				bmp.Freeze();
				bitmapSource = bmp;
			}
			Save(bitmapSource, memstream, be);
		}

		public static void Save(BitmapSource bitmapSource, Stream stream, BitmapEncoder encoder)
		{
			// The encoder receives a single frame built from the source and then writes to the
			// stream. The stream is flushed but left open, positioned after the data.
			encoder.Frames.Add(BitmapFrame.Create(bitmapSource));
			encoder.Save(stream);
			stream.Flush();
		}

		/// <summary>
		/// This method is supposed to return graphics associated with this image, but WPF does not allow
		/// graphics to be created directly on an WPFImage. Instead, we have to create a DrawingImage 
		/// (which we mostly stay away from since Quaratia needs an image-based implementation, but need one anyway)
		/// and then get graphics from that.
		/// </summary>
		public WPFGraphics GetGraphics()
		{
			// The first call replaces the source with a DrawingImage that draws the old source at
			// its current size. It pins that size because the drawing's bounds change as content
			// is appended.
			if (_DrawingImage == null)
			{
				var drawingImage = new DrawingImage();
				var drawingGroup = new DrawingGroup();
				using (var drawingContext = drawingGroup.Open())
				{
					drawingContext.DrawImage(this.ImageSource, new Rect(0, 0, (double)this.Width, (double)this.Height));
				}
				drawingImage.Drawing = drawingGroup;
				_Size = new Quaratia.Platform.Drawing.AxSize(Width, Height);
				_SizeOverride = true;
				ImageSource = drawingImage;
			}
			var dg = (DrawingGroup)((DrawingImage)_DrawingImage).Drawing;
			// This runs once per image. The two transparent 1-by-1 rectangles sit just inside the
			// top-left corner and just past the bottom-right corner of the image area.
			if (!_GraphicsInitialized)
			{
				// apply border to workaround WPF clipping bugs
				dg.ClipGeometry = new RectangleGeometry(new Rect(0, 0, WPFGraphics.LargeClipBound.Width, WPFGraphics.LargeClipBound.Height));
				using (var context = dg.Append())
				{
					context.DrawRectangle(System.Windows.Media.Brushes.Transparent, null, new Rect(.5, .5, 1, 1));
					context.DrawRectangle(System.Windows.Media.Brushes.Transparent, null, new Rect(Width + .5, Height + .5, 1, 1));
				}
				_GraphicsInitialized = true;
			}
			// Each call appends a new child group, so content drawn through the returned graphics
			// layers above the content from earlier calls. WPF applies a DrawingGroup's opened
			// content only when its context is closed.
			var d = new DrawingGroup();
			dg.Children.Add(d);
			var drawingContext2 = d.Open();
			
			return new WPFGraphics(drawingContext2);
		}

		private static Stream GetImageUsingGdi(Stream imageStream)
		{
			// The image is redrawn at its pixel size onto a fresh Bitmap and saved in the source's
			// raw format into a new stream. The caller then decodes that stream from its start.
			imageStream.Seek(0, SeekOrigin.Begin);
			var image = new Bitmap(imageStream);
			var bitmap = new Bitmap(image.Width, image.Height);
			var graphics = Graphics.FromImage(bitmap);
			graphics.DrawImage(image, new System.Drawing.Rectangle(0, 0, image.Width, image.Height), new System.Drawing.Rectangle(0, 0, image.Width, image.Height), System.Drawing.GraphicsUnit.Pixel);
			graphics.Dispose();
			var cms = new ChunkedMemoryStream();
			bitmap.Save(cms, image.RawFormat);
			bitmap.Dispose();
			image.Dispose();
			return cms;
		}
	}
}
