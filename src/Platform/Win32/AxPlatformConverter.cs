using System.Drawing.Imaging;
using Quaratia.Platform.Drawing;

namespace Quaratia.Platform.Win32 {
	/// <summary>
	/// Conversions from the platform's types to Windows Forms and GDI+ ones, the reverse of
	/// PlatformConverter.
	/// </summary>
	static class AxPlatformConverter {
		public static System.Drawing.Size ToW32Size(AxSizeF size) {
			return new System.Drawing.Size((int)size.Width, (int)size.Height);
		}

		public static System.Drawing.Point ToW32Point(this AxPointF point) {
			return new System.Drawing.Point((int)point.X, (int)point.Y);
		}

		/// <summary>
		/// Formats GDI+ can't encode (Undefined, Unsupported) are saved as PNG.
		/// </summary>
		public static ImageFormat ToW32ImageFormat(AxImageFormat format) {
			switch (format) {
				case AxImageFormat.Bmp: return ImageFormat.Bmp;
				case AxImageFormat.Emf: return ImageFormat.Emf;
				case AxImageFormat.Exif: return ImageFormat.Exif;
				case AxImageFormat.Gif: return ImageFormat.Gif;
				case AxImageFormat.Icon: return ImageFormat.Icon;
				case AxImageFormat.Jpeg: return ImageFormat.Jpeg;
				case AxImageFormat.MemoryBmp: return ImageFormat.MemoryBmp;
				case AxImageFormat.Tiff: return ImageFormat.Tiff;
				case AxImageFormat.Wmf: return ImageFormat.Wmf;
				default: return ImageFormat.Png;
			}
		}

		/// <summary>
		/// A Windows Forms data object holding every format of the platform data object.
		/// </summary>
		public static System.Windows.Forms.DataObject ToW32DataObject(AxDataObject data) {
			System.Windows.IDataObject source = (System.Windows.IDataObject)data.Provider.NativeObject;
			System.Windows.Forms.DataObject result = new System.Windows.Forms.DataObject();
			foreach (string format in source.GetFormats(false)) {
				result.SetData(format, source.GetData(format));
			}
			return result;
		}
	}
}
