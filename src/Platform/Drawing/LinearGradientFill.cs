using System.Linq;

namespace Quaratia.Platform.Drawing
{
    class LinearGradientFill : GradientFill
    {
        /// <summary>
        /// In degrees: 0 runs left to right, 90 top to bottom.
        /// </summary>
        public float FillAngle { get; set; }

        /// <summary>
        /// The gradient spans the given rectangle.
        /// </summary>
        public override AxBrush GetBrush(AxRectangleF rect)
        {
            return new AxLinearGradientBrush { FillAngle = FillAngle, Rectangle = rect, Stops = Stops.ToList() };
        }

        /// <summary>
        /// True when every stop has zero alpha, and so also when there are no stops.
        /// </summary>
        public override bool IsTransparent
        {
            get { return Stops.All(stop => stop.StopColor.A == 0); }
        }

        public override object Clone()
        {
            return new LinearGradientFill { FillAngle = FillAngle, Stops = Stops.Select(stop => stop.DeepCopy()).ToList() };
        }

        public override bool Equals(object obj)
        {
            var other = obj as LinearGradientFill;
            return other != null && FillAngle == other.FillAngle &&
                   Stops.Select(stop => new { stop.OffsetFraction, stop.StopColor }).SequenceEqual(other.Stops.Select(stop => new { stop.OffsetFraction, stop.StopColor }));
        }

        public override int GetHashCode()
        {
            return FillAngle.GetHashCode();
        }
    }
}
