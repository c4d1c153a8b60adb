/*
 * Gives names to Rich Edit control message codes. Each code is a fixed offset added to WM.USER, so
 * every member's numeric value depends on that one base. The enum declares no underlying type, so
 * it is int-backed, and a member gives its message code through a cast to int. Every initializer
 * is a constant expression, so WM.USER must be a compile-time constant and all values are fixed at
 * build time. Members are listed in rising offset order, from +37 to +244, and some runs have gaps
 * between them.
 */
using System.Runtime.InteropServices;

namespace Quaratia.Win32Wrapper
{
    /// <summary>
    /// Enumeration of the possible WndProc values for all available 
    /// Rich Edit Controls. Descriptions of each message can be found
    /// at http://msdn.microsoft.com/en-us/library/bb774284\(VS.85\).aspx.
    /// </summary>
    internal enum RichEditMessages
    {
        /// <summary>
        /// The enum itself carries no attribute, so ComVisibleAttribute(true) is written on each
        /// member one at a time, and a new member needs it added explicitly. The first three
        /// members take the consecutive offsets +37, +38 and +39.
        /// </summary>
        [ComVisibleAttribute(true)]
        EM_GETLIMITTEXT = (WM.USER + 37),
        [ComVisibleAttribute(true)]
        EM_POSFROMCHAR = (WM.USER + 38),
        [ComVisibleAttribute(true)]
        EM_CHARFROMPOS = (WM.USER + 39),

        /// <summary>
        /// The offsets jump from +39 to +49, so +40 through +48 have no name in this enum.
        /// Enum.IsDefined returns false for those codes, and ToString on them gives the bare
        /// number.
        /// </summary>
        [ComVisibleAttribute(true)]
        EM_SCROLLCARET = (WM.USER + 49),

        [ComVisibleAttribute(true)]
        EM_CANPASTE = (WM.USER + 50),

        [ComVisibleAttribute(true)]
        EM_DISPLAYBAND = (WM.USER + 51),

        [ComVisibleAttribute(true)]
        EM_EXGETSEL = (WM.USER + 52),

        [ComVisibleAttribute(true)]
        EM_EXLIMITTEXT = (WM.USER + 53),

        [ComVisibleAttribute(true)]
        EM_EXLINEFROMCHAR = (WM.USER + 54),

        /// <summary>
        /// EM_EXSETSEL is at +55 and EM_GETLIMITTEXT is at +37, so their codes always differ by 18,
        /// whatever value WM.USER has.
        /// </summary>
        [ComVisibleAttribute(true)]
        EM_EXSETSEL = (WM.USER + 55),

        [ComVisibleAttribute(true)]
        EM_FINDTEXT = (WM.USER + 56),

        [ComVisibleAttribute(true)]
        EM_FORMATRANGE = (WM.USER + 57),

        [ComVisibleAttribute(true)]
        EM_GETCHARFORMAT = (WM.USER + 58),

        [ComVisibleAttribute(true)]
        EM_GETEVENTMASK = (WM.USER + 59),

        [ComVisibleAttribute(true)]
        EM_GETOLEINTERFACE = (WM.USER + 60),

        [ComVisibleAttribute(true)]
        EM_GETPARAFORMAT = (WM.USER + 61),

        [ComVisibleAttribute(true)]
        EM_GETSELTEXT = (WM.USER + 62),

        [ComVisibleAttribute(true)]
        EM_HIDESELECTION = (WM.USER + 63),

        [ComVisibleAttribute(true)]
        EM_PASTESPECIAL = (WM.USER + 64),

        [ComVisibleAttribute(true)]
        EM_REQUESTRESIZE = (WM.USER + 65),

        [ComVisibleAttribute(true)]
        EM_SELECTIONTYPE = (WM.USER + 66),

        [ComVisibleAttribute(true)]
        EM_SETBKGNDCOLOR = (WM.USER + 67),

        [ComVisibleAttribute(true)]
        EM_SETCHARFORMAT = (WM.USER + 68),

        [ComVisibleAttribute(true)]
        EM_SETEVENTMASK = (WM.USER + 69),

        [ComVisibleAttribute(true)]
        EM_SETOLECALLBACK = (WM.USER + 70),

        [ComVisibleAttribute(true)]
        EM_SETPARAFORMAT = (WM.USER + 71),

        [ComVisibleAttribute(true)]
        EM_SETTARGETDEVICE = (WM.USER + 72),

        [ComVisibleAttribute(true)]
        EM_STREAMIN = (WM.USER + 73),

        [ComVisibleAttribute(true)]
        EM_STREAMOUT = (WM.USER + 74),

        [ComVisibleAttribute(true)]
        EM_GETTEXTRANGE = (WM.USER + 75),

        [ComVisibleAttribute(true)]
        EM_FINDWORDBREAK = (WM.USER + 76),

        [ComVisibleAttribute(true)]
        EM_SETOPTIONS = (WM.USER + 77),

        [ComVisibleAttribute(true)]
        EM_GETOPTIONS = (WM.USER + 78),

        [ComVisibleAttribute(true)]
        EM_FINDTEXTEX = (WM.USER + 79),

        [ComVisibleAttribute(true)]
        EM_GETWORDBREAKPROCEX = (WM.USER + 80),

        [ComVisibleAttribute(true)]
        EM_SETWORDBREAKPROCEX = (WM.USER + 81),

        [ComVisibleAttribute(true)]
        EM_SETUNDOLIMIT = (WM.USER + 82),

        /// <summary>
        /// Offset +83 is skipped between EM_SETUNDOLIMIT (+82) and EM_REDO (+84). C# lets two enum
        /// members share a value without any warning, so a member added here must be checked
        /// against the existing offsets by hand.
        /// </summary>
        [ComVisibleAttribute(true)]
        EM_REDO = (WM.USER + 84),

        [ComVisibleAttribute(true)]
        EM_CANREDO = (WM.USER + 85),

        [ComVisibleAttribute(true)]
        EM_GETUNDONAME = (WM.USER + 86),

        [ComVisibleAttribute(true)]
        EM_GETREDONAME = (WM.USER + 87),

        [ComVisibleAttribute(true)]
        EM_STOPGROUPTYPING = (WM.USER + 88),

        [ComVisibleAttribute(true)]
        EM_SETTEXTMODE = (WM.USER + 89),

        [ComVisibleAttribute(true)]
        EM_GETTEXTMODE = (WM.USER + 90),

        [ComVisibleAttribute(true)]
        EM_AUTOURLDETECT = (WM.USER + 91),

        [ComVisibleAttribute(true)]
        EM_GETAUTOURLDETECT = (WM.USER + 92),

        [ComVisibleAttribute(true)]
        EM_SETPALETTE = (WM.USER + 93),

        [ComVisibleAttribute(true)]
        EM_GETTEXTEX = (WM.USER + 94),

        [ComVisibleAttribute(true)]
        EM_GETTEXTLENGTHEX = (WM.USER + 95),

        [ComVisibleAttribute(true)]
        EM_SHOWSCROLLBAR = (WM.USER + 96),

        [ComVisibleAttribute(true)]
        EM_SETTEXTEX = (WM.USER + 97),

        /// <summary>
        /// The sequence jumps from EM_SETTEXTEX at +97 to +100, so +98 and +99 have no member.
        /// </summary>
        [ComVisibleAttribute(true)]
        EM_SETPUNCTUATION = (WM.USER + 100),

        [ComVisibleAttribute(true)]
        EM_GETPUNCTUATION = (WM.USER + 101),

        [ComVisibleAttribute(true)]
        EM_SETWORDWRAPMODE = (WM.USER + 102),

        [ComVisibleAttribute(true)]
        EM_GETWORDWRAPMODE = (WM.USER + 103),

        [ComVisibleAttribute(true)]
        EM_SETIMECOLOR = (WM.USER + 104),

        [ComVisibleAttribute(true)]
        EM_GETIMECOLOR = (WM.USER + 105),

        [ComVisibleAttribute(true)]
        EM_SETIMEOPTIONS = (WM.USER + 106),

        [ComVisibleAttribute(true)]
        EM_GETIMEOPTIONS = (WM.USER + 107),

        [ComVisibleAttribute(true)]
        EM_CONVPOSITION = (WM.USER + 108),

        /// <summary>
        /// After EM_CONVPOSITION at +108 the next offset is +120, which leaves the eleven values
        /// +109 through +119 unnamed.
        /// </summary>
        [ComVisibleAttribute(true)]
        EM_SETLANGOPTIONS = (WM.USER + 120),

        [ComVisibleAttribute(true)]
        EM_GETLANGOPTIONS = (WM.USER + 121),

        [ComVisibleAttribute(true)]
        EM_GETIMECOMPMODE = (WM.USER + 122),

        /// <summary>
        /// EM_FINDTEXTW (+123) and EM_FINDTEXTEXW (+124) are members separate from EM_FINDTEXT
        /// (+56) and EM_FINDTEXTEX (+79). Picking the wrong one of these similar names sends a
        /// different numeric code.
        /// </summary>
        [ComVisibleAttribute(true)]
        EM_FINDTEXTW = (WM.USER + 123),

        [ComVisibleAttribute(true)]
        EM_FINDTEXTEXW = (WM.USER + 124),

        [ComVisibleAttribute(true)]
        EM_RECONVERSION = (WM.USER + 125),

        [ComVisibleAttribute(true)]
        EM_SETIMEMODEBIAS = (WM.USER + 126),

        [ComVisibleAttribute(true)]
        EM_GETIMEMODEBIAS = (WM.USER + 127),

        /// <summary>
        /// Offsets jump here from +127 to +200, which is the widest gap in the enum, with 72
        /// unnamed values from +128 to +199.
        /// </summary>
        [ComVisibleAttribute(true)]
        EM_SETBIDIOPTIONS = (WM.USER + 200),

        [ComVisibleAttribute(true)]
        EM_GETBIDIOPTIONS = (WM.USER + 201),

        [ComVisibleAttribute(true)]
        EM_SETTYPOGRAPHYOPTIONS = (WM.USER + 202),

        [ComVisibleAttribute(true)]
        EM_GETTYPOGRAPHYOPTIONS = (WM.USER + 203),

        [ComVisibleAttribute(true)]
        EM_SETEDITSTYLE = (WM.USER + 204),

        [ComVisibleAttribute(true)]
        EM_GETEDITSTYLE = (WM.USER + 205),

        /// <summary>
        /// Offsets +206 through +219 have no member, and EM_OUTLINE starts a new consecutive run at
        /// +220.
        /// </summary>
        [ComVisibleAttribute(true)]
        EM_OUTLINE = (WM.USER + 220),

        [ComVisibleAttribute(true)]
        EM_GETSCROLLPOS = (WM.USER + 221),

        [ComVisibleAttribute(true)]
        EM_SETSCROLLPOS = (WM.USER + 222),

        [ComVisibleAttribute(true)]
        EM_SETFONTSIZE = (WM.USER + 223),

        [ComVisibleAttribute(true)]
        EM_GETZOOM = (WM.USER + 224),

        [ComVisibleAttribute(true)]
        EM_SETZOOM = (WM.USER + 225),

        [ComVisibleAttribute(true)]
        EM_GETVIEWKIND = (WM.USER + 226),

        [ComVisibleAttribute(true)]
        EM_SETVIEWKIND = (WM.USER + 227),

        [ComVisibleAttribute(true)]
        EM_GETPAGE = (WM.USER + 228),

        [ComVisibleAttribute(true)]
        EM_SETPAGE = (WM.USER + 229),

        [ComVisibleAttribute(true)]
        EM_GETHYPHENATEINFO = (WM.USER + 230),

        [ComVisibleAttribute(true)]
        EM_SETHYPHENATEINFO = (WM.USER + 231),

        /// <summary>
        /// Offsets +232 to +234 are unused, so EM_GETPAGEROTATE at +235 comes straight after
        /// EM_SETHYPHENATEINFO at +231.
        /// </summary>
        [ComVisibleAttribute(true)]
        EM_GETPAGEROTATE = (WM.USER + 235),

        [ComVisibleAttribute(true)]
        EM_SETPAGEROTATE = (WM.USER + 236),

        [ComVisibleAttribute(true)]
        EM_GETCTFMODEBIAS = (WM.USER + 237),

        [ComVisibleAttribute(true)]
        EM_SETCTFMODEBIAS = (WM.USER + 238),

        /// <summary>
        /// Offset +239 is skipped between EM_SETCTFMODEBIAS (+238) and EM_GETCTFOPENSTATUS (+240).
        /// </summary>
        [ComVisibleAttribute(true)]
        EM_GETCTFOPENSTATUS = (WM.USER + 240),

        [ComVisibleAttribute(true)]
        EM_SETCTFOPENSTATUS = (WM.USER + 241),

        [ComVisibleAttribute(true)]
        EM_GETIMECOMPTEXT = (WM.USER + 242),

        [ComVisibleAttribute(true)]
        EM_ISIME = (WM.USER + 243),

        /// <summary>
        /// EM_GETIMEPROPERTY has the highest offset, +244, so it is the largest value in the enum.
        /// A member appended after it needs an offset above +244 to keep the rising order, and C#
        /// allows the trailing comma that follows it.
        /// </summary>
        [ComVisibleAttribute(true)]
        EM_GETIMEPROPERTY = (WM.USER + 244),
    }
}
