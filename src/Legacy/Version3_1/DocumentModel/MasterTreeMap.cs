using System;
using System.Windows;
using System.Web;
namespace Quaratia.Legacy.Version3_1.DocumentModel {
	//
	// A special tree map that only looks in Masters/, holds strings and
	// ObjectReferences, and implements a special add/delete/move procedure
	// where strings are folders and ObjectReferences are everything else
	//
	internal class MasterTreeMap : TreeMap {
		#region constructors

		/// <summary>
		/// Public constructor for all persistable objects
		/// </summary>
		/// <param name="doc">The document this object belongs to</param>
		public MasterTreeMap(PersistableDocument doc)
			: base(doc) {
		}

		/// <summary>
		/// Internal-use for creating an object with an existing ID (only used
		/// in loading from XML)
		/// </summary>
		/// <param name="doc">The document this object belongs to</param>
		/// <param name="id">The (existing) ID for this object</param>
		public MasterTreeMap(PersistableDocument doc, Guid id)
			: base(doc, id) {
		}

		#endregion

		#region Tree methods

		/// <summary>
		/// A Guid marks a newly created master, which gets a fixed default name; any other object
		/// is named by the base rules.
		/// </summary>
		override public string GetNewName(Node node, object obj) {
			if (obj is Guid) { //ID's of objects are guids - this is a new object, not a matched name
				return "New Master";
			} else {
				return base.GetNewName(node, obj);
			}
		}

		/// <summary>
		/// The string case is for folders, ObjectReferences are for everything else
		/// </summary>
		override protected Saving.Saveable GetSaveable(
			object data, Saving.DocumentPersistenceContext docCtx) {
			// Strings are folder names and save as scalars; masters save as references to their
			// objects.
			if (data is string) {
				return new Saving.Scalar((String)data, docCtx);
			} else if (data is PersistableObject) {
				return new Saving.ObjectReference((PersistableObject)data, docCtx);
			} else {
				// Any other value has no saveable form, so it is rejected rather than written out
				// wrongly.
				throw new Exception("Master Maps should only contain strings and persistable objects");
			}
		}

		override protected object LoadSaveable(Saving.Saveable savedData) {
			// Masters come back from their references, folders from their scalars.
			if (savedData is Saving.ObjectReference) {
				return ((Saving.ObjectReference)savedData).ReferredObject;
			}
			Saving.Scalar savedString = (Saving.Scalar)savedData;
			return savedString.Value;
		}

		/// <summary>
		/// Dropping on a folder puts the item first inside it; dropping on a master puts it just
		/// after that master in its folder.
		/// </summary>
		override public void GetDropParams(Node dropNode, out Node parentNode, out int index) {
			parentNode = GetParentFolder(dropNode);
			if (IsFolder(dropNode)) {
				index = 0;
			} else {
				index = dropNode.IndexInParent + 1;
			}
		}

		/// <summary>
		/// Rules are thus: if the masters tree is empty, put in root,
		/// otherwise, if the selected node is a folder, put in it, or
		/// else put in the containing folder of the selected node
		/// </summary>
		override public void GetAddParams(object obj, Node targetNode, out Node parentNode, out int index) {
			// A null target means nothing is selected, so the item goes at the end of the root.
			if ((PersistableObject)targetNode == null) {
				parentNode = Tree;
				index = Tree.NumberChildren;
			} else if (IsFolder(targetNode)) {
				parentNode = targetNode;
				index = parentNode.NumberChildren;
			} else {
				parentNode = GetParentFolder(targetNode);
				index = targetNode.IndexInParent + 1;
			}
		}

		/// <summary>
		/// Walks up from the node until it reaches a folder or the root; returns null if the chain
		/// ends before either.
		/// </summary>
		private Node GetParentFolder(Node node) {
			if (IsFolder(node) || (PersistableObject)node == (PersistableObject)Tree) {
				return node;
			}
			node = node.ParentNode;
			if ((PersistableObject)node != null) {
				return GetParentFolder(node);
			} else {
				return null;
			}
		}

		override public System.Drawing.Image GetPreviewImage(Node node) {
			if (IsFolder(node)) {
				return null;
			} else {
				// Masters get a blank 64x64 bitmap as their preview; folders have none.
				System.Drawing.Bitmap bmp = new System.Drawing.Bitmap(64, 64);
				return bmp;
			}
		}

		/// <summary>
		/// Folders are the nodes whose stored object is a string.
		/// </summary>
		private bool IsFolder(Node node) {
			return (GetObjectFromNode(node) is string);
		}

		#endregion

		#region object properties

		override public string TypeName {
			get { return "Quaratia:MasterTreeMap"; }
		}

		#endregion
	}
}
