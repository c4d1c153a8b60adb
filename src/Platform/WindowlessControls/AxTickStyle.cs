/*
 * Tick mark placement for ISliderAdapter: none, top-left, bottom-right or both.
 */
using Quaratia.Platform.Drawing;

namespace Quaratia.Platform.WindowlessControls
{
    internal enum AxTickStyle
    {
        None,
        TopLeft,
        BottomRight,
        Both
    }
}
