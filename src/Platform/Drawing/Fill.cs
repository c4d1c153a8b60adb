namespace Quaratia.Platform.Drawing
{
    /// <summary>
    /// How an area is painted; a fill turns into a brush for a given rectangle.
    /// </summary>
    public abstract class Fill
    {
        public abstract AxBrush GetBrush(AxRectangleF rect);

        /// <summary>
        /// A solid fill gives a solid brush; other fills give the same brush as GetBrush.
        /// </summary>
        public virtual AxBrush GetSolidBrush(AxRectangleF rect)
        {
            return GetBrush(rect);
        }

        public abstract bool IsTransparent { get; }
    }
}
