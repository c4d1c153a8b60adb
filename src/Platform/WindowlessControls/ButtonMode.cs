/*
 * Combinable button behaviors: the low bits select toggle, picture or link, 0x100 marks a split
 * button, and 0x1000 and 0x2000 opt out of capture and mouse-over. Default is zero.
 */
using System;

namespace Quaratia.Platform.WindowlessControls
{
    [Flags]
    internal enum ButtonMode
    {
        Default        = 0x000000,
        Toggle         = 0x000001,
        Picture        = 0x000002,
        Link           = 0x000004,
        SplitButton    = 0x000100,
        NotCapturable  = 0x001000,
        NotMouseOverable = 0x002000
    }
}
