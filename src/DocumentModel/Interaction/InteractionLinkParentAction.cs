/*
 * Link action for opening a target in the parent window; constructors forward to the base, and
 * properties only build display text and a fixed type name.
 */
using System;
using System.Text;

using Quaratia.International;
using System.Runtime.InteropServices;

namespace Quaratia.DocumentModel.Interaction
{
    internal class InteractionLinkParentAction : InteractionLinkAction
    {
        public InteractionLinkParentAction(PackageObject owner) : base(owner) { }
        public InteractionLinkParentAction(PackageObject owner, Guid id) : base(owner, id) { }

        [ComVisible(true)]
        public override string Description
        {
            // Fragments go through Local.GetString separately; TargetText is inserted unchanged
            // between them.
            get { return Local.GetString("Open ") + TargetText + Local.GetString(" in Parent Window"); }
        }

        [ComVisible(true)]
        public override string EditorText
        {
            // The anchor markup is substituted after lookup, never passed to Local.GetString.
            get { return string.Format(Local.GetString("Open {0} in Parent Window"), "<a>Link</a>"); }
        }

        [ComVisible(true)]
        public override string TypeName
        {
            get { return "Quaratia:InteractionLinkParentAction"; }
        }
    }
}
