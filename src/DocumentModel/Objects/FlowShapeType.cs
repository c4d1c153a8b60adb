namespace Quaratia.DocumentModel.Objects
{
	using System;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Enumes possible flow shape types.
    /// </summary>
    internal enum FlowShapeType
    {
        /// <summary>
        /// Rectangle shape.
        /// </summary>
        [ComVisible(true)]
        Rectangle= 0,

        /// <summary>
        /// Rectangle with rounded corners.
        /// </summary>
        [ComVisible(true)]
        Rounded = 1,

        /// <summary>
        /// Rectangle with beveled corners.
        /// </summary>
        [ComVisible(true)]
        BeveledRectangle = 2,

        /// <summary>
        /// Diamond.
        /// </summary>
        [ComVisible(true)]
        Diamond = 3,

        /// <summary>
        /// Paper file shape.
        /// </summary>
        [ComVisible(true)]
        File = 4,

        /// <summary>
        /// Square bracket.
        /// </summary>
        [ComVisible(true)]
        Bracket = 5,

        /// <summary>
        /// Half circle facing left.
        /// </summary>
        [ComVisible(true)]
        Semicircle = 6,

        /// <summary>
        /// Triangle facing up.
        /// </summary>
        [ComVisible(true)]
        Triangle = 7,

        /// <summary>
        /// Trapezoid with opening up.
        /// </summary>
        [ComVisible(true)]
        Trapezoid = 8,

        /// <summary>
        /// Ellipse.
        /// </summary>
        [ComVisible(true)]
        Ellipse = 9,

        /// <summary>
        /// Hexagon facing up.
        /// </summary>
        [ComVisible(true)]
        Hexagon = 10,

        /// <summary>
        /// Parallelegram facing left.
        /// </summary>
        [ComVisible(true)]
        Parallelogram = 11,

        /// <summary>
        /// Actor and Database close the list at 12 and 13. Rectangle and Rounded share 0 and 1 with
        /// ButtonShapeType, but other shapes differ, e.g. Ellipse is 9 here and 15 there, so a cast
        /// between the two enums keeps only those two shapes.
        /// </summary>
        [ComVisible(true)]
        Actor = 12,

        [ComVisible(true)]
        Database = 13

    }
}
