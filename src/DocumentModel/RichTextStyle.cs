/*
 * Describes a text style for rich text. It can be filled in from a single TextRun by copying that
 * run's font, emphasis, fill, alignment, list and spacing values, and it can be rendered as inline
 * CSS declarations through ToHtml.
 */
using Quaratia.Constants;
using Quaratia.Platform;
using Quaratia.Platform.Drawing;

namespace Quaratia.DocumentModel
{
    public class RichTextStyle : WidgetStyle
    {
        public RichTextStyle() { }

        /// <summary>
        /// Every value is copied from the run. Bulleted list and line spacing are set through their
        /// property objects rather than through direct setters.
        /// </summary>
        public RichTextStyle(TextRun run)
        {
            FontName = run.FontName;
            FontSize = run.FontSize;
            Bold = run.Bold;
            Italic = run.Italic;
            Underline = run.Underline;
            ForeGroundFill = run.ForeGroundFill;
            HorizontalAlignment = run.HorizontalAlignment;
            BulletedListProp.Value = run.BulletedList;
            LineSpacingProp.Value = run.LineSpacing;
        }
        /// <summary>
        /// Registers the defaults: the default font name and size, plain text with no bold, italic
        /// or underline, a black solid fill, centre alignment, line spacing 0 and no bullets.
        /// </summary>
        protected override void Initialize()
        {
            AddProp(new StyleProp<string>(Style.DEFAULT_FONT_NAME, StyleDefinitions.FONT_NAME, true));
            AddProp(new StyleProp<float>(DEFAULT_FONT_SIZE, StyleDefinitions.FONT_SIZE, true));
            AddProp(new StyleProp<bool>(false, StyleDefinitions.BOLD, true));
            AddProp(new StyleProp<bool>(false, StyleDefinitions.ITALIC, true));
            AddProp(new StyleProp<bool>(false, StyleDefinitions.UNDERLINE, true));
            AddProp(new FillStyleProp(new SolidFill(AxColor.Black), StyleDefinitions.FORE_GROUND_FILL));
            AddProp(new StyleProp<AxStringAlignment>(AxStringAlignment.Center, StyleDefinitions.HORIZONTAL_ALIGNMENT, true));
            AddProp(new StyleProp<float>(0, StyleDefinitions.LINE_SPACING, true));
            AddProp(new StyleProp<bool>(false, StyleDefinitions.BULLETED_LIST, true));
        }

        /// <summary>
        /// The text style as CSS declarations for a span: font, size, weight, slant, underline and
        /// colour. Only a solid fore-ground fill gives a colour.
        /// </summary>
        public string ToHtml(bool usePointForUnit, float dpi)
        {
            string html = "font-family:'" + FontName + "';" +
                "font-size:" + FontSize.GetHtmlFontSize(usePointForUnit, dpi) + ";" +
                "font-weight:" + (Bold ? "bold" : "normal") + ";" +
                "font-style:" + (Italic ? "italic" : "normal") + ";" +
                "text-decoration:" + (Underline ? "underline" : "none") + ";";
            var solidFill = ForeGroundFill as SolidFill;
            if (solidFill != null)
                html += string.Format("color:#{0:X2}{1:X2}{2:X2};", solidFill.Color.R, solidFill.Color.G, solidFill.Color.B);
            return html;
        }
    }
}
