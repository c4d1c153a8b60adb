/*
 * Font style flags that combine bitwise; Regular is zero, meaning no flag is set.
 */
namespace Quaratia.Platform.Drawing
{
    [System.Flags]
    public enum AxFontStyle
    {
        Regular = 0,
        Bold = 1,
        Italic = 2,
        Underline = 4,
        Strikeout = 8,
    }
}
