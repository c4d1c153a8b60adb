/*
 * Wraps a set of document edits so that committing or rolling them back also replaces the
 * diagram's whole grouping tables. The old tables are read from the diagram when the edit is
 * built. The new tables must be assigned before Commit, which runs the inner edits and then
 * installs them; RollBack reverts the edits and puts the old tables back.
 */
using System.Collections.Generic;
using System.Collections;
using System.Runtime.InteropServices;

namespace Quaratia.DocumentModel.Edit
{
    [ComVisible(true)]
    class ConvertEdit : CompositeEdit
    {

        [ComVisible(true)]
        public Diagram Diagram { get; [ComVisible(true)] set; }

        /// <summary>
        /// Commit installs whatever these two properties hold, so both need to be assigned before
        /// Commit runs.
        /// </summary>
        [ComVisible(true)]
        public Hashtable NewGroupIdToObjects { get; [ComVisible(true)] set; }

        [ComVisible(true)]
        public Hashtable NewObjectsToGroupId { get; [ComVisible(true)] set; }

        [ComVisible(true)]
        public Hashtable OldGroupIdToObjects { get; [ComVisible(true)] set; }

        [ComVisible(true)]
        public Hashtable OldObjectsToGroupId { get; [ComVisible(true)] set; }

        public ConvertEdit(IEnumerable<DocumentEdit> edits, Diagram diagram)
            : base(edits)
        {
            this.Diagram = diagram;

            // Captured here, before any inner edit runs, so RollBack restores the grouping as it
            // was when this edit was built.
            this.OldGroupIdToObjects = this.Diagram.CopyOfGroupIdToObjects;
            this.OldObjectsToGroupId = this.Diagram.CopyOfObjectsToGroupId;
        }

        [ComVisible(true)]
        public override void Commit()
        {
            // Perform edits.
            base.Commit();

            // Replace the grouping for the entire diagram.
            this.Diagram.GroupIdToObjects = this.NewGroupIdToObjects;
            this.Diagram.ObjectsToGroupId = this.NewObjectsToGroupId;
        }

        [ComVisible(true)]
        public override void RollBack()
        {
            // Revert edits.
            base.RollBack();

            // Revert grouping for diagram.
            this.Diagram.GroupIdToObjects = this.OldGroupIdToObjects;
            this.Diagram.ObjectsToGroupId = this.OldObjectsToGroupId;
        }
    }
}
