using System;
using System.Linq;
using Quaratia.Platform.Drawing;
using Quaratia.Platform.RichTextServices;
using Quaratia.Platform.Win32.WPF.RichTextServices;

namespace Quaratia.Platform.Win32
{
	/// <summary>
	/// Rich text services of the Windows platform: legacy RTF goes through a WPF flow document.
	/// </summary>
	internal class W32RichTextServices : IRichTextServices
	{
		/// <summary>
		/// Loads the RTF into a flow document and takes its attributed string; font sizes saved
		/// at the legacy document's dpi are brought to the current dpi system.
		/// </summary>
		public AxAttributedString ConvertLegacyQuaratiaRtfToAttributedString(string rtf, float dpi)
		{
			WPFRichTextAttributeServices services = new WPFRichTextAttributeServices();
			services.SetContentToRtf(rtf);
			var runs = services.AttributedString.Runs.Select(r => r.Clone()).ToList();
			foreach (var run in runs)
				run.FontSize = AxFont.ConvertToNewDpiSystem(run.FontSize, dpi);
			return new AxAttributedString(runs);
		}

		/// <summary>
		/// Windows keeps the platform RTF; the Mac form is used only when there is no other.
		/// </summary>
		public string ProcessRtfLoad(string rtf, string macRtf)
		{
			return rtf ?? macRtf;
		}

		public string ProcessRtfLoad(string rtf, string macRtf, Version savedVersion, out bool isOriginal)
		{
			string result = ProcessRtfLoad(rtf, macRtf);
			isOriginal = ReferenceEquals(result, rtf);
			return result;
		}
	}
}
