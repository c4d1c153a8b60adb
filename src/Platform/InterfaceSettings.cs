/*
 * Keeps user interface preferences as named strings in the platform settings provider and exposes
 * each one as a typed static property. Every getter reads its key afresh and falls back to a fixed
 * default when the key is absent. Every setter writes the value's ToString text, so each getter's
 * parser must accept what its own setter writes. Nothing is cached here. Recent files and servers
 * are kept as numbered keys starting at 1.
 */
using System;
using Quaratia.Platform.Drawing;
using System.Collections;

namespace Quaratia.Platform {
	
	internal static class InterfaceSettings {
		
		/// <summary>
		/// Looked up on every access, so each property uses whatever settings provider the platform
		/// services hold at that moment.
		/// </summary>
		private static Quaratia.Platform.ISettingsProvider InterfaceStringSettings {
			get { return AxPlatform.PlatformServices.SettingsProvider; }
		}
		
		/// <summary>
		/// Defaults to 0.125 by 0.125 inches. Only the width key's presence is checked, and both
		/// float.Parse and ToString use the current culture's number format.
		/// </summary>
		public static AxSizeF GridSizeInches {
			get {
				float width = .125F;
				float height = .125F;
				// Any parse failure is swallowed. Width is assigned before height is parsed, so a
				// valid stored width of 0.5 with a missing or bad height yields 0.5 by 0.125.
				try { 
					if (InterfaceStringSettings["gridwidth-inches"] != null) {
						width = float.Parse(InterfaceStringSettings["gridwidth-inches"]);
						height = float.Parse(InterfaceStringSettings["gridheight-inches"]);
					}
				} catch {}
				return new AxSizeF(width, height);				
			}
			set {
				InterfaceStringSettings["gridwidth-inches"] = value.Width.ToString();
				InterfaceStringSettings["gridheight-inches"] = value.Height.ToString();
			}
		}
		/// <summary>
		/// Uses the same scheme as GridSizeInches, with a 10 by 10 default and its own pair of
		/// keys.
		/// </summary>
		public static AxSizeF GridSizePixels {
			get {
				float width = 10;
				float height = 10;
				try { 
					if (InterfaceStringSettings["gridwidth-pixels"] != null) {
						width = float.Parse(InterfaceStringSettings["gridwidth-pixels"]);
						height = float.Parse(InterfaceStringSettings["gridheight-pixels"]);
					}
				} 
				catch {}
				return new AxSizeF(width, height);		
			}
			set {
				InterfaceStringSettings["gridwidth-pixels"] = value.Width.ToString();
				InterfaceStringSettings["gridheight-pixels"] = value.Height.ToString();
			}
		}
		/// <summary>
		/// Uses the same scheme as GridSizeInches, with a 0.25 by 0.25 default.
		/// </summary>
		public static AxSizeF GridSizeCentimeters
		{
			get
			{
				float width = .25F;
				float height = .25F;
				try { 
					if (InterfaceStringSettings["gridwidth-centimeters"] != null) {
						width = float.Parse(InterfaceStringSettings["gridwidth-centimeters"]);
						height = float.Parse(InterfaceStringSettings["gridheight-centimeters"]);
					}
				} 
				catch {}
				return new AxSizeF(width, height);		
			}
			set
			{
				InterfaceStringSettings["gridwidth-centimeters"] = value.Width.ToString();
				InterfaceStringSettings["gridheight-centimeters"] = value.Height.ToString();
			}
		}
		/// <summary>
		/// The boolean settings here share one rule: only the exact text "False" reads as false, so
		/// "false", "0" or "no" all read as true. The setter writes "True" or "False". When the key
		/// is absent the grid is shown.
		/// </summary>
		public static bool HideGrid
		{
			get
			{
				if (InterfaceStringSettings["hidegrid"] != null)
				{
					return !InterfaceStringSettings["hidegrid"].Equals("False");
				}
				else
				{
					return false;
				}
			}
			set
			{
				InterfaceStringSettings["hidegrid"] = value.ToString();
			}
		}
		/// <summary>
		/// Unlike the hide flags, snapping defaults to on when the key is absent.
		/// </summary>
		public static bool SnapToGrid
		{
			get
			{
				if (InterfaceStringSettings["snaptogrid"] != null)
				{
					return !InterfaceStringSettings["snaptogrid"].Equals("False");
				}
				else
				{
					return true;
				}
			}
			set
			{
				InterfaceStringSettings["snaptogrid"] = value.ToString();
			}
		}

		/// <summary>
		/// An absent key gives Dots. Enum.Parse is case-sensitive here and throws ArgumentException
		/// for a name that is not a GridStyle member. The setter stores the member name, which
		/// parses back.
		/// </summary>
		public static GridStyle GridStyle
		{
			get {
				if (InterfaceStringSettings["gridstyle"] == null) return GridStyle.Dots;
				return (GridStyle)Enum.Parse(typeof(GridStyle), InterfaceStringSettings["gridstyle"]);
			}
			set
			{
				InterfaceStringSettings["gridstyle"] = value.ToString();
			}
		}

		/// <summary>
		/// Defaults to false when absent, as do HidePageGuides, LockGuides and GuidesInBack below.
		/// </summary>
		public static bool HideGlobalGuides
		{
			get
			{
				if (InterfaceStringSettings["hideglobalguides"] != null)
				{
					return !InterfaceStringSettings["hideglobalguides"].Equals("False");
				}
				else
				{
					return false;
				}
			}
			set
			{
				InterfaceStringSettings["hideglobalguides"] = value.ToString();
			}
		}

		public static bool HidePageGuides
		{
			get
			{
				if (InterfaceStringSettings["hidepageguides"] != null)
				{
					return !InterfaceStringSettings["hidepageguides"].Equals("False");
				}
				else
				{
					return false;
				}
			}
			set
			{
				InterfaceStringSettings["hidepageguides"] = value.ToString();
			}
		}

		public static bool LockGuides
		{
			get
			{
				if (InterfaceStringSettings["lockguides"] != null)
				{
					return !InterfaceStringSettings["lockguides"].Equals("False");
				}
				else
				{
					return false;
				}
			}
			set
			{
				InterfaceStringSettings["lockguides"] = value.ToString();
			}
		}
		public static bool GuidesInBack
		{
			get
			{
				if (InterfaceStringSettings["guidesinback"] != null)
				{
					return !InterfaceStringSettings["guidesinback"].Equals("False");
				}
				else
				{
					return false;
				}
			}
			set
			{
				InterfaceStringSettings["guidesinback"] = value.ToString();
			}
		}

		/// <summary>
		/// Defaults to true when absent, matching SnapToGrid.
		/// </summary>
		public static bool SnapToGuides
		{
			get
			{
				if (InterfaceStringSettings["snaptoguides"] != null)
				{
					return !InterfaceStringSettings["snaptoguides"].Equals("False");
				}
				else
				{
					return true;
				}
			}
			set
			{
				InterfaceStringSettings["snaptoguides"] = value.ToString();
			}
		}

		/// <summary>
		/// Stored under the short key "max"; an absent key means not maximized.
		/// </summary>
		public static bool Maximized
		{
			get
			{
				if (InterfaceStringSettings["max"] != null)
				{
					return !InterfaceStringSettings["max"].Equals("False");
				}
				else
				{
					return false;
				}
			}
			set
			{
				InterfaceStringSettings["max"] = value.ToString();
			}
		}

		/// <summary>
		/// Returns null when no "x" key exists. Once "x" is present, "y", "width" and "height" must
		/// also parse as integers, or int.Parse throws, since nothing here catches it.
		/// </summary>
		public static AxRectangle? Position
		{
			get
			{
				int x, y, width, height;
				if (InterfaceStringSettings["x"] == null)
					return null;
				
				x = int.Parse(InterfaceStringSettings["x"]);
				y = int.Parse(InterfaceStringSettings["y"]);
				width = int.Parse(InterfaceStringSettings["width"]);
				height = int.Parse(InterfaceStringSettings["height"]);
				
				// Negative coordinates are raised to 0, so a saved x of -8 comes back as 0. Width
				// and height are returned exactly as stored.
				if (x < 0) x = 0;
				if (y < 0) y = 0;		
				
				return new AxRectangle(x, y, width, height);
		}
			set
			{
				// Casting a null nullable throws InvalidOperationException, so assigning null does
				// not clear the saved position.
				AxRectangle bounds = (AxRectangle) value;
				InterfaceStringSettings["x"] = bounds.X.ToString();
				InterfaceStringSettings["y"] = bounds.Y.ToString();
				InterfaceStringSettings["width"] = bounds.Width.ToString();
				InterfaceStringSettings["height"] = bounds.Height.ToString();
			}
		}

		/// <summary>
		/// Defaults to true when absent, so the warning shows until it is turned off.
		/// </summary>
		public static bool ShowConvertToPanelWarning
		{
			get
			{
				if (InterfaceStringSettings["showconvertdpwarning"] != null)
				{
					return !InterfaceStringSettings["showconvertdpwarning"].Equals("False");
				}
				else
				{
					return true;
				}
			}
			set
			{
				InterfaceStringSettings["showconvertdpwarning"] = value.ToString();
			}
		}

		/// <summary>
		/// Stored under "showhelp"; an absent key means help is shown.
		/// </summary>
		public static bool ShowHelpOnLaunch
		{
			get
			{
				if (InterfaceStringSettings["showhelp"] != null)
				{
					return !InterfaceStringSettings["showhelp"].Equals("False");
				}
				else
				{
					return true;
				}
			}
			set			
			{
				InterfaceStringSettings["showhelp"] = value.ToString();
			}
		}

		public static bool MaskReferences
		{
			get
			{
				if (InterfaceStringSettings["maskref"] != null)
				{
					return !InterfaceStringSettings["maskref"].Equals("False");
				}
				else
				{
					//By default we want to mask references
					return true;
				}
			}
			set
			{				
				InterfaceStringSettings["maskref"] = value.ToString();
			}
		}
		public static bool MaskImageMapRegions
		{
			get
			{
				if (InterfaceStringSettings["maskimagemap"] != null)
				{
					return !InterfaceStringSettings["maskimagemap"].Equals("False");
				}
				else
				{
					//By default we want to mask
					return true;
				}
			}
			set
			{
				InterfaceStringSettings["maskimagemap"] = value.ToString();
			}
		}
		public static bool MaskDynamicPanels
		{
			get
			{
				if (InterfaceStringSettings["maskdynamicpanels"] != null)
				{
					return !InterfaceStringSettings["maskdynamicpanels"].Equals("False");
				}
				else
				{
					//By default we want to mask
					return true;
				}
			}
			set
			{
				InterfaceStringSettings["maskdynamicpanels"] = value.ToString();
			}
		}
		public static bool MaskTemplates
		{
			get
			{
				if (InterfaceStringSettings["masktemp"] != null)
				{
					return !InterfaceStringSettings["masktemp"].Equals("False");
				}
				else
				{
					//By default we want to mask
					return true;
				}
			}
			set
			{
				InterfaceStringSettings["masktemp"] = value.ToString();
			}
		}
		/// <summary>
		/// Defaults to true and follows the same "False"-only rule as the other flags.
		/// </summary>
		public static bool ShowHalo
		{
			get
			{
				if (InterfaceStringSettings["showhalo"] != null)
				{
					return !InterfaceStringSettings["showhalo"].Equals("False");
				}
				else
				{
					return true;
				}
			}
			set
			{
				InterfaceStringSettings["showhalo"] = value.ToString();
			}
		}
		public static bool MaskHyperlinks
		{
			get
			{
				if (InterfaceStringSettings["masklinks"] != null)
				{
					return !InterfaceStringSettings["masklinks"].Equals("False");
				}
				else
				{
					//By default we want to mask
					return true;
				}
			}
			set
			{
				InterfaceStringSettings["masklinks"] = value.ToString();
			}
		}

		/// <summary>
		/// Stored under "showfoot"; an absent key means footnotes are shown.
		/// </summary>
		public static bool ShowFootnotes
		{
			get
			{
				if (InterfaceStringSettings["showfoot"] != null)
				{
					return !InterfaceStringSettings["showfoot"].Equals("False");
				}
				else
				{
					return true;
				}
			}
			set
			{
				InterfaceStringSettings["showfoot"] = value.ToString();
			}
		}
		public static bool ShowSketchEffects
		{
			get
			{
				if (InterfaceStringSettings["showsketch"] != null)
				{
					return !InterfaceStringSettings["showsketch"].Equals("False");
				}
				else
				{
					return true;
				}
			}
			set
			{
				InterfaceStringSettings["showsketch"] = value.ToString();
			}
		}
		public static bool ShowBackgroundStyles
		{
			get
			{
				if (InterfaceStringSettings["showbackgroundstyle"] != null)
				{
					return !InterfaceStringSettings["showbackgroundstyle"].Equals("False");
				}
				else
				{
					return true;
				}
			}
			set
			{
				InterfaceStringSettings["showbackgroundstyle"] = value.ToString();
			}
		}
		public static bool ShowLocSizeToolTip
		{
			get
			{
				if (InterfaceStringSettings["showlocsizetip"] != null)
				{
					return !InterfaceStringSettings["showlocsizetip"].Equals("False");
				}
				else
				{
					return true;
				}
			}
			set
			{
				InterfaceStringSettings["showlocsizetip"] = value.ToString();
			}
		}

		/// <summary>
		/// The default width is 200 when no key is stored. Stored text that float.Parse rejects
		/// throws, because there is no catch here.
		/// </summary>
		public static float LeftSidebarWidth
		{
			get
			{
				// The setter writes float text, and the getter reads it back as a float, so whole
				// and fractional widths are both accepted.
				float width = (InterfaceStringSettings["leftbarwidth"]==null) ? 200 : float.Parse(InterfaceStringSettings["leftbarwidth"]);
				return width;
			}
			set
			{
				InterfaceStringSettings["leftbarwidth"] = value.ToString();
			}
		}

		/// <summary>
		/// Defaults to 250 and parses by the same rules as LeftSidebarWidth.
		/// </summary>
		public static float RightSidebarWidth
		{
			get
			{
				float width = (InterfaceStringSettings["rightbarwidth"] == null) ? 250 : float.Parse(InterfaceStringSettings["rightbarwidth"]);
				return width;
			}
			set
			{
				InterfaceStringSettings["rightbarwidth"] = value.ToString();
			}
		}

		/// <summary>
		/// Defaults to 100. int.Parse throws FormatException on fractional text such as "100.5", so
		/// only whole numbers round-trip.
		/// </summary>
		public static int PageNotesHeight
		{
			get
			{
				return (InterfaceStringSettings["pagenotesheight"] == null) ? 100 : int.Parse(InterfaceStringSettings["pagenotesheight"]);
			}
			set
			{
				InterfaceStringSettings["pagenotesheight"] = value.ToString();
			}
		}

		/// <summary>
		/// The ratio is stored scaled by 10000 and rounded, so 0.35 is written as "3500".
		/// </summary>
		public static float PageInteractionsWidthRatio
		{
			get
			{
				// An absent key gives 0.3, while present but unparseable text gives 0.5.
				if (InterfaceStringSettings["pageinteractionswidth"] != null)
				{
					float width;
					try
					{
						width = float.Parse(InterfaceStringSettings["pageinteractionswidth"]);
					}
					catch
					{
						width = .5F;
					}
					// A value of 1 or more is taken as the scaled form, so "3500" becomes 0.35.
					// Text below 1, such as "0.4", is used directly as the ratio.
					if (width >= 1F) width /= 10000F;
					// A result still at or above 1, as from a stored 10000 or 25000, falls back to
					// 0.5. Values below 1, including negatives, are returned unchanged.
					if (!(width >= 1F))
						return width;
					else return .5F;
				}
				else
				{
					return .3F;
				}
			}
			set
			{
				// The float product goes to Math.Round's double overload, which rounds to the
				// nearest whole number. For example, 0.33333 is stored as "3333".
				InterfaceStringSettings["pageinteractionswidth"] = Math.Round(value * 10000).ToString();
			}
		}

		/// <summary>
		/// Returns -1 when no height has been saved.
		/// </summary>
		public static int InteractionsPreferredHeight
		{
			get
			{
				return (InterfaceStringSettings["interactionsheight"] == null) ? -1 : int.Parse(InterfaceStringSettings["interactionsheight"]);
			}
			set
			{
				InterfaceStringSettings["interactionsheight"] = value.ToString();
			}
		}

		/// <summary>
		/// Unlike the other flags, this uses bool.Parse, which ignores case but throws
		/// FormatException for text such as "0". An absent key means autosave is on.
		/// </summary>
		public static bool Autosave
		{
			get
			{
				if (InterfaceStringSettings["autosave"] != null)
					return bool.Parse(InterfaceStringSettings["autosave"]);
				else
					return true;
			}
			set
			{
				InterfaceStringSettings["autosave"] = value.ToString();
			}
		}

		/// <summary>
		/// Defaults to 15 when absent. No unit or range is enforced here.
		/// </summary>
		public static int AutosaveInterval
		{
			get
			{
				return (InterfaceStringSettings["autosaveinterval"] == null) ? 15 : Int32.Parse(InterfaceStringSettings["autosaveinterval"]);
			}
			set
			{
				InterfaceStringSettings["autosaveinterval"] = value.ToString();
			}
		}

		/// <summary>
		/// An absent key yields the empty string rather than null.
		/// </summary>
		public static string LicenseKey
		{
			get
			{
				string value = InterfaceStringSettings["licensekey"];
				return  (value != null) ? value : "";
			}
			set
			{
				InterfaceStringSettings["licensekey"] = value;
			}
		}

		/// <summary>
		/// Uses the same empty-string fallback as LicenseKey, stored under "xk".
		/// </summary>
		public static string LastExtensionKey
		{
			get
			{
				string value = InterfaceStringSettings["xk"];
				return (value != null) ? value : "";
			}
			set
			{
				InterfaceStringSettings["xk"] = value;
			}
		}

		/// <summary>
		/// Returns the empty string when no folder has been saved.
		/// </summary>
		public static string LastExportImagesFolder
		{
			get
			{
				string value = InterfaceStringSettings["exportimagesfolder"];
				return (value != null) ? value : "";
			}
			set
			{
				InterfaceStringSettings["exportimagesfolder"] = value;
			}
		}
		/// <summary>
		/// The table toolbar is hidden by default, while ShowObjectToolbar below defaults to shown.
		/// </summary>
		public static bool ShowTableToolbar
		{
			get
			{
				if (InterfaceStringSettings["showtabletoolbar"] != null)
				{
					return !InterfaceStringSettings["showtabletoolbar"].Equals("False");
				}
				else
				{
					return false;
				}
			}
			set
			{
				InterfaceStringSettings["showtabletoolbar"] = value.ToString();
			}
		}

		public static bool ShowObjectToolbar
		{
			get
			{
				if (InterfaceStringSettings["showobjecttoolbar"] != null)
				{
					return !InterfaceStringSettings["showobjecttoolbar"].Equals("False");
				}
				else
				{
					return true;
				}
			}
			set
			{
				InterfaceStringSettings["showobjecttoolbar"] = value.ToString();
			}
		}

		/// <summary>
		/// This editor's size defaults to 333 by 412. Each dimension has its own key, so either can
		/// be saved or missing on its own.
		/// </summary>
		public static int InteractionTargetEditorDialogWidth
		{
			get
			{
				return (InterfaceStringSettings["targeteditorwidth"] == null) ? 333 : int.Parse(InterfaceStringSettings["targeteditorwidth"]);
			}
			set
			{
				InterfaceStringSettings["targeteditorwidth"] = value.ToString();
			}
		}

		public static int InteractionTargetEditorDialogHeight
		{
			get
			{
				return (InterfaceStringSettings["targeteditorheight"] == null) ? 412 : int.Parse(InterfaceStringSettings["targeteditorheight"]);
			}
			set
			{
				InterfaceStringSettings["targeteditorheight"] = value.ToString();
			}
		}
		/// <summary>
		/// This editor's size defaults to 378 by 424, using the same per-dimension keys as the
		/// target editor.
		/// </summary>
		public static int InteractionCaseEditorDialogWidth
		{
			get
			{
				return (InterfaceStringSettings["caseeditorwidth"] == null) ? 378 : int.Parse(InterfaceStringSettings["caseeditorwidth"]);
			}
			set
			{
				InterfaceStringSettings["caseeditorwidth"] = value.ToString();
			}
		}

		public static int InteractionCaseEditorDialogHeight
		{
			get
			{
				return (InterfaceStringSettings["caseeditorheight"] == null) ? 424 : int.Parse(InterfaceStringSettings["caseeditorheight"]);
			}
			set
			{
				InterfaceStringSettings["caseeditorheight"] = value.ToString();
			}
		}

		/// <summary>
		/// This editor's size defaults to 314 by 274.
		/// </summary>
		public static int SelectDropdownEditorDialogWidth
		{
			get
			{
				return (InterfaceStringSettings["selecteditorwidth"] == null) ? 314 : int.Parse(InterfaceStringSettings["selecteditorwidth"]);
			}
			set
			{
				InterfaceStringSettings["selecteditorwidth"] = value.ToString();
			}
		}

		public static int SelectDropdownEditorDialogHeight
		{
			get
			{
				return (InterfaceStringSettings["selecteditorheight"] == null) ? 274 : int.Parse(InterfaceStringSettings["selecteditorheight"]);
			}
			set
			{
				InterfaceStringSettings["selecteditorheight"] = value.ToString();
			}
		}

		/// <summary>
		/// When unset, this returns a readable placeholder message instead of an empty string, so a
		/// caller that tests for emptiness will not notice the unset case.
		/// </summary>
		public static string HhcPath
		{
			get
			{
				string value = InterfaceStringSettings["hhcpath"];
				return  (value != null) ? value : "hhc.exe path not specified";
			}
			set
			{
				InterfaceStringSettings["hhcpath"] = value;
			}
		}

		/// <summary>
		/// Reads only the key "showstartpage46", so values saved under any other key name have no
		/// effect here. An absent key means the start page is shown.
		/// </summary>
		public static bool ShowStartPage
		{
			get
			{
				if (InterfaceStringSettings["showstartpage46"] != null)
				{
					return !InterfaceStringSettings["showstartpage46"].Equals("False");
				}
				else
				{
					return true;
				}
			}
			set
			{
				InterfaceStringSettings["showstartpage46"] = value.ToString();
			}
		}
		public static int LastImageFilterIndex
		{
			get
			{
				return (InterfaceStringSettings["lastimagefilterindex"] == null) ? 0 : int.Parse(InterfaceStringSettings["lastimagefilterindex"]);
			}
			set
			{
				InterfaceStringSettings["lastimagefilterindex"] = value.ToString();
			}
		}
		/// <summary>
		/// Defaults to 1, unlike LastImageFilterIndex, which defaults to 0.
		/// </summary>
		public static int LastExportImageFilterIndex
		{
			get
			{
				return (InterfaceStringSettings["lastexportimagefilterindex"] == null) ? 1 : int.Parse(InterfaceStringSettings["lastexportimagefilterindex"]);
			}
			set
			{
				InterfaceStringSettings["lastexportimagefilterindex"] = value.ToString();
			}
		}

		/// <summary>
		/// Defaults to 0 and is stored as plain integer text.
		/// </summary>
		public static int LastPointerStyle
		{
			get
			{
				return (InterfaceStringSettings["lastpointerstyle"] == null) ? 0 : int.Parse(InterfaceStringSettings["lastpointerstyle"]);
			}
			set
			{
				InterfaceStringSettings["lastpointerstyle"] = value.ToString();
			}
		}

		/// <summary>
		/// Stored as the enum's integer value, not its name. The cast does no range check, so an
		/// integer with no matching Browser member comes back as is.
		/// </summary>
		public static Browser PreferredBrowser
		{
			get
			{
				return (InterfaceStringSettings["preferredbrowser"] == null) ? Browser.Default : (Browser) int.Parse(InterfaceStringSettings["preferredbrowser"]);
			}
			set
			{
				InterfaceStringSettings["preferredbrowser"] = ((int)value).ToString();
			}
		}
		
		/// <summary>
		/// Reads RecentFile1 through RecentFile{numFiles} in order and skips missing keys, so gaps
		/// close up. With only RecentFile1 and RecentFile3 stored and numFiles 3, the result has
		/// two elements. A zero or negative numFiles gives an empty array.
		/// </summary>
		public static string[] GetRecentlyUsedFiles(int numFiles)
		{
			ArrayList recentFilesArray = new ArrayList();
			for (int i=1;i<=numFiles;i++)
			{
				string keyName = string.Format("RecentFile{0}", i);
				object fileValue = InterfaceStringSettings[keyName];
				if (fileValue != null) recentFilesArray.Add(fileValue.ToString());
			}
			// ToArray with typeof(String) builds a typed string array, which is why the cast
			// succeeds.
			return (string[]) recentFilesArray.ToArray(typeof(String));
		}
		
		/// <summary>
		/// Writes fileNames[0] to RecentFile1, and so on up to numFiles. Slots past the array's
		/// length are removed: three names with numFiles 5 write RecentFile1 to RecentFile3 and
		/// remove RecentFile4 and RecentFile5. Names beyond numFiles are not stored, and keys above
		/// numFiles are left alone.
		/// </summary>
		public static void SetRecentlyUsedFiles(string[] fileNames, int numFiles)
		{
			for (int i=1; i <=numFiles; i++)
			{
				string keyName = string.Format("RecentFile{0}", i);
				// Clear out the settings if we don't have the value anymore
				if (i > fileNames.Length)
				{
					// Remove is called only for keys that currently hold a value.
					if (InterfaceStringSettings[keyName] != null)
					{
						InterfaceStringSettings.Remove(keyName);
					}
				}
				else
				{
					InterfaceStringSettings[keyName] = fileNames[i-1];
				}
			}
		}

		/// <summary>
		/// Follows the same numbering and clearing rules as SetRecentlyUsedFiles, under the
		/// RecentServer keys.
		/// </summary>
		public static void SetRecentlyUsedServers(string[] servers, int numServers)
		{
			for (int i=1; i <= numServers; i++)
			{
				string keyName = string.Format("RecentServer{0}", i);
				// Clear out the settings if we don't have the value anymore
				if (i > servers.Length) 
				{
					if (InterfaceStringSettings[keyName] != null) 
					{
						InterfaceStringSettings.Remove(keyName);
					}
				}
				else 
				{
					InterfaceStringSettings[keyName] = servers[i-1];
				}
			}
		}

		/// <summary>
		/// Mirrors GetRecentlyUsedFiles for the RecentServer keys. Missing slots are skipped rather
		/// than returned as null.
		/// </summary>
		public static String[] GetRecentlyUsedServers(int numServers)
		{
			ArrayList recentServersArray = new ArrayList();
			for(int i=1;i<=numServers;i++)
			{
				string keyName = string.Format("RecentServer{0}", i);
				object serverValue = InterfaceStringSettings[keyName];
				if (serverValue != null) recentServersArray.Add(serverValue.ToString());
			}
			return (String[])recentServersArray.ToArray(typeof(String));
		}
	}
}
