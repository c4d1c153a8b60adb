using System.Runtime.InteropServices;
using Quaratia.Platform.Controls;

namespace Quaratia.DocumentModel
{
    public static class StyleStateExtensions
    {
        /// <summary>
        /// The object's own style for Normal (its resolved style when flattened, else MyStyle) and
        /// its state style otherwise, which is null when the state has none.
        /// </summary>
        [ComVisible(true)]
        public static WidgetStyle GetStyle(this StyleState state, DiagramObject obj, bool flattened = true)
        {
            if (state == StyleState.Normal)
                return flattened ? obj.Style : obj.MyStyle;
            return obj[state];
        }

        /// <summary>
        /// The counterpart of GetStyle: for Normal a flattened style is set through Style, an
        /// unflattened one replaces MyStyle.
        /// </summary>
        [ComVisible(true)]
        public static void SetStyle(this StyleState state, DiagramObject obj, WidgetStyle style, bool flattened = true)
        {
            if (state == StyleState.Normal)
            {
                if (flattened)
                    obj.Style = style;
                else
                    obj.MyStyle = style;
            }
            else
                obj[state] = style;
        }

        /// <summary>
        /// The suffix that the generated HTML adds to a widget's script id for this state.
        /// </summary>
        [ComVisible(true)]
        public static string GetCSSName(this StyleState state)
        {
            switch (state)
            {
                case StyleState.MouseOver:
                    return "_mouseOver";
                case StyleState.MouseDown:
                    return "_mouseDown";
                case StyleState.Selected:
                    return "_selected";
                case StyleState.Disabled:
                    return "_disabled";
                default:
                    return "_original";
            }
        }

        /// <summary>
        /// Whether a widget with these capabilities may have a style for the state; Normal always.
        /// </summary>
        [ComVisible(true)]
        public static bool GetAllowed(this StyleState state, TextEditCapabilities capabilities)
        {
            switch (state)
            {
                case StyleState.MouseOver:
                    return TextEditCapabilitiesFunctions.MouseOver(capabilities);
                case StyleState.MouseDown:
                    return TextEditCapabilitiesFunctions.MouseDown(capabilities);
                case StyleState.Selected:
                    return TextEditCapabilitiesFunctions.Selected(capabilities);
                case StyleState.Disabled:
                    return TextEditCapabilitiesFunctions.Disabled(capabilities);
                default:
                    return true;
            }
        }
    }
}
