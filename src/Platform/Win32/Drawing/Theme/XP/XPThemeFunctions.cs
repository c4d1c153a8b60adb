using System.Text;
using Quaratia.Win32Wrapper;

namespace Quaratia.Platform.Win32.Drawing.Theme.XP
{
    /// <summary>
    /// Reads which variant of the XP visual style is in use.
    /// </summary>
    internal class XPThemeFunctions
    {
        const int MAX_NAME_CHARS = 260;

        private XPThemeFunctions()
        {
        }

        /// <summary>
        /// The colour scheme name of the current visual style; Unknown when no theme is active or
        /// the scheme is none of the three named ones.
        /// </summary>
        public static XPThemeType ThemeType
        {
            get
            {
                if (!UxTheme.IsThemeActive())
                    return XPThemeType.Unknown;

                // The call writes its names into the buffers.
                StringBuilder fileName = new StringBuilder(MAX_NAME_CHARS);
                StringBuilder colorName = new StringBuilder(MAX_NAME_CHARS);
                StringBuilder sizeName = new StringBuilder(MAX_NAME_CHARS);
                UxTheme.GetCurrentThemeName(fileName, MAX_NAME_CHARS, colorName, MAX_NAME_CHARS, sizeName, MAX_NAME_CHARS);

                switch (colorName.ToString().ToLowerInvariant())
                {
                    case "normalcolor":
                        return XPThemeType.NormalColor;
                    case "homestead":
                        return XPThemeType.Homestead;
                    case "metallic":
                        return XPThemeType.Metallic;
                    default:
                        return XPThemeType.Unknown;
                }
            }
        }
    }
}
