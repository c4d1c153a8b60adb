using System.Collections.Generic;

namespace Quaratia.Platform.Drawing
{
    internal class AxLinearGradientBrush : AxBrush
    {
        /// <summary>
        /// In degrees: 0 runs left to right, 90 top to bottom.
        /// </summary>
        public float FillAngle { get; set; }

        /// <summary>
        /// The area the gradient spans: its first stop lies at one edge and its last at the other.
        /// </summary>
        public AxRectangleF Rectangle { get; set; }

        public IEnumerable<GradientStop> Stops { get; set; }

        /// <summary>
        /// Moves the gradient's rectangle by the given offsets.
        /// </summary>
        public void TranslateTransform(float dx, float dy)
        {
            Rectangle = new AxRectangleF(Rectangle.X + dx, Rectangle.Y + dy, Rectangle.Width, Rectangle.Height);
        }
    }
}
