/*
 * Theme painting contract: it works out the rendered size of a control type for a context and size
 * class, draws a control from ControlPaintData, and draws text with a disabled look.
 */
using Quaratia.Platform.Drawing;

namespace Quaratia.Platform.Theme
{
    internal interface IControlPaint
    {
        AxSizeF GetControlRenderSizeForSize(ControlType control, ControlContext context, ControlSize conSize, AxSizeF size);
        void DrawControl(IGraphics gfx, ControlPaintData data);
        void DrawStringDisabled(IGraphics graphics, string text, AxFont font, AxColor color, AxRectangleF rectangle, AxStringFormat stringformat);
    }

}
