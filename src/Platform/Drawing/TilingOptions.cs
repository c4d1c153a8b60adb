using Quaratia.Platform.WindowlessControls;

namespace Quaratia.Platform.Drawing
{
    /// <summary>
    /// Defines how a background image will tile in a rectangle.
    /// </summary>
    internal struct TilingOptions
    {
        /// <summary>
        /// Horizontal alignment of the image in the rectangle.  Only applied if
        /// TileSize is specified.
        /// </summary>
        public LayoutAlignment HorizontalAlignment;
        /// <summary>
        /// Vertical alignment of the image in the rectangle.  Only applied if
        /// TileSize is specified.
        /// </summary>
        public LayoutAlignment VerticalAlignment;

        /// <summary>
        /// Size of the image when it is tiled.  If not specified, the original image
        /// size is used.
        /// </summary>
        public AxSize? TileSizeOverride;
        /// <summary>
        /// If both mode are specified, the image will tile repeatedly until the
        /// rectangle is covered.  Otherwise it will tile in the specified axis
        /// and be stretched across the rectangle in the other.
        /// </summary>
        public ImageRepeat Repeat;
    }
}
