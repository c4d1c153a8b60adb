/*
 * Container that creates windowless control hosts from a size and a dock style, optionally with a
 * back color and an opacity flag, and then shows, hides or queries the visibility of each host. It
 * also declares a SuspendLayout/ResumeLayout pair and holds the hosting provider.
 */
using System;
using Quaratia.Platform.Drawing;

namespace Quaratia.Platform.WindowlessControls
{
    internal interface IWindowlessHostContainer : IDisposable, IPlatformObject
    {
        void SuspendLayout();
        void ResumeLayout();
        WindowlessControlHost CreateWindowlessHost(AxSizeF size, AxDockStyle dockStyle);
        WindowlessControlHost CreateWindowlessHost(AxSizeF size, AxDockStyle dockStyle, AxColor? backColor, bool isOpaque);
        IWindowlessHostingProvider HostingProvider { get; set; }
        void SetHostVisibility(WindowlessControlHost host, bool visible);
        bool IsHostVisible(WindowlessControlHost host);
    }
}
