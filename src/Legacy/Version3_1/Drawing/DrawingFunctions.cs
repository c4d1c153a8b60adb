using System;
using System.Xml.XPath;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.CodeDom;

namespace Quaratia.Legacy.Version3_1.Drawing
{
	/// <summary>
	/// This class represents a set of functions/constants necessary for
	/// drawing
	/// </summary>
	class DrawingFunctions
	{
		/// <summary>
		/// The pixel format of the bitmaps diagrams are rendered into: 32 bits with alpha, so
		/// rendered images can keep transparent areas.
		/// </summary>
		public static readonly System.Drawing.Imaging.PixelFormat permanentPixelFormat = System.Drawing.Imaging.PixelFormat.Format32bppArgb;

		/// <summary>
		/// This is the horizontal dpi of the current CRT screen.
		/// </summary>
		static int _SCREEN_DPIX;

		/// <summary>
		/// This is the vertical dpi of the current crt screen.
		/// </summary>
		static int _SCREEN_DPIY;

		//do not allow constructor
		private DrawingFunctions()
		{
		}

		/// <summary>
		/// Returns the intersection of two rectangles or DualRectangle.Empty
		/// if there is no intersection.
		/// </summary>
		/// <param name="r1"></param>
		/// <param name="r2"></param>
		/// <returns></returns>
		public static DualRectangle Intersection(DualRectangle  r1, DualRectangle r2)
		{
			// Overlap is the larger left/top and the smaller right/bottom. For example,
			// (0,0,10,10) and (5,5,10,10) give (5,5,5,5).
			float left = Math.Max(r1.Left, r2.Left);
			float top = Math.Max(r1.Top, r2.Top);
			float right = Math.Min(r1.Right, r2.Right);
			float bottom = Math.Min(r1.Bottom, r2.Bottom);
			DualRectangle ret_val = new DualRectangle(left, top, right - left, bottom - top);
			// Rectangles that only touch or do not meet give zero or negative width or height,
			// which is reported as Empty.
			if (ret_val.Width > 0 && ret_val.Height > 0)
				return ret_val;
			else
				return DualRectangle.Empty;
		}

		/// <summary>
		/// Returns the smallest rectangle covering both. A result with zero width or height, such
		/// as two equal points, comes back as Empty.
		/// </summary>
		public static DualRectangle Union(DualRectangle r1, DualRectangle r2)
		{
			float left = Math.Min(r1.Left, r2.Left);
			float top = Math.Min(r1.Top, r2.Top);
			float right = Math.Max(r1.Right, r2.Right);
			float bottom = Math.Max(r1.Bottom, r2.Bottom);
			DualRectangle ret_val = new DualRectangle(left, top, right - left, bottom - top);
			if (ret_val.Width > 0 && ret_val.Height > 0)
				return ret_val;
			else
				return DualRectangle.Empty;
		}

		/// <summary>
		/// This method sets DLUX and DLUY to the correct dpi values.
		/// </summary>
		static void	SetScreenDpi()
		{
			// Zero means the DPI has not been read yet. It is read once from a Graphics over a 1x1
			// bitmap and then cached for both axes.
			if (_SCREEN_DPIX == 0)
			{
				Bitmap bm = new Bitmap(1, 1);
				Graphics gfx = Graphics.FromImage(bm);
				_SCREEN_DPIX = (int)gfx.DpiX;
				_SCREEN_DPIY = (int)gfx.DpiY;
				// The Graphics is released before the bitmap it was created over.
				gfx.Dispose();
				bm.Dispose();
			}
		}

		/// <summary>
		/// Gets (after initialization) the horizontal DPI of the primary monitor
		/// </summary>
		public static int ScreenDpiX
		{
			get
			{
				SetScreenDpi();
				return _SCREEN_DPIX;
			}
		}

		/// <summary>
		/// Gets (after initialization) the vertical DPI of the primary monitor.
		/// </summary>
		public static int ScreenDpiY
		{
			get
			{
				SetScreenDpi();
				return _SCREEN_DPIY;
			}
		}

        public static PointF ToPointF(Point p) {
            return new PointF(p.X, p.Y);
        }

        /// <summary>
        /// Builds a rectangle from two opposite corners in any order. For example, (10,5) and (2,8)
        /// give X 2, Y 5, width 8, height 3.
        /// </summary>
        public static DualRectangle GetRectangle(DualPoint p1, DualPoint p2) {
            DualRectangle rect = DualRectangle.Empty;
            rect.X = Math.Min(p1.X, p2.X);
            rect.Y = Math.Min(p1.Y, p2.Y);
            rect.Width = Math.Abs(p2.X - p1.X);
            rect.Height = Math.Abs(p2.Y - p1.Y);
            return rect;
        }

		public static DualRectangle TransformRectangle(CoordinateSpace dest, CoordinateSpace src, DualRectangle rect, Graphics gfx) {
			
			// Only the top-left and bottom-right corners are mapped, so a transform that flips an
			// axis yields negative width or height.
			PointF[] dest_points = new PointF[] {rect.Location, new PointF(rect.Right, rect.Bottom)};
			gfx.TransformPoints(dest, src, dest_points);
			return new DualRectangle(dest_points[0], new SizeF(dest_points[1].X - dest_points[0].X, dest_points[1].Y - dest_points[0].Y));
		}

		public static DualSize TransformSize(CoordinateSpace dest, CoordinateSpace src, DualSize size, Graphics gfx)
		{
            // The size is mapped as a vector from the origin, so any translation cancels and only
            // scaling and rotation change it.
            PointF[] dest_points = new PointF[] { new PointF(0, 0), new PointF(size.Width, size.Height) };
			gfx.TransformPoints(dest, src, dest_points);
			return new DualSize(dest_points[1].X - dest_points[0].X, dest_points[1].Y - dest_points[0].Y);
		}

		public static DualPoint TransformPoint(CoordinateSpace dest, CoordinateSpace src, DualPoint point, Graphics gfx) {
			PointF[] dest_points = new PointF[] { point };
			gfx.TransformPoints(dest, src, dest_points);
			return (DualPoint)dest_points[0];
		}

		/// <summary>
		/// Replaces each element of the array in place.
		/// </summary>
		public static void TransformRectangles(CoordinateSpace dest, CoordinateSpace src, DualRectangle[] rect, Graphics gfx) {
			for (int i = 0; i < rect.Length; ++i) {
				rect[i] = TransformRectangle(dest, src, rect[i], gfx);
			}
		}

		public static bool IsClickInDoubleRegion(PointF loc1, PointF loc2) {
			Size dbl_size = SystemInformation.DoubleClickSize;
			// The box has the system double-click size and is centred on the first click. With a
			// 4x4 size and a first click at (10,10), it spans 8..12 on both axes.
			RectangleF test_rect = new RectangleF(loc1.X - dbl_size.Width / 2.0f, loc1.Y - dbl_size.Height / 2.0f, dbl_size.Width, dbl_size.Height);
			return DrawingFunctions.ContainsPoint(test_rect, loc2);
		}

		public static float DistanceBetween(DualPoint p1, DualPoint p2) {
			return (float)Math.Sqrt(Math.Pow(p1.X - p2.X, 2) + Math.Pow(p1.Y - p2.Y, 2));
		}

		/// <summary>
		/// An empty array gives Empty and a null array throws. Unlike Union, a zero-size result is
		/// returned as it is.
		/// </summary>
		public static DualRectangle GetBoundingRectangle(DualRectangle[] rects) {
			if (rects.Length == 0)
				return DualRectangle.Empty;
			float left = float.MaxValue;
			float top = float.MaxValue;
			float right = float.MinValue;
			float bottom = float.MinValue;
			
			foreach (DualRectangle r in rects) {
				if (r.X < left)
					left = r.X;
				if (r.Y < top)
					top = r.Y;
				if (r.Right > right)
					right = r.Right;
				if (r.Bottom > bottom)
					bottom = r.Bottom;
			}
			return new DualRectangle(left, top, right - left, bottom - top);
		}

		/// <summary>
		/// All four edges count as inside.
		/// </summary>
		public static bool ContainsPoint(DualRectangle rectangle, DualPoint pointToCheck) {
			if (pointToCheck.X >= rectangle.Left)
				if (pointToCheck.X <= rectangle.Right)
					if (pointToCheck.Y >= rectangle.Top)
						if (pointToCheck.Y <= rectangle.Bottom)
							return true;
			return false;
		}

		public static float CalculateDistance(PointF p1, PointF p2) {
			return (float)Math.Sqrt(Math.Pow(p1.X - p2.X, 2) + Math.Pow(p1.Y - p2.Y, 2));
		}

		public static SizeF GetOffset(PointF p1, PointF p2) {
			return new SizeF(p2.X - p1.X, p2.Y - p1.Y);
		}

		public static PointF OffsetPoint(PointF p, SizeF s) {
			return new PointF(p.X + s.Width, p.Y + s.Height);
		}

		/// <summary>
		/// There are 20 twips per point, so 12 points give 240 twips.
		/// </summary>
		public static float PointsToTwips(float point) {
			return point * 20;
		}

		public static float TwipsToPoints(float twips) {
			return twips / 20;
		}
	}
}
