/*
 * Carries a DocumentEdit and a flag saying whether an undo point should be set, both fixed when
 * constructed and exposed to COM through read-only getters.
 */
using System.Security.Permissions;
using System.Runtime.InteropServices;

namespace Quaratia.Legacy.Version3_1.DocumentModel.Edit
{
	internal class DocumentEditEventArgs
	{
		private DocumentEdit _Edit;
		private bool _SetUndoPoint;

		public DocumentEditEventArgs(DocumentEdit edit, bool setUndoPoint)
		{
			_Edit = edit;
			_SetUndoPoint = setUndoPoint;
		}

		[ComVisible(true)]
		public DocumentEdit Edit { [ComVisible(true)] get { return _Edit; } }
		[ComVisible(true)]
		public bool SetUndoPoint { [ComVisible(true)] get { return _SetUndoPoint; } }
	}
}
