/*
 * A link action that opens its target in a new window or tab, adding only display text and a type
 * name to InteractionLinkAction. Description fills the inherited TargetText into a localized
 * template.
 */
using System;
using System.Runtime.InteropServices;

using Quaratia.DocumentModel.Saving;

namespace Quaratia.DocumentModel.Interaction
{
    internal class InteractionLinkNewTabAction : Quaratia.DocumentModel.Interaction.InteractionLinkAction
    {
        ///<summary></summary>
        public InteractionLinkNewTabAction(PackageObject owner)
            : base(owner)
        {
        }

        ///<summary></summary>
        public InteractionLinkNewTabAction(PackageObject owner, Guid id)
            : base(owner, id)
		{
		}

        ///<summary></summary>
        [ComVisible(true)]
        public override string Description
        {
            get
            {
                return String.Format(Quaratia.International.Local.GetString("Open {0} in New Window/Tab"), this.TargetText);
            }
        }

        ///<summary></summary>
        [ComVisible(true)]
        public override string EditorText
        {
            get
	        {
                // The editor shows a fixed "<a>Link</a>" placeholder in the same template,
                // whatever the actual target is.
                return String.Format(Quaratia.International.Local.GetString("Open {0} in New Window/Tab"), "<a>Link</a>");
			}
        }
        
        ///<summary></summary>
        [ComVisible(true)]
        public override string TypeName
        {
            get
            {
                return "Quaratia:InteractionLinkNewTabAction";
            }
        }

    }
}
