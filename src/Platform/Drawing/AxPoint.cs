/*
 * An integer point. Subtraction gives the offset from p2 to p1, so (5, 3) minus (2, 7) is (3, -4),
 * and the point converts to AxPointF without a cast.
 */
namespace Quaratia.Platform.Drawing
{
    public struct AxPoint
    {
        public static readonly AxPoint Empty = new AxPoint();

        public AxPoint(int x, int y)
            : this()
        {
            X = x;
            Y = y;
        }

        public int X { get; set; }
        public int Y { get; set; }

        public static AxPoint operator -(AxPoint p1, AxPoint p2)
        {
            return new AxPoint(p1.X - p2.X, p1.Y - p2.Y);
        }

        public static implicit operator AxPointF(AxPoint p)
        {
            return new AxPointF(p.X, p.Y);
        }
    }
}
