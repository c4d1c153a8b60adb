using System;
using System.Windows.Forms;
using System.Windows;

namespace Quaratia.Legacy.Version3_1.DocumentModel {
	/// <summary>
	/// A tree with uneditable root node
	/// </summary>
	internal sealed class Tree : Node
	{
		#region constructors

		/// <summary>
		/// Public constructor for all persistable objects
		/// </summary>
		/// <param name="doc">The document this object belongs to</param>
		public Tree(PersistableDocument doc)
			: base(doc) {
		}

		/// <summary>
		/// Internal-use for creating an object with an existing ID (only used
		/// in loading from XML)
		/// </summary>
		/// <param name="doc">The document this object belongs to</param>
		/// <param name="id">The (existing) ID for this object</param>
		public Tree(PersistableDocument doc, Guid id)
			: base(doc, id) {
		}

		#endregion

		#region object implementation

		/// <summary>
		/// The copy is created with a new ID in the same document, and the helper copies the
		/// children across, so the copy never shares its identity with the original.
		/// </summary>
		public override Node DeepCopy() {
			Tree copy = new Tree(ContainingDocument);
			DeepCopyNodeHelper(this, copy);
			return copy;
		}

		/// <summary>
		/// Type key written with saved data and used to match this class on load.
		/// </summary>
		public override string TypeName {
			get { return "Quaratia:Tree"; }
		}

		#endregion
	}
}
