/*
 * Combinable mouse-button bits starting at 0x100000; for example, Left | Right is 0x300000, and
 * None is zero.
 */
using System;

namespace Quaratia.Platform.WindowlessControls
{
    [Flags]
    internal enum AxMouseButtons : int
    {
        Left = 0x100000,
        None = 0x000000,
        Right = 0x200000,
        Middle = 0x400000,
        XButton1 = 0x800000,
        XButton2 = 0x1000000
    }
}
