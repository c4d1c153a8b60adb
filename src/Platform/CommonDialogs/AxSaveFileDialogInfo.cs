/*
 * Adds save-dialog settings to the shared dialog title: start folder, file name, filter, filter
 * index, default extension.
 */
using System;

namespace Quaratia.Platform.CommonDialogs
{
	internal class AxSaveFileDialogInfo : CommonDialogInfo
	{
		public String InitialDirectory { get; set; }
		public String FileName { get; set; }
		public String Filter { get; set; }
		public int FilterIndex { get; set; }
		public String DefaultExt { get; set; }
	}
}
