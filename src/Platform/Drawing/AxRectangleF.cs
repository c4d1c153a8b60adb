/*
 * A float rectangle stored as its top-left corner plus a size; Right, Bottom and Area are worked
 * out on each read, so changing Width moves Right. Equality compares all four fields exactly. The
 * + and - operators return new rectangles built from Location and Size. The implicit conversion to
 * AxRectangle lets this type be passed where an integer rectangle is expected, truncating each
 * field.
 */
namespace Quaratia.Platform.Drawing
{
    public struct AxRectangleF
    {
        /// <summary>
        /// All four fields are zero.
        /// </summary>
        public static readonly AxRectangleF Empty = new AxRectangleF();

        public AxRectangleF(float x, float y, float width, float height)
            : this()
        {
            X = x;
            Y = y;
            Width = width;
            Height = height;
        }

        public AxRectangleF(AxPointF location, AxSizeF size)
            : this(location.X, location.Y, size.Width, size.Height)
        {
        }

        public float X { get; set; }
        public float Y { get; set; }
        public float Width { get; set; }
        public float Height { get; set; }

        public float Left
        {
            get { return X; }
        }

        public float Top
        {
            get { return Y; }
        }

        /// <summary>
        /// X + Width, so with a negative Width it lies left of X.
        /// </summary>
        public float Right
        {
            get { return X + Width; }
        }

        public float Bottom
        {
            get { return Y + Height; }
        }

        /// <summary>
        /// Returns a new point on each read; to move the corner, assign a whole point, which sets X
        /// and Y together.
        /// </summary>
        public AxPointF Location
        {
            get { return new AxPointF(X, Y); }
            set
            {
                X = value.X;
                Y = value.Y;
            }
        }

        public AxSizeF Size
        {
            get { return new AxSizeF(Width, Height); }
            set
            {
                Width = value.Width;
                Height = value.Height;
            }
        }

        /// <summary>
        /// A negative Width or Height gives a negative area, so 4 by -2 gives -8.
        /// </summary>
        public float Area
        {
            get { return Width * Height; }
        }

        /// <summary>
        /// Exact float comparison of all four fields; a NaN field makes a rectangle unequal even to
        /// itself.
        /// </summary>
        public static bool operator ==(AxRectangleF r1, AxRectangleF r2)
        {
            return r1.X == r2.X && r1.Y == r2.Y && r1.Width == r2.Width && r1.Height == r2.Height;
        }

        public static bool operator !=(AxRectangleF r1, AxRectangleF r2)
        {
            return !(r1 == r2);
        }

        public override bool Equals(object obj)
        {
            // Only a boxed AxRectangleF can match; a boxed AxRectangle with the same numbers is
            // another type and gives false.
            return obj is AxRectangleF && (AxRectangleF)obj == this;
        }

        public override int GetHashCode()
        {
            // XOR lets swapped values collide, so X 1 and Y 2 hash the same as X 2 and Y 1.
            return X.GetHashCode() ^ Y.GetHashCode() ^ Width.GetHashCode() ^ Height.GetHashCode();
        }

        /// <summary>
        /// Moves the rectangle by p; its size stays.
        /// </summary>
        public static AxRectangleF operator +(AxRectangleF r, AxPointF p)
        {
            // (1, 2, 10, 5) plus the point (3, 4) gives (4, 6, 10, 5).
            return new AxRectangleF(r.Location + p, r.Size);
        }

        /// <summary>
        /// Grows the rectangle by s from its top left corner, which stays.
        /// </summary>
        public static AxRectangleF operator +(AxRectangleF r, AxSizeF s)
        {
            // (1, 2, 10, 5) plus the size 3 by 4 gives (1, 2, 13, 9).
            return new AxRectangleF(r.Location, r.Size + s);
        }

        /// <summary>
        /// Shrinks the rectangle by s toward its top left corner, which stays.
        /// </summary>
        public static AxRectangleF operator -(AxRectangleF r, AxSizeF s)
        {
            // Nothing clamps the result, so subtracting more than the size gives a negative width
            // or height.
            return new AxRectangleF(r.Location, r.Size - s);
        }

        /// <summary>
        /// Each field is truncated toward zero on its own, so (0.5, 0.5, 10.9, 10.9) gives
        /// (0, 0, 10, 10).
        /// </summary>
        public static implicit operator AxRectangle(AxRectangleF r)
        {
            // Being implicit, this drops fractions wherever an AxRectangle is expected, with no
            // cast in the calling code.
            return new AxRectangle((int)r.X, (int)r.Y, (int)r.Width, (int)r.Height);
        }
    }
}
