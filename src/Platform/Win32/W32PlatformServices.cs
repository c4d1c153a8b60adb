/*
 * Implements the Win32 side of the platform services interface. Most members either return one of
 * the helper objects created with the instance or forward to a WPF services object, while the rest
 * call Kernel32, User32, Gdi32 or WinForms directly. LockDocument and LockTeamFolder open handles
 * with CreateFile and keep them in a table keyed by name, which ReleaseDocument later closes. The
 * directory lock methods instead hand their handle to the caller, who passes it to
 * ReleaseDirectoryLock. Common dialogs are WinForms dialogs whose results are copied back into the
 * info objects passed in, and construction loads cursors from a resource package into a static
 * table that GetCursor reads.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Input;
using Quaratia.Constants;
using Quaratia.DocumentModel.Saving;
using Quaratia.DocumentModel.Saving.Packaging;
using Quaratia.IO;
using Quaratia.International;
using Quaratia.Linq;
using Quaratia.Linq.Collections;
using Quaratia.Platform.Controls;
using Quaratia.Platform.Drawing;
using Quaratia.Platform.Storage;
using Quaratia.Platform.Storage.RevisionTracking;
using Quaratia.Platform.Win32;
using Quaratia.Platform.Win32.Drawing;
using Quaratia.Platform.Win32.Storage;
using Quaratia.Platform.Win32.Storage.RevisionTracking.NSvn;
using Quaratia.Platform.Win32.WPF.Drawing;
using Quaratia.Platform.Win32.Theme;
using Quaratia.Platform.Theme;
using Quaratia.Platform.Win32.WPF;
using Quaratia.Platform.WindowlessControls;
using Quaratia.Win32Wrapper;
using Quaratia.Platform.CommonDialogs;
using Quaratia.Platform.RichTextServices;
using Cursor = System.Windows.Input.Cursor;
using Cursors = System.Windows.Input.Cursors;

namespace Quaratia.Platform.Win32
{
	internal class W32PlatformServices : IPlatformServices
	{
		#region Declarations

		/// <summary>
		/// Static table shared by all instances. LoadCursors fills it each time an instance is
		/// constructed, and the static GetCursor reads it. Keys are the entry names from the
		/// resource package.
		/// </summary>
		static readonly TypedHashtable<string, Cursor> CURSORS_DICTIONARY = new TypedHashtable<string, Cursor>();
		
		private readonly ISettingsProvider _SettingsProvider = new W32StringSettings();
		private readonly W32Brushes _W32Brushes = new W32Brushes();
		private readonly W32Colors _W32Colors = new W32Colors();
		private readonly W32PlatformInformation _PlatformInformation = new W32PlatformInformation();
		private readonly W32ApplicationFiles _ApplicationFiles = new W32ApplicationFiles();
		private readonly W32RichTextServices _RichTextServices = new W32RichTextServices();
		private readonly W32PlatformFeatures _PlatformFeatures = new W32PlatformFeatures();
		private readonly PlatformTheme _Theme = new W32Theme();
		private readonly IClipboard _Clipboard = new Quaratia.Platform.Win32.WPF.WPFClipboard();
		private readonly WPFPlatformServices _WPFPlatformServices = new WPFPlatformServices();
		private readonly WPFDrawingServices _W32DrawingServices = new WPFDrawingServices();
		/// <summary>
		/// Maps each path passed to LockDocument or LockTeamFolder to the handle opened for it, so
		/// ReleaseDocument can close it later. A second lock on the same path replaces the stored
		/// handle.
		/// </summary>
		private readonly TypedHashtable<string, IntPtr> _DocumentNameToHandle = new TypedHashtable<string, IntPtr>();

		#endregion

		public W32PlatformServices()
		{
			// Cursors are loaded here, so the static table is filled before this instance is
			// handed out.
			LoadCursors();
		}
		
		#region IPlatformServices Members

		[ComVisible(true)]
		public ISettingsProvider SettingsProvider
		{
			get { return _SettingsProvider; }
		}

		[ComVisible(true)]
		public IDrawingServices DrawingServices
		{
			get { return _W32DrawingServices; }
		}

		[ComVisible(true)]
		public IPlatformColors PlatformColors
		{
			get { return _W32Colors; }
		}

		[ComVisible(true)]
		public IPlatformBrushes PlatformBrushes
		{
			get { return _W32Brushes; }
		}

		[ComVisible(true)]
		public IPlatformInformation PlatformInformation
		{
			get { return _PlatformInformation; }
		}

		[ComVisible(true)]
		public IApplicationFiles ApplicationFiles
		{
			get { return _ApplicationFiles; }
		}

		[ComVisible(true)]
		public IRichTextServices RichTextServices
		{
			get { return _RichTextServices; }
		}

		[ComVisible(true)]
		public IPlatformFeatures PlatformFeatures
		{
			get { return _PlatformFeatures; }
		}

		[ComVisible(true)]
		public IClipboard Clipboard
		{
			get { return _Clipboard; }
		}

		[ComVisible(true)]
		public PlatformTheme Theme
		{
			get { return _Theme; }
		}
		
		[ComVisible(true)]
		public RichTextGraphics GetRichTextGraphics(IRichTextBoxAdapter boxAdapter)
		{
			return _WPFPlatformServices.GetRichTextGraphics(boxAdapter);
		}

		[ComVisible(true)]
		public  RichTextGraphics GetRichTextGraphics(AxAttributedString attributedString)
		{
			return _WPFPlatformServices.GetRichTextGraphics(attributedString);
		}
		
		[ComVisible(true)]
		public AxColor ShowColorPanel(AxColor startColor)
		{
			AxColor resultColor;
			// The picked color takes its alpha from startColor, so a start color with alpha 128
			// yields a result with alpha 128 whatever the dialog returned. When ShowColorDialog
			// reports false, the start color comes back unchanged.
			if (ColorFunctions.ShowColorDialog(startColor, out resultColor))
			{
				AxColor result = AxColor.FromArgb(startColor.A, resultColor);
				return result;
			}

			return startColor;
		}

		[ComVisible(true)]
		public bool LockDocument(string documentName)
		{
			// Opens the existing file for writing while letting other processes open it only for
			// reading, which holds a write lock for as long as the handle stays open.
			// BackupSemantics lets the same call open a directory.
			IntPtr handle = Kernel32.CreateFile(documentName, EFileAccess.GenericWrite, EFileShare.Read,
			                                    IntPtr.Zero, ECreationDisposition.OpenExisting,
			                                    EFileAttributes.BackupSemantics, IntPtr.Zero);

			// The handle is stored even when the open failed, so ReleaseDocument later finds
			// whatever value CreateFile gave for this name.
			_DocumentNameToHandle[documentName] = handle;

			// Zero and -1, the invalid-handle value from CreateFile, both count as failure. Any
			// other value means the lock is held.
			int outValue = handle.ToInt32();
			return outValue != 0 && outValue != -1;
		}

		[ComVisible(true)]
		public bool LockTeamFolder(string documentName)
		{
			// GenericAll with no sharing asks for exclusive access, so other processes cannot open
			// the folder while this handle is open.
			IntPtr handle = Kernel32.CreateFile(documentName, EFileAccess.GenericAll, EFileShare.None,
			                                    IntPtr.Zero, ECreationDisposition.OpenExisting,
			                                    EFileAttributes.BackupSemantics, IntPtr.Zero);

			_DocumentNameToHandle[documentName] = handle;

			// When the path is an existing directory, its current attributes are read and
			// NotContentIndexed is OR-ed in, leaving the others set. Any exception here is
			// swallowed, so only the handle decides the return value.
			try
			{
				DirectoryInfo dirInfo = new DirectoryInfo(documentName);
				if (dirInfo.Exists)
				{
					string shortPath = Kernel32.ToShortPathName(documentName);
					int currentAttributes = Kernel32.GetFileAttributes(shortPath);
					Kernel32.SetFileAttributes(shortPath, (uint) (currentAttributes | (int) EFileAttributes.NotContentIndexed));
				}
			}
			catch
			{
			}

			int outValue = handle.ToInt32();
			return outValue != 0 && outValue != -1;
		}

		[ComVisible(true)]
		public void ReleaseDocument(string documentName)
		{
			// Only a nonzero handle is closed and removed from the table.
			IntPtr handle = _DocumentNameToHandle[documentName];
			if (handle != IntPtr.Zero)
			{
				Kernel32.CloseHandle(handle);
				_DocumentNameToHandle.Remove(documentName);
			}
		}

		[ComVisible(true)]
		public bool IsFileClosed(string fileName)
		{
			try
			{
				// Opening for writing succeeds only when nothing else holds the file in a way that
				// blocks writers. Any exception, including missing rights, gives false.
				// File.OpenWrite creates the file when it does not exist, so a missing path
				// returns true.
				FileStream stream = File.OpenWrite(fileName);
				stream.Close();
				return true;
			}
			catch
			{
				return false;
			}

		}

		[ComVisible(true)]
		public void ShowModalDebugWindow(string defaultCode, params object[] args)
		{

		}

		[ComVisible(true)]
		public IStorageProvider CreateStorageProvider(bool fileLockingEnabled)
		{
			// Locking is a flag on the storage object, and the caller's choice is passed straight
			// through.
			AxFileStorage result = new AxFileStorage();
			result.LockingEnabled = fileLockingEnabled;
			return result;
		}

		[ComVisible(true)]
		public IStorageProvider CreatePasteDataStorage()
		{
			return new AxPasteStorage();
		}

		[ComVisible(true)]
		public void ShowMessageBox(string message)
		{
			_WPFPlatformServices.ShowMessageBox(message);
		}

		[ComVisible(true)]
		public void ShowMessageBox(string message, string title)
		{
			_WPFPlatformServices.ShowMessageBox(message, title);
		}

		[ComVisible(true)]
		public AxDialogResult ShowMessageBox(string message, string title, AxMessageBoxButtons buttons)
		{
			return _WPFPlatformServices.ShowMessageBox(message, title, buttons);
		}

		[ComVisible(true)]
		public AxDialogResult ShowMessageBox(string message, string title, AxMessageBoxButtons buttons, AxMessageBoxIcon icon)
		{
			return _WPFPlatformServices.ShowMessageBox(message, title, buttons, icon);
		}

		private static AxDialogResult ShowSaveFileDialog(AxSaveFileDialogInfo info)
		{
			// Filter, FilterIndex and InitialDirectory are copied unconditionally. Fields of info
			// that are null leave the dialog's own defaults in place.
			SaveFileDialog aDialog = new SaveFileDialog
										 {Filter = info.Filter, FilterIndex = info.FilterIndex, InitialDirectory = info.InitialDirectory};
		    if (info.FileName != null)
			{
				aDialog.FileName = info.FileName;
			}
			if (info.DefaultExt != null)
			{
				aDialog.DefaultExt = info.DefaultExt;
			}

			if (info.Title != null)
			{
				aDialog.Title = info.Title;
			}

			// The WinForms result is cast by numeric value into AxDialogResult. FileName and
			// FilterIndex are written back to info whether the user confirmed or cancelled.
			AxDialogResult result = (AxDialogResult)aDialog.ShowDialog();
			info.FileName = aDialog.FileName;
			info.FilterIndex = aDialog.FilterIndex;
			aDialog.Dispose();
			return result;
		}

		private static AxDialogResult ShowOpenFileDialog(AxOpenFileDialogInfo info)
		{
			OpenFileDialog dialog = new OpenFileDialog {Filter = info.Filter, FilterIndex = info.FilterIndex, Multiselect = info.Multiselect};
		    
			// Runs when the user confirms a choice, before the dialog closes. The selection and
			// filter index go into info, and then info's FileOk listeners run. If a listener marks
			// the event handled, the dialog cancels the close and stays open for another choice.
			// On cancel this never runs, so info keeps its earlier values.
			CancelEventHandler callback = delegate(object sender, CancelEventArgs args)
			                              {
			                              	if (info.Multiselect)
			                              	{
			                              		info.FileNames = dialog.FileNames;
			                              	}
			                              	else
			                              	{
			                              		info.FileName = dialog.FileName;
			                              	}
			                              	info.FilterIndex = dialog.FilterIndex;
			                              	AxCancelEventArgs eventArgs = new AxCancelEventArgs(false);
			                              	info.FireFileOk(eventArgs);

			                              	args.Cancel = eventArgs.Handled;
			                              };
			dialog.FileOk += callback;

			AxDialogResult result = (AxDialogResult)dialog.ShowDialog();
			dialog.Dispose();
			return result;
		}

		private static AxDialogResult ShowOpenFolderDialog(AxOpenFolderDialogInfo info)
		{
			FolderBrowserDialog dialog = new FolderBrowserDialog();
			dialog.Description = info.Description;
			// FolderName is taken from the dialog after it closes, whatever the result.
			AxDialogResult result = (AxDialogResult)dialog.ShowDialog();
			info.FolderName = dialog.SelectedPath;

			return result;
		}
		
		[ComVisible(true)]
		public AxDialogResult ShowCommonDialog(CommonDialogInfo info)
		{
			// The main window is captured before any dialog opens, so the finally block can give
			// it focus back on every path out, including an exception.
			Window mainWindow = System.Windows.Application.Current.MainWindow;
			try
			{
				if (info is AxSaveFileDialogInfo)
				{
					return ShowSaveFileDialog((AxSaveFileDialogInfo) info);
				}

				if (info is AxOpenFileDialogInfo)
				{
					return ShowOpenFileDialog((AxOpenFileDialogInfo) info);
				}

				if (info is AxOpenFolderDialogInfo)
				{
					return ShowOpenFolderDialog((AxOpenFolderDialogInfo) info);
				}

				// Info of any other type opens no dialog and returns -1 cast to AxDialogResult.
				return (AxDialogResult)(-1);
			}
			finally
			{
				mainWindow.Focus();
			}
		}

		[ComVisible(true)]
		public AxKeys ModifierKeys
		{
			get
			{
				// WinForms modifier flags are reinterpreted by value as AxKeys. For example, Shift
				// held while Space is true gives the shift flag plus SpaceModifier.
				AxKeys keyState = (AxKeys) ((int)Control.ModifierKeys);

				if (Space)
				{
					keyState |= AxKeys.SpaceModifier;
				}

				return keyState;
			}
		}

		/// <summary>
		/// Space is not read from the keyboard here. It holds whatever a caller last set through
		/// the Space property.
		/// </summary>
		private bool m_space;
		
		[ComVisible(true)]
		public bool Space
		{
			get
			{
				return m_space;
			}
			set
			{
				m_space = value;
			}
		}
		
		[ComVisible(true)]
		public bool LockDirectoryWrite(string path, out IntPtr handle)
		{
			// The handle goes back to the caller rather than into the name table, so the caller
			// owns it and must pass it to ReleaseDirectoryLock. Sharing only Delete lets others
			// delete the directory but not open it for reading or writing.
			handle = Kernel32.CreateFile(path, EFileAccess.GenericWrite, EFileShare.Delete, IntPtr.Zero,
			                             ECreationDisposition.OpenExisting, EFileAttributes.BackupSemantics,
			                             IntPtr.Zero);
			long outValue = handle.ToInt64();
			return outValue != 0 && outValue != -1;
		}

		[ComVisible(true)]
		public bool LockDirectoryRead(string path, out IntPtr handle)
		{
			// Read access with read sharing lets other readers in but blocks writers. Success is
			// judged as in the write lock, by rejecting zero and -1.
			handle = Kernel32.CreateFile(path, EFileAccess.GenericRead, EFileShare.Read, IntPtr.Zero,
			                             ECreationDisposition.OpenExisting, EFileAttributes.BackupSemantics,
			                             IntPtr.Zero);

			long outValue = handle.ToInt64();
			return outValue != 0 && outValue != -1;
		}

		[ComVisible(true)]
		public void ReleaseDirectoryLock(IntPtr handle)
		{
			Kernel32.CloseHandle(handle);
		}

		[ComVisible(true)]
		public void SetClipboardDataObject(AxDataObject data)
		{
			// With copy set to false, the data does not stay on the clipboard after the
			// application exits. The call retries up to 5 times, 200 ms apart, while the clipboard
			// is busy.
			System.Windows.Forms.Clipboard.SetDataObject(AxPlatformConverter.ToW32DataObject(data), false, 5, 200);
		}

		[ComVisible(true)]
		public string ToLongPathName(string pathName)
		{
			return Kernel32.ToLongPathName(pathName);
		}

		[ComVisible(true)]
		public string ToShortPathName(string pathName)
		{
			return Kernel32.ToShortPathName(pathName);
		}

		[ComVisible(true)]
		public ITimer GetTimer()
		{
			return _WPFPlatformServices.GetTimer();
		}

		[ComVisible(true)]
		public T GetNativeControl<T>() where T : class, INativeControlAdapter
		{
			return _WPFPlatformServices.GetNativeControl<T>();
		}
		
		[ComVisible(true)]
		public IHooksAdapter GetNativeHooks()
		{
			return new W32HooksAdapter();
		}

		[ComVisible(true)]
		public AxColor GetColorAtPoint(AxPointF point)
		{
			// Reads one pixel from the screen device context (window handle zero) at the point,
			// with coordinates truncated to integers. The context is released right after.
			IntPtr windowDC = User32.GetWindowDC(IntPtr.Zero);
			uint color = Gdi32.GetPixel(windowDC, (int)point.X, (int)point.Y);
			User32.ReleaseDC(IntPtr.Zero, windowDC);
			// GetPixel returns a COLORREF laid out as 0x00BBGGRR, so on a little-endian machine
			// bytes 0 to 2 are red, green and blue. For example, 0x00336699 gives red 0x99, green
			// 0x66 and blue 0x33.
			byte[] bytes = BitConverter.GetBytes(color);
			return AxColor.FromArgb(
                bytes[0],
                bytes[1],
                bytes[2]);
		}
		
		[ComVisible(true)]
		public IDataObjectProvider GetDataObjectProvider()
		{
			return _WPFPlatformServices.GetDataObjectProvider();
		}

		[ComVisible(true)]
		public IRichTextAttributeServices GetRichTextAttributeServices()
		{
			return _WPFPlatformServices.GetRichTextAttributeServices();
		}

		[ComVisible(true)]
		public bool IsClearTypeEnabled()
		{
			return ClearType.IsEnabled;
		}

		[ComVisible(true)]
		public void DisableAllSmoothing()
		{
			ClearType.DisableAllSmoothing();
		}

		[ComVisible(true)]
		public void EnableAllSmoothing()
		{
			ClearType.EnableAllSmoothing();
		}

		[ComVisible(true)]
		public void GetRtfSaveValues(string platformRtf, out string pcRtf, out string macRtf)
		{
			// On this platform the RTF is kept as is for the PC value, and no Mac value is
			// produced.
			pcRtf = platformRtf;
			macRtf = null;
		}
		
		[ComVisible(true)]
		public bool OptimizeImage(IImage image, string imageName, out IImage newImage, out string message)
		{
			return _WPFPlatformServices.OptimizeImage(image, imageName, out newImage, out message);
		}

		[ComVisible(true)]
		public void Exit()
		{
			System.Windows.Application.Current.Shutdown();
		}
		
		[ComVisible(true)]
		public IAsyncRevisionTrackingProvider GetRevisionTrackingProvider()
		{
			return new NSvnProvider();
		}

		[ComVisible(true)]
		public string GetDefaultLibraryPath()
		{
			// Each default folder sits under the user's Personal folder, with a name passed
			// through Local.GetString so it can be localized.
			return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), Local.GetString("My Quaratia RP Libraries"));
		}

		[ComVisible(true)]
		public string GetDefaultPrototypePath()
		{
			return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), Local.GetString("My Quaratia RP Prototypes"));
		}

		[ComVisible(true)]
		public string GetDefaultSpecificationPath()
		{
			return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), Local.GetString("My Quaratia RP Specifications"));
		}

		[ComVisible(true)]
		public string GetDefaultReportPath()
		{
			return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), Local.GetString("My Quaratia RP Reports"));
		}

		[ComVisible(true)]
		public string GetDefaultSharedProjectsPath()
		{
			return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), Local.GetString("My Quaratia RP Shared Projects"));
		}

		[ComVisible(true)]
		public void ShowUrlInDefaultBrowser(string url)
		{
			Process.Start(url);
		}

		[ComVisible(true)]
		public void RunApplication(string pathToApplication, string arguments)
		{
			// With UseShellExecute false, the path must name an executable that can be started
			// directly, not a document opened through a file association.
			ProcessStartInfo info = new ProcessStartInfo
			{
				Arguments = arguments,
				FileName = pathToApplication,
				UseShellExecute = false
			};
		    Process.Start(info);
		}

		#region Platform Specific

		[ComVisible(true)]
		public IntPtr CreateAutoreleasePool()
		{
			// Autorelease pools have no role on Win32: creation returns a zero pointer, and
			// FreeAutoreleasePool does nothing.
			return IntPtr.Zero;
		}
		[ComVisible(true)]
		public void FreeAutoreleasePool(IntPtr pool)
		{
		}
		

		[ComVisible(true)]
		public bool IsFileReadOnly(FileInfo fileInfo)
		{
			return fileInfo.IsReadOnly;
		}
		[ComVisible(true)]
		public Stream CreateLargeMemoryStream()
		{
			return new ChunkedMemoryStream();
		}

		#endregion

		[ComVisible(true)]
		public static Cursor GetCursor(string resourceName)
		{
			// When the lookup yields null, the arrow cursor is returned instead, so a name with no
			// loaded cursor still gets a usable cursor.
			Cursor cursor = CURSORS_DICTIONARY[resourceName];
			if (ReferenceEquals(cursor, null))
			{
				cursor = Cursors.Arrow;
			}

			return cursor;
		}

		private void LoadCursors()
		{
			// The package is looked up next to the startup path. Without it, the method returns
			// and the cursor table stays as it was, leaving GetCursor to fall back to the arrow.
			string exePath = _ApplicationFiles.StartupPath + "/quaratia-resources.rppkg";

			if(!File.Exists(exePath))
				return;

			FileStream stream = new FileStream(exePath, FileMode.Open, FileAccess.Read);
			MultiStore store = new MultiStore(stream, PackageStoreAccessMode.Read);

			// The cursor-streams part holds a keyed dictionary whose values are BinaryData. Each
			// value's bytes become a WPF Cursor stored under the same key, replacing any cursor
			// already loaded for that key.
			DiffingStream diffingStream = store.GetPart("cursor-streams");
			KeyedDictionary keyedDictionary = (KeyedDictionary) BinaryPersistenceIO.Load(diffingStream, 96f);

			foreach (string key in keyedDictionary.Keys)
			{
				BinaryData data = (BinaryData)keyedDictionary[key];
				Cursor cursor = new Cursor(data.Data);
				CURSORS_DICTIONARY[key] = cursor;
			}

			store.Close();
		}

		[ComVisible(true)]
		public string GetOnlineHelpUrl()
		{
			// The help address goes through Local.GetString, so a translation can supply a
			// different address.
			return Local.GetString("http://www.quaratia.com/expert.aspx");
		}

		[ComVisible(true)]
		public Dictionary<Browser, string> GetInstalledBrowsers()
		{
			return _WPFPlatformServices.GetInstalledBrowsers();
		}

		[ComVisible(true)]
		public bool IsRectangleOnScreens(AxRectangleF rectangle)
		{
			return _WPFPlatformServices.IsRectangleOnScreens(rectangle);
		}

		[ComVisible(true)]
		public AxRectangleF ScreenRectFromPoint(AxPointF point)
		{
			return _WPFPlatformServices.ScreenRectFromPoint(point);
		}

		#endregion
	}
}
