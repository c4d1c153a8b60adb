/*
 * Common contract for wrappers around a native control object. It covers placement in a
 * NativeControlContainer, property syncing, forwarding of mouse-down and focus, graphics creation,
 * and an offset position and size.
 */
using System;
using Quaratia.Platform.Drawing;

namespace Quaratia.Platform.WindowlessControls
{
    internal interface INativeControlAdapter : IDisposable
    {
        object NativeControl { get; }
        NativeControlContainer NativeControlContainer { get; set; }
        void SyncNativeControlProperties();
        void OnAdded();
        AxColor BackColor { get; set; }
        void SendMouseDown(MouseEventArgs e);
        IGraphics CreateGraphics();
        void Focus();
        AxPointF OffsetPoint { get; set; }
        AxSizeF OffsetSize { get; set; }
    }
}
