/*
 * Managed mirrors of Win32 rich edit, GDI and window-animation structures and constants, laid out
 * so they can cross platform invoke. The character-format types work as a set: CharFormatMasks
 * bits in CHARFORMAT2.dwMask choose which fields count, CharFormatEffects bits in dwEffects switch
 * the on/off attributes, and one CharFormatUnderlineFlags value goes in bUnderlineType.
 * BLENDFUNCTION with AlphaFlags describes an alpha blend, and AnimateFlags a window animation.
 * BkMode, CombineFlags and BrushStyles are plain GDI mode values.
 */
using System;
using System.Runtime.InteropServices;

namespace Quaratia.Win32Wrapper
{
    /// <summary>
    /// A character range held as two zero-based positions with the text between them; for example,
    /// cpMin 2 and cpMax 5 cover three characters.
    /// </summary>
    internal struct CHARRANGE
    {
        [ComVisibleAttribute(true)]
        public System.Int32 cpMin;
        [ComVisibleAttribute(true)]
        public System.Int32 cpMax;
    }

    /// <summary>
    /// Bits for CHARFORMAT2.dwMask. A set bit tells the rich edit control that the matching field
    /// or effect is valid, and attributes whose bit is clear are left as they are.
    /// </summary>
    [Flags]
    internal enum CharFormatMasks
    {
        [ComVisibleAttribute(true)]
        CFM_BOLD = 0x1,
        [ComVisibleAttribute(true)]
        CFM_ITALIC = 0x2,
        [ComVisibleAttribute(true)]
        CFM_UNDERLINE = 0x4,
        [ComVisibleAttribute(true)]
        CFM_STRIKEOUT = 0x8,
        [ComVisibleAttribute(true)]
        CFM_PROTECTED = 0x0010,
        [ComVisibleAttribute(true)]
        CFM_LINK = 0x0020,
        /// <summary>
        /// The value 0x80000000 is larger than int.MaxValue, so the unchecked cast stores it as
        /// int.MinValue. It is still the top bit and combines with | like the others.
        /// </summary>
        [ComVisibleAttribute(true)]
        CFM_SIZE = unchecked((int)0x80000000),
        /// <summary>
        /// Makes crTextColor take effect, or CFE_AUTOCOLOR when that bit is set in dwEffects.
        /// </summary>
        [ComVisibleAttribute(true)]
        CFM_COLOR = 0x40000000,
        [ComVisibleAttribute(true)]
        CFM_FACE = 0x20000000,
        [ComVisibleAttribute(true)]
        CFM_OFFSET = 0x10000000,
        [ComVisibleAttribute(true)]
        CFM_CHARSET = 0x08000000,
        [ComVisibleAttribute(true)]
        CFM_BACKCOLOR = 0x04000000,
        [ComVisibleAttribute(true)]
        CFM_LCID = 0x02000000,
        /// <summary>
        /// Marks bUnderlineType as valid; CFM_UNDERLINE only switches plain underlining through
        /// dwEffects.
        /// </summary>
        [ComVisibleAttribute(true)]
        CFM_UNDERLINETYPE = 0x00800000,
        /// <summary>
        /// Marks wWeight as valid.
        /// </summary>
        [ComVisibleAttribute(true)]
        CFM_WEIGHT = 0x00400000,
        [ComVisibleAttribute(true)]
        CFM_SPACING = 0x00200000,
        [ComVisibleAttribute(true)]
        CFM_KERNING = 0x00100000,
        [ComVisibleAttribute(true)]
        CFM_STYLE = 0x00080000,
        [ComVisibleAttribute(true)]
        CFM_ANIMATION = 0x00040000,
        [ComVisibleAttribute(true)]
        CFM_REVAUTHOR = 0x00008000
    }

    /// <summary>
    /// Single values for bUnderlineType, not bit flags. Every value fits in one byte (the largest
    /// is 0xFF), so a cast to byte keeps it intact.
    /// </summary>
    internal enum CharFormatUnderlineFlags
    {
        [ComVisibleAttribute(true)]
        CFU_CF1UNDERLINE = 0xFF,
        [ComVisibleAttribute(true)]
        CFU_INVERT = 0xFE,
        [ComVisibleAttribute(true)]        
        CFU_UNDERLINETHICKLONGDASH = 18,
        [ComVisibleAttribute(true)]        
        CFU_UNDERLINETHICKDOTTED = 17,
        [ComVisibleAttribute(true)]        
        CFU_UNDERLINETHICKDASHDOTDOT = 16,
        [ComVisibleAttribute(true)]        
        CFU_UNDERLINETHICKDASHDOT = 15,
        [ComVisibleAttribute(true)]        
        CFU_UNDERLINETHICKDASH = 14,
        [ComVisibleAttribute(true)]        
        CFU_UNDERLINELONGDASH = 13,
        [ComVisibleAttribute(true)]        
        CFU_UNDERLINEHEAVYWAVE = 12,
        [ComVisibleAttribute(true)]        
        CFU_UNDERLINEDOUBLEWAVE = 11,
        [ComVisibleAttribute(true)]        
        CFU_UNDERLINEHAIRLINE = 10,
        [ComVisibleAttribute(true)]        
        CFU_UNDERLINETHICK = 9,
        [ComVisibleAttribute(true)]        
        CFU_UNDERLINEWAVE = 8,
        [ComVisibleAttribute(true)]        
        CFU_UNDERLINEDASHDOTDOT = 7,
        [ComVisibleAttribute(true)]        
        CFU_UNDERLINEDASHDOT = 6,
        [ComVisibleAttribute(true)]        
        CFU_UNDERLINEDASH = 5,
        [ComVisibleAttribute(true)]        
        CFU_UNDERLINEDOTTED = 4,
        [ComVisibleAttribute(true)]        
        CFU_UNDERLINEDOUBLE = 3,
        [ComVisibleAttribute(true)]        
        CFU_UNDERLINEWORD = 2,
        [ComVisibleAttribute(true)]        
        CFU_UNDERLINE = 1,
        [ComVisibleAttribute(true)]        
        CFU_UNDERLINENONE = 0
    }


    /// <summary>
    /// Bits for CHARFORMAT2.dwEffects. Each effect reuses its mask bit, so dwMask says which
    /// effects are being set and dwEffects says whether each is on. For example, dwMask 0x3 with
    /// dwEffects 0x1 makes text bold and not italic.
    /// </summary>
    internal enum CharFormatEffects
    {
        [ComVisibleAttribute(true)]
        CFE_BOLD = (int)CharFormatMasks.CFM_BOLD,
        [ComVisibleAttribute(true)]        
        CFE_ITALIC = (int)CharFormatMasks.CFM_ITALIC,
        [ComVisibleAttribute(true)]        
        CFE_UNDERLINE = (int)CharFormatMasks.CFM_UNDERLINE,
        [ComVisibleAttribute(true)]        
        CFE_STRIKEOUT = (int)CharFormatMasks.CFM_STRIKEOUT,
        [ComVisibleAttribute(true)]        
        CFE_PROTECTED = (int)CharFormatMasks.CFM_PROTECTED,
        [ComVisibleAttribute(true)]        
        CFE_LINK = (int)CharFormatMasks.CFM_LINK,
        /// <summary>
        /// Shares 0x40000000 with CFM_COLOR; in dwEffects it asks for the automatic text color
        /// instead of crTextColor.
        /// </summary>
        [ComVisibleAttribute(true)]        
        CFE_AUTOCOLOR = 0x40000000
    }

    /// <summary>
    /// Field-for-field mirror of the native CHARFORMAT2 that relies on the default sequential
    /// layout of C# structs, so the order of the fields must not change.
    /// </summary>
    internal struct CHARFORMAT2
    {
        /* Size of the structure */
        [ComVisibleAttribute(true)]
        public System.Int16 cbSize;
        /// <summary>
        /// cbSize and wPad1 together fill the four-byte size slot at the start of the native
        /// structure, so wPad1 must stay zero for the size to read correctly.
        /// </summary>
        [ComVisibleAttribute(true)]
        public System.Int16 wPad1;

        /* Mask and Effects */
        [ComVisibleAttribute(true)]
        public System.Int32 dwMask;
        /// <summary>
        /// Read together with dwMask: effect bits whose mask bit is clear are ignored.
        /// </summary>
        [ComVisibleAttribute(true)]
        public System.Int32 dwEffects;

        /// <summary>
        /// Given in twips. For example, 12-point text is 240, because 1440 twips per inch divided
        /// by 72 points per inch gives 20 twips per point.
        /// </summary>
        [ComVisibleAttribute(true)]
        public System.Int32 yHeight;       /* Height of characters */
        [ComVisibleAttribute(true)]
        public System.Int32 yOffset;       /* Baseline offset */
        /// <summary>
        /// A COLORREF laid out as 0x00BBGGRR, so pure red is 0x000000FF. It applies only when
        /// CFM_COLOR is in dwMask and CFE_AUTOCOLOR is clear.
        /// </summary>
        [ComVisibleAttribute(true)]
        public System.Int32 crTextColor;   /* Color of the text */
        [ComVisibleAttribute(true)]
        public System.Byte bCharSet;
        [ComVisibleAttribute(true)]
        public System.Byte bPitchAndFamily;
        /// <summary>
        /// ByValTStr places a fixed 32-character buffer inline instead of a pointer, so a face name
        /// must fit in it together with its terminating null.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
        [ComVisibleAttribute(true)]
        public string szFaceName;
        [ComVisibleAttribute(true)]
        public System.Int16 wPad2;           /* Padding to make structure DWORD aligned */

        /*
               Extended font attributes
               All sizes are measured in TWIPs
               - 1440 TWIPs to the inch
               - 567 TWIPs to a centimeter
        */
        [ComVisibleAttribute(true)]
        public System.Int16 wWeight;       /* Font weight (LOGFONT value) */
        [ComVisibleAttribute(true)]
        public System.Int16 sSpacing;      /* Amount to space between letters */
        /// <summary>
        /// Uses the same COLORREF layout as crTextColor and applies when CFM_BACKCOLOR is in
        /// dwMask.
        /// </summary>
        [ComVisibleAttribute(true)]
        public System.Int32 crBackColor;   /* Background color */
        [ComVisibleAttribute(true)]
        public System.Int32 lLCID;         /* Locale ID */
        [ComVisibleAttribute(true)]
        public System.Int32 dwReserved;    /* Reserved. Must be 0 */
        [ComVisibleAttribute(true)]
        public System.Int16 sStyle;        /* Style handle */
        [ComVisibleAttribute(true)]
        public System.Int16 wKerning;      /* Twip size above which to kern char pair */
        /// <summary>
        /// Takes a CharFormatUnderlineFlags value cast to byte, which is read when
        /// CFM_UNDERLINETYPE is in dwMask.
        /// </summary>
        [ComVisibleAttribute(true)]
        public System.Byte bUnderlineType; /* Underline type */
        [ComVisibleAttribute(true)]
        public System.Byte bAnimation;     /* Animated text like marching ants */
        [ComVisibleAttribute(true)]
        public System.Byte bRevAuthor;     /* Revision author index */
        [ComVisibleAttribute(true)]
        public System.Byte bReserved1;
    }    

    /// <summary>
    /// Backed by byte so a value casts straight into the byte fields of BLENDFUNCTION: AC_SRC_OVER
    /// goes in BlendOp and AC_SRC_ALPHA in AlphaFormat.
    /// </summary>
    internal enum AlphaFlags : byte
    {
        [ComVisibleAttribute(true)]
        AC_SRC_OVER = 0x00,
        [ComVisibleAttribute(true)]
        AC_SRC_ALPHA = 0x01
    }

    /// <summary>
    /// Distinct bits combined with |; for example, AW_SLIDE | AW_HOR_POSITIVE is 0x00040001, a
    /// slide from left to right.
    /// </summary>
    internal enum AnimateFlags
    {
        [ComVisibleAttribute(true)]
        AW_HOR_POSITIVE = 0x00000001,
        [ComVisibleAttribute(true)]
        AW_HOR_NEGATIVE = 0x00000002,
        [ComVisibleAttribute(true)]
        AW_VER_POSITIVE = 0x00000004,
        [ComVisibleAttribute(true)]
        AW_VER_NEGATIVE = 0x00000008,
        [ComVisibleAttribute(true)]
        AW_CENTER = 0x00000010,
        [ComVisibleAttribute(true)]
        AW_HIDE = 0x00010000,
        [ComVisibleAttribute(true)]
        AW_ACTIVATE = 0x00020000,
        [ComVisibleAttribute(true)]
        AW_SLIDE = 0x00040000,
        [ComVisibleAttribute(true)]
        AW_BLEND = 0x00080000
    }

    /// <summary>
    /// Pack = 1 with four byte fields makes the struct exactly four bytes with no padding, matching
    /// the native BLENDFUNCTION that is passed by value.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal struct BLENDFUNCTION
    {
        /// <summary>
        /// Takes AlphaFlags.AC_SRC_OVER.
        /// </summary>
        [ComVisibleAttribute(true)]
        public byte BlendOp;
        /// <summary>
        /// Expected to stay zero.
        /// </summary>
        [ComVisibleAttribute(true)]
        public byte BlendFlags;
        /// <summary>
        /// Opacity applied to the whole source, from 0 (transparent) to 255 (opaque); for example,
        /// 128 draws the source about half visible.
        /// </summary>
        [ComVisibleAttribute(true)]
        public byte SourceConstantAlpha;
        /// <summary>
        /// Set to AC_SRC_ALPHA only when the source bitmap carries per-pixel alpha; otherwise 0.
        /// </summary>
        [ComVisibleAttribute(true)]
        public byte AlphaFormat;
    }

    /// <summary>
    /// BKMODE_LAST repeats OPAQUE's value 2 as the upper bound, so converting 2 back to a name can
    /// give either member.
    /// </summary>
    internal enum BkMode
    {
        [ComVisibleAttribute(true)]
        TRANSPARENT = 1,
        [ComVisibleAttribute(true)]
        OPAQUE = 2,
        [ComVisibleAttribute(true)]
        BKMODE_LAST = 2
    }

    /// <summary>
    /// How two regions merge into a destination: AND keeps the overlap, OR the union, XOR the union
    /// without the overlap, DIFF the first minus the second, and COPY a copy of the first.
    /// </summary>
    internal enum CombineFlags
    {
        [ComVisibleAttribute(true)]
        RGN_AND = 1,
        [ComVisibleAttribute(true)]
        RGN_OR = 2,
        [ComVisibleAttribute(true)]
        RGN_XOR = 3,
        [ComVisibleAttribute(true)]
        RGN_DIFF = 4,
        [ComVisibleAttribute(true)]
        RGN_COPY = 5
    }

    /// <summary>
    /// BS_NULL and BS_HOLLOW share the value 1, so both names give the same brush style, and
    /// formatting 1 as a name can show either.
    /// </summary>
    internal enum BrushStyles
    {
        /// <summary>
        /// solid brush
        /// </summary>
        [ComVisibleAttribute(true)]
        BS_SOLID = 0,
        /// <summary>
        /// null brush (= hollow brush)
        /// </summary>
        [ComVisibleAttribute(true)]
        BS_NULL = 1,
        /// <summary>
        /// hollow brush (= null brush)
        /// </summary>
        [ComVisibleAttribute(true)]
        BS_HOLLOW = 1,
        /// <summary>
        /// hatch brush
        /// </summary>
        [ComVisibleAttribute(true)]
        BS_HATCHED = 2,
        /// <summary>
        /// pattern brush defined by memory DC
        /// </summary>
        [ComVisibleAttribute(true)]
        BS_PATTERN = 3,
        /// <summary>
        /// <b>OS/2 only:</b> created indexed by brush
        /// </summary>
        [ComVisibleAttribute(true)]
        BS_INDEXED = 4,
        /// <summary>
        /// copy pattern brush defined by device-independent bitmap (DIB)
        /// </summary>
        [ComVisibleAttribute(true)]
        BS_DIBPATTERN = 5,
        /// <summary>
        /// <b>OS/2 only:</b> create PatReplaceColorPal brush for pattern defined by palettized DIB            
        /// </summary>
        [ComVisibleAttribute(true)]
        BS_DIBPATTERNPT = 6,
        /// <summary>
        /// pattern brush is a 16-bit DDB (device dependent bitmap) pattern
        /// </summary>
        [ComVisibleAttribute(true)]
        BS_PATTERN8X8 = 7,
        /// <summary>
        /// copy pattern brush is a 16-bit DIB (device independent bitmap) pattern
        /// </summary>
        [ComVisibleAttribute(true)]
        BS_DIBPATTERN8X8 = 8,
        /// <summary>
        /// invert extended dib monochrome brush
        /// </summary>
        [ComVisibleAttribute(true)]
        BS_MONOPATTERN = 9
    }
}
