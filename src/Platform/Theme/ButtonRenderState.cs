using System;
using Quaratia.Platform.Drawing;

namespace Quaratia.Platform.Theme
{
    /// <summary>
    /// Flags that combine, for example MouseOver | Focused = 68; zero matches no named state.
    /// </summary>
    [Flags]
    internal enum ButtonRenderState
    {
        Disabled = 1,           // Ctrl Disabled
        Normal = 2,             // Ctrl Normal
        MouseOver = 4,          // Ctrl MouseOver
        Capture = 8,            // Ctrl Captured
        Default = 16,			//For Default Buttons
        Selected = 32,
        Focused = 64,
    }
}
