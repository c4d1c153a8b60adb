namespace Quaratia.Platform.Drawing
{
    public class GradientStop
    {
        /// <summary>
        /// The offset runs from 0 at the start of the gradient to 1 at its end.
        /// </summary>
        public GradientStop(float offsetFraction, AxColor stopColor)
        {
            OffsetFraction = offsetFraction;
            StopColor = stopColor;
        }

        public float OffsetFraction { get; private set; }
        public AxColor StopColor { get; private set; }

        public GradientStop DeepCopy()
        {
            return new GradientStop(OffsetFraction, StopColor);
        }
    }
}
