namespace Quaratia.Platform.Drawing
{
    /// <summary>
    /// How an area is painted; a fill turns into a brush for a given rectangle. Fills compare by
    /// value, and a style property holding one copies it through Clone.
    /// </summary>
    public abstract class Fill : System.ICloneable
    {
        public abstract object Clone();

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
