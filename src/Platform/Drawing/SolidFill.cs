namespace Quaratia.Platform.Drawing
{
    public class SolidFill : Fill
    {
        public static readonly SolidFill Transparent = new SolidFill(AxColor.Transparent);

        public SolidFill(AxColor color)
        {
            Color = color;
        }

        public AxColor Color { get; private set; }

        public override AxBrush GetBrush(AxRectangleF rect)
        {
            return new AxSolidBrush(Color);
        }

        /// <summary>
        /// Only a zero alpha counts; a half transparent colour is not transparent.
        /// </summary>
        public override bool IsTransparent
        {
            get { return Color.A == 0; }
        }
    }
}
