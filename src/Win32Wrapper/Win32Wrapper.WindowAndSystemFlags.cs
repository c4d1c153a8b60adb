/*
 * Declares managed copies of Win32 constants and one structure for window placement, mouse
 * tracking, scrolling, layered windows, system parameters and rich edit formatting. Each enum's
 * underlying type fixes the width and sign of its values when they are cast for a native call.
 * Some enums are bit flags to be combined with OR, while others hold single codes that must not be
 * combined. The file holds only declarations and runs no native code.
 */
using System;
using System.Runtime.InteropServices;
using System.Security;

namespace Quaratia.Win32Wrapper
{
    /// <summary>
    /// Bit flags for the uFlags argument of SetWindowPos, which is an unsigned int. For example,
    /// SWP_NOSIZE | SWP_NOMOVE | SWP_NOZORDER | SWP_FRAMECHANGED gives 0x0027, which makes the
    /// frame recalculate without moving, resizing or restacking the window.
    /// </summary>
    internal enum SetWindowPosFlags : uint
    {
        /// <summary>
        /// The cx and cy size arguments are ignored when this bit is set.
        /// </summary>
        [ComVisible(true)]
        SWP_NOSIZE = 0x0001,
        /// <summary>
        /// The X and Y position arguments are ignored when this bit is set.
        /// </summary>
        [ComVisible(true)]
        SWP_NOMOVE = 0x0002,
        /// <summary>
        /// The hWndInsertAfter argument is ignored when this bit is set, so SetWindowPosZ values
        /// have no effect.
        /// </summary>
        [ComVisible(true)]
        SWP_NOZORDER = 0x0004,
        [ComVisible(true)]
        SWP_NOREDRAW = 0x0008,
        [ComVisible(true)]
        SWP_NOACTIVATE = 0x0010,

        [ComVisible(true)]
        SWP_FRAMECHANGED = 0x0020,  /* The frame changed: send WM_NCCALCSIZE */
        /// <summary>
        /// SWP_SHOWWINDOW and SWP_HIDEWINDOW ask for opposite results, so a call should pass at
        /// most one of them.
        /// </summary>
        [ComVisible(true)]
        SWP_SHOWWINDOW = 0x0040,
        [ComVisible(true)]
        SWP_HIDEWINDOW = 0x0080,
        [ComVisible(true)]
        SWP_NOCOPYBITS = 0x0100,
        [ComVisible(true)]
        SWP_NOOWNERZORDER = 0x0200,  /* Don't do owner Z ordering */
        [ComVisible(true)]
        SWP_NOSENDCHANGING = 0x0400,  /* Don't send WM_WINDOWPOSCHANGING */

        /// <summary>
        /// These aliases share bit values with earlier members. Enum.ToString on 0x0020 or 0x0200
        /// may therefore return either name.
        /// </summary>
        [ComVisible(true)]
        SWP_DRAWFRAME = SWP_FRAMECHANGED,
        [ComVisible(true)]
        SWP_NOREPOSITION = SWP_NOOWNERZORDER,

        /// <summary>
        /// No members are declared for bits 0x0800 and 0x1000. A cast still accepts them, because a
        /// C# enum holds any value of its underlying type.
        /// </summary>
        [ComVisible(true)]
        SWP_DEFERERASE = 0x2000,
        [ComVisible(true)]
        SWP_ASYNCWINDOWPOS = 0x4000
    }

    /// <summary>
    /// ShowWindow command codes, not flags, so pass exactly one per call. The underlying type is
    /// short, but every value lies between 0 and 11, so widening to the native int loses nothing.
    /// </summary>
    internal enum ShowWindowStyles : short
    {
        [ComVisible(true)]
        SW_HIDE = 0,
        [ComVisible(true)]
        SW_SHOWNORMAL = 1,
        /// <summary>
        /// SW_NORMAL is an alias of SW_SHOWNORMAL, both 1.
        /// </summary>
        [ComVisible(true)]
        SW_NORMAL = 1,
        [ComVisible(true)]
        SW_SHOWMINIMIZED = 2,
        [ComVisible(true)]
        SW_SHOWMAXIMIZED = 3,
        /// <summary>
        /// SW_MAXIMIZE is an alias of SW_SHOWMAXIMIZED, both 3.
        /// </summary>
        [ComVisible(true)]
        SW_MAXIMIZE = 3,
        [ComVisible(true)]
        SW_SHOWNOACTIVATE = 4,
        [ComVisible(true)]
        SW_SHOW = 5,
        [ComVisible(true)]
        SW_MINIMIZE = 6,
        [ComVisible(true)]
        SW_SHOWMINNOACTIVE = 7,
        [ComVisible(true)]
        SW_SHOWNA = 8,
        [ComVisible(true)]
        SW_RESTORE = 9,
        [ComVisible(true)]
        SW_SHOWDEFAULT = 10,
        [ComVisible(true)]
        SW_FORCEMINIMIZE = 11,
        /// <summary>
        /// SW_MAX equals the highest command (11, the same as SW_FORCEMINIMIZE). It is a bound for
        /// range checks, not a separate command.
        /// </summary>
        [ComVisible(true)]
        SW_MAX = 11
    }

    /// <summary>
    /// Sequential layout keeps the fields in declared order, matching the native TRACKMOUSEEVENT
    /// struct. Set cbSize to Marshal.SizeOf of this struct before the call. That is 16 bytes in a
    /// 32-bit process (four 4-byte fields) and 24 bytes in a 64-bit one (4 + 4 + 8 for hWnd + 4,
    /// padded to 8).
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct TRACKMOUSEEVENTS
    {
        // These are *U*INTS!!!!!
        [ComVisible(true)]
        public UInt32 cbSize;
        [ComVisible(true)]
        public UInt32 dwFlags;
        /// <summary>
        /// IntPtr follows the pointer width, and that is what changes the struct size between
        /// 32-bit and 64-bit processes.
        /// </summary>
        [ComVisible(true)]
        public IntPtr hWnd;
        /// <summary>
        /// The hover delay in milliseconds. It only matters when TME_HOVER is in dwFlags.
        /// </summary>
        [ComVisible(true)]
        public UInt32 dwHoverTime;
    }

    /// <summary>
    /// Values are ORed into TRACKMOUSEEVENTS.dwFlags. The underlying type must be uint because
    /// TME_CANCEL is 0x80000000, which is larger than int.MaxValue.
    /// </summary>
    internal enum TrackerEventFlags : uint
    {
        [ComVisible(true)]
        TME_HOVER = 0x00000001,
        [ComVisible(true)]
        TME_LEAVE = 0x00000002,
        /// <summary>
        /// With TME_QUERY, the struct is filled with the current tracking state instead of changing
        /// it.
        /// </summary>
        [ComVisible(true)]
        TME_QUERY = 0x40000000,
        /// <summary>
        /// Combine TME_CANCEL with TME_HOVER or TME_LEAVE to stop that kind of tracking, for
        /// example 0x80000002 to cancel leave tracking.
        /// </summary>
        [ComVisible(true)]
        TME_CANCEL = 0x80000000
    }

    /// <summary>
    /// Request codes found in the low word of wParam for WM_HSCROLL and WM_VSCROLL. Pairs that
    /// share a value are the vertical and horizontal names for one code, and the message tells
    /// which bar sent it. For example, wParam 0x00320005 has low word 5, which is SB_THUMBTRACK,
    /// and high word 0x32, which is position 50.
    /// </summary>
    internal enum ScrollBarCommands : int
    {
        [ComVisible(true)]
        SB_LINEUP = 0,
        [ComVisible(true)]
        SB_LINELEFT = 0,
        [ComVisible(true)]
        SB_LINEDOWN = 1,
        [ComVisible(true)]
        SB_LINERIGHT = 1,
        [ComVisible(true)]
        SB_PAGEUP = 2,
        [ComVisible(true)]
        SB_PAGELEFT = 2,
        [ComVisible(true)]
        SB_PAGEDOWN = 3,
        [ComVisible(true)]
        SB_PAGERIGHT = 3,
        /// <summary>
        /// SB_THUMBPOSITION comes once when the thumb is released, while SB_THUMBTRACK repeats
        /// during the drag. Both carry the position in the high word of wParam.
        /// </summary>
        [ComVisible(true)]
        SB_THUMBPOSITION = 4,
        [ComVisible(true)]
        SB_THUMBTRACK = 5,
        [ComVisible(true)]
        SB_TOP = 6,
        [ComVisible(true)]
        SB_LEFT = 6,
        [ComVisible(true)]
        SB_BOTTOM = 7,
        [ComVisible(true)]
        SB_RIGHT = 7,
        /// <summary>
        /// SB_ENDSCROLL arrives after a scroll ends and carries no position.
        /// </summary>
        [ComVisible(true)]
        SB_ENDSCROLL = 8
    }

    /// <summary>
    /// Flags for the dwFlags argument of UpdateLayeredWindow. ULW_COLORKEY makes the crKey colour
    /// transparent, ULW_ALPHA uses the blend function, and ULW_OPAQUE draws the window opaque.
    /// </summary>
    internal enum UpdateLayeredWindowsFlags : int
    {
        [ComVisible(true)]
        ULW_COLORKEY = 0x00000001,
        [ComVisible(true)]
        ULW_ALPHA = 0x00000002,
        [ComVisible(true)]
        ULW_OPAQUE = 0x00000004
    }

    /// <summary>
    /// Values for the hWndInsertAfter handle argument of SetWindowPos. Convert them with new
    /// IntPtr((int)value) so the negative values sign-extend. HWND_TOPMOST then becomes all
    /// one-bits in both 32-bit and 64-bit processes.
    /// </summary>
    internal enum SetWindowPosZ : int
    {
        [ComVisible(true)]
        HWND_TOP = 0,
        [ComVisible(true)]
        HWND_BOTTOM = 1,
        [ComVisible(true)]
        HWND_TOPMOST = -1,
        [ComVisible(true)]
        HWND_NOTOPMOST = -2
    }

    /// <summary>
    /// uiAction codes for SystemParametersInfo, one per call and never combined. What uiParam and
    /// pvParam must hold depends on the action, so each code needs its own argument setup.
    /// </summary>
    internal enum SPIActions : int
    {
        [ComVisible(true)]
        SPI_GETBEEP = 0x0001,
        [ComVisible(true)]
        SPI_SETBEEP = 0x0002,
        [ComVisible(true)]
        SPI_GETMOUSE = 0x0003,
        [ComVisible(true)]
        SPI_SETMOUSE = 0x0004,
        [ComVisible(true)]
        SPI_GETBORDER = 0x0005,
        [ComVisible(true)]
        SPI_SETBORDER = 0x0006,
        [ComVisible(true)]
        SPI_GETKEYBOARDSPEED = 0x000A,
        [ComVisible(true)]
        SPI_SETKEYBOARDSPEED = 0x000B,
        [ComVisible(true)]
        SPI_LANGDRIVER = 0x000C,
        [ComVisible(true)]
        SPI_ICONHORIZONTALSPACING = 0x000D,
        [ComVisible(true)]
        SPI_GETSCREENSAVETIMEOUT = 0x000E,
        [ComVisible(true)]
        SPI_SETSCREENSAVETIMEOUT = 0x000F,
        [ComVisible(true)]
        SPI_GETSCREENSAVEACTIVE = 0x0010,
        [ComVisible(true)]
        SPI_SETSCREENSAVEACTIVE = 0x0011,
        [ComVisible(true)]
        SPI_GETGRIDGRANULARITY = 0x0012,
        [ComVisible(true)]
        SPI_SETGRIDGRANULARITY = 0x0013,
        [ComVisible(true)]
        SPI_SETDESKWALLPAPER = 0x0014,
        [ComVisible(true)]
        SPI_SETDESKPATTERN = 0x0015,
        [ComVisible(true)]
        SPI_GETKEYBOARDDELAY = 0x0016,
        [ComVisible(true)]
        SPI_SETKEYBOARDDELAY = 0x0017,
        [ComVisible(true)]
        SPI_ICONVERTICALSPACING = 0x0018,
        [ComVisible(true)]
        SPI_GETICONTITLEWRAP = 0x0019,
        [ComVisible(true)]
        SPI_SETICONTITLEWRAP = 0x001A,
        [ComVisible(true)]
        SPI_GETMENUDROPALIGNMENT = 0x001B,
        [ComVisible(true)]
        SPI_SETMENUDROPALIGNMENT = 0x001C,
        [ComVisible(true)]
        SPI_SETDOUBLECLKWIDTH = 0x001D,
        [ComVisible(true)]
        SPI_SETDOUBLECLKHEIGHT = 0x001E,
        [ComVisible(true)]
        SPI_GETICONTITLELOGFONT = 0x001F,
        [ComVisible(true)]
        SPI_SETDOUBLECLICKTIME = 0x0020,
        [ComVisible(true)]
        SPI_SETMOUSEBUTTONSWAP = 0x0021,
        [ComVisible(true)]
        SPI_SETICONTITLELOGFONT = 0x0022,
        [ComVisible(true)]
        SPI_GETFASTTASKSWITCH = 0x0023,
        [ComVisible(true)]
        SPI_SETFASTTASKSWITCH = 0x0024,
        [ComVisible(true)]
        SPI_SETDRAGFULLWINDOWS = 0x0025,
        [ComVisible(true)]
        SPI_GETDRAGFULLWINDOWS = 0x0026,
        /// <summary>
        /// This action reads a NONCLIENTMETRICS structure, whose size member must be set before the
        /// call, like cbSize in TRACKMOUSEEVENTS.
        /// </summary>
        [ComVisible(true)]
        SPI_GETNONCLIENTMETRICS = 0x0029,
        [ComVisible(true)]
        SPI_SETNONCLIENTMETRICS = 0x002A,
        [ComVisible(true)]
        SPI_GETMINIMIZEDMETRICS = 0x002B,
        [ComVisible(true)]
        SPI_SETMINIMIZEDMETRICS = 0x002C,
        [ComVisible(true)]
        SPI_GETICONMETRICS = 0x002D,
        [ComVisible(true)]
        SPI_SETICONMETRICS = 0x002E,
        /// <summary>
        /// The order is reversed here: the SET code 0x002F comes before the GET code 0x0030, unlike
        /// most neighbouring pairs.
        /// </summary>
        [ComVisible(true)]
        SPI_SETWORKAREA = 0x002F,
        [ComVisible(true)]
        SPI_GETWORKAREA = 0x0030,
        [ComVisible(true)]
        SPI_SETPENWINDOWS = 0x0031,
        [ComVisible(true)]
        SPI_GETHIGHCONTRAST = 0x0042,
        [ComVisible(true)]
        SPI_SETHIGHCONTRAST = 0x0043,
        [ComVisible(true)]
        SPI_GETKEYBOARDPREF = 0x0044,
        [ComVisible(true)]
        SPI_SETKEYBOARDPREF = 0x0045,
        [ComVisible(true)]
        SPI_GETSCREENREADER = 0x0046,
        [ComVisible(true)]
        SPI_SETSCREENREADER = 0x0047,
        [ComVisible(true)]
        SPI_GETANIMATION = 0x0048,
        [ComVisible(true)]
        SPI_SETANIMATION = 0x0049,
        [ComVisible(true)]
        SPI_GETFONTSMOOTHING = 0x004A,
        [ComVisible(true)]
        SPI_SETFONTSMOOTHING = 0x004B,
        [ComVisible(true)]
        SPI_SETDRAGWIDTH = 0x004C,
        [ComVisible(true)]
        SPI_SETDRAGHEIGHT = 0x004D,
        [ComVisible(true)]
        SPI_SETHANDHELD = 0x004E,
        [ComVisible(true)]
        SPI_GETLOWPOWERTIMEOUT = 0x004F,
        [ComVisible(true)]
        SPI_GETPOWEROFFTIMEOUT = 0x0050,
        [ComVisible(true)]
        SPI_SETLOWPOWERTIMEOUT = 0x0051,
        [ComVisible(true)]
        SPI_SETPOWEROFFTIMEOUT = 0x0052,
        [ComVisible(true)]
        SPI_GETLOWPOWERACTIVE = 0x0053,
        [ComVisible(true)]
        SPI_GETPOWEROFFACTIVE = 0x0054,
        [ComVisible(true)]
        SPI_SETLOWPOWERACTIVE = 0x0055,
        [ComVisible(true)]
        SPI_SETPOWEROFFACTIVE = 0x0056,
        [ComVisible(true)]
        SPI_SETCURSORS = 0x0057,
        [ComVisible(true)]
        SPI_SETICONS = 0x0058,
        [ComVisible(true)]
        SPI_GETDEFAULTINPUTLANG = 0x0059,
        [ComVisible(true)]
        SPI_SETDEFAULTINPUTLANG = 0x005A,
        [ComVisible(true)]
        SPI_SETLANGTOGGLE = 0x005B,
        [ComVisible(true)]
        SPI_GETWINDOWSEXTENSION = 0x005C,
        [ComVisible(true)]
        SPI_SETMOUSETRAILS = 0x005D,
        [ComVisible(true)]
        SPI_GETMOUSETRAILS = 0x005E,
        /// <summary>
        /// Both names share 0x0061. Reading the flag uses the separate SPI_GETSCREENSAVERRUNNING,
        /// 0x0072.
        /// </summary>
        [ComVisible(true)]
        SPI_SETSCREENSAVERRUNNING = 0x0061,
        [ComVisible(true)]
        SPI_SCREENSAVERRUNNING = 0x0061,
        /// <summary>
        /// This block, 0x0032 to 0x0041, is declared after 0x0061. Declaration order has no effect
        /// because every member has an explicit value.
        /// </summary>
        [ComVisible(true)]
        SPI_GETFILTERKEYS = 0x0032,
        [ComVisible(true)]
        SPI_SETFILTERKEYS = 0x0033,
        [ComVisible(true)]
        SPI_GETTOGGLEKEYS = 0x0034,
        [ComVisible(true)]
        SPI_SETTOGGLEKEYS = 0x0035,
        [ComVisible(true)]
        SPI_GETMOUSEKEYS = 0x0036,
        [ComVisible(true)]
        SPI_SETMOUSEKEYS = 0x0037,
        [ComVisible(true)]
        SPI_GETSHOWSOUNDS = 0x0038,
        [ComVisible(true)]
        SPI_SETSHOWSOUNDS = 0x0039,
        [ComVisible(true)]
        SPI_GETSTICKYKEYS = 0x003A,
        [ComVisible(true)]
        SPI_SETSTICKYKEYS = 0x003B,
        [ComVisible(true)]
        SPI_GETACCESSTIMEOUT = 0x003C,
        [ComVisible(true)]
        SPI_SETACCESSTIMEOUT = 0x003D,
        [ComVisible(true)]
        SPI_GETSERIALKEYS = 0x003E,
        [ComVisible(true)]
        SPI_SETSERIALKEYS = 0x003F,
        [ComVisible(true)]
        SPI_GETSOUNDSENTRY = 0x0040,
        [ComVisible(true)]
        SPI_SETSOUNDSENTRY = 0x0041,
        [ComVisible(true)]
        SPI_GETSNAPTODEFBUTTON = 0x005F,
        [ComVisible(true)]
        SPI_SETSNAPTODEFBUTTON = 0x0060,
        [ComVisible(true)]
        SPI_GETMOUSEHOVERWIDTH = 0x0062,
        [ComVisible(true)]
        SPI_SETMOUSEHOVERWIDTH = 0x0063,
        [ComVisible(true)]
        SPI_GETMOUSEHOVERHEIGHT = 0x0064,
        [ComVisible(true)]
        SPI_SETMOUSEHOVERHEIGHT = 0x0065,
        [ComVisible(true)]
        SPI_GETMOUSEHOVERTIME = 0x0066,
        [ComVisible(true)]
        SPI_SETMOUSEHOVERTIME = 0x0067,
        [ComVisible(true)]
        SPI_GETWHEELSCROLLLINES = 0x0068,
        [ComVisible(true)]
        SPI_SETWHEELSCROLLLINES = 0x0069,
        [ComVisible(true)]
        SPI_GETMENUSHOWDELAY = 0x006A,
        [ComVisible(true)]
        SPI_SETMENUSHOWDELAY = 0x006B,
        [ComVisible(true)]
        SPI_GETSHOWIMEUI = 0x006E,
        [ComVisible(true)]
        SPI_SETSHOWIMEUI = 0x006F,
        [ComVisible(true)]
        SPI_GETMOUSESPEED = 0x0070,
        [ComVisible(true)]
        SPI_SETMOUSESPEED = 0x0071,
        [ComVisible(true)]
        SPI_GETSCREENSAVERRUNNING = 0x0072,
        [ComVisible(true)]
        SPI_GETDESKWALLPAPER = 0x0073,
        /// <summary>
        /// In the 0x1000 range, each GET code is even and its SET code is the next odd value, for
        /// example 0x1002 and 0x1003 for menu animation.
        /// </summary>
        [ComVisible(true)]
        SPI_GETACTIVEWINDOWTRACKING = 0x1000,
        [ComVisible(true)]
        SPI_SETACTIVEWINDOWTRACKING = 0x1001,
        [ComVisible(true)]
        SPI_GETMENUANIMATION = 0x1002,
        [ComVisible(true)]
        SPI_SETMENUANIMATION = 0x1003,
        [ComVisible(true)]
        SPI_GETCOMBOBOXANIMATION = 0x1004,
        [ComVisible(true)]
        SPI_SETCOMBOBOXANIMATION = 0x1005,
        [ComVisible(true)]
        SPI_GETLISTBOXSMOOTHSCROLLING = 0x1006,
        [ComVisible(true)]
        SPI_SETLISTBOXSMOOTHSCROLLING = 0x1007,
        [ComVisible(true)]
        SPI_GETGRADIENTCAPTIONS = 0x1008,
        [ComVisible(true)]
        SPI_SETGRADIENTCAPTIONS = 0x1009,
        [ComVisible(true)]
        SPI_GETKEYBOARDCUES = 0x100A,
        [ComVisible(true)]
        SPI_SETKEYBOARDCUES = 0x100B,
        /// <summary>
        /// These share 0x100A and 0x100B with the keyboard cue members, so a value converted back
        /// to a name may come out as either.
        /// </summary>
        [ComVisible(true)]
        SPI_GETMENUUNDERLINES = 0x100A,
        [ComVisible(true)]
        SPI_SETMENUUNDERLINES = 0x100B,
        [ComVisible(true)]
        SPI_GETACTIVEWNDTRKZORDER = 0x100C,
        [ComVisible(true)]
        SPI_SETACTIVEWNDTRKZORDER = 0x100D,
        [ComVisible(true)]
        SPI_GETHOTTRACKING = 0x100E,
        [ComVisible(true)]
        SPI_SETHOTTRACKING = 0x100F,
        [ComVisible(true)]
        SPI_GETMENUFADE = 0x1012,
        [ComVisible(true)]
        SPI_SETMENUFADE = 0x1013,
        [ComVisible(true)]
        SPI_GETSELECTIONFADE = 0x1014,
        [ComVisible(true)]
        SPI_SETSELECTIONFADE = 0x1015,
        [ComVisible(true)]
        SPI_GETTOOLTIPANIMATION = 0x1016,
        [ComVisible(true)]
        SPI_SETTOOLTIPANIMATION = 0x1017,
        [ComVisible(true)]
        SPI_GETTOOLTIPFADE = 0x1018,
        [ComVisible(true)]
        SPI_SETTOOLTIPFADE = 0x1019,
        [ComVisible(true)]
        SPI_GETCURSORSHADOW = 0x101A,
        [ComVisible(true)]
        SPI_SETCURSORSHADOW = 0x101B,
        [ComVisible(true)]
        SPI_GETMOUSESONAR = 0x101C,
        [ComVisible(true)]
        SPI_SETMOUSESONAR = 0x101D,
        [ComVisible(true)]
        SPI_GETMOUSECLICKLOCK = 0x101E,
        [ComVisible(true)]
        SPI_SETMOUSECLICKLOCK = 0x101F,
        [ComVisible(true)]
        SPI_GETMOUSEVANISH = 0x1020,
        [ComVisible(true)]
        SPI_SETMOUSEVANISH = 0x1021,
        [ComVisible(true)]
        SPI_GETFLATMENU = 0x1022,
        [ComVisible(true)]
        SPI_SETFLATMENU = 0x1023,
        [ComVisible(true)]
        SPI_GETDROPSHADOW = 0x1024,
        [ComVisible(true)]
        SPI_SETDROPSHADOW = 0x1025,
        [ComVisible(true)]
        SPI_GETUIEFFECTS = 0x103E,
        [ComVisible(true)]
        SPI_SETUIEFFECTS = 0x103F,
        /// <summary>
        /// The 0x2000 range keeps the even GET and odd SET pattern but holds numeric settings, such
        /// as timeouts and widths, instead of on/off switches.
        /// </summary>
        [ComVisible(true)]
        SPI_GETFOREGROUNDLOCKTIMEOUT = 0x2000,
        [ComVisible(true)]
        SPI_SETFOREGROUNDLOCKTIMEOUT = 0x2001,
        [ComVisible(true)]
        SPI_GETACTIVEWNDTRKTIMEOUT = 0x2002,
        [ComVisible(true)]
        SPI_SETACTIVEWNDTRKTIMEOUT = 0x2003,
        [ComVisible(true)]
        SPI_GETFOREGROUNDFLASHCOUNT = 0x2004,
        [ComVisible(true)]
        SPI_SETFOREGROUNDFLASHCOUNT = 0x2005,
        [ComVisible(true)]
        SPI_GETCARETWIDTH = 0x2006,
        [ComVisible(true)]
        SPI_SETCARETWIDTH = 0x2007,
        [ComVisible(true)]
        SPI_GETMOUSECLICKLOCKTIME = 0x2008,
        [ComVisible(true)]
        SPI_SETMOUSECLICKLOCKTIME = 0x2009,
        [ComVisible(true)]
        SPI_GETFONTSMOOTHINGTYPE = 0x200A,
        [ComVisible(true)]
        SPI_SETFONTSMOOTHINGTYPE = 0x200B,
        [ComVisible(true)]
        SPI_GETFONTSMOOTHINGCONTRAST = 0x200C,
        [ComVisible(true)]
        SPI_SETFONTSMOOTHINGCONTRAST = 0x200D,
        [ComVisible(true)]
        SPI_GETFOCUSBORDERWIDTH = 0x200E,
        [ComVisible(true)]
        SPI_SETFOCUSBORDERWIDTH = 0x200F,
        [ComVisible(true)]
        SPI_GETFOCUSBORDERHEIGHT = 0x2010,
        [ComVisible(true)]
        SPI_SETFOCUSBORDERHEIGHT = 0x2011
    }

    /// <summary>
    /// Flags for the fWinIni argument. SPIF_UPDATEINIFILE | SPIF_SENDCHANGE equals 3, which saves
    /// the setting to the user profile and broadcasts WM_SETTINGCHANGE. Passing 0 changes the
    /// setting only for the current session.
    /// </summary>
    internal enum SPIWinINIFlags : int
    {
        [ComVisible(true)]
        SPIF_UPDATEINIFILE = 0x0001,
        [ComVisible(true)]
        SPIF_SENDWININICHANGE = 0x0002,
        /// <summary>
        /// SPIF_SENDCHANGE is an alias of SPIF_SENDWININICHANGE.
        /// </summary>
        [ComVisible(true)]
        SPIF_SENDCHANGE = 0x0002
    }

    /// <summary>
    /// Values read or written through SPI_GETFONTSMOOTHINGTYPE and SPI_SETFONTSMOOTHINGTYPE: 1 for
    /// standard smoothing and 2 for ClearType.
    /// </summary>
    internal enum SPIFontSmoothingValues : int
    {
        [ComVisible(true)]
        FE_FONTSMOOTHINGSTANDARD = 0x0001,
        [ComVisible(true)]
        FE_FONTSMOOTHINGCLEARTYPE = 0x0002,
        [ComVisible(true)]
        FE_FONTSMOOTHINGDOCKING = 0x8000
    }

    /// <summary>
    /// The wParam of EM_SETCHARFORMAT sent to a rich edit control. It chooses which text the format
    /// applies to, and the members are declared out of numeric order. SCF_WORD is combined with
    /// SCF_SELECTION (giving 0x0003) to format the word at the caret.
    /// </summary>
    internal enum SetCharFormatMasks : int
    {
        [ComVisible(true)]
        SCF_SELECTION = 0x0001,
        [ComVisible(true)]
        SCF_WORD = 0x0002,
        /// <summary>
        /// SCF_DEFAULT is zero, so a test like (mask &amp; SCF_DEFAULT) != 0 is always false. Check
        /// for it with equality instead.
        /// </summary>
        [ComVisible(true)]
        SCF_DEFAULT = 0x0000,
        [ComVisible(true)]
        SCF_ALL = 0x0004,
        [ComVisible(true)]
        SCF_USEUIRULES = 0x0008,
        [ComVisible(true)]
        SCF_ASSOCIATEFONT = 0x0010,
        [ComVisible(true)]
        SCF_NOKBUPDATE = 0x0020,
        [ComVisible(true)]
        SCF_ASSOCIATEFONT2 = 0x0040,
    }
}
