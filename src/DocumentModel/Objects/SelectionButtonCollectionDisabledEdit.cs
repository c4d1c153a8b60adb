using System.Collections.Generic;
using System.Collections;
using System.Runtime.InteropServices;
using Quaratia.DocumentModel.Edit;


namespace Quaratia.DocumentModel.Objects
{
    /// <summary>
    /// Sets Disabled on every SelectionButton in a set of objects as one undoable edit. Objects of
    /// other types in the input are ignored, so an input without buttons gives an edit that changes
    /// nothing.
    /// </summary>
    internal class SelectionButtonCollectionDisabledEdit : DocumentEdit
    {
        private readonly bool _NewDisabled;
        private readonly DiagramObjectCollection _SelectionButtonCollection;
        private readonly Hashtable _SelectionButtonToOldDisabled;

        #region CONSTRUCTOR
        /// <summary>
        /// Constructor for the SelectionButtonCollectionDisabledEdit class
        /// Goes through the given objects for selection buttons, and constructs a list of
        /// buttons. After queriing the buttons for their old disabled state,
        /// the method constructs a hashtable between selected buttons
        /// and the respective disabled state.
        /// </summary>
        /// <param name="doc">The objects to edit</param>
        /// <param name="newDisabled">The new disabled state</param>
        public SelectionButtonCollectionDisabledEdit(IEnumerable<DiagramObject> doc, bool newDisabled)
        {
            _SelectionButtonCollection = new DiagramObjectCollection();

            _NewDisabled = newDisabled;
            _SelectionButtonToOldDisabled = new Hashtable();

            // Old states are captured now, not at commit. RollBack therefore restores the values
            // from when the edit was built, even if they changed before Commit.
            foreach (DiagramObject button in doc)
            {
                if (button is SelectionButton)
                {
                    _SelectionButtonCollection.Add(button);
                    // The map is keyed by the object itself. A button listed twice is added twice,
                    // but both entries record the same old value.
                    _SelectionButtonToOldDisabled[button] = ((SelectionButton)button).Disabled;
                }
            }
        }
        #endregion CONSTRUCTOR

        ///<summary>
        ///The DiagramObjects being edited
        ///</summary>
        [ComVisible(true)]
        public DiagramObjectCollection SelectionButtonCollection
        {
            get { return _SelectionButtonCollection; }
        }

        #region DocumentEdit Members

        /// <summary>
        /// Implementation of abstract Commit function for DocumentEdit class
        /// </summary>
        [ComVisible(true)]
        public override void Commit()
        {
            // This typed foreach cast holds because the constructor only adds SelectionButton
            // instances.
            foreach (SelectionButton selectionButton in _SelectionButtonCollection)
                selectionButton.Disabled = _NewDisabled;

            base.Commit();
        }

        /// <summary>
        /// Implementation of abstract RollBack function for DocumentEdit class
        /// </summary>
        [ComVisible(true)]
        public override void RollBack()
        {
            foreach (SelectionButton selectionButton in _SelectionButtonCollection)
                selectionButton.Disabled = (bool)_SelectionButtonToOldDisabled[selectionButton];

            base.RollBack();
        }

        #endregion
    }
}
