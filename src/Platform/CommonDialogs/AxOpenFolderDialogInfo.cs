using System;

namespace Quaratia.Platform.CommonDialogs
{
	/// <summary>
	/// Settings for a folder picker. FolderName holds the chosen folder after ShowDialog.
	/// </summary>
	internal class AxOpenFolderDialogInfo : CommonDialogInfo
	{
		public String Description { get; set; }
		public String FolderName { get; set; }
	}
}
