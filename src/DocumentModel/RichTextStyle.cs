using Quaratia.Constants;
using Quaratia.Platform;
using Quaratia.Platform.Drawing;

namespace Quaratia.DocumentModel
{
    public class RichTextStyle : WidgetStyle
    {
        public RichTextStyle() { }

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
        protected override void Initialize()
        {
            // Registers every text prop with its default: black, centred, no line spacing and no
            // bullets.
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
    }
}
