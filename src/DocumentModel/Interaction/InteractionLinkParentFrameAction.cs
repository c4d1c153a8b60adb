/*
 * A link action that opens its target in the parent frame, adding only display text and a type
 * name to InteractionLinkAction.
 */
using System;
using System.Runtime.InteropServices;

using Quaratia.DocumentModel.Saving;

namespace Quaratia.DocumentModel.Interaction
{
    internal class InteractionLinkParentFrameAction : Quaratia.DocumentModel.Interaction.InteractionLinkAction
    {
        ///<summary></summary>
        public InteractionLinkParentFrameAction(PackageObject owner)
            : base(owner)
        {
        }

        ///<summary></summary>
        public InteractionLinkParentFrameAction(PackageObject owner, Guid id)
            : base(owner, id)
        {
		}

        ///<summary></summary>
        [ComVisible(true)]
        public override string Description
        {
            get
            {
                // Joins two separately localized fragments around TargetText, while EditorText
                // uses the single "Open {0} in Parent Frame" template with a fixed "<a>Link</a>"
                // placeholder.
                return Quaratia.International.Local.GetString("Open ") + this.TargetText + Quaratia.International.Local.GetString(" in Parent Frame");
            }
        }

        ///<summary></summary>
        [ComVisible(true)]
        public override string EditorText
        {
            get
	        {
                return String.Format(Quaratia.International.Local.GetString("Open {0} in Parent Frame"), "<a>Link</a>");
        	}
        }
        
        ///<summary></summary>
        [ComVisible(true)]
        public override string TypeName
        {
            get
            {
                return "Quaratia:InteractionLinkParentFrameAction";
            }
        }

    }
}
