/*
 * Link action that opens its target in the current window. It supplies the localized user-facing
 * description, the editor text and a fixed type name.
 */
using System;
using System.Runtime.InteropServices;
using Quaratia.International;

namespace Quaratia.DocumentModel.Interaction
{
    internal class InteractionLinkCurrentAction : InteractionLinkAction
    {
        public InteractionLinkCurrentAction(PackageObject owner)
            : base(owner)
        {
        }

        public InteractionLinkCurrentAction(PackageObject owner, Guid id)
            : base(owner, id)
        {
        }

        [ComVisible(true)]
        public override string Description
        {
            // The two fixed pieces are localized separately and TargetText goes between them. For
            // example, TargetText "Home" gives "Open Home in Current Window" when no translation
            // applies.
            get { return Local.GetString("Open ") + TargetText + Local.GetString(" in Current Window"); }
        }
		[ComVisible(true)]
        public override string EditorText
        {
            // The whole pattern is localized as one string, and an anchor placeholder fills {0}.
            get { return string.Format(Local.GetString("Open {0} in Current Window"), "<a>Link</a>"); }
        }
        [ComVisible(true)]
        public override string TypeName
        {
            get { return "Quaratia:InteractionLinkCurrentAction"; }
        }
    }
}
