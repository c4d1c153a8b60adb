using System.Runtime.InteropServices;

namespace Quaratia.Platform.Win32.Drawing.Theme.XP
{
    /// <summary>
    /// Visual style variant of the XP theme. Unknown is the fallback for any style that matches
    /// none of the three named ones.
    /// </summary>
    internal enum XPThemeType
    {
        /// <summary>
        /// The visual style is the default "blue" theme.
        /// </summary>
        [ComVisibleAttribute(true)]
        NormalColor,
        /// <summary>
        /// The visual style is the "silver" theme used on some portable devices.
        /// </summary>
        [ComVisibleAttribute(true)]
        Homestead,
        /// <summary>
        /// The visual style is the metallic theme used on some portable devices.
        /// </summary>
        [ComVisibleAttribute(true)]
        Metallic,
        /// <summary>
        /// The visual style is some third-party theme.  Or a homebrew theme that isn't any
        /// of the above themes.
        /// </summary>
        [ComVisibleAttribute(true)]
        Unknown
    }
}
