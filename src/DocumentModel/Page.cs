using System;
using Quaratia.DocumentModel.Interaction;
using System.Runtime.InteropServices;

namespace Quaratia.DocumentModel
{
    /// <summary>
    /// Class for an Quaratia Page.
    /// </summary>
    internal class Page : PageFragment
    {
		#region Constructors

		/// <summary>
		/// Constructor
		/// </summary>
        public Page(PersistableDocument parentDocument)
            : base(parentDocument)
        {
            // Create an OnPageLoad node by default
            InteractionEvent ev = new InteractionEvent(InteractionMap.Owner);
            // The new event goes in at index 0 under the tree root, so it is the first node.
            ev.EventType = InteractionEventType.OnPageLoad;
            InteractionMap.AddNode(null, InteractionMap.Tree, 0, ev);
        }

        /// <summary>
        /// No event is added here. OnLoadComplete adds the OnPageLoad node if the loaded tree turns
        /// out to be empty.
        /// </summary>
        public Page(Guid id, Guid packageId)
            : base(id, packageId)
        {
        }

		#endregion

		#region Properties
		/// <summary>
		/// Returns the type name of the object.
		/// </summary>
		[ComVisible(true)]
        public override string TypeName
        {
            get { return "Quaratia:Page"; }
        }


		#endregion

		#region Commit and Load

        protected override void OnLoadComplete(EventArgs e)
        {
            base.OnLoadComplete(e);
            // Create an OnPageLoad node by default
            if (InteractionMap.Tree.NumberChildren == 0)
            {
                // The node is added only when the root has no children at all. A loaded page with
                // other events but no OnPageLoad gets none.
                InteractionEvent ev = new InteractionEvent(InteractionMap.Owner);
                ev.EventType = InteractionEventType.OnPageLoad;
                InteractionMap.AddNode(null, InteractionMap.Tree, 0, ev);
            }
        }

		#endregion
	}
}
