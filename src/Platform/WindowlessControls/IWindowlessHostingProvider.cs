/*
 * Host-side services: showing a context menu over a rectangle and processing command keys. The
 * resetMenu parameter defaults to false.
 */
using Quaratia.Platform.Drawing;
using Quaratia.Constants;
using Quaratia.Platform.Component.Menus;

namespace Quaratia.Platform.WindowlessControls
{
    internal interface IWindowlessHostingProvider
    {
        void ShowContextMenu(ContextMenu menu, AxRectangleF rect, bool resetMenu = false);
        bool ProcessCommandKey(AxKeys key);
    }
}
