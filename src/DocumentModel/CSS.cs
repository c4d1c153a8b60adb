using System.Collections.Generic;
using Quaratia.Platform.Drawing;

namespace Quaratia.DocumentModel
{
    /// <summary>
    /// Style values for the generated pages' scripts.
    /// </summary>
    internal static class CSS
    {
        /// <summary>
        /// The text properties a state style (such as the mouse-over style) overrides, as CSS
        /// property names and values, for the script that applies the state. Properties the state
        /// does not override are left out, so the widget keeps its own. A grayscale page style
        /// greys the text colour as it does on the page.
        /// </summary>
        public static Dictionary<string, string> GetJavaScriptTextStyleValues(PageStyle pageStyle, WidgetStyle style)
        {
            var values = new Dictionary<string, string>();
            if (style.FontNameProp.Overridden)
                values.Add("font-family", "'" + style.FontName + "'");
            if (style.FontSizeProp.Overridden)
                values.Add("font-size", style.FontSize.GetHtmlFontSize(false, pageStyle.ParentDocument.DocumentBaseDPI));
            if (style.BoldProp.Overridden)
                values.Add("font-weight", style.Bold ? "bold" : "normal");
            if (style.ItalicProp.Overridden)
                values.Add("font-style", style.Italic ? "italic" : "normal");
            if (style.UnderlineProp.Overridden)
                values.Add("text-decoration", style.Underline ? "underline" : "none");
            var solidFill = style.ForeGroundFill as SolidFill;
            if (style.ForeGroundFillProp.Overridden && solidFill != null)
            {
                AxColor color = solidFill.Color.GetSaturatedColor(pageStyle.ColorSaturation);
                values.Add("color", string.Format("#{0:X2}{1:X2}{2:X2}", color.R, color.G, color.B));
            }
            return values;
        }
    }
}
