/*
 * Opens a link action's target in a pop-up window; the window settings live in a separate
 * InteractionPopup that is saved by reference under "popup", after the base link entries. Loading
 * reads in the same order, base first.
 */
using System;
using System.Runtime.InteropServices;
using Quaratia.Legacy.Version3_1.DocumentModel.Saving;

namespace Quaratia.Legacy.Version3_1.DocumentModel.Interaction
{
	/// <summary>
	/// Opens its target in a pop-up window shaped by Popup.
	/// </summary>
	internal class InteractionLinkPopupAction : InteractionLinkAction
	{
		private InteractionPopup _Popup;

		public InteractionLinkPopupAction(PersistableDocument doc)
			: base(doc)
		{
			// A newly made action gets its own popup object in the same document.
			_Popup = new InteractionPopup(doc);
		}

		/// <summary>
		/// This constructor leaves the popup unset; until LoadObjectData runs, Popup returns null.
		/// </summary>
		public InteractionLinkPopupAction(PersistableDocument doc, Guid id)
			: base(doc, id)
		{
		}

		[ComVisible(true)]
		public InteractionPopup Popup
		{
			[ComVisible(true)]
			get { return _Popup; }
		}

		[ComVisible(true)]
		public override string Description
		{
			[ComVisible(true)]
			get { return "Open " + TargetText + " in Popup Window"; }
		}

		[ComVisible(true)]
		public override string EditorText
		{
			[ComVisible(true)]
			get { return "Open <a>Link</a> in <a>Popup</a> Window"; }
		}

		[ComVisible(true)]
		public override string TypeName
		{
			[ComVisible(true)]
			get { return "Quaratia:InteractionLinkPopupAction"; }
		}

		[ComVisible(true)]
		public override void CommitObjectData()
		{
			base.CommitObjectData();
			// The popup is saved as a reference, not inline, so its own data is committed as a
			// separate object.
			AssociatedContext.SaveEntry("popup", new ObjectReference(_Popup, AssociatedContext.DocumentContext));
		}

		[ComVisible(true)]
		public override void LoadObjectData()
		{
			base.LoadObjectData();
			// Restores the popup object the saved reference points to.
			_Popup = (InteractionPopup)((ObjectReference)AssociatedContext.GetEntry("popup")).ReferredObject;
		}
	}
}
