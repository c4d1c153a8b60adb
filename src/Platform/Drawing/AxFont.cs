using System;
using Quaratia.Linq.Collections;

namespace Quaratia.Platform.Drawing
{
    [System.Diagnostics.DebuggerDisplay("{Name} {SizeInPoints}, {FontStyle}")]
    public class AxFont
    {
        #region Public Methods

        /// <summary>
        /// The family is built from the same name, so Name and FontFamily match. All properties
        /// have private setters and are set only here.
        /// </summary>
        public AxFont(string name, float sizeInPoints, AxFontStyle style = AxFontStyle.Regular)
        {
            Name = name;
            SizeInPoints = sizeInPoints;
            FontStyle = style;
            FontFamily = new AxFontFamily(name);
        }

        public override string ToString()
        {
            return Name + ": " + SizeInPoints;
        }

        #endregion

        #region Public Properties

        public string Name { get; private set; }
        public AxFontFamily FontFamily { get; private set; }
        public AxFontStyle FontStyle { get; private set; }
        public float SizeInPoints { get; private set; }

        public bool Bold { get { return AxFontStyleFunctions.Bold(FontStyle) ; } }
        public bool Italic { get { return AxFontStyleFunctions.Italic(FontStyle); } }
        public bool Underline { get { return AxFontStyleFunctions.Underline(FontStyle); } }

        #endregion

        #region IDisposable Members

        public void Dispose()
        {
        }

        #endregion
        #region DPI Scaling References
        /// <summary>
        /// This method converts a size string back to a using the legacy dpi.
        /// </summary>
        /// <param name="str"></param>
        /// <param name="dpi"></param>
        /// <returns></returns>
        public static string FormatSize(float size, float dpi)
        {
            // Scales a size at dpi to 96 dpi and rounds to three decimals, so 10 at dpi 120 gives
            // "8". ToString uses the current culture's decimal separator.
            double a = Math.Round(size * 96f / dpi, 3);
            return a.ToString();
        }
        /// <summary>
        /// This method converts a size string for FontList based on the legacy dpi.
        /// </summary>
        /// <param name="str"></param>
        /// <param name="dpi"></param>
        /// <returns></returns>
        public static float SizeFromFormat(string str, float dpi)
        {
            // Inverse of FormatSize: "8" at dpi 120 gives 10. float.Parse uses the current culture
            // and throws on text that is not a number.
            return (float)Math.Round(float.Parse(str) * dpi / 96f, 3);
        }
        /// <summary>
        /// This method converts a size as used for fontlist into an "DPI independent" size.
        /// </summary>
        /// <param name="dependentSize">Size that is dependent on a dpi setting</param>
        /// <param name="dpi">global DPI</param>
        /// <returns></returns>
        public static float SizeIndependent(float dependentSize, float dpi)
        {
            // Uses the same scaling as SizeFromFormat, so 9 at dpi 144 gives 13.5.
            return (float)Math.Round(dependentSize * dpi / 96f, 3);
        }
        public static float ConvertToNewDpiSystem(float size, float legacyDpi)
        {
            return SizeIndependent(size, legacyDpi);
        }
        /// <summary>
        /// This method converts an independent size as used for fontlist dirctly into a dpi dependent font size.
        /// </summary>
        /// <param name="independentSize"></param>
        /// <param name="dpi"></param>
        /// <returns></returns>
        public static float SizeDependent(float independentSize, float dpi)
        {
            // Inverse of SizeIndependent: 13.5 at dpi 144 gives 9.
            return (float)Math.Round(independentSize * 96f / dpi, 3);
        }
        /// <summary>
        /// This method safely parses the string to float. It returns true if successfully parsed.
        /// OUT: float size, always returns a value and never fails: You may resize the result to fit"FormatSize"
        /// </summary>
        /// <param name="stringSize"></param>
        /// <param name="dpi"></param>
        /// <param name="size"></param>
        /// <returns></returns>
        public static bool TrySizeFromFormat(string stringSize, float dpi, out float size)
        {
            float legacy;
            bool result = float.TryParse(stringSize, out legacy);
            // This multiplies by dpi, so "12" at dpi 120 gives 15. When parsing fails, legacy is 0,
            // so size is 0 and the method returns false.
            size = (float)Math.Round(legacy * dpi / 96f, 3);
            return result;
        }
        #endregion
        #region ReadFonts
        /// <summary>
        /// Indicates whether to preview/preload the fonts
        /// </summary>        
        public static bool CanPreviewFontSelectList { get; private set; }
        public static AxSet<string> FontBlacklist { get { return _FontBlacklist; } }
        /// <summary>
        /// These methods are to diagnose the font selection to be roadblocks for users with fontviewer-bad fonts
        /// </summary>
        public static void StartPreviewFontSelectList()
        {
            if (!_CheckFont) { return; }
            // Passing append as false starts the log afresh for this session.
            LogFontProgress(DateTime.Now + " " + AxPlatform.PlatformInformation.GetSystemInformation(), false);
        }
        /// <summary>
        /// This is called when the fonts are successfully rendered, deleting the file means there is no problems
        /// </summary>
        public static void EndPreviewFontSelectList()
        {
            if (!_CheckFont) { return; }
            try
            {
                System.IO.File.Delete(_QuaratiaFontInfoFilePath);
            }
            catch
            {
            }
            finally
            {
                // Checking is turned off even if the delete fails. After that, Start and Log calls
                // write nothing for the rest of the process.
                _CheckFont = false;
            }
        }
        static readonly string _QuaratiaFontInfoFilePath;
        static AxFont()
        {
            _CheckFont = true;
            _FontBlacklist = new AxSet<string>() { "Scriptina - Alternates" };
            _QuaratiaFontInfoFilePath = System.IO.Path.Combine(System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Quaratia"), "QuaratiaFontInfo.log");
            // The log is deleted only when a preview finishes. If it still exists at startup, an
            // earlier preview never finished, so preview stays off and nothing more is logged.
            if (!System.IO.File.Exists(_QuaratiaFontInfoFilePath)) { CanPreviewFontSelectList = true; }
            else { _CheckFont = false; }
            string blackListPath = System.IO.Path.Combine(System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Quaratia"), "fontblacklist.txt");
            if (System.IO.File.Exists(blackListPath))
            {
                try
                {
                    var rd = new System.IO.StreamReader(blackListPath);
                    // CRLF is normalized to LF before splitting. Blank and whitespace-only lines
                    // are skipped and names are trimmed. The built-in entry stays even if the file
                    // is empty.
                    var lines = rd.ReadToEnd().Replace("\r\n", "\n").Split('\n');
                    rd.Close();
                    foreach (var x in lines)
                    {
                        if (!String.IsNullOrEmpty(x) && !String.IsNullOrEmpty(x.Trim())) { _FontBlacklist.Add(x.Trim()); }
                    }
                }
                catch { } //if for some strange reason, there is no read access to FontViewer, etc. it just shows all fonts
                
            }
        }
        /// <summary>
        /// This method writes to log file
        /// </summary>
        /// <param name="msg"></param>
        public static void LogFontProgress(string msg, bool append = true)
        {
            // Each call opens, writes and closes the file, so text already logged survives if the
            // process ends mid-preview. Any write failure, including a missing folder, is ignored.
            if (!_CheckFont) { return; }
            try
            {
                var fi = new System.IO.StreamWriter(_QuaratiaFontInfoFilePath, append);
                fi.Write(msg);
                fi.Flush();
                fi.Close();
            }
            catch { } //if the destination file has no write access, just skip this.
        }
        #endregion

        static bool _CheckFont = true;
        static AxSet<string> _FontBlacklist;
    }
}
