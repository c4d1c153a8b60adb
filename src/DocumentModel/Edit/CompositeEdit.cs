/*
 * Groups document edits into one edit. Commit runs them in insertion order and RollBack runs them
 * in reverse order, and each calls the base class's own Commit or RollBack last.
 */
using System;
using System.Collections.Generic;

using Wintellect.PowerCollections;

namespace Quaratia.DocumentModel.Edit
{
    [System.Runtime.InteropServices.ComVisible(true)]
    [Serializable]
    internal class CompositeEdit : DocumentEdit
    {
        private readonly List<DocumentEdit> _Edits = new List<DocumentEdit>();

        public CompositeEdit(params DocumentEdit[] edits)
            : this((IEnumerable<DocumentEdit>) edits)
        {
        }

        public CompositeEdit(IEnumerable<DocumentEdit> edits)
        {
            // The given sequence is copied once here, so later changes to the caller's collection
            // do not reach this edit.
            _Edits.AddRange(edits);
        }

        [System.Runtime.InteropServices.ComVisible(true)]
        public IEnumerable<DocumentEdit> Edits
        {
            [System.Runtime.InteropServices.ComVisible(true)]
            get { return _Edits; }
        }

        [System.Runtime.InteropServices.ComVisible(true)]
        public void AddEdit(DocumentEdit edit)
        {
            _Edits.Add(edit);
        }

        [System.Runtime.InteropServices.ComVisible(true)]
        public bool IsEmpty()
        {
            return _Edits.Count == 0;
        }

        [System.Runtime.InteropServices.ComVisible(true)]
        public override void Commit()
        {
            foreach (DocumentEdit edit in _Edits)
            {
                edit.Commit();
            }

            base.Commit();
        }

        [System.Runtime.InteropServices.ComVisible(true)]
        public override void RollBack()
        {
            // Undoing in reverse order lets an edit that depends on an earlier one be rolled back
            // before the edit it builds on.
            foreach (DocumentEdit edit in Algorithms.Reverse(_Edits))
            {
                edit.RollBack();
            }

            base.RollBack();
        }
    }
}
