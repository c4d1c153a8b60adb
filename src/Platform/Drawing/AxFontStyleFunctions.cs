
/*
 * Extension methods that test an AxFontStyle value for single styles. The Bold, Italic, Underline
 * and Strikeout tests mask one flag, so they also succeed when other flags are set.
 */
namespace Quaratia.Platform.Drawing
{
  static class AxFontStyleFunctions
  {
    public static bool Regular( this AxFontStyle style )
    {
      // Compares the whole value instead of masking, so Regular combined with any other flag
      // returns false.
      return style == AxFontStyle.Regular;
    }

    public static bool Bold( this AxFontStyle style )
    {
      return ( style & AxFontStyle.Bold ) == AxFontStyle.Bold;
    }

    public static bool Italic( this AxFontStyle style )
    {
      return ( style & AxFontStyle.Italic ) == AxFontStyle.Italic;
    }

    public static bool Underline( this AxFontStyle style )
    {
      return ( style & AxFontStyle.Underline ) == AxFontStyle.Underline;
    }

    public static bool Strikeout( this AxFontStyle style )
    {
      return ( style & AxFontStyle.Strikeout ) == AxFontStyle.Strikeout;
    }
  }
}
