/*
 * Supplies a fixed palette of twelve colors for each of three theme rows, picking the row from the
 * XP theme type read once, when the class is first used. Each property looks up one entry in the
 * jagged table: the row comes from the theme type and the column from an enum position. The 24-bit
 * value is then turned into an opaque Color. Because the theme type is stored only in the static
 * constructor, every property reflects that same theme for the life of the process.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;

namespace Quaratia.Platform.Win32.Drawing.Theme.XP
{
    internal class Office2003Colors
    {
        #region "Data"

        /// <summary>
        /// Row index into the color table. Its integer value must be 0, 1 or 2, because only three
        /// rows exist; any other value makes every property getter throw IndexOutOfRangeException.
        /// </summary>
        private static XPThemeType _CurrentThemeType;
        /// <summary>
        /// Three rows of twelve 0xRRGGBB values. Row order must match the theme type's integer
        /// values, and column order must match the declaration order of XPThemeColors.
        /// </summary>
        private static readonly int[][] _OFFICE_COLORS;

        #endregion

        #region "Code"

        static Office2003Colors()
        {
            _CurrentThemeType = XPThemeFunctions.ThemeType;
            // Each row must keep exactly twelve entries. The last four columns hold the same
            // values in every row, so those four properties return the same color whatever the
            // theme.
            _OFFICE_COLORS = new[] { 
				new[] { 0xDDECFE, 0x81A9E2, 0x9EBEF5, 0xC3DAF9, 0x5987D6, 0x033893, 0x9EBEF5, 0x002D96, 0xFBE694, 0xEE9515, 0xF7DA7C, 0xE87F08 },
				new[] { 0xF4F7DE, 0xB7C691, 0xD9D9A7, 0xF2F0E4, 0xAFC082, 0x637A44, 0xD9D9A7, 0x608058, 0xFBE694, 0xEE9515, 0xF7DA7C, 0xE87F08 },
				new[] { 0xF3F4FA, 0x9997B5, 0xD7D7E5, 0xF3F3F7, 0xA8A7BF, 0x706F91, 0xD7D7E5, 0x7C7C94, 0xFBE694, 0xEE9515, 0xF7DA7C, 0xE87F08 }
			};
        }

        /// <summary>
        /// The private constructor blocks instances, since every member is static.
        /// </summary>
        private Office2003Colors()
        {
        }

        /// <summary>
        /// Member positions 0 through 11 serve as column indices. Adding or reordering a member
        /// means changing every row of the table to match.
        /// </summary>
        private enum XPThemeColors
        {
            [ComVisible(true)]
            BarBackColor1 = 0,
            [ComVisible(true)]
            BarBackColor2,
            [ComVisible(true)]
            DockBackColor1,
            [ComVisible(true)]
            DockBackColor2,
            [ComVisible(true)]
            DarkHeaderColor1,
            [ComVisible(true)]
            DarkHeaderColor2,
            [ComVisible(true)]
            LightBorder,
            [ComVisible(true)]
            DarkBorder,
            [ComVisible(true)]
            HighlightColor1,
            [ComVisible(true)]
            HighlightColor2,
            [ComVisible(true)]
            SelectedColor1,
            [ComVisible(true)]
            SelectedColor2
        }

        /// <summary>
        /// Adds an opaque alpha byte, for example 0xDDECFE + 0xFF000000L = 0xFFDDECFE as a long. In
        /// the default unchecked context the cast keeps the low 32 bits, giving Color A=255,
        /// R=0xDD, G=0xEC, B=0xFE. Inputs above 0xFFFFFF would carry into the alpha byte.
        /// </summary>
        private static Color FromRgb(int rgb)
            => System.Drawing.Color.FromArgb((int)(rgb + 0xFF000000L));

        [ComVisible(true)]

        public static Color BarBackColor1
        {
            [ComVisible(true)]
            get
            {
                // With theme value 0, this resolves to table[0][0], which is 0xDDECFE.
                return FromRgb(
                    _OFFICE_COLORS[Convert.ToInt32(_CurrentThemeType)][Convert.ToInt32(XPThemeColors.BarBackColor1)]);
            }
        }

        [ComVisible(true)]

        public static Color BarBackColor2
        {
            [ComVisible(true)]
            get
            {
                return FromRgb(
                    _OFFICE_COLORS[Convert.ToInt32(_CurrentThemeType)][Convert.ToInt32(XPThemeColors.BarBackColor2)]);
            }
        }

        [ComVisible(true)]

        public static Color DockBackColor1
        {
            [ComVisible(true)]
            get
            {
                // Column 2 of the current theme's row.
                return FromRgb(
                    _OFFICE_COLORS[Convert.ToInt32(_CurrentThemeType)][Convert.ToInt32(XPThemeColors.DockBackColor1)]);
            }
        }

        [ComVisible(true)]

        public static Color DockBackColor2
        {
            [ComVisible(true)]
            get
            {
                return FromRgb(
                    _OFFICE_COLORS[Convert.ToInt32(_CurrentThemeType)][Convert.ToInt32(XPThemeColors.DockBackColor2)]);
            }
        }

        [ComVisible(true)]

        public static Color DarkHeaderColor1
        {
            [ComVisible(true)]
            get
            {
                return FromRgb(
                    _OFFICE_COLORS[Convert.ToInt32(_CurrentThemeType)][Convert.ToInt32(XPThemeColors.DarkHeaderColor1)]);
            }
        }

        [ComVisible(true)]

        public static Color DarkHeaderColor2
        {
            [ComVisible(true)]
            get
            {
                // Column 5. It differs in each row, so the result depends on the theme.
                return
                    FromRgb(
                        _OFFICE_COLORS[Convert.ToInt32(_CurrentThemeType)][Convert.ToInt32(XPThemeColors.DarkHeaderColor2)]);
            }
        }

        [ComVisible(true)]

        public static Color LightBorder
        {
            [ComVisible(true)]
            get
            {
                return
                    FromRgb(
                        _OFFICE_COLORS[Convert.ToInt32(_CurrentThemeType)][Convert.ToInt32(XPThemeColors.LightBorder)]);
            }
        }

        [ComVisible(true)]

        public static Color DarkBorder
        {
            [ComVisible(true)]
            get
            {
                return
                    FromRgb(
                        _OFFICE_COLORS[Convert.ToInt32(_CurrentThemeType)][Convert.ToInt32(XPThemeColors.DarkBorder)]);
            }
        }

        [ComVisible(true)]

        public static Color HighlightColor1
        {
            [ComVisible(true)]
            get
            {
                // Column 8, which holds the same value in all three rows, so the theme has no
                // effect here.
                return
                    FromRgb(
                        _OFFICE_COLORS[Convert.ToInt32(_CurrentThemeType)][
                            Convert.ToInt32(XPThemeColors.HighlightColor1)]);
            }
        }

        [ComVisible(true)]

        public static Color HighlightColor2
        {
            [ComVisible(true)]
            get
            {
                return
                    FromRgb(
                        _OFFICE_COLORS[Convert.ToInt32(_CurrentThemeType)][
                            Convert.ToInt32(XPThemeColors.HighlightColor2)]);
            }
        }

        [ComVisible(true)]

        public static Color SelectedColor1
        {
            [ComVisible(true)]
            get
            {
                // Column 10 is also identical across rows.
                return
                    FromRgb(
                        _OFFICE_COLORS[Convert.ToInt32(_CurrentThemeType)][Convert.ToInt32(XPThemeColors.SelectedColor1)]);
            }
        }

        [ComVisible(true)]

        public static Color SelectedColor2
        {
            [ComVisible(true)]
            get
            {
                // Column 11 is the last index, so it relies on every row having twelve entries.
                return
                    FromRgb(
                        _OFFICE_COLORS[Convert.ToInt32(_CurrentThemeType)][Convert.ToInt32(XPThemeColors.SelectedColor2)]);
            }
        }

        #endregion
    }
}
