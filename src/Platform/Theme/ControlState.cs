/*
 * Combinable bits that describe a control's state. Normal is zero and means no bits are set; for
 * example, MouseOver | Focused is 17.
 */
using System;

namespace Quaratia.Platform.Theme
{
    [Flags]
    internal enum ControlState
    {
        Normal = 0,
        MouseOver = 1,
        Selected = 2,
        Disabled = 4,
        Captured = 8,
        Focused = 16,
        Defaulted = 32
    }
}
