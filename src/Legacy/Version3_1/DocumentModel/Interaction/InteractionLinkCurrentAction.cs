/*
 * Defines a link action whose texts say the link opens in the current window; it adds no state and
 * overrides only three text properties.
 */
using System;
using Style = Quaratia.Legacy.Version3_1.DocumentModel.Style;

namespace Quaratia.Legacy.Version3_1.DocumentModel.Interaction
{
    class InteractionLinkCurrentAction : InteractionLinkAction
    {
        /// <summary>
        /// Both constructors pass their arguments straight to the base class.
        /// </summary>
        public InteractionLinkCurrentAction(PersistableDocument doc)
            : base(doc)
        {
        }

        public InteractionLinkCurrentAction(PersistableDocument doc, Guid id)
            : base(doc, id)
        {
        }

        public override string Description
        {
            get
            {
                // Built on each read from TargetText, so a TargetText of "Home" gives "Open Home
                // in Current Window".
                return "Open " + TargetText + " in Current Window";
            }
        }

        public override string EditorText
        {
            get
            {
                return "Open <a>Link</a> in Current Window";
            }
        }

        public override string TypeName
        {
            get 
            { 
                // The same fixed string for every instance.
                return "Quaratia:InteractionLinkCurrentAction";
            }
        }
   }
}
