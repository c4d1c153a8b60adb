/*
 * Defines a link action that differs from its base only by three overridden strings, its
 * description, editor text and type name. Both constructors pass their arguments straight to the
 * base.
 */
using System;



namespace Quaratia.Legacy.Version3_1.DocumentModel.Interaction
{
    internal class InteractionLinkParentAction : InteractionLinkAction
    {
        public InteractionLinkParentAction(PersistableDocument doc) : base(doc) { }
        public InteractionLinkParentAction(PersistableDocument doc, Guid id) : base(doc, id) { }

        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public override string Description
        {
            // The description is rebuilt on every read from TargetText, so it follows later
            // changes to the target: a TargetText of "Help" gives "Open Help in Parent Window".
            [System.Runtime.InteropServices.ComVisibleAttribute(true)]
            get { return "Open " + TargetText + " in Parent Window"; }
        }

        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public override string EditorText
        {
            [System.Runtime.InteropServices.ComVisibleAttribute(true)]
            get { return "Open <a>Link</a> in Parent Window"; }
        }

        /// <summary>
        /// This is a fixed identifier and, unlike Description, it does not depend on the target.
        /// </summary>
        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public override string TypeName
        {
            [System.Runtime.InteropServices.ComVisibleAttribute(true)]
            get { return "Quaratia:InteractionLinkParentAction"; }
        }
    }
}
