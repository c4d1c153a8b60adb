namespace Quaratia.DocumentModel
{
    using System.Runtime.InteropServices;

    /// <summary>
    /// Keys for style values; each member's summary names the type stored under it, and a reader
    /// casts to that type. Numbering starts at 1, so a default of 0 matches no member.
    /// ForeGroundFill reuses ColorPair, but only its fill is read, as the default font color.
    /// LinePattern and LineEnds are used for connectors.
    /// </summary>
    internal enum LegacyStyleProperty
    {
        /// <summary>
        /// Line color/alpha and fill color/alpha.
        /// Stored in instances of ColorPair.
        /// </summary>
        [ComVisible(true)]
        BorderFill = 1,

         /// <summary>
        /// Fill color/alpha.
        /// Stored in instances of Color.
        /// </summary>
        [ComVisible(true)]
        Fill = 2,

        /// <summary>
        /// Line width.
        /// Stored in integers.
        /// </summary>
        [ComVisible(true)]
        BorderWidth = 3,

        /// <summary>
        /// Vertical text alignment
        /// Stored in instances of VerticalAlignment.
        /// </summary>
        [ComVisible(true)]
        VerticalAlignment = 4,

        /// <summary>
        /// Horizontal text alignment.
        /// Stored in instances of HorizontalAlignment.
        /// </summary>
        [ComVisible(true)]
        HorizontalAlignment = 5,

        /// <summary>
        /// Font name.
        /// Stored in strings.
        /// </summary>
        [ComVisible(true)]
        FontName = 6,

        /// <summary>
        /// Font size.
        /// Stored in single-precision floating point numbers.
        /// </summary>
        [ComVisible(true)]
        FontSize = 7,

        /// <summary>
        /// Bold font
        /// Stored in boolean.
        /// </summary>
        [ComVisible(true)]
        Bold = 8,

        /// <summary>
        /// Italic font
        /// Stored in boolean.
        /// </summary>
        [ComVisible(true)]
        Italic = 9,

        /// <summary>
        /// Underlined font
        /// Stored in boolean.
        /// </summary>
        [ComVisible(true)]
        Underline = 10,

         /// <summary>
        /// Line color/alpha and fill color/alpha.  
        /// Just the fill is used, as well (Default font color)
        /// Stored in instances of ColorPair.
        /// </summary>
        [ComVisible(true)]
        ForeGroundFill = 11,

        /// <summary>
        /// Used for connectors to indicate which line pattern is applied (Solid, dashed, dotted, etc)
        /// </summary>
        [ComVisible(true)]
        LinePattern = 12,

        /// <summary>
        /// Used for connectors to indicate which line end styles are applied (Arrow, star, circle, etc)
        /// </summary>
        [ComVisible(true)]
        LineEnds = 13
    }
}
