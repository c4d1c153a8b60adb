/*
 * Defines a link-following interaction action whose only state is an InteractionTarget, saved as
 * an object reference under the "target" entry. An action built from a document alone gets a fresh
 * target. One built with an id gets its target only when LoadObjectData reads it back.
 */
using System;
using System.Runtime.InteropServices;
using Quaratia.Legacy.Version3_1.DocumentModel;
using Quaratia.Legacy.Version3_1.DocumentModel.Interaction;
using Quaratia.Legacy.Version3_1.DocumentModel.Saving;

namespace Quaratia.Legacy.Version3_1.DocumentModel.Interaction {
	/// <summary>
	/// Describes an action in which a link is followed.
	/// </summary>
	internal class InteractionLinkAction : InteractionAction {
		InteractionTarget _Target;

		public InteractionLinkAction(PersistableDocument doc)
			: base(doc) {
			_Target = new InteractionTarget(doc);
		}

		/// <summary>
		/// _Target stays null here until LoadObjectData runs, so Target, TargetText and Description
		/// depend on loading first.
		/// </summary>
		public InteractionLinkAction(PersistableDocument doc, Guid id)
			: base(doc, id) {
		}

		[ComVisible(true)]
		public InteractionTarget Target {
			[ComVisible(true)]
			get {
				return _Target;
			}
		}

		[ComVisible(true)]
		public string TargetText {
			[ComVisible(true)]
			get {
				// With an empty HyperlinkDisplay, Description reads "Open Link in Current Window".
				if (_Target.HyperlinkDisplay.Length > 0)
					return _Target.HyperlinkDisplay;
				else
					return "Link";
			}
		}

		[ComVisible(true)]
		public override string Description {
			[ComVisible(true)]
			get {
				return "Open " + TargetText + " in Current Window";
			}
		}

		[ComVisible(true)]
		public override string TypeName {
			[ComVisible(true)]
			get {
				return "Quaratia:InteractionLinkAction";
			}
		}

		[ComVisible(true)]
		public override void CommitObjectData() {
			base.CommitObjectData();
			// The key "target" must match the one read in LoadObjectData, and the base data is
			// written first.
			AssociatedContext.SaveEntry("target", new ObjectReference(_Target, AssociatedContext.DocumentContext));
		}

		[ComVisible(true)]
		public override void LoadObjectData() {
			base.LoadObjectData();
			// Assumes the saved entry exists and refers to an InteractionTarget; otherwise the
			// casts throw.
			_Target = (InteractionTarget)((ObjectReference)AssociatedContext.GetEntry("target")).ReferredObject;
		}
	}
}
