/*
 * A fill of one colour; its brush ignores the rectangle it is given, and equality and hashing both
 * go by the colour alone, so equal fills hash alike.
 */
namespace Quaratia.Platform.Drawing
{
    public class SolidFill : Fill
    {
        /// <summary>
        /// Color can be set only by the constructor, so this shared instance never changes.
        /// </summary>
        public static readonly SolidFill Transparent = new SolidFill(AxColor.Transparent);

        public SolidFill(AxColor color)
        {
            Color = color;
        }

        public AxColor Color { get; private set; }

        public override AxBrush GetBrush(AxRectangleF rect)
        {
            // A new brush is made on each call.
            return new AxSolidBrush(Color);
        }

        /// <summary>
        /// Only a zero alpha counts; a half transparent colour is not transparent.
        /// </summary>
        public override bool IsTransparent
        {
            get { return Color.A == 0; }
        }

        public override object Clone()
        {
            return new SolidFill(Color);
        }

        public override bool Equals(object obj)
        {
            var other = obj as SolidFill;
            return other != null && Color.Equals(other.Color);
        }

        public override int GetHashCode()
        {
            return Color.GetHashCode();
        }
    }
}
