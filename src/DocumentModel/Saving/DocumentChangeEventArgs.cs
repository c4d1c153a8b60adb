using System;

namespace Quaratia.DocumentModel.Saving
{
    /// <summary>
    /// Carries the reason a document file's document is being changed.
    /// </summary>
    public class DocumentChangeEventArgs : EventArgs
    {
        private DocumentChangeAction _Action;

        public DocumentChangeEventArgs(DocumentChangeAction action)
        {
            _Action = action;
        }

        [System.Runtime.InteropServices.ComVisible(true)]
        public DocumentChangeAction Action
        {
            [System.Runtime.InteropServices.ComVisible(true)]
            get { return _Action; }
        }
    }
}
