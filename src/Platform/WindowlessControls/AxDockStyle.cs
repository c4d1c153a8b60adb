/*
 * Dock positions with explicit values: None 0, Top 1, Bottom 2, Left 3, Right 4, Fill 5.
 */
using Quaratia.Platform.Drawing;

namespace Quaratia.Platform.WindowlessControls
{
    internal enum AxDockStyle
    {
        None,
        Left = 3,
        Right = 4,
        Top = 1,
        Bottom = 2,
        Fill = 5
    }
}
