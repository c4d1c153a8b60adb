using Quaratia.Platform.Drawing;

namespace Quaratia.Platform.Theme
{
    /// <summary>
    /// What IControlPaint.DrawControl draws: the kind of control, its setting, size class and
    /// state, the rectangle to draw in and its text.
    /// </summary>
    internal class ControlPaintData
    {
        public ControlType ControlType { get; set; }
        public ControlContext Context { get; set; }
        public ControlSize ControlSize { get; set; }
        public ControlState State { get; set; }
        public AxRectangleF TargetRectangle { get; set; }
        public string Text { get; set; }
        public bool OverridesDefaultSize { get; set; }
    }
}
