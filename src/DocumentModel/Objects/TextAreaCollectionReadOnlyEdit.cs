/*
 * Document edit that sets the ReadOnly flag of every text area in a set of diagram objects and can
 * restore it. The constructor keeps only the TextArea instances and records each one's current
 * ReadOnly value. Commit applies the new value to all of them, and RollBack restores the recorded
 * values before calling the base class.
 */
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Windows;
using Quaratia.DocumentModel.Edit;

namespace Quaratia.DocumentModel.Objects
{
    internal class TextAreaCollectionReadOnlyEdit : DocumentEdit
    {
        public TextAreaCollectionReadOnlyEdit(IEnumerable<DiagramObject> doc, bool newReadOnly)
        {
            _TextAreaCollection = new DiagramObjectCollection();
            _NewReadOnly = newReadOnly;

            // Cache the current ReadOnly state of the every object
            // so we can rollback properly.
            _TextAreaToOldReadOnly = new Dictionary<TextArea, bool>();

            foreach (DiagramObject dom in doc)
            {
                TextArea ta = dom as TextArea;
                // Objects that are not text areas are skipped and are neither changed nor
                // restored.
                if (ta != null)
                {
                    _TextAreaCollection.Add(ta);
                    // Assigning through the indexer means a text area listed twice does not throw
                    // here.
                    _TextAreaToOldReadOnly[ta] = ta.ReadOnly;
                }
            }
        }

        private readonly bool _NewReadOnly;
        private readonly DiagramObjectCollection _TextAreaCollection;
        private readonly Dictionary<TextArea, bool> _TextAreaToOldReadOnly;

        [ComVisible(true)]
        public DiagramObjectCollection TextAreaCollection
        {
            get { return _TextAreaCollection; }
        }

        // commit
        [ComVisible(true)]
        public override void Commit()
        {
            foreach (TextArea ta in _TextAreaCollection)
            {
                // commit
                ta.ReadOnly = _NewReadOnly;
            }
            base.Commit();
        }

        [ComVisible(true)]
        public override void RollBack()
        {
            foreach (TextArea ta in _TextAreaCollection)
            {
                // Each lookup finds an entry because the dictionary was filled from the same
                // objects added to the collection.
                ta.ReadOnly = _TextAreaToOldReadOnly[ta];
            }
            base.RollBack();
        }
    }
}
