/*
 * Positions for a resize box. Free is 0, and eight positions follow, numbered row by row from
 * TopLeft (1) through Top, TopRight, Left, Right, BottomLeft and Bottom to BottomRight (8), with
 * no centre.
 */
namespace Quaratia.DocumentModel
{
    using System.Runtime.InteropServices;

    internal enum ResizeBoxPosition
    {
        [ComVisible(true)]
        Free = 0,

        [ComVisible(true)]
        TopLeft = 1,

        [ComVisible(true)]
        Top = 2,

        [ComVisible(true)]
        TopRight = 3,

        [ComVisible(true)]
        Left = 4,

        [ComVisible(true)]
        Right = 5,

        [ComVisible(true)]
        BottomLeft = 6,

        [ComVisible(true)]
        Bottom = 7,

        [ComVisible(true)]
        BottomRight = 8
    }
}
