/*
 * Defines a document interaction action that closes the current window. It adds no state or
 * behaviour beyond the base InteractionAction. It only supplies fixed strings: the same label for
 * Description and EditorText, and a namespaced TypeName.
 */
using System;
using System.Runtime.InteropServices;
using Quaratia.Legacy.Version3_1.Libraries;
using Quaratia.Legacy.Version3_1.DocumentModel.Saving;
using Quaratia.Legacy.Version3_1;

namespace Quaratia.Legacy.Version3_1.DocumentModel.Interaction
{
    [ComVisible(true)]
    class InteractionCloseCurrentAction : InteractionAction
    {
        public InteractionCloseCurrentAction(PersistableDocument doc)
            : base(doc)
        {
        }

        public InteractionCloseCurrentAction(PersistableDocument doc, Guid id)
            : base(doc, id)
        {
        }

        [ComVisible(true)]
        public override string Description
        {
            [ComVisible(true)]
            get
            {
                return "Close Current Window";
            }
        }

        [ComVisible(true)]
        public override string EditorText
        {
            [ComVisible(true)]
            get
            {
                return "Close Current Window";
            }
        }

        [ComVisible(true)]
        public override string TypeName
        {
            [ComVisible(true)]
            get
            {
                // TypeName is a fixed namespaced identifier, separate from the display text
                // returned by Description and EditorText.
                return "Quaratia:InteractionCloseCurrentAction";
            }
        }
    }
}
