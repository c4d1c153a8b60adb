/*
 * Reads and writes per-user interface preferences as registry strings, turning each into a typed
 * value (sizes, flags, widths, a window rectangle, a grid style, plain strings) and using a fixed
 * default when the value is absent. Every static member goes through InterfaceStringSettings,
 * which builds a new StringSettings on each access. Each read or write therefore reopens the
 * registry key, and nothing is cached between calls. Setters store value.ToString() and getters
 * parse the text back, so the registry text is the only shared state. The getters differ in how
 * strictly they parse: some swallow bad text and others let the exception escape.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Runtime.InteropServices;
using Quaratia.Legacy.Version3_1.DocumentModel;
using Quaratia.Platform;
using Microsoft.Win32;

namespace Quaratia.Legacy.Version3_1.Settings
{
    /// <summary>
    /// Static holder for per-user UI preferences kept as string values under HKCU\Software\Quaratia
    /// RP. Every getter falls back to a built-in default when its value is absent.
    /// </summary>
    internal class InterfaceSettings
    {
        /// <summary>
        /// Thin string-keyed wrapper over one registry key; every value is read as a string and
        /// written with the registry's default typing for a .NET string.
        /// </summary>
        private class StringSettings
        {
            /// <summary>
            /// Opened once in the constructor and used by the indexer and Remove for the lifetime
            /// of this wrapper instance.
            /// </summary>
            private RegistryKey _QuaratiaRpKey;

            /// <summary>
            /// CreateSubKey opens the key if it exists and creates it otherwise, so the first
            /// access on a fresh profile makes Software\Quaratia RP instead of failing.
            /// </summary>
            public StringSettings()
            {
                RegistryKey registryKey = Registry.CurrentUser.CreateSubKey("Software");
                _QuaratiaRpKey = registryKey.CreateSubKey("Quaratia RP");
            }

            /// <summary>
            /// Returns null for a missing name, which every caller below relies on to choose its
            /// default.
            /// </summary>
            [ComVisible(true)]
            public string this[string key]
            {
                [ComVisible(true)]
                get
                {
                    // A value stored under this name with a non-string registry type (for example
                    // a DWORD) fails this cast with InvalidCastException.
                    return (string)_QuaratiaRpKey.GetValue(key);
                }
                [ComVisible(true)]
                set
                {
                    // Passing a null value makes RegistryKey.SetValue throw ArgumentNullException,
                    // so clearing a setting must go through Remove instead.
                    _QuaratiaRpKey.SetValue(key, value);
                }
            }

            /// <summary>
            /// Deletes a value if present; with throwOnMissing false, a missing name is a no-op
            /// either way.
            /// </summary>
            [ComVisible(true)]
            public void Remove(string key)
            {
                if (_QuaratiaRpKey.GetValue(key) != null)
                {
                    _QuaratiaRpKey.DeleteValue(key, false);
                }
            }
        }

        /// <summary>
        /// Private so the class is never instantiated; all access is through the static members.
        /// </summary>
        private InterfaceSettings()
        {
        }

        /// <summary>
        /// Not cached: each use constructs a new StringSettings, so a getter that reads the same
        /// name twice opens the key twice.
        /// </summary>
        private static StringSettings InterfaceStringSettings => new StringSettings();

        /// <summary>
        /// Grid spacing in inches, stored as two separate values; defaults to 0.125 x 0.125.
        /// </summary>
        [ComVisible(true)]
        public static SizeF GridSizeInches
        {
            [ComVisible(true)]
            get
            {
                // Defaults stay in place for whichever component is not successfully parsed.
                float width = 0.125f;
                float height = 0.125f;
                try
                {
                    // Only the width name decides whether stored values are used. If width is
                    // "0.5" and height is missing, width is assigned, then float.Parse(null)
                    // throws and is swallowed, giving (0.5, 0.125).
                    if (InterfaceStringSettings["gridwidth-inches"] != null)
                    {
                        width = float.Parse(InterfaceStringSettings["gridwidth-inches"]);
                        // Any parse failure, including unparsable text, is swallowed by the empty
                        // catch, keeping whatever was assigned so far.
                        height = float.Parse(InterfaceStringSettings["gridheight-inches"]);
                    }
                }
                catch
                {
                }
                return new SizeF(width, height);
            }
            [ComVisible(true)]
            set
            {
                // ToString and float.Parse both use the current culture, so values round-trip only
                // while the culture's decimal separator is unchanged.
                InterfaceStringSettings["gridwidth-inches"] = value.Width.ToString();
                InterfaceStringSettings["gridheight-inches"] = value.Height.ToString();
            }
        }

        /// <summary>
        /// Same scheme as GridSizeInches with pixel names and a 10 x 10 default.
        /// </summary>
        [ComVisible(true)]
        public static SizeF GridSizePixels
        {
            [ComVisible(true)]
            get
            {
                float width = 10f;
                float height = 10f;
                try
                {
                    if (InterfaceStringSettings["gridwidth-pixels"] != null)
                    {
                        width = float.Parse(InterfaceStringSettings["gridwidth-pixels"]);
                        height = float.Parse(InterfaceStringSettings["gridheight-pixels"]);
                    }
                }
                catch
                {
                }
                return new SizeF(width, height);
            }
            [ComVisible(true)]
            set
            {
                InterfaceStringSettings["gridwidth-pixels"] = value.Width.ToString();
                InterfaceStringSettings["gridheight-pixels"] = value.Height.ToString();
            }
        }

        /// <summary>
        /// Same scheme as GridSizeInches with centimetre names and a 0.25 x 0.25 default.
        /// </summary>
        [ComVisible(true)]
        public static SizeF GridSizeCentimeters
        {
            [ComVisible(true)]
            get
            {
                float width = 0.25f;
                float height = 0.25f;
                try
                {
                    if (InterfaceStringSettings["gridwidth-centimeters"] != null)
                    {
                        width = float.Parse(InterfaceStringSettings["gridwidth-centimeters"]);
                        height = float.Parse(InterfaceStringSettings["gridheight-centimeters"]);
                    }
                }
                catch
                {
                }
                return new SizeF(width, height);
            }
            [ComVisible(true)]
            set
            {
                InterfaceStringSettings["gridwidth-centimeters"] = value.Width.ToString();
                InterfaceStringSettings["gridheight-centimeters"] = value.Height.ToString();
            }
        }

        /// <summary>
        /// Returns the stored entries from slots RecentFile1..RecentFile{numFiles} in slot order;
        /// numFiles of zero or less yields an empty array.
        /// </summary>
        [ComVisible(true)]
        public static string[] GetRecentlyUsedFiles(int numFiles)
        {
            ArrayList arrayList = new ArrayList();
            for (int i = 1; i <= numFiles; i++)
            {
                string key = $"RecentFile{i}";
                object value = InterfaceStringSettings[key];
                // Missing slots are skipped rather than returned as null, so if only slots 1 and 3
                // exist, the result has two elements.
                if (value != null)
                {
                    arrayList.Add(value.ToString());
                }
            }
            // Converts the untyped ArrayList to string[] for callers.
            return (string[])arrayList.ToArray(typeof(string));
        }

        /// <summary>
        /// Writes fileNames into slots 1..numFiles and clears any of those slots past the end of
        /// the array; names beyond numFiles are not stored, and slots above numFiles are left
        /// untouched.
        /// </summary>
        [ComVisible(true)]
        public static void SetRecentlyUsedFiles(string[] fileNames, int numFiles)
        {
            for (int i = 1; i <= numFiles; i++)
            {
                string key = $"RecentFile{i}";
                // Example: three names with numFiles 5 writes slots 1 to 3 and removes slots 4 and
                // 5 if they exist, so a shorter list does not leave stale entries behind.
                if (i > fileNames.Length)
                {
                    if (InterfaceStringSettings[key] != null)
                    {
                        InterfaceStringSettings.Remove(key);
                    }
                }
                else
                {
                    // Slots are 1-based while the array is 0-based; a null element here reaches
                    // SetValue and throws.
                    InterfaceStringSettings[key] = fileNames[i - 1];
                }
            }
        }

        /// <summary>
        /// Defaults to true when unset.
        /// </summary>
        [ComVisible(true)]
        public static bool SnapToGrid
        {
            [ComVisible(true)]
            get
            {
                if (InterfaceStringSettings["snaptogrid"] != null)
                {
                    // The comparison is ordinal and case-sensitive: only the exact text "False"
                    // (what bool.ToString writes) reads as false, and any other text, such as
                    // "false" or "0", reads as true.
                    if (!InterfaceStringSettings["snaptogrid"].Equals("False"))
                    {
                        return true;
                    }
                    return false;
                }
                return true;
            }
            [ComVisible(true)]
            set
            {
                InterfaceStringSettings["snaptogrid"] = value.ToString();
            }
        }

        /// <summary>
        /// Text conversion in both directions is delegated to GridStyleFunctions; Dots is used only
        /// when the value is absent.
        /// </summary>
        [ComVisible(true)]
        public static GridStyle GridStyle
        {
            [ComVisible(true)]
            get
            {
                if (InterfaceStringSettings["gridstyle"] != null)
                {
                    return GridStyleFunctions.GetGridStyle(InterfaceStringSettings["gridstyle"]);
                }
                return GridStyle.Dots;
            }
            [ComVisible(true)]
            set
            {
                InterfaceStringSettings["gridstyle"] = GridStyleFunctions.GetString(value);
            }
        }

        /// <summary>
        /// Same text rule as SnapToGrid, but defaults to false when unset.
        /// </summary>
        [ComVisible(true)]
        public static bool Maximized
        {
            [ComVisible(true)]
            get
            {
                if (InterfaceStringSettings["max"] != null)
                {
                    if (!InterfaceStringSettings["max"].Equals("False"))
                    {
                        return true;
                    }
                    return false;
                }
                return false;
            }
            [ComVisible(true)]
            set
            {
                InterfaceStringSettings["max"] = value.ToString();
            }
        }

        /// <summary>
        /// Window bounds stored as four integers; defaults to (0, 0, 800, 600).
        /// </summary>
        [ComVisible(true)]
        public static Rectangle Position
        {
            [ComVisible(true)]
            get
            {
                int x = 0;
                int y = 0;
                int width = 800;
                int height = 600;
                // Only "x" is checked. If it exists but "y", "width" or "height" is missing or not
                // an integer, int.Parse throws, and nothing here catches it.
                if (InterfaceStringSettings["x"] != null)
                {
                    x = int.Parse(InterfaceStringSettings["x"]);
                    y = int.Parse(InterfaceStringSettings["y"]);
                    width = int.Parse(InterfaceStringSettings["width"]);
                    height = int.Parse(InterfaceStringSettings["height"]);
                }
                // Negative coordinates are raised to 0 (a stored x of "-8" returns 0), while width
                // and height are returned unchanged.
                if (x < 0)
                {
                    x = 0;
                }
                if (y < 0)
                {
                    y = 0;
                }
                return new Rectangle(x, y, width, height);
            }
            [ComVisible(true)]
            set
            {
                // The four values are written one at a time, each through a fresh key wrapper.
                InterfaceStringSettings["x"] = value.X.ToString();
                InterfaceStringSettings["y"] = value.Y.ToString();
                InterfaceStringSettings["width"] = value.Width.ToString();
                InterfaceStringSettings["height"] = value.Height.ToString();
            }
        }

        /// <summary>
        /// Uses the "False"-only rule described for SnapToGrid and defaults to true;
        /// MaskReferences, MaskTemplates, MaskHyperlinks and ShowFootnotes below follow the same
        /// pattern.
        /// </summary>
        [ComVisible(true)]
        public static bool ShowHelpOnLaunch
        {
            [ComVisible(true)]
            get
            {
                if (InterfaceStringSettings["showhelp"] != null)
                {
                    if (!InterfaceStringSettings["showhelp"].Equals("False"))
                    {
                        return true;
                    }
                    return false;
                }
                return true;
            }
            [ComVisible(true)]
            set
            {
                InterfaceStringSettings["showhelp"] = value.ToString();
            }
        }

        [ComVisible(true)]
        public static bool MaskReferences
        {
            [ComVisible(true)]
            get
            {
                if (InterfaceStringSettings["maskref"] != null)
                {
                    if (!InterfaceStringSettings["maskref"].Equals("False"))
                    {
                        return true;
                    }
                    return false;
                }
                return true;
            }
            [ComVisible(true)]
            set
            {
                InterfaceStringSettings["maskref"] = value.ToString();
            }
        }

        [ComVisible(true)]
        public static bool MaskTemplates
        {
            [ComVisible(true)]
            get
            {
                if (InterfaceStringSettings["masktemp"] != null)
                {
                    if (!InterfaceStringSettings["masktemp"].Equals("False"))
                    {
                        return true;
                    }
                    return false;
                }
                return true;
            }
            [ComVisible(true)]
            set
            {
                InterfaceStringSettings["masktemp"] = value.ToString();
            }
        }

        [ComVisible(true)]
        public static bool MaskHyperlinks
        {
            [ComVisible(true)]
            get
            {
                if (InterfaceStringSettings["masklinks"] != null)
                {
                    if (!InterfaceStringSettings["masklinks"].Equals("False"))
                    {
                        return true;
                    }
                    return false;
                }
                return true;
            }
            [ComVisible(true)]
            set
            {
                InterfaceStringSettings["masklinks"] = value.ToString();
            }
        }

        [ComVisible(true)]
        public static bool ShowFootnotes
        {
            [ComVisible(true)]
            get
            {
                if (InterfaceStringSettings["showfoot"] != null)
                {
                    if (!InterfaceStringSettings["showfoot"].Equals("False"))
                    {
                        return true;
                    }
                    return false;
                }
                return true;
            }
            [ComVisible(true)]
            set
            {
                InterfaceStringSettings["showfoot"] = value.ToString();
            }
        }

        /// <summary>
        /// Integer settings like this one and the two that follow use int.Parse without a catch, so
        /// stored non-numeric text throws FormatException; the default here is 200.
        /// </summary>
        [ComVisible(true)]
        public static int LeftSidebarWidth
        {
            [ComVisible(true)]
            get
            {
                if (InterfaceStringSettings["leftbarwidth"] != null)
                {
                    return int.Parse(InterfaceStringSettings["leftbarwidth"]);
                }
                return 200;
            }
            [ComVisible(true)]
            set
            {
                InterfaceStringSettings["leftbarwidth"] = value.ToString();
            }
        }

        [ComVisible(true)]
        public static int RightSidebarWidth
        {
            [ComVisible(true)]
            get
            {
                if (InterfaceStringSettings["rightbarwidth"] != null)
                {
                    return int.Parse(InterfaceStringSettings["rightbarwidth"]);
                }
                return 250;
            }
            [ComVisible(true)]
            set
            {
                InterfaceStringSettings["rightbarwidth"] = value.ToString();
            }
        }

        [ComVisible(true)]
        public static int PageNotesHeight
        {
            [ComVisible(true)]
            get
            {
                if (InterfaceStringSettings["pagenotesheight"] != null)
                {
                    return int.Parse(InterfaceStringSettings["pagenotesheight"]);
                }
                return 100;
            }
            [ComVisible(true)]
            set
            {
                InterfaceStringSettings["pagenotesheight"] = value.ToString();
            }
        }

        /// <summary>
        /// Unlike the other flags, this uses bool.Parse, which accepts "true" or "false" in any
        /// case but throws FormatException on any other text.
        /// </summary>
        [ComVisible(true)]
        public static bool Autosave
        {
            [ComVisible(true)]
            get
            {
                if (InterfaceStringSettings["autosave"] != null)
                {
                    return bool.Parse(InterfaceStringSettings["autosave"]);
                }
                return true;
            }
            [ComVisible(true)]
            set
            {
                InterfaceStringSettings["autosave"] = value.ToString();
            }
        }

        /// <summary>
        /// Returns 15 when unset; no range is enforced, so zero or negative stored values are
        /// returned as is.
        /// </summary>
        [ComVisible(true)]
        public static int AutosaveInterval
        {
            [ComVisible(true)]
            get
            {
                if (InterfaceStringSettings["autosaveinterval"] != null)
                {
                    return int.Parse(InterfaceStringSettings["autosaveinterval"]);
                }
                return 15;
            }
            [ComVisible(true)]
            set
            {
                InterfaceStringSettings["autosaveinterval"] = value.ToString();
            }
        }

        /// <summary>
        /// Returns an empty string when the value is absent, never null.
        /// </summary>
        [ComVisible(true)]
        public static string LicenseKey
        {
            [ComVisible(true)]
            get
            {
                if (InterfaceStringSettings["licensekey"] != null)
                {
                    return InterfaceStringSettings["licensekey"];
                }
                return "";
            }
            [ComVisible(true)]
            set
            {
                // Assigning null throws from SetValue, so an empty string is the way to blank this
                // setting.
                InterfaceStringSettings["licensekey"] = value;
            }
        }

        /// <summary>
        /// Same read and write pattern as LicenseKey, stored under the name "xk".
        /// </summary>
        [ComVisible(true)]
        public static string LastExtensionKey
        {
            [ComVisible(true)]
            get
            {
                if (InterfaceStringSettings["xk"] != null)
                {
                    return InterfaceStringSettings["xk"];
                }
                return "";
            }
            [ComVisible(true)]
            set
            {
                InterfaceStringSettings["xk"] = value;
            }
        }
    }
}
