using System;
using System.Runtime.InteropServices;

namespace Quaratia.DocumentModel.Edit
{
    /// <summary>
    /// Undoable move of one annotation footnote from oldIndex to newIndex on a diagram.
    /// </summary>
    internal class RenumberFootnoteEdit : DocumentEdit
    {
        public RenumberFootnoteEdit(Diagram diagram, int oldIndex, int newIndex)
        {
            this._Diagram = diagram;
            _OldIndex = oldIndex;
            _NewIndex = newIndex;
            // The footnote object is captured here, so oldIndex must be valid in AnnLinkList now.
            // Commit and RollBack find it by object, not by the stored index.
            _EditedObject = diagram.AnnLinkList[oldIndex];
        }

        [ComVisible(true)]
        public DiagramObject EditedObject
        {
            [ComVisible(true)]
            get { return _EditedObject; }
        }

        [ComVisible(true)]
        public override void Commit()
        {
            // It's possible that we're undoing other edits but this edit
            // was left in the document tracking, in the global edit list.
            
            // Therefore, "don't recommit" is implicit in this design.

            int actualIndex = _Diagram.GetAnnotationIndex(_EditedObject);

            // Other edits may have shifted or removed the annotation. If it is gone (negative
            // index) or newIndex is past the list end, the move is skipped, but base.Commit still
            // runs.
            if (actualIndex >= 0 && _NewIndex < _Diagram.AnnLinkList.Count)
            {
                _Diagram.RenumberAnnotation(actualIndex, _NewIndex);
            }

            base.Commit();
        }

        [ComVisible(true)]
        public override void RollBack()
        {
            // It's possible that we're undoing other edits but this edit
            // was left in the document tracking, in the global edit list.
            
            // Therefore, "don't recommit" is implicit in this design.

            int actualIndex = _Diagram.GetAnnotationIndex(_EditedObject);

            // Same guard as Commit, checked against oldIndex.
            if (actualIndex >= 0 && _OldIndex < _Diagram.AnnLinkList.Count)
            {
                _Diagram.RenumberAnnotation(actualIndex, _OldIndex);
            }
            
            base.RollBack();
        }

        private readonly Diagram _Diagram;
        private readonly DiagramObject _EditedObject;
        private readonly int _NewIndex;
        private readonly int _OldIndex;
    }
}
