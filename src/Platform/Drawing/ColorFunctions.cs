namespace Quaratia.Platform.Drawing
{
    internal static partial class ColorFunctions
    {
        private static readonly AxColor[] _DebugColors = { AxColor.Red, AxColor.Green, AxColor.Blue, AxColor.Orange, AxColor.Purple, AxColor.Teal };
        private static int _NextDebugColor;

        /// <summary>
        /// The layout panels' debug grid lines take one colour after another from a short cycle,
        /// so that neighbouring panels can be told apart.
        /// </summary>
        public static AxColor GetNextDebugColor()
        {
            AxColor color = _DebugColors[_NextDebugColor];
            _NextDebugColor = (_NextDebugColor + 1) % _DebugColors.Length;
            return color;
        }
    }
}
