/*
 * Supplies platform services for a WPF front end. It builds WPF controls wrapped in adapters
 * chosen by the requested interface type, and shows message boxes by mapping the shared button and
 * icon enums onto the WPF ones. It also shrinks and re-encodes images, reads installed browsers
 * from the registry, and answers screen-geometry questions from Windows Forms screen data. The
 * public OptimizeImage encodes the source into a stream and hands it to the static overload, which
 * either swaps in a smaller JPEG or returns the original. The class holds no instance fields, and
 * the members that hand out timers, controls, data objects and graphics create a new object on
 * each call.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using Quaratia.Constants;
using Quaratia.Platform.CommonDialogs;
using Quaratia.Platform.Controls;
using Quaratia.Platform.Drawing;
using Quaratia.Platform.RichTextServices;
using Quaratia.Platform.Storage;
using Quaratia.Platform.Storage.RevisionTracking;
using Quaratia.Platform.Theme;
using Quaratia.Platform.Win32.Drawing;
using Quaratia.Platform.Win32.Storage;
using Quaratia.Platform.Win32.Storage.RevisionTracking;
using Quaratia.Platform.Win32.WPF.Drawing;
using Quaratia.Platform.Win32.WPF.RichTextServices;
using Quaratia.Platform.Win32.WPF.WindowlessControls;
using Quaratia.Platform.WindowlessControls;
using System.Windows.Markup;
using System.Threading;
using Quaratia.Platform.Win32.WPF.Controls;
using Microsoft.Win32;
using W32InputLanguage = System.Windows.Forms.InputLanguage;

namespace Quaratia.Platform.Win32.WPF
{
    class WPFPlatformServices : IPlatformServices
    {
        public WPFPlatformServices()
        {

        }


        /// <summary>
        /// Widest an image may stay in OptimizeImage. Wider images are scaled down with their
        /// aspect ratio kept.
        /// </summary>
        const int WIDTH_THRESHOLD = 1024;
        /// <summary>
        /// Tallest an image may stay. This cap is applied after the width cap, so an image already
        /// narrow enough can still be shrunk because of its height.
        /// </summary>
        const int HEIGHT_THRESHOLD = 2048;

        private static ThreadStart LeaveThread;

        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public static void WriteXAML(object obj)
        {
            // Serializes the object with XamlWriter into a file named after its runtime type. A
            // second object of the same type overwrites the file, because StreamWriter opens the
            // path for overwrite.
            StreamWriter stream = new StreamWriter(@"c:\ws\" + obj.GetType().Name + ".xaml");
            XamlWriter.Save(obj, stream);
            stream.Flush();
            stream.Close();
        }



        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public new IDrawingServices DrawingServices
        {
            [System.Runtime.InteropServices.ComVisibleAttribute(true)]
            get { throw new NotImplementedException(); }
        }

        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public new IPlatformColors PlatformColors
        {
            [System.Runtime.InteropServices.ComVisibleAttribute(true)]
            get { throw new NotImplementedException(); }
        }

        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public new IPlatformBrushes PlatformBrushes
        {
            [System.Runtime.InteropServices.ComVisibleAttribute(true)]
            get { throw new NotImplementedException(); }
        }

        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public new IPlatformInformation PlatformInformation
        {
            [System.Runtime.InteropServices.ComVisibleAttribute(true)]
            get { throw new NotImplementedException(); }
        }

        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public new IApplicationFiles ApplicationFiles
        {
            [System.Runtime.InteropServices.ComVisibleAttribute(true)]
            get { throw new NotImplementedException(); }
        }

        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public new ISettingsProvider SettingsProvider
        {
            [System.Runtime.InteropServices.ComVisibleAttribute(true)]
            get { throw new NotImplementedException(); }
        }

        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public new IRichTextServices RichTextServices
        {
            [System.Runtime.InteropServices.ComVisibleAttribute(true)]
            get { throw new NotImplementedException(); }
        }

        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public new IPlatformFeatures PlatformFeatures
        {
            [System.Runtime.InteropServices.ComVisibleAttribute(true)]
            get { throw new NotImplementedException(); }
        }

        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public new IClipboard Clipboard
        {
            [System.Runtime.InteropServices.ComVisibleAttribute(true)]
            get { throw new NotImplementedException(); }
        }

        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public new PlatformTheme Theme
        {
            [System.Runtime.InteropServices.ComVisibleAttribute(true)]
            get { throw new NotImplementedException(); }
        }

        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public new void ShowModalDebugWindow(string defaultText, params object[] args)
        {
            throw new NotImplementedException();
        }

        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public new IStorageProvider CreateStorageProvider(bool lockingEnabled)
        {
            throw new NotImplementedException();
        }

        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public new IStorageProvider CreatePasteDataStorage()
        {
            throw new NotImplementedException();
        }

        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public new RichTextGraphics GetRichTextGraphics(IRichTextBoxAdapter richTextBoxAdapter)
        {
            // Only works when the adapter's NativeControl is a WPFRichTextBox, as produced by
            // GetNativeControl. Any other control makes this cast throw InvalidCastException.
            WPFRichTextBox rtb = (WPFRichTextBox)richTextBoxAdapter.NativeControl;
            return new WPFRichTextGraphics(rtb);
        }

        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public new RichTextGraphics GetRichTextGraphics(AxAttributedString attributedString)
        {
            // Measures or draws an attributed string with no control involved, unlike the overload
            // above.
            return new WPFRichTextGraphics(attributedString);
        }

        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public new AxKeys ModifierKeys
        {
            [System.Runtime.InteropServices.ComVisibleAttribute(true)]
            get { throw new NotImplementedException(); }
        }

        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public new bool Space
        {
            [System.Runtime.InteropServices.ComVisibleAttribute(true)]
            get { throw new NotImplementedException(); }
            [System.Runtime.InteropServices.ComVisibleAttribute(true)]
            set { throw new NotImplementedException(); }
        }

        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public new void ShowMessageBox(string message)
        {
            System.Windows.MessageBox.Show(message);
        }

        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public new void ShowMessageBox(string message, string title)
        {
            System.Windows.MessageBox.Show(message, title);
        }

        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public new AxDialogResult ShowMessageBox(string message, string title, AxMessageBoxButtons buttons)
        {
            // Save/Discard/Cancel has no WPF counterpart, so it is shown as Yes/No/Cancel. Every
            // other button set, and the returned result, is converted by numeric value, so the
            // shared enums must keep the same numbers as MessageBoxButton and MessageBoxResult.
            return (AxDialogResult)
                System.Windows.MessageBox.Show(message, title, buttons == AxMessageBoxButtons.SaveDiscardCancel ? MessageBoxButton.YesNoCancel : (MessageBoxButton)buttons);
        }

        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public new AxDialogResult ShowMessageBox(string message, string title, AxMessageBoxButtons buttons, AxMessageBoxIcon icon)
        {
            // Same button mapping as above. The icon is also cast by number, so AxMessageBoxIcon
            // values must equal the matching MessageBoxImage values.
            return (AxDialogResult)
                System.Windows.MessageBox.Show(message, title, buttons == AxMessageBoxButtons.SaveDiscardCancel ? MessageBoxButton.YesNoCancel : (MessageBoxButton)buttons, (MessageBoxImage)icon);

        }

        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public new AxDialogResult ShowCommonDialog(CommonDialogInfo info)
        {
            throw new NotImplementedException();
        }

        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public new AxColor ShowColorPanel(AxColor startColor)
        {
            throw new NotImplementedException();
        }

        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public new double GetTime()
        {
            throw new NotImplementedException();
        }

        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public new bool LockDocument(string documentName)
        {
            throw new NotImplementedException();
        }

        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public new void ReleaseDocument(string documentName)
        {
            throw new NotImplementedException();
        }

        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public new bool IsFileClosed(string fileName)
        {
            throw new NotImplementedException();
        }

        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public new bool LockDirectoryRead(string path, out IntPtr handle)
        {
            throw new NotImplementedException();
        }

        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public new bool LockDirectoryWrite(string path, out IntPtr handle)
        {
            throw new NotImplementedException();
        }

        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public new void ReleaseDirectoryLock(IntPtr handle)
        {
            throw new NotImplementedException();
        }

        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public new bool LockTeamFolder(string documentName)
        {
            throw new NotImplementedException();
        }

        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public new void SetClipboardDataObject(AxDataObject data)
        {
            throw new NotImplementedException();
        }

        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public new string ToLongPathName(string pathName)
        {
            throw new NotImplementedException();
        }

        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public new string ToShortPathName(string pathName)
        {
            throw new NotImplementedException();
        }

        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public new ITimer GetTimer()
        {
            // Each call hands out an independent timer, so callers own and stop their own
            // instance.
            return new WPFTimer();
        }

        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public new T GetNativeControl<T>() where T : class, INativeControlAdapter
        {
            // Plain and rich single text boxes share one control type. Only IsRichText below tells
            // them apart, and it is true only when IRichTextBoxAdapter was requested.
            if (typeof(T) == typeof(ITextBoxAdapter) || typeof(T) == typeof(IRichTextBoxAdapter))
            {
                WPFRichTextBox rtb = new Win32.WPF.Controls.WPFRichTextBox();
                rtb.Padding = new Thickness(0);
                // Zeroing both the control padding and the document page padding makes the text
                // start at the control's edge. The OffsetPoint of (0, 1) then moves it down by one
                // unit.
                rtb.Document.PagePadding = new Thickness(0);
                // A generic T cannot be cast directly from a concrete class, so the adapter is
                // boxed through object first. The adapter type must implement the requested T, or
                // this cast throws.
                return 
                    (T)(object)new WPFRichTextBoxAdapter(rtb) 
                    { 
                        IsRichText = typeof(T) == typeof(IRichTextBoxAdapter),
                        OffsetPoint = new AxPointF(0, 1),
                        OffsetSize = new AxSizeF(0, 0)
                    };
            }
            else if (typeof(T) == typeof(IScrollableTextBoxAdapter) || typeof(T) == typeof(ITextAreaAdapter))
            {
                WPFRichTextBox rtb = new WPFRichTextBox();
                // Scrollable boxes scroll vertically only when needed and never show a horizontal
                // bar, so long lines must wrap.
                rtb.VerticalScrollBarVisibility = System.Windows.Controls.ScrollBarVisibility.Auto;
                rtb.HorizontalScrollBarVisibility = System.Windows.Controls.ScrollBarVisibility.Hidden;
                var adapter = new WPFScrollableTextBoxAdapter(rtb)
                    {
                        OffsetPoint = new AxPointF(0, 1),
                        OffsetSize = new AxSizeF(0, 0)
                    };

                // A text area is the scrollable box plus rich text, an always-visible vertical bar
                // and a one-unit border. A plain IScrollableTextBoxAdapter keeps plain text and
                // the automatic bar.
                if (typeof(T) == typeof(ITextAreaAdapter))
                {
                    adapter.IsRichText = true;

                    rtb.VerticalScrollBarVisibility = System.Windows.Controls.ScrollBarVisibility.Visible;

                    rtb.BorderThickness = new Thickness(1);
                }

                return (T)(object)adapter;
            }
            else if (typeof(T) == typeof(IScrollControlAdapter))
            {
                WPFCanvas wpfCanvas = new WPFCanvas();
                // The canvas sits inside a ScrollViewer that shows bars only when the canvas
                // outgrows it. The viewer itself takes no keyboard focus and draws no focus
                // rectangle, so focus stays with the canvas content.
                var scrollViewer = new System.Windows.Controls.ScrollViewer()
                {
                    Content = wpfCanvas,
                    HorizontalScrollBarVisibility = ScrollBarVisibility.Auto,
                    VerticalScrollBarVisibility = ScrollBarVisibility.Auto,
                    FocusVisualStyle = null,
                    Focusable = false
                };
                // The adapter gets both the viewer and the canvas, letting it scroll the former
                // and place content on the latter.
                return (T)(object)(new WPFScrollControlAdapter(scrollViewer, wpfCanvas));
            }
            else if (typeof(T) == typeof(ISliderAdapter))
            {
                Slider slider = new Slider();
                return (T)(object)(new WPFSliderAdapter(slider));
            }
            else if (typeof(T) == typeof(IDateChooserAdapter))
            {
                Calendar calendar = new Calendar();
                return (T)(object)(new WPFDateChooserAdapter(calendar));
            }
            else if (typeof(T) == typeof(IPasswordTextBoxAdapter))
            {
                return (T)(object)(new WPFPasswordBoxAdapter(new PasswordBox()));
            }

            // Reached for any interface not matched above. Callers must request one of the listed
            // adapter interfaces exactly, since derived or related interfaces are not matched.
            throw new NotSupportedException("Unknown adapter " + typeof(T).FullName);
        }

        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public new IHooksAdapter GetNativeHooks()
        {
            throw new NotImplementedException();
        }

        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public new AxColor GetColorAtPoint(AxPointF point)
        {
            throw new NotImplementedException();
        }

        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public new IDataObjectProvider GetDataObjectProvider()
        {
            // Each call wraps a fresh, empty WPF DataObject, so data set on one provider is not
            // seen by another.
            return new WPFDataObjectProvider(new System.Windows.DataObject());
        }

        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public new IRichTextAttributeServices GetRichTextAttributeServices()
        {
            return new WPFRichTextAttributeServices();
        }

        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public new bool IsClearTypeEnabled()
        {
            throw new NotImplementedException();
        }

        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public new void DisableAllSmoothing()
        {
            throw new NotImplementedException();
        }

        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public new void EnableAllSmoothing()
        { 
            throw new NotImplementedException();
        }

        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public new bool OptimizeImage(IImage image, string imageName, out IImage newImage, out string message)
        {
            // The current image is encoded first so its byte length can serve as the baseline that
            // the JPEG must beat.
            MemoryStream oldMs = new MemoryStream();
            // An in-memory bitmap has no file format of its own to save in, so PNG is used for the
            // baseline.
            if (image.RawFormat.Equals(AxImageFormat.MemoryBmp))
                image.Save(oldMs, AxImageFormat.Png);
            else
                try
                {
                    // Saving in the raw format can fail for formats the encoder cannot write. Any
                    // such exception falls back to PNG, so a baseline stream is always produced.
                    image.Save(oldMs, image.RawFormat);
                }
                catch (Exception)
                {
                    image.Save(oldMs, AxImageFormat.Png);
                }



            // The baseline length is captured here because the call below may replace oldMs with
            // the new stream.
            long oldLength = oldMs.Length;
            // oldMs is passed in and also received back. On success it then holds the smaller
            // JPEG, so oldMs.Length in the message is the new size. For example, a 500000-byte PNG
            // re-encoded to 120000 bytes reports 500000 and 120000.
            if (OptimizeImage(image, oldMs, out oldMs, out newImage))
            {
                message = Quaratia.International.Local.GetString("The {0} was optimized from {1} bytes to {2} bytes.", imageName, oldLength, oldMs.Length);

                return true;
            }
            else
            {
                // On failure the image and stream are the originals, so the caller can keep using
                // newImage either way.
                message = Quaratia.International.Local.GetString("The {0} could not be further optimized.", imageName);
                return false;
            }
        }



        static bool OptimizeImage(IImage oldImg, MemoryStream oldMs, out MemoryStream ms, out IImage img)
        {
            // Baseline size in bytes. The JPEG must come out strictly smaller than this to count
            // as an optimization.
            double oldLength = oldMs.Length;
            int newWidth = oldImg.Width;
            int newHeight = oldImg.Height;
            // Width is capped first. For example, 3000x4000 scales by 1024/3000 to 1024x1365,
            // which already fits under the height cap.
            if (newWidth > WIDTH_THRESHOLD)
            {
                float scale = (float)WIDTH_THRESHOLD / newWidth;
                newWidth = (int)(newWidth * scale);
                newHeight = (int)(newHeight * scale);
            }
            // Height is then capped on the already scaled size. For example, 1000x4096 passes the
            // width check and scales by 0.5 to 500x2048. Truncation to int can lose up to one
            // pixel per side.
            if (newHeight > HEIGHT_THRESHOLD)
            {
                float scale = (float)HEIGHT_THRESHOLD / newHeight;
                newWidth = (int)(newWidth * scale);
                newHeight = (int)(newHeight * scale);
            }

            // The image is resized even when neither cap applied, so an already small image is
            // still re-encoded at its own size.
            var image = AxPlatform.DrawingServices.ResizeImage(oldImg, new AxSize(newWidth, newHeight));

            try
            {
                ms = new MemoryStream();
                // The image is always re-encoded as JPEG, whatever the source format, so
                // transparency is not carried over.
                image.Save(ms, AxImageFormat.Jpeg);
            }
            finally
            {
                // The resized image is disposed whether or not saving succeeds. An exception from
                // Save still propagates to the caller after this cleanup.
                if(image!=null)
                image.Dispose();
            }

            // A JPEG of equal or greater size counts as no gain. For example, a 40000-byte PNG
            // that encodes to 40000 bytes keeps the original.
            if (ms.Length < oldLength)
            {
                // The new image is built from the JPEG bytes, and ms is handed back so callers can
                // use the same bytes.
                img = new WPFImage(ms);
                return true;
            }
            else
            {
                // Both outputs are reset to the inputs and the JPEG stream is dropped, so a false
                // result leaves the caller's image and stream unchanged.
                img = oldImg;
                ms = oldMs;
                return false;
            }
        }

        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public new void Exit()
        {
            throw new NotImplementedException();
        }


        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public new IAsyncRevisionTrackingProvider GetRevisionTrackingProvider()
        {
            throw new NotImplementedException();
        }

        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public new string GetDefaultLibraryPath()
        {
            throw new NotImplementedException();
        }

        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public new string GetDefaultPrototypePath()
        {
            throw new NotImplementedException();
        }

        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public new string GetDefaultSpecificationPath()
        {
            throw new NotImplementedException();
        }

        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public new string GetDefaultReportPath()
        {
            throw new NotImplementedException();
        }

        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public new string GetDefaultSharedProjectsPath()
        {
            throw new NotImplementedException();
        }

        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public new void ShowUrlInDefaultBrowser(string url)
        {
            throw new NotImplementedException();
        }

        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public new void RunApplication(string pathToApplication, string arguments)
        {
            throw new NotImplementedException();
        }

        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public new IntPtr CreateAutoreleasePool()
        {
            throw new NotImplementedException();
        }

        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public new void FreeAutoreleasePool(IntPtr pool)
        {
            throw new NotImplementedException();
        }

        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public new System.IO.Stream CreateLargeMemoryStream()
        {
            throw new NotImplementedException();
        }

        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public new string GetOnlineHelpUrl()
        {
            throw new NotImplementedException();
        }

        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public new Dictionary<Browser, string> GetInstalledBrowsers()
        {
            var dict = new Dictionary<Browser, string>();

            RegistryKey browserKeys;

            // Any registry error ends the scan silently and returns whatever browsers were
            // collected up to that point.
            try
            {
                // On 64-bit Windows, 32-bit registrations live under WOW6432Node, and that key is
                // tried first. The native key is read only when that one is absent, never both.
                browserKeys = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\WOW6432Node\Clients\StartMenuInternet");
                if (browserKeys == null)
                    browserKeys = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Clients\StartMenuInternet");

                // With neither key present, the result is an empty dictionary rather than null.
                if (browserKeys == null)
                    return dict;

                // Each subkey stands for one registered browser. Its default value is the display
                // name used to recognize it.
                foreach (var browserName in browserKeys.GetSubKeyNames())
                {
                    var browserKey = browserKeys.OpenSubKey(browserName);

                    if (browserKey == null)
                        continue;

                    // Passing null to GetValue reads the key's default value. Non-string data
                    // would make this cast throw, which the outer catch absorbs.
                    var name = (string)browserKey.GetValue(null);

                    if (string.IsNullOrEmpty(name))
                        continue;

                    Browser browser;
                    // Names are matched by lower-cased substring in a fixed order, so a name
                    // containing both "firefox" and "chrome" counts as Firefox. Names matching
                    // none of the four are skipped.
                    if (name.ToLower().Contains("internet explorer"))
                        browser = Browser.InternetExplorer;
                    else if (name.ToLower().Contains("firefox"))
                        browser = Browser.Firefox;
                    else if (name.ToLower().Contains("safari"))
                        browser = Browser.Safari;
                    else if (name.ToLower().Contains("chrome"))
                        browser = Browser.Chrome;
                    else
                        continue;

                    // The launch command is the default value of shell\open\command. A browser
                    // without one is left out of the result.
                    var commandKey = browserKey.OpenSubKey(@"shell\open\command");
                    if (commandKey != null)
                    {
                        var path = (string)commandKey.GetValue(null);
                        // Several registrations mapping to the same browser overwrite each other,
                        // so the last one enumerated wins.
                        if (!string.IsNullOrEmpty(path))
                            dict[browser] = path;
                    }
                }
            }
            catch
            {

            }
            return dict;
        }

        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public new bool IsRectangleOnScreens(AxRectangleF rectangle)
        {
            // The rectangle's overlap with every screen's working area, which excludes areas such
            // as the taskbar, is summed.
            float area = 0;
            foreach (var screen in System.Windows.Forms.Screen.AllScreens)
            {
                area += Quaratia.Platform.Drawing.DrawingFunctions.Intersect(rectangle, screen.WorkingArea.ToAxRectangleF()).Area;
            }

            // True when more than 95 percent of the rectangle is visible. For example, 9700 of
            // 10000 units gives 0.97 and passes. A zero-area rectangle gives 0/0, which is NaN in
            // float arithmetic, so the comparison is false.
            return area / rectangle.Area > 0.95f;
        }

        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public new AxRectangleF ScreenRectFromPoint(AxPointF point)
        {
            // Returns the working area of the screen that Windows Forms picks for this point,
            // converted back to the shared rectangle type.
            return System.Windows.Forms.Screen.FromPoint(point.ToW32Point()).WorkingArea.ToAxRectangleF();
        }

        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public new bool IsFileReadOnly(FileInfo fileInfo)
        {
            throw new NotImplementedException();
        }



    }
}
