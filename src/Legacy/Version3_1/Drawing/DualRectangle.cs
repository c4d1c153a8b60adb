/*
 * Wraps one RectangleF and forwards every coordinate and edge property to it, so the struct
 * carries no state beyond that rectangle. Conversions to and from RectangleF copy all four floats
 * as they are, while the conversion to Rectangle goes through Location and Size. Equality, the
 * operators and hashing all use the wrapped rectangle, which keeps them consistent with each
 * other.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;

namespace Quaratia.Legacy.Version3_1.Drawing
{
	/// <summary>
	/// A document-level rectangle in float coordinates, made from a DualPoint location and a
	/// DualSize size. It converts implicitly to and from RectangleF and Rectangle, so it can be
	/// handed to the drawing calls that take either.
	/// </summary>
	internal struct DualRectangle
	{
		/// <summary>
		/// The only field; because this is a value type, a DualRectangle read from a property or
		/// passed as an argument is a copy, and setting X on that copy does not reach the source.
		/// </summary>
		private RectangleF _InnerRectangle;

		public DualRectangle(float x, float y, float width, float height)
		{
			_InnerRectangle = new RectangleF(x, y, width, height);
		}

		public DualRectangle(PointF location, SizeF size)
		{
			_InnerRectangle = new RectangleF(location, size);
		}

		[ComVisible(true)]
		public float X
		{
			[ComVisible(true)]
			get { return _InnerRectangle.X; }
			[ComVisible(true)]
			set { _InnerRectangle.X = value; }
		}

		[ComVisible(true)]
		public float Y
		{
			[ComVisible(true)]
			get { return _InnerRectangle.Y; }
			[ComVisible(true)]
			set { _InnerRectangle.Y = value; }
		}

		[ComVisible(true)]
		public float Width
		{
			[ComVisible(true)]
			get { return _InnerRectangle.Width; }
			[ComVisible(true)]
			set { _InnerRectangle.Width = value; }
		}

		[ComVisible(true)]
		public float Height
		{
			[ComVisible(true)]
			get { return _InnerRectangle.Height; }
			[ComVisible(true)]
			set { _InnerRectangle.Height = value; }
		}

		/// <summary>
		/// Left and Top equal X and Y; Right and Bottom add Width and Height, so (1.5, 2, 3, 4)
		/// gives Right 4.5 and Bottom 6. A negative size is not normalized, so Right can fall below
		/// Left.
		/// </summary>
		[ComVisible(true)]
		public float Left
		{
			[ComVisible(true)]
			get { return _InnerRectangle.Left; }
		}

		[ComVisible(true)]
		public float Top
		{
			[ComVisible(true)]
			get { return _InnerRectangle.Top; }
		}

		[ComVisible(true)]
		public float Right
		{
			[ComVisible(true)]
			get { return _InnerRectangle.Right; }
		}

		[ComVisible(true)]
		public float Bottom
		{
			[ComVisible(true)]
			get { return _InnerRectangle.Bottom; }
		}

		[ComVisible(true)]
		public DualPoint Location
		{
			[ComVisible(true)]
			get { return _InnerRectangle.Location; }
			[ComVisible(true)]
			set { _InnerRectangle.Location = value; }
		}

		[ComVisible(true)]
		public DualSize Size
		{
			[ComVisible(true)]
			get { return _InnerRectangle.Size; }
			[ComVisible(true)]
			set { _InnerRectangle.Size = value; }
		}

		/// <summary>
		/// Built from RectangleF.Empty through the implicit conversion below, so all four values
		/// are zero.
		/// </summary>
		[ComVisible(true)]
		public static DualRectangle Empty
		{
			[ComVisible(true)]
			get { return RectangleF.Empty; }
		}

		[ComVisible(true)]
		public static implicit operator RectangleF(DualRectangle r)
		{
			return r._InnerRectangle;
		}

		[ComVisible(true)]
		public static implicit operator DualRectangle(RectangleF r)
		{
			return new DualRectangle(r.X, r.Y, r.Width, r.Height);
		}

		[ComVisible(true)]
		public static implicit operator Rectangle(DualRectangle r)
		{
			// Converts like its parts: the location is floored (as DualPoint) and the size is
			// rounded up (as DualSize).
			return new Rectangle((Point)r.Location, (Size)r.Size);
		}

		/// <summary>
		/// Each int is widened to float, so coordinates or sizes beyond 2^24 in magnitude can lose
		/// precision.
		/// </summary>
		[ComVisible(true)]
		public static implicit operator DualRectangle(Rectangle r)
		{
			return new DualRectangle(r.X, r.Y, r.Width, r.Height);
		}

		/// <summary>
		/// Compares all four floats exactly, so rectangles that differ only by rounding are
		/// unequal; a boxed RectangleF is not a DualRectangle and gives false.
		/// </summary>
		[ComVisible(true)]
		public override bool Equals(object o)
		{
			if (!(o is DualRectangle))
				return false;
			return _InnerRectangle == ((DualRectangle)o)._InnerRectangle;
		}

		[ComVisible(true)]
		public override int GetHashCode()
		{
			return _InnerRectangle.GetHashCode();
		}

		[ComVisible(true)]
		public static bool operator ==(DualRectangle r1, DualRectangle r2)
		{
			return r1._InnerRectangle == r2._InnerRectangle;
		}

		[ComVisible(true)]
		public static bool operator !=(DualRectangle r1, DualRectangle r2)
		{
			return r1._InnerRectangle != r2._InnerRectangle;
		}
	}
}
