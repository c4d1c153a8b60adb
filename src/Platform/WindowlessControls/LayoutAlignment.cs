/*
 * Alignment values 0 to 4; because Near is zero, a default TilingOptions aligns Near on both axes.
 */
using Quaratia.Platform.Drawing;

namespace Quaratia.Platform.WindowlessControls
{
    public enum LayoutAlignment
    {
        Near = 0,
        Center = 1,
        Far = 2,
        Fill = 3,
        Fit = 4
    }
}
