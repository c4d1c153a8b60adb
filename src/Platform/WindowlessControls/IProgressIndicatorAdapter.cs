/*
 * Wrapper around a native progress indicator, with a double Value and a marquee switch.
 */
using System;
using Quaratia.Platform.Drawing;

namespace Quaratia.Platform.WindowlessControls
{
    internal interface IProgressIndicatorAdapter : INativeControlAdapter, IDisposable
    {
        double Value { get; set; }
        bool MarqueeStyle { get; set; }
    }
}
