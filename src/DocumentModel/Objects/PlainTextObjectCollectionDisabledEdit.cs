/*
 * Two undoable document edits that each set one flag on every plain text object in a group of
 * diagram objects: one sets Disabled, the other MaskText. Each constructor filters the given
 * objects down to PlainTextObject instances, keeps them in a collection, and records each object's
 * current flag in a Hashtable keyed by the object. Commit writes the single new value to all of
 * them and RollBack restores each recorded value, each before calling the matching DocumentEdit
 * method. Because old values are read at construction, the edit must be built before the flags are
 * changed.
 */
using System.Collections;
using System.Collections.Generic;
using Quaratia.DocumentModel.Edit;
using Quaratia.DocumentModel.Objects;
using Quaratia.DocumentModel.Saving;
using Quaratia.Platform;
using Quaratia.Platform.Drawing;
using MenuItem = System.Windows.Forms.MenuItem;

namespace Quaratia.DocumentModel.Objects
{
    internal class PlainTextObjectCollectionDisabledEdit : DocumentEdit
    {
        #region Variables
        private readonly bool _NewDisabled;
        private readonly Hashtable _PlainTextObjectToOldDisabled;
        #endregion Variables

        #region Constructors and Destructors

        /// <summary>
        /// Objects that aren't PlainTextObject are skipped, so input with none of them gives an
        /// empty collection and Commit and RollBack change nothing. An object listed twice is added
        /// to the collection twice but has one Hashtable entry, which holds the value read before
        /// any change.
        /// </summary>
        public PlainTextObjectCollectionDisabledEdit(IEnumerable<DiagramObject> doc, bool newDisabled)
        {
            PlainTextObjectCollection = new DiagramObjectCollection();
            _NewDisabled = newDisabled;
            _PlainTextObjectToOldDisabled = new Hashtable();

            foreach (DiagramObject diagramObject in doc)
            {
                PlainTextObject o = diagramObject as PlainTextObject;
                if (o != null)
                {
                    PlainTextObjectCollection.Add(o);
                    _PlainTextObjectToOldDisabled[o] = o.Disabled;
                }
            }
        }

        #endregion Constructors and Destructors

        #region Properties

        private DiagramObjectCollection _PlainTextObjectCollection;
        public DiagramObjectCollection PlainTextObjectCollection
        {
            get { return _PlainTextObjectCollection; }
            private set { _PlainTextObjectCollection = value; }
        }

        #endregion Properties

        #region IUndoEditable Members

        /// <summary>
        /// Every collected object gets the same new value, whatever it held before.
        /// </summary>
        public override void Commit()
        {
            foreach (PlainTextObject o in PlainTextObjectCollection)
            {
                o.Disabled = _NewDisabled;
            }
            base.Commit();
        }

        public override void RollBack()
        {
            foreach (PlainTextObject o in PlainTextObjectCollection)
            {
                // The cast relies on each collected object having been recorded by the
                // constructor; the value restored is the one read at construction, even after
                // several Commit and RollBack rounds.
                o.Disabled = (bool)_PlainTextObjectToOldDisabled[o];
            }
            base.RollBack();
        }

        #endregion IUndoEditable Members
    }

    internal class PlainTextObjectCollectionMaskTextEdit : DocumentEdit
    {
        #region Variables
        private readonly bool _NewMaskText;
        private readonly Hashtable _PlainTextObjectToOldMaskText;
        #endregion Variables

        #region Constructors and Destructors

        /// <summary>
        /// The newDisabled argument is the MaskText value that Commit writes; the old MaskText
        /// values are recorded here.
        /// </summary>
        public PlainTextObjectCollectionMaskTextEdit(IEnumerable<DiagramObject> doc, bool newDisabled)
        {
            PlainTextObjectCollection = new DiagramObjectCollection();
            _NewMaskText = newDisabled;
            _PlainTextObjectToOldMaskText = new Hashtable();

            foreach (DiagramObject diagramObject in doc)
            {
                PlainTextObject o = diagramObject as PlainTextObject;
                if (o != null)
                {
                    PlainTextObjectCollection.Add(o);
                    _PlainTextObjectToOldMaskText[o] = o.MaskText;
                }
            }
        }

        #endregion Constructors and Destructors

        #region Properties

        private DiagramObjectCollection _PlainTextObjectCollection;
        public DiagramObjectCollection PlainTextObjectCollection
        {
            get { return _PlainTextObjectCollection; }
            private set { _PlainTextObjectCollection = value; }
        }

        #endregion Properties

        #region IUndoEditable Members

        public override void Commit()
        {
            foreach (PlainTextObject o in PlainTextObjectCollection)
            {
                o.MaskText = _NewMaskText;
            }
            base.Commit();
        }

        public override void RollBack()
        {
            foreach (PlainTextObject o in PlainTextObjectCollection)
            {
                // Restores each object's MaskText as read when the edit was built, before the base
                // rollback runs.
                o.MaskText = (bool)_PlainTextObjectToOldMaskText[o];
            }
            base.RollBack();
        }

        #endregion IUndoEditable Members
    }
}
