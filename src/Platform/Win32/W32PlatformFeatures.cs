/*
 * Describes what the Windows platform offers as a fixed set of answers: each capability flag
 * returns a constant, shortcut remapping passes keys through unchanged, and shortcut matching is
 * plain equality. The list separator comes from the current culture, and the three tab shortcut
 * labels go through localization lookup.
 */
using System.Runtime.InteropServices;
using System.Text;
using Quaratia.Constants;
using Quaratia.International;
using Quaratia.Platform;
using Quaratia.Platform.Drawing;

namespace Quaratia.Platform.Win32
{
	internal class W32PlatformFeatures : IPlatformFeatures
	{
		public bool SupportsChm { [ComVisible(true)]get { return true; } }
		public bool SupportsCsv { [ComVisible(true)]get { return true; } }
		public bool SupportsSharedProjects { [ComVisible(true)]get { return true; } }
		public bool SupportsSpellCheck { [ComVisible(true)]get { return true; } }
		public bool SupportsFindReplace { [ComVisible(true)]get { return true; } }
		public bool SupportsPrint { [ComVisible(true)]get { return true; } }
		/// <summary>
		/// Only this flag, SupportsMdi and SupportsRecentFile return false; every other Supports
		/// flag here returns true.
		/// </summary>
		public bool SupportsLocalHelp { [ComVisible(true)]get { return false; } }
		public bool SupportsWelcomeScreen { [ComVisible(true)]get { return true; } }
		public bool SupportsMdi { [ComVisible(true)]get { return false; } }
		public bool SupportsImageSlice { [ComVisible(true)]get { return true; } }
		public bool SupportsDpi { [ComVisible(true)] get { return true; } }
		public bool SupportsMultiExtensionSaveFileDialog { [ComVisible(true)]get { return true; } }
		public bool SupportsZoomedTextEditing { [ComVisible(true)]get { return true; } }
		public bool SupportsUNCPath { [ComVisible(true)]get { return true; } }
		public bool SupportsRecentFile { [ComVisible(true)]get { return false; } }
		public bool SupportsUriPathOnClipboard { [ComVisible(true)]get { return true; } }
		public bool SupportsDropper { [ComVisible(true)]get { return true; } }
		public bool SupportsCachedImages { [ComVisible(true)]get { return true; } }
		public bool SupportsMultipleToolbars { [ComVisible(true)]get { return true; } }
		public bool SupportsWord2000 { [ComVisible(true)]get { return true; } }
		[ComVisible(true)]
		public void RemapShortcut(AxKeys modifiers, AxKeys key, out AxKeys newModifier, out AxKeys newKey) {
			newModifier = modifiers;
			newKey = key;
		}
		[ComVisible(true)]
		public bool KeysMatchRemapedShortcut(AxKeys keyData, AxKeys shortcut) {
			// Exact equality, so keyData must carry the same modifier bits as the shortcut;
			// Ctrl+Shift+S does not match Ctrl+S.
			return (keyData == shortcut);
		}
		public AxKeys DragToCopyShortcutKey { [ComVisible(true)]get { return AxKeys.Control; } }
		public AxKeys DisableSnapShortcutKey { [ComVisible(true)]get { return AxKeys.Alt; } }
		/// <summary>
		/// Read from CultureInfo.CurrentCulture on every access, so a culture change is reflected
		/// on the next read.
		/// </summary>
		public string SystemListSeparator { [ComVisible(true)]get { return System.Globalization.CultureInfo.CurrentCulture.TextInfo.ListSeparator;  } }
		/// <summary>
		/// The shortcut text is used as the lookup key for Local.GetString.
		/// </summary>
		public string AnnotationsTabShortcutString { [ComVisible(true)]get { return Local.GetString("Ctrl+1");  } }
		public string InteractionsTabShortcutString { [ComVisible(true)]get { return Local.GetString("Ctrl+2");  } }
		public string FormattingTabShortcutString { [ComVisible(true)]get { return Local.GetString("Ctrl+3");  } }
	}
}
