/*
 * Records one edit to the document tree (adding, deleting, moving or renaming a node) and can
 * apply it and undo it. Commit picks the step for the edit type, performs it and saves what the
 * undo needs in _RollBackInfo. RollBack picks the matching undo, which reads those saved values
 * back. RollBack therefore depends on Commit having run first. Each path calls the base
 * DocumentEdit method after its own work.
 */
using System;
using System.Runtime.InteropServices;
using System.Collections;

namespace Quaratia.Legacy.Version3_1.DocumentModel.Edit
{
	internal class TreeEdit : DocumentEdit
	{
		private TreeEditType _Type;

		private Node _EditNode;
		private Node _TargetNode;

		private Node _NewNode;
		private int _InsertIndex;

		/// <summary>
		/// Filled only by the commit steps: "OldName" for a rename, "ParentNode" and
		/// "IndexInParent" for moves and deletes, plus "Page" and "Annotation" for deletes.
		/// </summary>
		private Hashtable _RollBackInfo = new Hashtable();

		/// <summary>
		/// Public copies of the position a moved or deleted node had before Commit; the rollbacks
		/// read the hashtable entries instead.
		/// </summary>
		private Node _OldParentNode;
		private int _OldIndexInParent;

		private string _NewName;

        public TreeEdit(TreeEditType type, Node editNode)
		{
			_Type = type;
			_EditNode = editNode;
		}

        [ComVisible(true)]
        public TreeEditType Type {
			get { return _Type; }
		}

		[ComVisible(true)]
        public string NewName {
			get { return _NewName; }
			set { _NewName = value; }
		}

		[ComVisible(true)]
        public string OldName {
			// A Hashtable returns null for a missing key, so this is null until a rename has been
			// committed.
			get { return (string)_RollBackInfo["OldName"]; }
		}

		[ComVisible(true)]
        public Node EditNode {
			get { return _EditNode; }
		}

		[ComVisible(true)]
        public Node TargetNode {
			get { return _TargetNode; }
			set { 
				// Only the setter is guarded; the getter returns null for edit types other than a
				// move.
				if (_Type != TreeEditType.MoveNode) 
					throw new InvalidOperationException("Only moves have a target node");
				_TargetNode = value; 
			}
		}

		[ComVisible(true)]
        public Node NewNode {
			get { return _NewNode; }
			set { 
				if (_Type != TreeEditType.AddNode) 
					throw new InvalidOperationException("Only adds have new node");
				_NewNode = value; 
			}
		}

		[ComVisible(true)]
        public int InsertIndex {
			get { return _InsertIndex; }
			set { _InsertIndex = value; }
		}

		[ComVisible(true)]
        public Node OldParentNode {
			get { return _OldParentNode; }
			set { _OldParentNode = value; }
		}

		[ComVisible(true)]
        public int OldIndexInParent {
			get { return _OldIndexInParent; }
			set { _OldIndexInParent = value; }
		}

        [ComVisible(true)]
        public override void Commit()
		{
			// An edit type with no case here skips straight to the base Commit.
			switch (Type) {
				case TreeEditType.AddNode :
					CommitAdd();
					break;
				case TreeEditType.DeleteNode :
					CommitDelete();
					break;
				case TreeEditType.MoveNode :
					CommitMove();
					break;
				case TreeEditType.RenameNode:
					CommitRename();
					break;
			}
			base.Commit();
		}

		private void CommitRename()
		{
			// Renames change the sitemap page found for the node, not the node itself.
			Page p = ((DesignDocument)EditNode.ContainingDocument).Sitemap.GetPage(EditNode);

			_RollBackInfo["OldName"] = p.Name;

			p.Name = NewName;
		}

		private void RollBackRename()
		{
			Page p = ((DesignDocument)EditNode.ContainingDocument).Sitemap.GetPage(EditNode);

			p.Name = (string)_RollBackInfo["OldName"];
		}


		private void CommitMove()
		{
			// save off insert location
			_RollBackInfo["ParentNode"] = EditNode.ParentNode;
            // The position must be read before MoveNode, because afterwards ParentNode and
            // IndexInParent describe the new location.
            _RollBackInfo["IndexInParent"] = EditNode.IndexInParent;
			OldParentNode = EditNode.ParentNode;
			OldIndexInParent = EditNode.IndexInParent;

			EditNode.MoveNode(TargetNode, InsertIndex);
		}

		private void RollBackMove()
		{
			Node parentNode = (Node)_RollBackInfo["ParentNode"];
			int insertIndex = (int)_RollBackInfo["IndexInParent"];

			EditNode.MoveNode(parentNode, insertIndex);
		}

		private void CommitAdd()
		{
			// When no node was supplied, InsertChild creates one. Storing it in NewNode lets
			// RollBackAdd prune the same node. The setter's AddNode check always passes here.
			if (NewNode == null)
				NewNode = EditNode.InsertChild(InsertIndex);
			else
				EditNode.InsertChild(NewNode, InsertIndex);
		}

		private void RollBackAdd()
		{
			NewNode.PruneNode();
		}

		private void CommitDelete()
		{
			// store off things so we can undo this
			_RollBackInfo["ParentNode"] = EditNode.ParentNode;
			_RollBackInfo["IndexInParent"] = EditNode.IndexInParent;
			// The page and its annotation are captured before anything is removed, so
			// RollBackDelete can reattach the annotation; GetAnnotation may return null.
			Page p = ((DesignDocument)EditNode.ContainingDocument).Sitemap.GetPage(EditNode);
			_RollBackInfo["Page"] = p;
			_RollBackInfo["Annotation"] = ((DesignDocument)EditNode.ContainingDocument).GetAnnotation(p);
			OldParentNode = EditNode.ParentNode;
			OldIndexInParent = EditNode.IndexInParent;

			//we should remove any annotations/interactions first, otherwise we can not locate the page
			((DesignDocument)EditNode.ContainingDocument).RemoveAnnotation(p);
			
			// do the deletion
			EditNode.PruneNode();
		}

		private void RollBackDelete()
		{
			Node parentNode = (Node)_RollBackInfo["ParentNode"];
			int indexInParent = (int)_RollBackInfo["IndexInParent"];
			Page p = (Page)_RollBackInfo["Page"];

			// This reinserts the same pruned node at its saved position under its old parent,
			// with the annotation the delete removed.
			parentNode.InsertChild(EditNode, indexInParent);
			// An annotation is reattached only if the delete found one to save.
			if (_RollBackInfo["Annotation"] != null)
				((DesignDocument)EditNode.ContainingDocument).AddAnnotation(p, (Annotation)_RollBackInfo["Annotation"]);
		}

        [ComVisible(true)]
        public override void RollBack()
		{
			switch (Type) {
				case TreeEditType.AddNode :
					RollBackAdd();
					break;
				case TreeEditType.DeleteNode :
					RollBackDelete();
					break;
				case TreeEditType.MoveNode :
					RollBackMove();
					break;
				case TreeEditType.RenameNode:
					RollBackRename();
					break;
			}
			// The base rollback runs after the type-specific undo, the same order Commit uses.
			base.RollBack();

		}
	}
}
