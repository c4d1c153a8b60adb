namespace Quaratia.DocumentModel.Objects
{
    using System.Runtime.InteropServices;

    /// <summary>
    /// Button shape type.
    /// </summary>
    internal enum ButtonShapeType
    {
        /// <summary>
        /// Rectangle.
        /// </summary>
        [ComVisible(true)]
        Rectangle = 0,

        /// <summary>
        /// All corners rounded.
        /// </summary>
        [ComVisible(true)]
        Rounded = 1,

        /// <summary>
        /// Rounded top corners.
        /// </summary>
        [ComVisible(true)]
        RoundedTop = 2,

        /// <summary>
        /// Rounded bottom corners.
        /// </summary>
        [ComVisible(true)]
        RoundedBottom = 3,

        /// <summary>
        /// Rounded left corners.
        /// </summary>
        [ComVisible(true)]
        RoundedLeft = 4,

        /// <summary>
        /// Rounded right corners.
        /// </summary>
        [ComVisible(true)]
        RoundedRight = 5,

        /// <summary>
        /// Tab with left corner rounded.
        /// </summary>
        [ComVisible(true)]
        TabLeft = 6,

        /// <summary>
        /// Tab with right corner rounded.
        /// </summary>
        [ComVisible(true)]
        TabRight = 7,

        /// <summary>
        /// Tab with bottom left corner rounded.
        /// </summary>
        [ComVisible(true)]
        TabBottomLeft = 8,

        /// <summary>
        /// Tab with bottom right corner rounded.
        /// </summary>
        [ComVisible(true)]
        TabBottomRight = 9,

        /// <summary>
        /// Placeholder shape.
        /// </summary>
        [ComVisible(true)]
        Placeholder = 10,

        /// <summary>
        /// Triangle orientation up.
        /// </summary>
        [ComVisible(true)]
        TriangleUp = 11,

        /// <summary>
        /// Triangle orientation right.
        /// </summary>
        [ComVisible(true)]
        TriangleRight = 12,

        /// <summary>
        /// Triangle orientation down.
        /// </summary>
        [ComVisible(true)]
        TriangleDown = 13,

        /// <summary>
        /// Triangle orientation left.
        /// </summary>
        [ComVisible(true)]
        TriangleLeft = 14,

        /// <summary>
        /// Ellipse.
        /// </summary>
        [ComVisible(true)]
        Ellipse = 15
    }
}
