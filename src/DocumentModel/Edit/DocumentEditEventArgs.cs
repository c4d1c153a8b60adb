/*
 * Event data that carries one document edit and an optional predicate over edits called
 * CombineFunc. Both values are set once in the constructor and are read-only afterwards, since the
 * setters are private.
 */
using System;
using Quaratia.Linq;

namespace Quaratia.DocumentModel.Edit
{
    [System.Runtime.InteropServices.ComVisibleAttribute(true)]
    internal class DocumentEditEventArgs : EventArgs
    {
        private DocumentEdit _Edit;
        private AxFunc<DocumentEdit, bool> _CombineFunc;

        public DocumentEditEventArgs(DocumentEdit edit, AxFunc<DocumentEdit, bool> combineFunc = null)
        {
            Edit = edit;
            // The predicate defaults to null, so a handler that reads CombineFunc must allow for a
            // missing predicate.
            CombineFunc = combineFunc;
        }

        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public DocumentEdit Edit
        {
            [System.Runtime.InteropServices.ComVisibleAttribute(true)]
            get { return _Edit; }
            private set { _Edit = value; }
        }

        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public AxFunc<DocumentEdit, bool> CombineFunc
        {
            [System.Runtime.InteropServices.ComVisibleAttribute(true)]
            get { return _CombineFunc; }
            private set { _CombineFunc = value; }
        }
    }
}
