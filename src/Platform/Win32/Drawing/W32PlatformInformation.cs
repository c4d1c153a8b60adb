/*
 * Answers platform queries on Windows. Screen and input metrics come from WinForms
 * SystemInformation, DPI comes from W32MachineSettings, and font names come from merged WPF and
 * GDI+ font enumerations filtered by IsGoodFont. SketchyFonts builds on InstalledFontFamilyNames,
 * so both enumerate the system fonts again on every read. Several members return fixed values
 * instead of querying the system: empty rich-text editor offsets, mutex locking and no
 * multiple-document support.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows;
using System.Windows.Forms;
using Quaratia.Platform.Drawing;
using Quaratia.Platform.Win32.WPF;
using WpfApplication = System.Windows.Application;
using WinFormsApplication = System.Windows.Forms.Application;
using WpfPoint = System.Windows.Point;
using WinFormsPoint = System.Drawing.Point;
using WpfMouseEventArgs = System.Windows.Input.MouseEventArgs;
using WpfCursor = System.Windows.Forms.Cursors;
using System.Windows.Media;
using System.Drawing.Text;
using Quaratia.Platform.Win32;
using System.Drawing;

namespace Quaratia.Platform.Win32.Drawing
{
	internal class W32PlatformInformation : IPlatformInformation
	{
		[ComVisible(true)]
		public AxSize Border3DSize
		{
			get
			{
				return PlatformConverter.ToAxSize(System.Windows.Forms.SystemInformation.Border3DSize);
			}
		}

		[ComVisible(true)]
		public AxSize DoubleClickSize
		{
			get
			{
				return PlatformConverter.ToAxSize(System.Windows.Forms.SystemInformation.DoubleClickSize);
			}
		}

		[ComVisible(true)]
		public int HorizontalScrollBarThumbWidth
		{
			get
			{
				return System.Windows.Forms.SystemInformation.HorizontalScrollBarThumbWidth;
			}
		}

		[ComVisible(true)]
		public float ScreenDPI
		{
			get
			{
				return W32MachineSettings.ScreenDPI;
			}
		}

		[ComVisible(true)]
		public int VerticalScrollBarWidth
		{
			get
			{
				return System.Windows.Forms.SystemInformation.VerticalScrollBarWidth;
			}
		}

		[ComVisible(true)]
		public float HorizontalScrollBarHeight
		{
			get
			{
				// SystemInformation gives an int here, which is widened to float to fit the
				// property type.
				return SystemInformation.HorizontalScrollBarHeight;
			}
		}

		[ComVisible(true)]
		public int MouseWheelScrollDelta
		{
			get
			{
				return SystemInformation.MouseWheelScrollDelta;
			}
		}

		[ComVisible(true)]
		public IEnumerable<string> InstalledFontFamilyNames
		{
			get
			{
				// Each read rebuilds the list. WPF families come first under their display names,
				// then GDI+ families add only names not yet present, and the result is sorted with
				// the default string comparer. A font that throws while being named or checked is
				// skipped, and the rest are still listed.
				var ret = new List<string>();
				foreach (var fontFamily in System.Windows.Media.Fonts.SystemFontFamilies)
				{
					try
					{
						var name = NameDictionaryHelper.GetDisplayName(fontFamily.FamilyNames);
						if (IsGoodFont(name, fontFamily))
							ret.Add(name);
					}
					catch
					{
					}
				}
				foreach (var fontFamily in System.Drawing.FontFamily.Families)
				{
					try
					{
						var name = fontFamily.Name;
						if (IsGoodFont(name, fontFamily) && !ret.Contains(name))
							ret.Add(name);
					}
					catch
					{
					}
				}
				ret.Sort();
				return ret;
			}
		}

		private static bool IsGoodFont(string fontName, object fontFamily)
		{
            // Blank, whitespace-only and blacklisted names are rejected before the family itself
            // is examined.
            if (String.IsNullOrEmpty(fontName) || String.IsNullOrWhiteSpace(fontName) || AxFont.FontBlacklist.Contains(fontName))
                return false;
			System.Windows.Media.FontFamily wpfFF = fontFamily as System.Windows.Media.FontFamily;
            System.Drawing.FontFamily gdiFF = fontFamily as System.Drawing.FontFamily;
            // WPF families are checked by their Source and GDI+ families by their Name, so a
            // family whose source or name contains ExtraGlyphlets is left out.
            string source = (wpfFF != null ? wpfFF.Source : gdiFF.Name);
            return !source.Contains("ExtraGlyphlets");
		}

		[ComVisible(true)]
		public IEnumerable<string> SketchyFonts
		{
			get
			{
				// The iterator is lazy and yields in this order: the fixed applied-font entry,
				// then Quaratia Handwriting when it is installed, then every installed name in
				// sorted order. That means Quaratia Handwriting appears a second time at its
				// sorted position.
				yield return SketchyGraphics.APPLIED_FONT_STRING;
				// The names are held in a local, so the check and the loop share one enumeration.
				var InstalledFonts = InstalledFontFamilyNames;
                if (InstalledFonts.Contains("Quaratia Handwriting"))
                {
                    yield return "Quaratia Handwriting";
                }
                foreach (var InstalledFont in InstalledFonts)
                {
                    yield return InstalledFont;
                }
			}
		}

		[ComVisible(true)]
		public int DoubleClickTime
		{
			get
			{
				return System.Windows.Forms.SystemInformation.DoubleClickTime;
			}
		}

		[ComVisible(true)]
		public AxPointF RichTextObjectEditorPointOffset
		{
			get
			{
				return AxPointF.Empty;
			}
		}

		[ComVisible(true)]
		public AxSizeF RichTextObjectEditorSizeOffset
		{
			get
			{
				return AxSizeF.Empty;
			}
		}

		[ComVisible(true)]
		public LockingModel LockingModel
		{
			get
			{
				return LockingModel.Mutex;
			}
		}

		[ComVisible(true)]
		public bool SupportsMultipleDocuments
		{
			get { return false; }
		}

        [ComVisible(true)]
		public string GetSystemInformation()
		{
			return Environment.OSVersion.VersionString;
		}

        [ComVisible(true)]
		public void PrintLiveObjects()
		{
		}
	}
}
