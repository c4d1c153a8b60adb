using Quaratia.Platform.Drawing;

namespace Quaratia.Platform
{
    /// <summary>
    /// The platform's system colours.
    /// </summary>
    internal interface IPlatformColors
    {
        AxColor Control { get; }
        AxColor GrayText { get; }
        AxColor HighlightText { get; }
    }
}
