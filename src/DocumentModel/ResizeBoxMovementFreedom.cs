/*
 * Bit flags for the directions a resize box may move. For example, LeftRight | UpDown gives 3.
 */
namespace Quaratia.DocumentModel
{
	using System;
    using System.Runtime.InteropServices;

    [Flags()]
    internal enum ResizeBoxMovementFreedom
    {
        [ComVisible(true)]
        LeftRight = 1,

        [ComVisible(true)]
        UpDown = 2,

        [ComVisible(true)]
        UpRight = 16,

        [ComVisible(true)]
        DownLeft = 32,

        [ComVisible(true)]
        UpLeft = 64,

        [ComVisible(true)]
        DownRight = 128,

        /// <summary>
        /// Because None is 0, HasFlag(None) returns true for any value. Test for it with == None
        /// instead.
        /// </summary>
        [ComVisible(true)]
        None = 0
    }
}
