/*
 * Converts System.Drawing, Windows Forms and printing values into the platform-neutral Ax types as
 * extension methods, so Win32 code can call value.ToAxXxx() directly on the native object. Each
 * method builds a new Ax object from the fields of its source; the image methods instead pass the
 * GDI+ image itself to the W32Image constructor. Enums are mapped in one of two ways: a numeric
 * cast, which assumes the Ax members carry the same values, or an explicit switch that throws
 * ArgumentOutOfRangeException for anything outside the listed members. The array overloads reuse
 * the single-item converters element by element.
 */
using Quaratia.Linq;
using System.Linq;
using Quaratia.Constants;

namespace Quaratia.Platform.Win32 {
	/// <summary>
	///	インターフェースを改修、機能追加したプラットフォーム間の互換性を保つためのビジネスロジック。
	/// </summary>
	static class PlatformConverter {
		#region AxBrush変換
		/// <summary>
		///	<see cref="System.Drawing.Brush"/>から<see cref=" Quaratia.Platform.Drawing.AxBrush"/>へ変換する。
		/// </summary>
		/// <param name="brush">変換する<see cref="System.Drawing.Brush"/>。</param>
		/// <returns><see cref=" Quaratia.Platform.Drawing.AxBrush"/>。</returns>
		public static Quaratia.Platform.Drawing.AxBrush ToAxBrush(this System.Drawing.Brush brush) {
			// Starts as null and is replaced only for a SolidBrush, so any other brush kind, such
			// as a gradient or texture brush, comes back as null and callers must handle that.
			Quaratia.Platform.Drawing.AxBrush res = null;
			if (brush is System.Drawing.SolidBrush) {
				// The brush colour goes through ToAxColor and keeps its alpha channel, so a
				// half-transparent red brush (A=128) stays half transparent.
				res = new Quaratia.Platform.Drawing.AxSolidBrush(((System.Drawing.SolidBrush)brush).Color.ToAxColor());
			}
			else { }
			return res;
		}
		#endregion
		#region AxColors変換
		/// <summary>
		///	<see cref="System.Drawing.Color"/>から<see cref="Quaratia.Platform.Drawing.AxColor"/>へ変換する。
		/// </summary>
		/// <param name="color">変換する<see cref="System.Drawing.Color"/>。</param>
		/// <returns><see cref="Quaratia.Platform.Drawing.AxColor"/>。</returns>
		public static Quaratia.Platform.Drawing.AxColor ToAxColor(this System.Drawing.Color color) {
			// Copies the four 8-bit channels in alpha, red, green, blue order; a named colour such
			// as Color.Red arrives as its ARGB values (255, 255, 0, 0), so the name itself is not
			// carried over.
			return Quaratia.Platform.Drawing.AxColor.FromArgb(color.A, color.R, color.G, color.B);
		}
		#endregion
		#region AxDateRangeEventArgs 変換
		/// <summary>
		///	<see cref="System.Windows.Forms.DateRangeEventArgs"/>から<see cref="AxDateRangeEventArgs"/>へ変換する。
		/// </summary>
		/// <param name="e">変換する<see cref="System.Windows.Forms.DateRangeEventArgs"/>。</param>
		/// <returns><see cref="AxDateRangeEventArgs"/>。</returns>
		public static AxDateRangeEventArgs ToAxDateEventArgs(this System.Windows.Forms.DateRangeEventArgs e) {
			// Start and End are passed through unchanged, in that order.
			return new AxDateRangeEventArgs(e.Start, e.End);
		}
		#endregion
		#region AxFont変換
		/// <summary>
		///	<see cref="System.Drawing.Font"/>から<see cref="Quaratia.Platform.Drawing.AxFont"/>へ変換する。
		/// </summary>
		/// <param name="f">変換する<see cref="System.Drawing.Font"/>。</param>
		/// <returns><see cref="Quaratia.Platform.Drawing.AxFont"/>。</returns>
		public static Quaratia.Platform.Drawing.AxFont ToAxFont(this System.Drawing.Font f) {
			// Uses SizeInPoints rather than Size, so a font created in another GraphicsUnit is
			// normalised to points. The style cast keeps the flag bits, so Bold|Italic (1|2 = 3)
			// becomes the AxFontStyle value 3.
			return new Quaratia.Platform.Drawing.AxFont(f.Name, f.SizeInPoints, (Quaratia.Platform.Drawing.AxFontStyle)f.Style);
		}
		#endregion
		#region AxBitmap
		/// <summary>
		///	<see cref="System.Drawing.Bitmap"/>から<see cref="Quaratia.Platform.Win32.Drawing.W32Image"/>へ変換する。
		/// </summary>
		/// <param name="b">変換する<see cref="System.Drawing.Bitmap"/>。</param>
		/// <returns><see cref="Quaratia.Platform.Win32.Drawing.W32Image"/>。</returns>
		public static Quaratia.Platform.Win32.Drawing.W32Image ToAxBitmap(this System.Drawing.Bitmap b) {
			return new Quaratia.Platform.Win32.Drawing.W32Image(b);
		}
		#endregion
		#region AxImage
		/// <summary>
		///	<see cref="System.Drawing.Image"/>から<see cref="Quaratia.Platform.Win32.Drawing.W32Image"/>へ変換する。
		/// </summary>
		/// <param name="i">変換する<see cref="System.Drawing.Image"/>。</param>
		/// <returns>画像。</returns>
public static Quaratia.Platform.Win32.Drawing.W32Image ToAxImage(this System.Drawing.Image i) {
			if (i is System.Drawing.Bitmap) {
				return new Quaratia.Platform.Win32.Drawing.W32Image(i);
			}
			else {
				return new Quaratia.Platform.Win32.Drawing.W32Image(i);
			}
		}
		#endregion
		#region AxKeys 変換
		/// <summary>
		///	<see cref="System.Windows.Forms.Keys"/>から<see cref="Quaratia.Constants.AxKeys"/>へ変換する。
		/// </summary>
		/// <param name="key">変換する<see cref="System.Windows.Forms.Keys"/>。</param>
		/// <returns><see cref="Quaratia.Constants.AxKeys"/>。</returns>
		public static AxKeys ToAxKeys(this System.Windows.Forms.Keys key) {
			// A plain numeric cast: the Keys value, including any modifier bits, is reinterpreted
			// as AxKeys. It maps correctly only where AxKeys members share the Keys numeric
			// values.
			return (Quaratia.Constants.AxKeys)key;
		}
		#endregion
		#region AxKeyEventArgs 変換
		/// <summary>
		///	<see cref="System.Windows.Forms.KeyEventArgs"/>から<see cref="AxKeyEventArgs"/>へ変換する。
		/// </summary>
		/// <param name="w32ke">変換する<see cref="System.Windows.Forms.KeyEventArgs"/>。</param>
		/// <returns><see cref="AxKeyEventArgs"/>。</returns>
		public static AxKeyEventArgs ToAxKeyEventArgs(this System.Windows.Forms.KeyEventArgs w32ke) {
			// Uses KeyData rather than KeyCode, so the modifiers travel with the key: Ctrl+S
			// arrives as Keys.S | Keys.Control and is cast as that combined value.
			AxKeyEventArgs akea = new AxKeyEventArgs((AxKeys)w32ke.KeyData);
			return akea;
		}
		#endregion
		#region AxMatrix変換
		/// <summary>
		///	<see cref="System.Drawing.Drawing2D.Matrix"/>から<see cref="Quaratia.Platform.Drawing.AxMatrix"/>へ変換する。
		/// </summary>
		/// <param name="matrix">変換する<see cref="System.Drawing.Drawing2D.Matrix"/>。</param>
		/// <returns><see cref="Quaratia.Platform.Drawing.AxMatrix"/>。</returns>
		public static Quaratia.Platform.Drawing.AxMatrix ToAxMatrix(this System.Drawing.Drawing2D.Matrix matrix) {
			// Elements yields the six affine entries in the order m11, m12, m21, m22, dx, dy,
			// which is the argument order passed to AxMatrix; a pure translation by (10, 20) gives
			// 1, 0, 0, 1, 10, 20.
			float[] es = matrix.Elements;
			return new Quaratia.Platform.Drawing.AxMatrix(es[0], es[1], es[2], es[3], es[4], es[5]);
		}
		#endregion
		#region AxPoint変換
		/// <summary>
		///	<see cref="System.Drawing.Point"/>から<see cref="Quaratia.Platform.Drawing.AxPoint"/>へ変換する。
		/// </summary>
		/// <param name="point">変換する<see cref="System.Drawing.Point"/>。</param>
		/// <returns><see cref="Quaratia.Platform.Drawing.AxPoint"/>。</returns>
		public static Quaratia.Platform.Drawing.AxPoint ToAxPoint(this System.Drawing.Point point) {
			// Integer coordinates are copied as they are, with no scaling or offset.
			return new Quaratia.Platform.Drawing.AxPoint(point.X, point.Y);
		}
		/// <summary>
		///	<see cref="System.Drawing.PointF"/>から<see cref="Quaratia.Platform.Drawing.AxPointF"/>へ変換する。
		/// </summary>
		/// <param name="point">変換する<see cref="System.Drawing.PointF"/>。</param>
		/// <returns><see cref="Quaratia.Platform.Drawing.AxPointF"/>。</returns>
		public static Quaratia.Platform.Drawing.AxPointF ToAxPointF(this System.Drawing.PointF point) {
			return new Quaratia.Platform.Drawing.AxPointF(point.X, point.Y);
		}
		/// <summary>
		///	<see cref="System.Drawing.Point[]"/>から<see cref="Quaratia.Platform.Drawing.AxPoint[]"/>へ変換する。
		/// </summary>
		/// <param name="pts">変換する<see cref="System.Drawing.Point[]"/>。</param>
		/// <returns><see cref="Quaratia.Platform.Drawing.AxPoint[]"/>。</returns>
		public static Quaratia.Platform.Drawing.AxPoint[] ToAxPoint(this System.Drawing.Point[] pts) {
			// Converts each point with the single-point overload and keeps length and order. An
			// empty array yields an empty array, and a null array makes Select throw
			// ArgumentNullException.
			return pts.Select<System.Drawing.Point, Quaratia.Platform.Drawing.AxPoint>(p => p.ToAxPoint()).ToList<Quaratia.Platform.Drawing.AxPoint>().ToArray();
		}
		/// <summary>
		///	<see cref="System.Drawing.PointF[]"/>から<see cref="Quaratia.Platform.Drawing.AxPointF[]"/>へ変換する。
		/// </summary>
		/// <param name="pts">変換する<see cref="System.Drawing.PointF[]"/>。</param>
		/// <returns><see cref="Quaratia.Platform.Drawing.AxPointF[]"/>。</returns>
		public static Quaratia.Platform.Drawing.AxPointF[] ToAxPointF(this System.Drawing.PointF[] pts) {
			// Follows the same element-by-element pattern as the Point[] overload, using
			// ToAxPointF for each entry.
			return pts.Select<System.Drawing.PointF, Quaratia.Platform.Drawing.AxPointF>(p => p.ToAxPointF()).ToList<Quaratia.Platform.Drawing.AxPointF>().ToArray();
		}
		#endregion
		#region AxRectangle変換
		/// <summary>
		///	<see cref="System.Drawing.Rectangle"/>から<see cref="Quaratia.Platform.Drawing.AxRectangle"/>へ変換する。
		/// </summary>
		/// <param name="rect">変換する<see cref="System.Drawing.Rectangle"/>。</param>
		/// <returns><see cref="Quaratia.Platform.Drawing.AxRectangle"/>。</returns>
		public static Quaratia.Platform.Drawing.AxRectangle ToAxRectangle(this System.Drawing.Rectangle rect) {
			return new Quaratia.Platform.Drawing.AxRectangle(rect.X, rect.Y, rect.Width, rect.Height);
		}

		/// <summary>
		/// <see cref="System.Drawing.Rectangle"/>から<see cref="Quaratia.Platform.Drawing.AxRectangleF"/>へ変換する。
		/// </summary>
		/// <param name="rect">変換する<see cref="System.Drawing.Rectangle"/>。</param>
		/// <returns><see cref="Quaratia.Platform.Drawing.AxRectangleF"/>。</returns>
		public static Quaratia.Platform.Drawing.AxRectangleF ToAxRectangleF(this System.Drawing.Rectangle rect) {
			// The integer fields widen to float, which is exact for magnitudes up to 2^24;
			// Rectangle(1, 2, 30, 40) becomes 1f, 2f, 30f, 40f.
			return new Quaratia.Platform.Drawing.AxRectangleF(rect.X, rect.Y, rect.Width, rect.Height);
		}

		/// <summary>
		///	<see cref="System.Drawing.RectangleF"/>から<see cref="Quaratia.Platform.Drawing.AxRectangleF"/>へ変換する。
		/// </summary>
		/// <param name="rect">変換する<see cref="System.Drawing.RectangleF"/>。</param>
		/// <returns><see cref="Quaratia.Platform.Drawing.AxRectangleF"/>。</returns>
		public static Quaratia.Platform.Drawing.AxRectangleF ToAxRectangleF(this System.Drawing.RectangleF rect) {
			// Unlike the Rectangle overloads, this one fills AxRectangleF through its property
			// setters rather than through a constructor.
			return new Quaratia.Platform.Drawing.AxRectangleF {
				X = rect.X,
				Y = rect.Y,
				Width = rect.Width,
				Height = rect.Height
			};
		}
		/// <summary>
		///	<see cref="System.Drawing.Rectangle[]"/>から<see cref="Quaratia.Platform.Drawing.AxRectangle[]"/>へ変換する。
		/// </summary>
		/// <param name="rects">変換する<see cref="System.Drawing.Rectangle[]"/>。</param>
		/// <returns><see cref="Quaratia.Platform.Drawing.AxRectangle[]"/>。</returns>
		public static Quaratia.Platform.Drawing.AxRectangle[] ToAxRectangle(this System.Drawing.Rectangle[] rects) {
			// Each rectangle goes through the single ToAxRectangle overload; the output keeps the
			// input's length and order, and a null array throws from Select.
			return rects.Select<System.Drawing.Rectangle, Quaratia.Platform.Drawing.AxRectangle>(r => r.ToAxRectangle()).ToList<Quaratia.Platform.Drawing.AxRectangle>().ToArray();
		}
		/// <summary>
		///	<see cref="System.Drawing.RectangleF[]"/>から<see cref="Quaratia.Platform.Drawing.AxRectangleF[]"/>へ変換する。
		/// </summary>
		/// <param name="rects">変換する<see cref="System.Drawing.RectangleF[]"/>。</param>
		/// <returns><see cref="Quaratia.Platform.Drawing.AxRectangleF[]"/>。</returns>
		public static Quaratia.Platform.Drawing.AxRectangleF[] ToAxRectangleF(this System.Drawing.RectangleF[] rects) {
			// Same pattern for RectangleF; an empty input gives an empty array.
			return rects.Select<System.Drawing.RectangleF, Quaratia.Platform.Drawing.AxRectangleF>(r => r.ToAxRectangleF()).ToList<Quaratia.Platform.Drawing.AxRectangleF>().ToArray();
		}
		#endregion
		#region AxSize 変換
		/// <summary>
		///	<see cref="System.Drawing.Size"/>から<see cref="Quaratia.Platform.Drawing.AxSize"/>へ変換する。
		/// </summary>
		/// <param name="s">変換する<see cref="System.Drawing.Size"/>。</param>
		/// <returns><see cref="Quaratia.Platform.Drawing.AxSize"/>。</returns>
		public static Quaratia.Platform.Drawing.AxSize ToAxSize(this System.Drawing.Size s) {
			return new Quaratia.Platform.Drawing.AxSize(s.Width, s.Height);
		}
		#endregion
		#region AxSizeF 変換
		/// <summary>
		///	<see cref="System.Drawing.SizeF"/>から<see cref="Quaratia.Platform.Drawing.AxSizeF"/>へ変換する。
		/// </summary>
		/// <param name="s">変換する<see cref="System.Drawing.SizeF"/>。</param>
		/// <returns><see cref="Quaratia.Platform.Drawing.AxSizeF"/>。</returns>
		public static Quaratia.Platform.Drawing.AxSizeF ToAxSizeF(this System.Drawing.SizeF s) {
			return new Quaratia.Platform.Drawing.AxSizeF(s.Width, s.Height);
		}
		#endregion
		#region AxStringFormat
		/// <summary>
		///	<see cref="System.Drawing.StringFormat"/>から<see cref="Quaratia.Platform.Drawing.AxStringFormat"/>へ変換する。
		/// </summary>
		/// <param name="strf">変換する<see cref="System.Drawing.StringFormat"/>。</param>
		/// <returns><see cref="Quaratia.Platform.Drawing.AxStringFormat"/>。</returns>
		public static Quaratia.Platform.Drawing.AxStringFormat ToAxStringFormat(this System.Drawing.StringFormat strf) {
			Quaratia.Platform.Drawing.AxStringFormat astrf = new Quaratia.Platform.Drawing.AxStringFormat();
			// Alignment, LineAlignment and Trimming are cast through int, so each relies on the Ax
			// enum using the same numeric values as its GDI+ counterpart; StringAlignment.Center
			// (1) becomes AxStringAlignment value 1.
			astrf.Alignment = (Quaratia.Platform.Drawing.AxStringAlignment)(int)strf.Alignment;
			// FormatFlags is a flags enum, so the cast carries every set bit at once, for example
			// NoWrap combined with DirectionVertical.
			astrf.FormatFlags = (Quaratia.Platform.Drawing.AxStringFormatFlags)strf.FormatFlags;
			astrf.LineAlignment = (Quaratia.Platform.Drawing.AxStringAlignment)(int)strf.LineAlignment;
			astrf.Trimming = (Quaratia.Platform.Drawing.AxStringTrimming)(int)strf.Trimming;
			return astrf;
		}
		#endregion
		#region AxControl 変換
		/// <summary>
		/// Unlike the cast-based conversions, this switch maps each member by name. It throws
		/// ArgumentOutOfRangeException for any value outside the three known members, such as
		/// (BorderStyle)5.
		/// </summary>
		public static Quaratia.Platform.Controls.AxBorderStyle ToAxBorderStyle(this System.Windows.Forms.BorderStyle borderStyle) {
			switch (borderStyle) {
			case System.Windows.Forms.BorderStyle.None: return Quaratia.Platform.Controls.AxBorderStyle.None;
			case System.Windows.Forms.BorderStyle.FixedSingle: return Quaratia.Platform.Controls.AxBorderStyle.FixedSingle;
			case System.Windows.Forms.BorderStyle.Fixed3D: return Quaratia.Platform.Controls.AxBorderStyle.Fixed3D;
			default: throw new System.ArgumentOutOfRangeException("borderStyle");
			}
		}
		#endregion
		#region AxStringAlignment 変換
		/// <summary>
		/// Maps by name; a value cast from an integer outside Near, Center and Far throws
		/// ArgumentOutOfRangeException.
		/// </summary>
		public static Quaratia.Platform.Drawing.AxStringAlignment ToAxStringAlignment(this System.Drawing.StringAlignment salign) {
			switch (salign) {
			case System.Drawing.StringAlignment.Near: return Platform.Drawing.AxStringAlignment.Near;
			case System.Drawing.StringAlignment.Center: return Platform.Drawing.AxStringAlignment.Center;
			case System.Drawing.StringAlignment.Far: return Platform.Drawing.AxStringAlignment.Far;
			default: throw new System.ArgumentOutOfRangeException("salign");
			}
		}
		/// <summary>
		/// HorizontalAlignment numbers its members Left=0, Right=1, Center=2, unlike
		/// StringAlignment's Near=0, Center=1, Far=2. The switch therefore maps by meaning, Left to
		/// Near, Right to Far and Center to Center, instead of by number.
		/// </summary>
		public static Quaratia.Platform.Drawing.AxStringAlignment ToAxStringAlignment(this System.Windows.Forms.HorizontalAlignment halign) {
			switch (halign) {
			case System.Windows.Forms.HorizontalAlignment.Left: return Quaratia.Platform.Drawing.AxStringAlignment.Near;
			case System.Windows.Forms.HorizontalAlignment.Right: return Quaratia.Platform.Drawing.AxStringAlignment.Far;
			case System.Windows.Forms.HorizontalAlignment.Center: return Quaratia.Platform.Drawing.AxStringAlignment.Center;
			default: throw new System.ArgumentOutOfRangeException("halign");
			}
		} 
		#endregion

		#region AxMargins変換
		/// <summary>
		///	<see cref="System.Drawing.Printing.Margins"/>から<see cref="Quaratia.DocumentModel.Settings.PrintSettings.AxMargins"/>へ変換する。
		/// </summary>
		/// <param name="margins">変換する<see cref="System.Drawing.Printing.Margins"/>。</param>
		/// <returns><see cref="Quaratia.DocumentModel.Settings.PrintSettings.AxMargins"/>。</returns>
		public static Quaratia.DocumentModel.Settings.PrintSettings.AxMargins ToAxMargins(this System.Drawing.Printing.Margins margins) {
			// Copies the four margins, which System.Drawing.Printing expresses in hundredths of an
			// inch, without any unit conversion.
			Quaratia.DocumentModel.Settings.PrintSettings.AxMargins axMgns = new Quaratia.DocumentModel.Settings.PrintSettings.AxMargins();
			axMgns.Left = margins.Left;
			axMgns.Right = margins.Right;
			axMgns.Bottom = margins.Bottom;
			axMgns.Top = margins.Top;
			return axMgns;
		}
		#endregion
		#region AxPaperSize変換
		/// <summary>
		///	<see cref="System.Drawing.Printing.PaperSize"/>から<see cref="Quaratia.DocumentModel.Settings.PrintSettings.AxPaperSize"/>へ変換する。
		/// </summary>
		/// <param name="papersize">変換する<see cref="System.Drawing.Printing.PaperSize"/>。</param>
		/// <returns><see cref="Quaratia.DocumentModel.Settings.PrintSettings.AxPaperSize"/>。</returns>
		public static Quaratia.DocumentModel.Settings.PrintSettings.AxPaperSize ToAxPaperSize(this System.Drawing.Printing.PaperSize papersize) {
			// Width and Height are copied as hundredths of an inch. RawKind keeps the driver's
			// paper code, so custom sizes outside the PaperKind enum survive the copy.
			Quaratia.DocumentModel.Settings.PrintSettings.AxPaperSize axPserSz = new Quaratia.DocumentModel.Settings.PrintSettings.AxPaperSize();
			axPserSz.Height = papersize.Height;
			axPserSz.Width = papersize.Width;
			axPserSz.RawKind = papersize.RawKind;
			axPserSz.PaperName = papersize.PaperName;
			return axPserSz;
		}
		#endregion
		#region AxPaperSource変換
		/// <summary>
		///	<see cref="System.Drawing.Printing.PaperSource"/>から<see cref="Quaratia.DocumentModel.Settings.PrintSettings.AxPaperSource"/>へ変換する。
		/// </summary>
		/// <param name="papersource">変換する<see cref="System.Drawing.Printing.PaperSource"/>。</param>
		/// <returns><see cref="Quaratia.DocumentModel.Settings.PrintSettings.AxPaperSource"/>。</returns>
		public static Quaratia.DocumentModel.Settings.PrintSettings.AxPaperSource ToAxPaperSource(this System.Drawing.Printing.PaperSource papersource) {
			Quaratia.DocumentModel.Settings.PrintSettings.AxPaperSource axPserSrc = new Quaratia.DocumentModel.Settings.PrintSettings.AxPaperSource();
			// RawKind is taken rather than Kind, so source codes specific to a printer driver are
			// kept as their integer value.
			axPserSrc.RawKind = (int)papersource.RawKind;
			axPserSrc.SourceName = papersource.SourceName;
			return axPserSrc;
		}
		#endregion
		#region AxMouseEventArgs
		/// <summary>
		/// System.Windows.Forms.MouseEventArgs から Quaratia.Platform.WindowlessControls.MouseEventArgsへ変換する。
		/// </summary>
		/// <param name="e">変換する System.Windows.Forms.MouseEventArgs。</param>
		/// <returns>Quaratia.Platform.WindowlessControls.MouseEventArgs。</returns>
		public static Quaratia.Platform.WindowlessControls.MouseEventArgs ToAxMouseEventArgs
			(this System.Windows.Forms.MouseEventArgs e)
		{
			// The button enum is cast numerically, so MouseButtons values keep their flag bits.
			// The location is split into X and Y, the wheel Delta (120 per notch) is copied, and
			// the last constructor argument is passed as 0.
			Quaratia.Platform.WindowlessControls.MouseEventArgs re = new Quaratia.Platform.WindowlessControls.MouseEventArgs((Quaratia.Platform.WindowlessControls.AxMouseButtons)e.Button, e.Clicks, e.Location.X, e.Location.Y, e.Delta, 0);
			return re;
		}
		#endregion
	}
}
