/*
 * Holds an open-file dialog's settings (filter, filter index, multiselect, tag) and the chosen
 * file names, and passes a caller-supplied cancel argument to every FileOk subscriber.
 */
using System;
using System.Collections.Generic;

namespace Quaratia.Platform.CommonDialogs
{
	internal class AxOpenFileDialogInfo : CommonDialogInfo
	{
		
		#region FileOk
		
		public event EventHandler<AxCancelEventArgs> FileOk;
		
		public void FireFileOk(AxCancelEventArgs e)
		{
			var FileOkLocal = FileOk;
			if (FileOkLocal != null)
				FileOkLocal(this, e);
		}
		
		#endregion
		
		public string Filter { get; set; }

		public int FilterIndex { get; set; }

		public bool Multiselect { get; set; }

		public object Tag { get; set; }
		
		public IEnumerable<string> FileNames { get; set; }
		public string FileName { get; set; }
	}
}
