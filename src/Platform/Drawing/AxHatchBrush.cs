/*
 * A brush that fills with a HatchStyle pattern in a foreground and a background colour. The
 * constructor sets all three values, and each has a private setter.
 */
using System.Drawing.Drawing2D;

namespace Quaratia.Platform.Drawing
{
    internal class AxHatchBrush : AxBrush
    {
        public AxHatchBrush(HatchStyle hatchStyle, AxColor foregroundColor, AxColor backgroundColor)
        {
            HatchStyle = hatchStyle;
            ForegroundColor = foregroundColor;
            BackgroundColor = backgroundColor;
        }

        public HatchStyle HatchStyle { get; private set; }
        public AxColor ForegroundColor { get; private set; }
        public AxColor BackgroundColor { get; private set; }
    }
}
