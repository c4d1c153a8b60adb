/*
 * A float size with exact field-by-field equality and arithmetic that returns new values. The +
 * and - operators between a rectangle and a size in AxRectangleF pass their work to this type's +
 * and - on rectangle sizes, and AxPointF adds a size to move a point.
 */
namespace Quaratia.Platform.Drawing
{
    public struct AxSizeF
    {
        public static readonly AxSizeF Empty = new AxSizeF();

        public AxSizeF(float width, float height)
            : this()
        {
            Width = width;
            Height = height;
        }

        public float Width { get; set; }
        public float Height { get; set; }

        /// <summary>
        /// True only for 0 by 0, so a size of 0 by 5 is not empty, though it covers no area.
        /// </summary>
        public bool IsEmpty
        {
            get { return Width == 0 && Height == 0; }
        }

        public static bool operator ==(AxSizeF s1, AxSizeF s2)
        {
            return s1.Width == s2.Width && s1.Height == s2.Height;
        }

        public static bool operator !=(AxSizeF s1, AxSizeF s2)
        {
            return !(s1 == s2);
        }

        public override bool Equals(object obj)
        {
            // A boxed AxSize with the same numbers is another type and gives false.
            return obj is AxSizeF && (AxSizeF)obj == this;
        }

        public override int GetHashCode()
        {
            // XOR lets swapped values collide: 3 by 5 hashes like 5 by 3.
            return Width.GetHashCode() ^ Height.GetHashCode();
        }

        public static AxSizeF operator +(AxSizeF s1, AxSizeF s2)
        {
            return new AxSizeF(s1.Width + s2.Width, s1.Height + s2.Height);
        }

        public static AxSizeF operator -(AxSizeF s1, AxSizeF s2)
        {
            // No clamping: 3 by 3 minus 5 by 1 gives -2 by 2.
            return new AxSizeF(s1.Width - s2.Width, s1.Height - s2.Height);
        }

        /// <summary>
        /// Adds d to both Width and Height.
        /// </summary>
        public static AxSizeF operator +(AxSizeF s, float d)
        {
            // 10 by 4 plus 2 gives 12 by 6; a negative d shrinks both sides.
            return new AxSizeF(s.Width + d, s.Height + d);
        }

        /// <summary>
        /// Truncates toward zero, so 10.9 by 4.2 gives 10 by 4.
        /// </summary>
        public static explicit operator AxSize(AxSizeF s)
        {
            // Needs a cast, while the opposite conversion from AxSize is implicit.
            return new AxSize((int)s.Width, (int)s.Height);
        }
    }
}
