/*
 * Integer width and height; converts to AxSizeF without a cast, while AxSizeF converts back only
 * through an explicit, truncating cast.
 */
namespace Quaratia.Platform.Drawing
{
    public struct AxSize
    {
        public AxSize(int width, int height)
            : this()
        {
            Width = width;
            Height = height;
        }

        public int Width { get; set; }
        public int Height { get; set; }

        public static implicit operator AxSizeF(AxSize s)
        {
            return new AxSizeF(s.Width, s.Height);
        }
    }
}
