namespace Quaratia.Platform.Drawing
{
    /// <summary>
    /// A width for each side of a rectangle, as margins or padding.
    /// </summary>
    public struct Borders
    {
        public static readonly Borders Empty = new Borders();

        public Borders(float left, float top, float right, float bottom)
            : this()
        {
            Left = left;
            Top = top;
            Right = right;
            Bottom = bottom;
        }

        public float Left { get; set; }
        public float Top { get; set; }
        public float Right { get; set; }
        public float Bottom { get; set; }

        public static bool operator ==(Borders b1, Borders b2)
        {
            return b1.Left == b2.Left && b1.Top == b2.Top && b1.Right == b2.Right && b1.Bottom == b2.Bottom;
        }

        public static bool operator !=(Borders b1, Borders b2)
        {
            return !(b1 == b2);
        }

        public override bool Equals(object obj)
        {
            return obj is Borders && (Borders)obj == this;
        }

        public override int GetHashCode()
        {
            return Left.GetHashCode() ^ Top.GetHashCode() ^ Right.GetHashCode() ^ Bottom.GetHashCode();
        }

        /// <summary>
        /// Left and right together.
        /// </summary>
        public float Width
        {
            get { return Left + Right; }
        }

        /// <summary>
        /// Top and bottom together.
        /// </summary>
        public float Height
        {
            get { return Top + Bottom; }
        }

        /// <summary>
        /// The part of rect left inside the borders. Borders wider than rect give a negative width
        /// or height.
        /// </summary>
        public AxRectangleF GetInscribedRectangle(AxRectangleF rect)
        {
            return new AxRectangleF(rect.X + Left, rect.Y + Top, rect.Width - Width, rect.Height - Height);
        }
    }
}
