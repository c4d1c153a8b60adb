/*
 * Declares Win32 entry points from user32, gdi32 and uxtheme as static extern methods for managed
 * window code, grouped in three classes that cannot be instantiated. User32 covers window
 * geometry, painting and device contexts, the message loop, focus, cursors, carets, clipboard and
 * hooks. Constants holds the numeric values those calls need. UxTheme wraps the visual-style API:
 * a handle from OpenThemeData feeds the draw and measure calls until CloseThemeData.
 * PutEnhMetafileOnClipboard is the one managed method; it chains GetHenhmetafile, CopyEnhMetaFile
 * and the clipboard calls in a fixed order.
 */
using System;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using RECT = Utils.Win32.RECT;
using MSG = Utils.Win32.Message;

namespace Quaratia.Win32Wrapper
{
	#region User32
	/// <summary>
	/// Every member is static; RECT and MSG are aliases for structures in Utils.Win32, so their
	/// layout must match the native RECT and MSG.
	/// </summary>
	internal class User32
	{
		#region "area" member functions

		/// <summary>
		/// Both rectangles go by ref, so this overload always passes non-null pointers and the
		/// caller must fill both.
		/// </summary>
		[
		DllImport( "User32.dll", 
		CharSet=CharSet.Auto), 
		ComVisibleAttribute(true)
		]
		public static extern bool ScrollWindow(
			IntPtr hwnd, // handle to window
			int dx,      // amount of horizontal scrolling
			int dy,      // amount of vertical scrolling
			// address of rectangle to scroll
			ref  RECT rectScroll, // = const RECT* pScrollRect
			// address of rectangle that contains coordinates of the area
			// to have its window rectangle contents scrolled
			ref  RECT rectClip // = const RECT* pClipRect
			);

		#endregion

		#region "info" member functions

		/// <summary>
		/// nIndex selects which 32-bit window value is read, such as the style bits.
		/// </summary>
		[
		DllImport( "User32.dll",
		CharSet=CharSet.Auto), 
		ComVisibleAttribute(true)
		]
		public static extern int GetWindowLong(
		IntPtr hWnd,
		int nIndex
		);

		/// <summary>
		/// Returns the value that was there before, so a caller can read with GetWindowLong, change
		/// bits and write back.
		/// </summary>
		[
		DllImport( "User32.dll",
		CharSet=CharSet.Auto), 
		ComVisibleAttribute(true)
		]
		public static extern int SetWindowLong(
		IntPtr hWnd,
		int nIndex,
		int newLong
		);

		/// <summary>
		/// The ref int is marshalled as a pointer, so actions that read or write a single integer
		/// setting can use this overload; fWinINI decides whether the change is saved and
		/// broadcast.
		/// </summary>
		[
		DllImport( "User32.dll",
		CharSet=CharSet.Auto), 
		ComVisibleAttribute(true)
		]
		public static extern bool SystemParametersInfo(
		uint uiAction,
		uint uiParam,
		ref int bRetValue,
		uint fWinINI
		);

		/// <summary>
		/// For the actions that take their value in pvParam itself, such as SPI_SETFONTSMOOTHINGTYPE.
		/// </summary>
		[DllImport( "User32.dll", CharSet=CharSet.Auto)]
		public static extern bool SystemParametersInfo(
		uint uiAction,
		uint uiParam,
		IntPtr pvParam,
		uint fWinINI
		);

		#endregion
		
		#region "drawing function" member functions

		/// <summary>
		/// dwTime is the animation length in milliseconds; dwFlags picks the effect and whether the
		/// window is shown or hidden.
		/// </summary>
		[
		DllImport( "User32.dll",
		CharSet=CharSet.Auto), 
		ComVisibleAttribute(true)
		]
		public static extern bool AnimateWindow(
		IntPtr hWnd,
		uint dwTime,
		uint dwFlags
		);

		/// <summary>
		/// This overload limits the redraw to the given rectangle.
		/// </summary>
		[
		DllImport( "User32.dll",
		CharSet=CharSet.Auto), 
		ComVisibleAttribute(true)
		]
		public static extern bool RedrawWindow(
		IntPtr hWnd,
		ref RECT rect,
		IntPtr hRgnUpdate,
		uint flags
		);

		/// <summary>
		/// Taking the rectangle as IntPtr lets a caller pass IntPtr.Zero for the whole window.
		/// </summary>
		[
		DllImport( "User32.dll",
		CharSet=CharSet.Auto), 
		ComVisibleAttribute(true)
		]
		public static extern bool RedrawWindow( 
			IntPtr hWnd, 
			IntPtr rect, 
			IntPtr hRgnUpdate, 
			uint flags 
			);

		#endregion

		#region "cursor" member functions

		/// <summary>
		/// With hInstance zero and a predefined cursor ID in cursor, loads one of the system
		/// cursors.
		/// </summary>
		[
		DllImport( "User32.dll",
		CharSet=CharSet.Auto), 
		ComVisibleAttribute(true)
		]
		public static extern IntPtr LoadCursor(
		IntPtr hInstance,
		uint cursor
		);

		/// <summary>
		/// Returns the previous cursor, which a caller can keep to restore it later.
		/// </summary>
		[
		DllImport( "User32.dll",
		CharSet=CharSet.Auto), 
		ComVisibleAttribute(true)
		]
		public static extern IntPtr SetCursor(
			IntPtr hCursor
			);

		#endregion

		#region "focus" member functions

		/// <summary>
		/// Returns IntPtr.Zero when no window of the calling thread's queue has focus.
		/// </summary>
		[
		DllImport( "User32.dll",
		CharSet=CharSet.Auto), 
		ComVisibleAttribute(true)
		]
		public static extern IntPtr GetFocus();

		/// <summary>
		/// Returns the window that had focus before the call.
		/// </summary>
		[
		DllImport( "User32.dll",
		CharSet=CharSet.Auto), 
		ComVisibleAttribute(true)
		]
		public static extern IntPtr SetFocus(
		IntPtr hWnd
		);

		[
		DllImport( "User32.dll",
		CharSet=CharSet.Auto), 
		ComVisibleAttribute(true)
		]
		public static extern bool ReleaseCapture();

		#endregion

		#region "'message box' member functions"

			#region "'waiting for message' member functions"

				/// <summary>
				/// Blocks until a new message arrives, so a PeekMessage loop can wait instead of
				/// spinning.
				/// </summary>
				[
				DllImport( "User32.dll",
				CharSet=CharSet.Auto), 
				ComVisibleAttribute(true)
				]
				public static extern bool WaitMessage();

			#endregion

			#region "messaging funcs"


				/// <summary>
				/// Turns key messages into character messages; call it before DispatchMessage on
				/// the same MSG.
				/// </summary>
				[
				DllImport( "User32.dll",
				CharSet=CharSet.Auto), 
				ComVisibleAttribute(true)
				]
				public static extern bool TranslateMessage(
				ref MSG msg
				);

				/// <summary>
				/// Hands the message to the target window's procedure and returns what it returns.
				/// </summary>
				[
				DllImport( "User32.dll",
				CharSet=CharSet.Auto), 
				ComVisibleAttribute(true)
				]
				public static extern bool DispatchMessage(
				ref MSG msg
				);

				/// <summary>
				/// Queues the message and returns at once, without waiting for it to be handled.
				/// </summary>
				[
				DllImport( "User32.dll",
				CharSet=CharSet.Auto), 
				ComVisibleAttribute(true)
				]
				public static extern bool PostMessage(
					// handle of destination window
					IntPtr hWnd,
					int Msg,

					//message-specific information
					uint wParam,

					//message-specific information
					uint lParam
					);

				/// <summary>
				/// Waits until the target window has handled the message and returns its result;
				/// this overload passes wParam and lParam as unsigned values.
				/// </summary>
				[
				DllImport( "User32.dll",
				CharSet=CharSet.Auto), 
				ComVisibleAttribute(true)
				]
				public static extern uint SendMessage(
					// handle of destination window
					IntPtr hWnd,
					int Msg,

					//message-specific information
					uint wParam,

					//message-specific information
					uint lParam
					);

				/// <summary>
				/// Same call with signed parameters, for messages whose arguments can be negative.
				/// </summary>
				[
				DllImport( "User32.dll",
				CharSet=CharSet.Auto), 
				ComVisibleAttribute(true)
				]
				public static extern uint SendMessage(
				IntPtr hWnd,
				int Msg,

				//message-specific information
				int wParam,

				//message-specific information
				int lParam

				);

				/// <summary>
				/// Passes pointers to two ints so the receiving window can write results back into
				/// both.
				/// </summary>
				[
				DllImport( "User32.dll",
				CharSet=CharSet.Auto), 
				ComVisibleAttribute(true)
				]
				public static extern uint SendMessage(
					IntPtr hWnd,
					int Msg,

					//message-specific information - by reference
					ref int wParam,

					//message-specific information - by reference
					ref int lParam
					);

			//same as above except that:

			//message-specific information
			//normally pass CHARFORMAT2 structure in this case;  we've only defined the neccessary message parameter types
				[
				DllImport( "User32.dll",
				CharSet=CharSet.Auto), 
				ComVisibleAttribute(true)
				]
				public static extern uint SendMessage(
				IntPtr hWnd,
				int Msg,

				//message-specific information
				int wParam,

				//message-specific information
				ref CHARFORMAT2 lParam
				);

				/// <summary>
				/// Returns false when WM_QUIT is retrieved; hWnd 0 takes messages for any window of
				/// the thread, and both filters 0 take every message.
				/// </summary>
				[
				DllImport( "User32.dll",
				CharSet=CharSet.Auto), 
				ComVisibleAttribute(true)
				]
				public static extern bool GetMessage(
				ref MSG msg,
				//handle of window
				int hWnd,
				//first message
				uint wFilterMin,
				//last message
				uint wFilterMax
				);

				/// <summary>
				/// Returns at once whether or not a message is waiting; wFlag decides whether the
				/// message is removed from the queue or left there.
				/// </summary>
				[
				DllImport( "User32.dll",
				CharSet=CharSet.Auto), 
				ComVisibleAttribute(true)
				]
				public static extern bool PeekMessage(
				ref MSG msg,
				//handle of window
				int hWnd,
				//first message
				uint wFilterMin,
				//last message
				uint wFilterMax,
				 //flags
				uint wFlag
				);

			#endregion


			#region "drawing functions"

				/// <summary>
				/// Fills ps and returns a DC clipped to the update region; each BeginPaint needs a
				/// matching EndPaint with the same PAINTSTRUCT.
				/// </summary>
				[
				DllImport( "User32.dll",
				CharSet=CharSet.Auto), 
				ComVisibleAttribute(true)
				]
				public static extern IntPtr BeginPaint(
				IntPtr hWnd,
				ref PAINTSTRUCT ps
				);

				[
				DllImport( "User32.dll",
				CharSet=CharSet.Auto), 
				ComVisibleAttribute(true)
				]
				public static extern bool EndPaint(
				IntPtr hWnd,
				ref PAINTSTRUCT ps
				);

				/// <summary>
				/// The returned DC covers the client area and must be given back with ReleaseDC.
				/// </summary>
				[
				DllImport( "User32.dll",
				CharSet=CharSet.Auto), 
				ComVisibleAttribute(true)
				]
				public static extern System.IntPtr GetDC(
				IntPtr hWnd
				);

				/// <summary>
				/// Makes a memory DC compatible with hDC; it is freed with DeleteDC, not ReleaseDC.
				/// </summary>
				[
				DllImport( "gdi32.dll",
				CharSet=CharSet.Auto), 
				ComVisibleAttribute(true)
				]
				public static extern System.IntPtr CreateCompatibleDC(
				IntPtr hDC
				);

				[
				DllImport( "gdi32.dll",
				CharSet=CharSet.Auto), 
				ComVisibleAttribute(true)
				]
				public static extern bool DeleteDC(
				IntPtr hdc
				);

				/// <summary>
				/// Returns the object that was selected before; put it back before deleting the DC
				/// or the new object.
				/// </summary>
				[
				DllImport( "gdi32.dll",
				CharSet=CharSet.Auto), 
				ComVisibleAttribute(true)
				]
				public static extern System.IntPtr SelectObject(
				IntPtr hDC,
				IntPtr hObject
				);

				[
				DllImport( "gdi32.dll",
				CharSet=CharSet.Auto), 
				ComVisibleAttribute(true)
				]
				public static extern bool DeleteObject(
				System.IntPtr hObject
				);

				/// <summary>
				/// Unlike GetDC, this DC includes the non-client area; release it with ReleaseDC.
				/// </summary>
				[
				DllImport( "User32.dll",
				CharSet=CharSet.Auto), 
				ComVisibleAttribute(true)
				]
				public static extern System.IntPtr GetWindowDC(
				IntPtr hWnd
				);

				[
				DllImport( "User32.dll",
				CharSet=CharSet.Auto), 
				ComVisibleAttribute(true)
				]
				public static extern IntPtr GetDCEx
					(
					IntPtr hWnd, 
					IntPtr hrgnClip,
					uint flags
					);

				/// <summary>
				/// Returns 1 when the DC was released and 0 otherwise.
				/// </summary>
				[
				DllImport( "User32.dll",
				CharSet=CharSet.Auto), 
				ComVisibleAttribute(true)
				]
				public static extern int ReleaseDC(
				IntPtr hWnd,
				IntPtr hDC
				);

			#endregion


			#region "window position and movement functions"


				/// <summary>
				/// Returns nonzero if the window was visible before the call.
				/// </summary>
				[
				DllImport( "User32.dll",
				CharSet=CharSet.Auto), 
				ComVisibleAttribute(true)
				]
				public static extern int ShowWindow(
				IntPtr hWnd,
				short cmdShow
				);

				[
				DllImport( "User32.dll",
				CharSet=CharSet.Auto), 
				ComVisibleAttribute(true)
				]
				public static extern bool MoveWindow(
				IntPtr hWnd,
				int x,
				int y,
				int width,
				int height,
				bool repaint
				);

				/// <summary>
				/// The result is the previous parent's handle, returned here as an int.
				/// </summary>
				[
				DllImport( "User32.dll",
				CharSet=CharSet.Auto), 
				ComVisibleAttribute(true)
				]
				public static extern int SetParent(
				IntPtr hWndChild,
				IntPtr hWndNewParent
				);

				/// <summary>
				/// hWndAfter sets the z-order; flags can tell the call to ignore the position, the
				/// size or the z-order.
				/// </summary>
				[
				DllImport( "User32.dll",
				CharSet=CharSet.Auto), 
				ComVisibleAttribute(true)
				]
				public static extern int SetWindowPos(
				IntPtr hWnd,
				IntPtr hWndAfter,
				int X,
				int Y,
				int Width,
				int Height,
				uint flags
				);

				/// <summary>
				/// Draws the bitmap in hdcSrc into the layered window at pptDst, blended with
				/// pblend or keyed on crKey, as dwFlags selects.
				/// </summary>
				[
				DllImport( "User32.dll",
				CharSet=CharSet.Auto), 
				ComVisibleAttribute(true)
				]
				public static extern bool UpdateLayeredWindow(
				IntPtr hwnd, 
				IntPtr hdcDst, 
				ref POINT pptDst, 
				ref SIZE psize, 
				IntPtr hdcSrc, 
				ref POINT pprSrc, 
				int crKey, 
				ref BLENDFUNCTION pblend, 
				int dwFlags
				);

			#endregion


			#region "coordinates functions"


				/// <summary>
				/// Fills rect with the window's outer bounds in screen coordinates.
				/// </summary>
				[
				DllImport( "User32.dll",
				CharSet=CharSet.Auto), 
				ComVisibleAttribute(true)
				]
				public static extern bool GetWindowRect(
				IntPtr hWnd, 
				ref RECT rect
				);

				/// <summary>
				/// Converts pt in place; ScreenToClient below does the reverse.
				/// </summary>
				[
				DllImport( "User32.dll",
				CharSet=CharSet.Auto), 
				ComVisibleAttribute(true)
				]
				public static extern bool ClientToScreen(
					IntPtr hWnd, 
					ref POINT pt
					);

				[
				DllImport( "User32.dll",
				CharSet=CharSet.Auto), 
				ComVisibleAttribute(true)
				]
				public static extern bool ScreenToClient(
					IntPtr hWnd, 
					ref POINT pt
					);

			#endregion

			#region "Other"
				/// <summary>
				/// Requests hover or leave notifications for a window; the Win32 call expects the
				/// structure's size field to be set first.
				/// </summary>
				[
				DllImport( "User32.dll",
				CharSet=CharSet.Auto), 
				ComVisibleAttribute(true)
				]
				public static extern bool
					TrackMouseEvent(ref TRACKMOUSEEVENTS tme);

				/// <summary>
				/// After a successful call the system owns hRgn, so the caller must not delete it.
				/// </summary>
				[
				DllImport( "User32.dll",
				CharSet=CharSet.Auto), 
				ComVisibleAttribute(true)
				]
				public static extern bool SetWindowRgn(
				IntPtr hWnd,
				IntPtr hRgn,
				bool redraw
				);

				/// <summary>
				/// The high bit shows the key is down and the low bit the toggle state: a result of
				/// 0x8001 means pressed and toggled on, so test (state &amp; 0x8000) != 0 for
				/// pressed.
				/// </summary>
				[
				DllImport( "User32.dll",
				CharSet=CharSet.Auto), 
				ComVisibleAttribute(true)
				]
				public static extern ushort GetKeyState(int virtKey);

				[
				DllImport( "User32.dll",
				CharSet=CharSet.Auto), 
				ComVisibleAttribute(true)
				]
				public static extern IntPtr GetParent(IntPtr hWnd);

				/// <summary>
				/// Win32 uses the first argument as a device context; drawing is XOR, so a second
				/// call with the same rectangle erases the first.
				/// </summary>
				[
				DllImport( "User32.dll",
				CharSet=CharSet.Auto), 
				ComVisibleAttribute(true)
				]
				public static extern bool DrawFocusRect(
				IntPtr hWnd,
				ref RECT rect
				);

				/// <summary>
				/// Hiding is cumulative: each HideCaret needs its own ShowCaret before the caret
				/// reappears.
				/// </summary>
				[
				DllImport( "User32.dll",
				CharSet=CharSet.Auto), 
				ComVisibleAttribute(true)
				]
				public static extern bool HideCaret(
				IntPtr hWnd
				);

				[
				DllImport( "User32.dll",
				CharSet=CharSet.Auto), 
				ComVisibleAttribute(true)
				]
				public static extern bool ShowCaret(
				IntPtr hWnd
				);

				[
				DllImport( "User32.dll"), 
				ComVisibleAttribute(true)
				]
				public static extern void DestroyWindow(IntPtr hwnd);

				/// <summary>
				/// Only one window can have the clipboard open at a time; each successful open must
				/// end with CloseClipboard.
				/// </summary>
				[
				DllImport( "User32.dll"), 
				ComVisibleAttribute(true)
				]
				public static extern bool OpenClipboard(IntPtr hWndNewOwner);

				/// <summary>
				/// Clears the clipboard and makes the window that opened it the owner.
				/// </summary>
				[
				DllImport( "User32.dll"), 
				ComVisibleAttribute(true)
				]
				public static extern bool EmptyClipboard();

				/// <summary>
				/// On success the system owns hMem, and the result is the handle of the stored
				/// data.
				/// </summary>
				[
				DllImport( "User32.dll"), 
				ComVisibleAttribute(true)
				]
				public static extern IntPtr SetClipboardData(
				uint uFormat,
				IntPtr hMem
				);

				[
				DllImport( "User32.dll"), 
				ComVisibleAttribute(true)
				]
				public static extern bool CloseClipboard();

				/// <summary>
				/// A zero second argument makes the copy an in-memory metafile instead of a file.
				/// </summary>
				[
				DllImport( "gdi32.dll"), 
				ComVisibleAttribute(true)
				]
				public static extern IntPtr CopyEnhMetaFile(
				IntPtr hemfSrc,
				IntPtr hNULL
				);

				[
				DllImport( "gdi32.dll"), 
				ComVisibleAttribute(true)
				]
				public static extern bool DeleteEnhMetaFile(
				IntPtr hemf
				);

				/// <summary>
				/// The returned handle belongs to the clipboard and must not be freed by the
				/// caller.
				/// </summary>
				[
				DllImport( "User32.dll"), 
				ComVisibleAttribute(true)
				]
				public static extern IntPtr GetClipboardData(
				uint uFormat
				);

				/// <summary>
				/// Works without opening the clipboard.
				/// </summary>
				[
				DllImport( "User32.dll"), 
				ComVisibleAttribute(true)
				]
				public static extern bool IsClipboardFormatAvailable(
				uint uFormat
				);


				/// <summary>
				/// Affects only windows created after the call, so it belongs early in startup.
				/// </summary>
				[
				DllImport( "User32.dll"),
				ComVisibleAttribute(true)
				]
				public static extern bool SetProcessDPIAware();


				/// <summary>
				/// The delegate given to SetWindowsHookEx must stay referenced for as long as the
				/// hook is installed, or the garbage collector may free it while native code still
				/// calls it.
				/// </summary>
				[ComVisibleAttribute(true)]
				public delegate int HookProc( int code, IntPtr wParam, IntPtr lParam );

				/// <summary>
				/// Returns the hook handle, or IntPtr.Zero on failure; keep it for CallNextHookEx
				/// and UnhookWindowsHookEx.
				/// </summary>
				[
				DllImport( "User32.dll"),
				ComVisibleAttribute(true)
				]
				public static extern IntPtr SetWindowsHookEx( HookType hook,
					HookProc callback,
					IntPtr hMod,	// module containing the callback
					uint dwThreadId		// thread to install the callback for. 0 = all
					);

				[DllImport("User32.dll"), ComVisibleAttribute(true)]
				public static extern bool UnhookWindowsHookEx( IntPtr hhk );

				/// <summary>
				/// A hook procedure calls this to pass the event on to the next hook and usually
				/// returns its result.
				/// </summary>
				[DllImport("User32.dll"), ComVisibleAttribute(true)]
				public static extern int CallNextHookEx( IntPtr hhk, 
					int nCode, IntPtr wParam, IntPtr lParam );

			#endregion

		#endregion

		#region "Utility Member Functions"

			/// <summary>
			/// Returns true only when the clipboard accepted the copy; any failing step leaves fOK
			/// false.
			/// </summary>
			[ComVisibleAttribute(true)]
			public static bool PutEnhMetafileOnClipboard(IntPtr hWnd, 
				Metafile mf)
			{
				bool fOK=false;
				IntPtr hEMF, hEMF2;
				// After this GDI+ call the Metafile object is no longer usable, and the caller
				// owns the native handle.
				hEMF=mf.GetHenhmetafile();
				if (!hEMF.Equals(new IntPtr(0)))
				{
					// The copy goes to the clipboard because SetClipboardData takes ownership of
					// it, while the original handle is deleted below.
					hEMF2=CopyEnhMetaFile(hEMF, new IntPtr(0));
					if (!hEMF2.Equals(new IntPtr(0)))
					{ 
						if (OpenClipboard(hWnd))
						{
							// Emptying makes this window the clipboard owner, which
							// SetClipboardData needs.
							if (EmptyClipboard())
							{
								IntPtr hRes;
								hRes=SetClipboardData
									(Constants.CF_ENHMETAFILE, hEMF2);
								// SetClipboardData returns the stored handle on success, so
								// equality with hEMF2 marks success.
								fOK=hRes.Equals(hEMF2);
								CloseClipboard();
							}
						}
					}
					// Runs whether or not the copy reached the clipboard, so the handle taken from
					// the Metafile is deleted once the original is no longer needed.
					DeleteEnhMetaFile(hEMF);
				}
				return fOK;
			}
		#endregion

		/// <summary>
		/// Private, so the class is used only through its static members.
		/// </summary>
		private User32()//cannot instantiate this class.
		{
		}
	}
	#endregion

	#region "Constants"
	/// <summary>
	/// Numeric values for the Win32 calls; the uint object IDs are 32-bit patterns of small
	/// negative numbers.
	/// </summary>
	internal class Constants
	{
		#region "Hidden"
		// AccessibleObjectFromWindow constants
		[ComVisibleAttribute(true)]
		public const int CCHILDREN_SCROLLBAR=5;
		[ComVisibleAttribute(true)]
		public const uint OBJID_CLIENT=0xFFFFFFFC;
		[ComVisibleAttribute(true)]
		public const uint OBJID_HSCROLL=0xFFFFFFFA;
		[ComVisibleAttribute(true)]
		public const uint OBJID_VSCROLL=0xFFFFFFFB;

		[ComVisibleAttribute(true)]
		public const uint CF_METAFILEPICT=3;
		/// <summary>
		/// The clipboard format used by PutEnhMetafileOnClipboard.
		/// </summary>
		[ComVisibleAttribute(true)]
		public const uint CF_ENHMETAFILE=14;
		#endregion Hidden
		private Constants()//cannot instantiate this class.
		{
		}
	}
	#endregion

	#region UxTheme

	/// <summary>
	/// Most calls take an hTheme from OpenThemeData or GetWindowTheme; the IntPtr results of the
	/// HRESULT-returning calls are zero on success.
	/// </summary>
	internal class UxTheme
	{
		#region GetThemeAppProperties
		/// <summary>
		/// Returns the flags that control which parts of the application are themed;
		/// SetThemeAppProperties below changes them.
		/// </summary>
		[
		DllImport( "uxtheme.dll"),
		ComVisibleAttribute(true)
		]
		public static extern int GetThemeAppProperties();
		#endregion

		#region IsAppThemed
		/// <summary>
		/// Reports whether this application is themed; IsThemeActive below reports whether visual
		/// styles are on at all.
		/// </summary>
		[
		DllImport( "uxtheme.dll"),
		ComVisibleAttribute(true)
		]
		public static extern bool IsAppThemed();
		#endregion

		#region SetThemeAppProperties
		[
		DllImport( "uxtheme.dll"),
		ComVisibleAttribute(true)
		]
		public static extern void SetThemeAppProperties(int dwFlags);
		#endregion


		#region DrawThemeBackground
		/// <summary>
		/// clipRect limits drawing, so a part larger than the visible area can be clipped.
		/// </summary>
		[
		DllImport( "uxtheme.dll"),
		ComVisibleAttribute(true)
		]
		public static extern void DrawThemeBackground(IntPtr hTheme,
			IntPtr hdc, int iPartId, int iStateId, ref RECT rect, 
			ref RECT clipRect);
		#endregion

		#region DrawThemeText
		/// <summary>
		/// iCharCount -1 draws the whole string.
		/// </summary>
		[
		DllImport( "uxtheme.dll"),
		ComVisibleAttribute(true)
		]
		public static extern IntPtr DrawThemeText(IntPtr hTheme, IntPtr hdc,
			int iPartId, int iStateId, [MarshalAs(UnmanagedType.LPTStr)] 
			string text, int iCharCount, int dwTextFlags, int dwTextFlags2, 
			ref RECT rect);
		#endregion

		#region GetThemeTextExtent
		/// <summary>
		/// Measures the text without drawing it and writes the result to extentRect.
		/// </summary>
		[
		DllImport( "uxtheme.dll"),
		ComVisibleAttribute(true)
		]
		public static extern IntPtr GetThemeTextExtent(IntPtr hTheme, 
			IntPtr hdc, int iPartId, int iStateId,
			[MarshalAs(UnmanagedType.LPTStr)] string text, int iCharCount, 
			int dwTextFlags, ref RECT boundingRect, ref RECT extentRect);
		#endregion

		#region GetThemeBackgroundContentRect
		/// <summary>
		/// Shrinks boundingRect to the area inside the part's borders.
		/// </summary>
		[
		DllImport( "uxtheme.dll"),
		ComVisibleAttribute(true)
		]
		public static extern IntPtr GetThemeBackgroundContentRect(
			IntPtr hTheme, 
			IntPtr hdc, int iPartId, int iStateId, 
			ref RECT boundingRect, ref RECT contentRect);
		#endregion

		#region GetThemeBackgroundExtent
		/// <summary>
		/// The reverse of GetThemeBackgroundContentRect: grows a content rectangle to the full part
		/// size.
		/// </summary>
		[
		DllImport( "uxtheme.dll"),
		ComVisibleAttribute(true)
		]
		public static extern IntPtr GetThemeBackgroundExtent(IntPtr hTheme, 
			IntPtr hdc, int iPartId, int iStateId, ref RECT contentRect, 
			ref RECT ExtentRect);
		#endregion

		#region GetThemeBackgroundRegion
		/// <summary>
		/// The region written to region belongs to the caller, who deletes it with DeleteObject.
		/// </summary>
		[
		DllImport( "uxtheme.dll"),
		ComVisibleAttribute(true)
		]
		public static extern int GetThemeBackgroundRegion(IntPtr hTheme, 
			IntPtr hdc, int iPartId, int iStateId, ref RECT rect, 
			ref IntPtr region);
		#endregion

		#region GetCurrentThemeName
		/// <summary>
		/// Each StringBuilder needs capacity for at least the character count passed after it.
		/// </summary>
		[
		DllImport( "uxtheme.dll"),
		ComVisibleAttribute(true)
		]
		public static extern IntPtr GetCurrentThemeName
			([MarshalAs(UnmanagedType.LPWStr)] System.Text.StringBuilder pszThemeFileName, 
			int dwMaxNameChars, 
			[MarshalAs(UnmanagedType.LPWStr)] System.Text.StringBuilder pszColorBuff, 
			int cchMaxColorChars,
			[MarshalAs(UnmanagedType.LPWStr)] System.Text.StringBuilder pszSizeBuff, 
			int cchMaxSizeChars);

		#endregion

		#region OpenThemeData

		/// <summary>
		/// pszClassList can name several classes separated by semicolons; the result is zero when
		/// none match or theming is off.
		/// </summary>
		[
		DllImport( "uxtheme.dll"),
		ComVisibleAttribute(true)
		]
		public static extern IntPtr OpenThemeData (IntPtr hwnd, 
			[MarshalAs(UnmanagedType.LPTStr)] string pszClassList);
		#endregion

		#region CloseThemeData
		/// <summary>
		/// Frees a handle from OpenThemeData; handles from GetWindowTheme are not closed this way.
		/// </summary>
		[
		DllImport( "uxtheme.dll"),
		ComVisibleAttribute(true)
		]
		public static extern IntPtr CloseThemeData (IntPtr hTheme);
		#endregion

		#region IsThemeActive
		[
		DllImport( "uxtheme.dll"),
		ComVisibleAttribute(true)
		]
		public static extern bool IsThemeActive();
		#endregion

		#region GetWindowTheme
		[
		DllImport( "uxtheme.dll"),
		ComVisibleAttribute(true)
		]
		public static extern IntPtr GetWindowTheme(IntPtr hwnd);
		#endregion

		#region GetThemePartSize
		/// <summary>
		/// rect may be IntPtr.Zero; eSize chooses which size of the part is returned.
		/// </summary>
		[
		DllImport( "uxtheme.dll"),
		ComVisibleAttribute(true)
		]
		public static extern IntPtr GetThemePartSize (IntPtr hTheme, IntPtr hdc, 
			int iPartId, int iStateId, IntPtr rect, int eSize, ref SIZE size);
		#endregion

		#region GetThemeColor
		/// <summary>
		/// pColor receives a COLORREF, with red in the low byte.
		/// </summary>
		[
		DllImport( "uxtheme.dll"),
		ComVisibleAttribute(true)
		]
		public static extern IntPtr GetThemeColor ( IntPtr hTheme, int iPartId, 
			int iStateId, int iPropId, out int pColor);
		#endregion

		#region DrawThemeBorder
		[
		DllImport( "uxtheme.dll"),
		ComVisibleAttribute(true)
		]
		public static extern IntPtr DrawThemeBorder(IntPtr hTheme, IntPtr hdc,
			int iStateId, ref RECT pRect);
		#endregion

		#region DrawThemeEdge
		[
		DllImport( "uxtheme.dll"),
		ComVisibleAttribute(true)
		]
		public static extern IntPtr DrawThemeEdge(IntPtr hTheme, IntPtr hdc, 
		int iPartId, int iStateId, ref RECT pRect, int uEdge, int uFlags, 
			ref RECT pContentRect);
		#endregion

		#region GetThemeMargins
		[
		DllImport( "uxtheme.dll"),
		ComVisibleAttribute(true)
		]
		public static extern IntPtr GetThemeMargins(IntPtr hTheme, IntPtr hdc,
			int iPartId, int iStateId, int iPropId, IntPtr pRect, 
			ref XPMARGINS margins);
		#endregion

		/// <summary>
		/// Private, so the class is used only through its static members.
		/// </summary>
		private UxTheme()//cannot instantiate this class.
		{
		}
	}
	#endregion
}
