namespace Quaratia.Platform.Drawing
{
    /// <summary>
    /// Has no == of its own: callers compare it with an AxRectangleF, which converts it and uses
    /// that type's ==, and a second operator would make such comparisons ambiguous.
    /// </summary>
    public struct AxRectangle
    {
        public static readonly AxRectangle Empty = new AxRectangle();

        public AxRectangle(int x, int y, int width, int height)
            : this()
        {
            X = x;
            Y = y;
            Width = width;
            Height = height;
        }

        public AxRectangle(AxPoint location, AxSize size)
            : this(location.X, location.Y, size.Width, size.Height)
        {
        }

        public int X { get; set; }
        public int Y { get; set; }
        public int Width { get; set; }
        public int Height { get; set; }

        public int Right
        {
            get { return X + Width; }
        }

        public int Bottom
        {
            get { return Y + Height; }
        }

        public static implicit operator AxRectangleF(AxRectangle r)
        {
            return new AxRectangleF(r.X, r.Y, r.Width, r.Height);
        }
    }
}
