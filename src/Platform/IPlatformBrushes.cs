using Quaratia.Platform.Drawing;

namespace Quaratia.Platform
{
    /// <summary>
    /// Brushes in the platform's system colours.
    /// </summary>
    internal interface IPlatformBrushes
    {
        AxBrush ControlText { get; }
        AxBrush Highlight { get; }
    }
}
