/*
 * An undoable edit that sets either Selected or AlignSelectionButtonRight to one value across a
 * collection of selection buttons. The constructor routes the single bool into the field for the
 * chosen edit type. Commit stores each object's previous value in a hashtable keyed by the object
 * and then applies the new value. RollBack reads back from that table, so it depends on an earlier
 * Commit over the same objects.
 */
using System.Collections;
using System.Collections.Generic;
using Quaratia.DocumentModel.Edit;

namespace Quaratia.DocumentModel.Objects {
    internal class SelectionButtonEdit : DocumentEdit {
        private readonly SelectionButtonEditType _EditType;

        #region SelectedEdit Fields
        private readonly DiagramObjectCollection _EditedObjects;
        private readonly bool _NewAlignRight;
        private readonly bool _NewSelected;

        private Hashtable _ObjectToOldAlignment = new Hashtable();

        private Hashtable _ObjectToOldSelected = new Hashtable();
        #endregion

        /// <summary>
        /// Only the field matching editType receives newVal. Any other edit type makes Commit and
        /// RollBack change no buttons.
        /// </summary>
        public SelectionButtonEdit(DiagramObjectCollection sbs, bool newVal, SelectionButtonEditType editType) {
            _EditedObjects = sbs;
            _EditType = editType;
            switch (_EditType) {
                case SelectionButtonEditType.Selection:
                    _NewSelected = newVal;
                    break;
                case SelectionButtonEditType.Alignment:
                    _NewAlignRight = newVal;
                    break;
            }
        }

        [System.Runtime.InteropServices.ComVisible(true)]
        public IEnumerable<DiagramObject> EditedObjects {
            [System.Runtime.InteropServices.ComVisible(true)]
            get { return new DiagramObjectCollection(_EditedObjects); }
        }

        [System.Runtime.InteropServices.ComVisible(true)]
        public override void Commit() {
            if (_EditType == SelectionButtonEditType.Selection) {
                // The table is rebuilt on every Commit, so a later RollBack restores the values
                // seen at the most recent commit.
                _ObjectToOldSelected = new Hashtable();
                // The foreach casts each element to SelectionButton, so any other DiagramObject in
                // the collection throws InvalidCastException.
                foreach (SelectionButton sb in _EditedObjects) {
                    _ObjectToOldSelected[sb] = sb.Selected;
                    sb.Selected = _NewSelected;
                }
            }
            else if (_EditType == SelectionButtonEditType.Alignment) {
                _ObjectToOldAlignment = new Hashtable();
                foreach (SelectionButton sb in _EditedObjects) {
                    _ObjectToOldAlignment[sb] = sb.AlignSelectionButtonRight;
                    sb.AlignSelectionButtonRight = _NewAlignRight;
                }
            }
            base.Commit();
        }

        [System.Runtime.InteropServices.ComVisible(true)]
        public override void RollBack() {
            if (_EditType == SelectionButtonEditType.Selection) {
                foreach (SelectionButton sb in _EditedObjects) {
                    // Unboxing a missing key's null value throws NullReferenceException, for
                    // example when RollBack runs without a Commit.
                    sb.Selected = (bool) _ObjectToOldSelected[sb];
                }
            }
            else if (_EditType == SelectionButtonEditType.Alignment) {
                foreach (SelectionButton sb in _EditedObjects) {
                    sb.AlignSelectionButtonRight = (bool) _ObjectToOldAlignment[sb];
                }
            }

            base.RollBack();
        }
    }
}
