using System;
using System.Windows.Forms;
using System.Windows;

namespace Quaratia.Legacy.Version3_1.DocumentModel.Interaction
{
	/// <summary>
	/// Behavior that occurs due to an event
	/// </summary>  
	internal class InteractionAction : PersistableObject {
		#region constructors

		/// <summary>
		/// Public constructor for all persistable objects
		/// </summary>
		/// <param name="doc">The document this object belongs to</param>
		public InteractionAction(PersistableDocument doc)
			: base(doc) {
		}

		/// <summary>
		/// Internal-use for creating an object with an existing ID (only used
		/// in loading from XML)
		/// </summary>
		/// <param name="doc">The document this object belongs to</param>
		/// <param name="id">The (existing) ID for this object</param>
		public InteractionAction(PersistableDocument doc, Guid id)
			: base(doc, id) {
		}

		#endregion

		#region object implementation

		/// <summary>
		/// This returns a human readable description of what the action does.
		/// </summary>
		public virtual string Description {
			// The base action has no behaviour, so the description is empty; subclasses override
			// it.
			get { return ""; }
		}


		/// <summary>
		/// This returns the text that should be appended to the object's description
		/// </summary>
		public virtual string EditorText {
			// Empty by default, so nothing is appended unless a subclass supplies text.
			get { return ""; }
		}

		/// <summary>
		/// There is no extra state to store or restore, so both persistence hooks are left empty.
		/// </summary>
		public override void CommitObjectData() {
		}
		
		public override void LoadObjectData() {
		}

		public override string TypeName {
			get { return "Quaratia:InteractionAction"; }
		}

		#endregion
	}
}
