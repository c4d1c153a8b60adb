using System.Globalization;

namespace Quaratia.DocumentModel
{
    /// <summary>
    /// Writes style values for HTML.
    /// </summary>
    internal static class StylePropExtensions
    {
        /// <summary>
        /// A font size (or line spacing) of the model as a CSS length. The size is in points at the
        /// given document DPI, so at the default 72 DPI a size of 13 is 13px. With usePoint the
        /// same length is given in points, 96 pixels being 72 points: 13 at 72 DPI gives 9.75pt.
        /// </summary>
        public static string GetHtmlFontSize(this float size, bool usePoint, float dpi)
        {
            float pixels = size * dpi / 72f;
            if (usePoint)
                return (pixels * 72f / 96f).ToString("0.##", CultureInfo.InvariantCulture) + "pt";
            return pixels.ToString("0.##", CultureInfo.InvariantCulture) + "px";
        }
    }
}
