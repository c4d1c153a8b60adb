/*
 * Combinable drop results. All is Copy, Move and Scroll (0x80000003), so it does not include Link;
 * the unchecked cast is what keeps the top bit.
 */
using System;

namespace Quaratia.Platform.WindowlessControls
{
    [Flags]
    internal enum AxDragDropEffects : int
    {
        None = 0x00000000,
        Copy = 0x00000001,
        Move = 0x00000002,
        Link = 0x00000004,
        All = unchecked((int)0x80000003),
        Scroll = unchecked((int)0x80000000)
    }
}
