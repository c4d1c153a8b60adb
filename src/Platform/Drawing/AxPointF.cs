namespace Quaratia.Platform.Drawing
{
    public struct AxPointF
    {
        public static readonly AxPointF Empty = new AxPointF();
        /// <summary>
        /// Marks a point that could not be worked out, such as a screen point with no window to
        /// map it through.
        /// </summary>
        public static readonly AxPointF INVALID = new AxPointF(float.MinValue, float.MinValue);

        public AxPointF(float x, float y)
            : this()
        {
            X = x;
            Y = y;
        }

        public float X { get; set; }
        public float Y { get; set; }

        public bool IsEmpty
        {
            get { return X == 0 && Y == 0; }
        }

        public static bool operator ==(AxPointF p1, AxPointF p2)
        {
            return p1.X == p2.X && p1.Y == p2.Y;
        }

        public static bool operator !=(AxPointF p1, AxPointF p2)
        {
            return !(p1 == p2);
        }

        public override bool Equals(object obj)
        {
            return obj is AxPointF && (AxPointF)obj == this;
        }

        public override int GetHashCode()
        {
            return X.GetHashCode() ^ Y.GetHashCode();
        }

        public static AxPointF operator +(AxPointF p1, AxPointF p2)
        {
            return new AxPointF(p1.X + p2.X, p1.Y + p2.Y);
        }

        public static AxPointF operator -(AxPointF p1, AxPointF p2)
        {
            return new AxPointF(p1.X - p2.X, p1.Y - p2.Y);
        }

        public static AxPointF operator +(AxPointF p, AxSizeF s)
        {
            return new AxPointF(p.X + s.Width, p.Y + s.Height);
        }

        /// <summary>
        /// Takes d from both X and Y.
        /// </summary>
        public static AxPointF operator -(AxPointF p, float d)
        {
            return new AxPointF(p.X - d, p.Y - d);
        }

        /// <summary>
        /// Truncates toward zero, so (1.7, -1.7) gives (1, -1).
        /// </summary>
        public static explicit operator AxPoint(AxPointF p)
        {
            return new AxPoint((int)p.X, (int)p.Y);
        }
    }
}
