/*
 * Records one undoable edit to a tree map: adding, deleting, moving, outdent-moving or renaming
 * nodes. Commit dispatches on Type and saves whatever RollBack will need into RollbackInfo, keyed
 * by strings such as "OldName", "ParentNode" and "PackageInfos". RollBack reads those same
 * entries, so it must only run after Commit. Deletes and adds also remove or restore document
 * packages whose ids are Guids stored on nodes. For an add, DoBeforeRollBack lets event handlers
 * veto the undo.
 */
namespace Quaratia.DocumentModel.Edit
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.Windows.Forms;
	using System.Runtime.InteropServices;
	using Quaratia.Linq;
	using System.Linq;
	using Quaratia.Linq.Collections;
	using mshtml;
	using Quaratia.Platform.Drawing;
	
	internal class TreeEdit : DocumentEdit
	{
		#region ctor
		
		/// <summary>
		/// This constructor sets EditNode, which the add, delete and rename paths read.
		/// </summary>
		public TreeEdit(TreeEditType type, TreeMap tMap, Node editNode)
		{
			this.RollbackInfo = new Hashtable();
			this.EditTreeMap = tMap;
			this.Type = type;
			this.EditNode = editNode;
		}
		
		/// <summary>
		/// This constructor sets EditNodes, which the move path reads. The nodes are copied into a
		/// new list, so later changes to the caller's sequence have no effect.
		/// </summary>
		public TreeEdit(TreeEditType type, TreeMap tMap, IEnumerable<Node> editNodes)
		{
			this.RollbackInfo = new Hashtable();
			this.EditTreeMap = tMap;
			this.Type = type;
			this.EditNodes = new List<Node>(editNodes);
		}
		
		#endregion ctor
		
		#region Public properties
		
		/// <summary>
		/// Filled during Commit and read back during RollBack. The string keys must match exactly
		/// between the two.
		/// </summary>
		[ComVisible(true)]
		public Hashtable RollbackInfo { [ComVisible(true)]get; private set; }
		
		private TreeMap _EditTreeMap;

		[ComVisible(true)]
		public TreeMap EditTreeMap
		{ 
			[ComVisible(true)]
			get { return _EditTreeMap; }
			[ComVisible(true)]
			set { _EditTreeMap = value; }
		}
		
		private object _ObjectToAdd;

		[ComVisible(true)]
		public object ObjectToAdd
		{ 
			[ComVisible(true)]
			get { return _ObjectToAdd; }
			[ComVisible(true)]
			set { _ObjectToAdd = value; }
		}
		
		private TreeEditType _Type;

		[ComVisible(true)]
		public TreeEditType Type
		{ 
			[ComVisible(true)]
			get { return _Type; }
			private set { _Type = value; }
		}
		
		private string _NewName;

		[ComVisible(true)]
		public string NewName
		{ 
			[ComVisible(true)]
			get { return _NewName; }
			[ComVisible(true)]
			set { _NewName = value; }
		}
		
		[ComVisible(true)]
		public string OldName
		{
			[ComVisible(true)]
			get
			{
				return (string)this.RollbackInfo["OldName"];
			}
		}
		
		private Node _EditNode;

		[ComVisible(true)]
		public Node EditNode
		{ 
			[ComVisible(true)]
			get { return _EditNode; }
			private set { _EditNode = value; }
		}
		
		private List<Node> EditNodes { get; set; }
		
		Node _TargetNode;

		[ComVisible(true)]
		public Node TargetNode
		{
			[ComVisible(true)]
			get
			{
				return this._TargetNode;
			}
			[ComVisible(true)]
			set
			{
				// This guard only allows TargetNode to be set on the two move types.
				if (Type != TreeEditType.MoveNode && Type != TreeEditType.OutdentMoveNode)
					throw new InvalidOperationException("Only moves have a target node");
				this._TargetNode = value;
			}
		}
		
		Node _NewNode;

		[ComVisible(true)]
		public Node NewNode
		{
			[ComVisible(true)]
			get
			{
				return this._NewNode;
			}
			[ComVisible(true)]
			set
			{
				// This guard only allows NewNode to be set on an add. CommitAdd also relies on it
				// when it stores the created node here.
				if (Type != TreeEditType.AddNode)
					throw new InvalidOperationException("Only adds have new node");
				this._NewNode = value;
			}
		}
		
		/// <summary>
		/// This index is used by adds and moves. An outdent move overwrites it during CommitMove.
		/// </summary>
		private int _InsertIndex;

		[ComVisible(true)]
		public int InsertIndex
		{ 
			[ComVisible(true)]
			get { return _InsertIndex; }
			[ComVisible(true)]
			set { _InsertIndex = value; }
		}
		
		#endregion Public properties
		
		#region TreeEditEventHandler BeforeRollBackAddNode
		
		private TreeEditEventHandler _BeforeRollBackAddNode;

		public event TreeEditEventHandler BeforeRollBackAddNode
		{
			[ComVisible(true)]
			add
			{
				TreeEditEventHandler oldHandler;
				TreeEditEventHandler assumedHandler;
				// Lock-free subscription: the loop retries whenever another thread changes the
				// delegate between the read and the CompareExchange.
				do
				{
					oldHandler = this._BeforeRollBackAddNode;
					TreeEditEventHandler newHandler = oldHandler + value;
					assumedHandler = System.Threading.Interlocked.CompareExchange(ref this._BeforeRollBackAddNode, newHandler, oldHandler);
				} while (assumedHandler != oldHandler);
			}
			[ComVisible(true)]
			remove
			{
				TreeEditEventHandler oldHandler;
				TreeEditEventHandler assumedHandler;
				do
				{
					oldHandler = this._BeforeRollBackAddNode;
					TreeEditEventHandler newHandler = oldHandler - value;
					assumedHandler = System.Threading.Interlocked.CompareExchange(ref this._BeforeRollBackAddNode, newHandler, oldHandler);
				} while (assumedHandler != oldHandler);
			}
		}

		[ComVisible(true)]
		public void OnBeforeRollBackAddNode(TreeEditEventArgs e)
		{
			// The delegate is copied to a local first, so the null check and the call both use the
			// same value even if another thread unsubscribes in between.
			TreeEditEventHandler handler = this._BeforeRollBackAddNode;
			if (handler != null)
				handler(this, e);
		}
		#endregion TreeEditEventHandler BeforeRollBackAddNode
		
		#region Commit and rollback, template pattern
		
		[ComVisible(true)]
		public override void Commit()
		{
			// Types not listed in the switch fall through to base.Commit only.
			switch (Type)
			{
				case TreeEditType.AddNode:
					this.CommitAdd();
					break;
				case TreeEditType.DeleteNode:
					this.CommitDelete();
					break;
				case TreeEditType.MoveNode:
				case TreeEditType.OutdentMoveNode:
					this.CommitMove();
					break;
				case TreeEditType.RenameNode:
					this.CommitRename();
					break;
			}
			base.Commit();
		}
		
		private void CommitRename()
		{
			// The current name must be saved before it is overwritten, because RollBackRename
			// restores it through OldName.
			this.RollbackInfo["OldName"] = EditTreeMap.GetNodeName(EditNode);
			EditTreeMap.SetNodeName(EditNode, NewName);
		}
		
		private void RollBackRename()
		{
			EditTreeMap.SetNodeName(EditNode, OldName);
		}
		
		private void CommitMove()
		{
			ArrayList indexesInParent = new ArrayList();
			var parentNodes = new List<Node>();
			
			foreach (Node editNode in this.EditNodes)
			{
				// Each node's parent and index are recorded before any node moves, so the rollback
				// data describes the original layout.
				indexesInParent.Add(editNode.IndexInParent);
				parentNodes.Add(editNode.ParentNode);
			}
			
			this.RollbackInfo["ParentNode"] = parentNodes;
			this.RollbackInfo["IndexesInParent"] = indexesInParent;
			
			if (Type == TreeEditType.OutdentMoveNode)
			{
				Node parentNode = EditNodes[0].ParentNode;
				// An outdent places the nodes just after their former parent among its siblings.
				// For example, a parent at index 3 gives InsertIndex 4.
				this.InsertIndex = parentNode.IndexInParent + 1;
			}
			// Nodes are moved last to first at one fixed index. For nodes A and B at index 2, B
			// goes in first and then A, so if MoveNode inserts at that index the result is A
			// followed by B.
			for (int i = this.EditNodes.Count - 1; i >= 0; i--)
				this.EditTreeMap.MoveNode(this.EditNodes[i], TargetNode, InsertIndex);
		}
		
		private void RollBackMove()
		{
			var oldParentNodes = (List<Node>)this.RollbackInfo["ParentNode"];
			var indexesInParent = (ArrayList)this.RollbackInfo["IndexesInParent"];
			// Nodes are restored in forward order to their recorded parents and indexes.
			for (int i = 0; i < EditNodes.Count; i++)
				EditTreeMap.MoveNode(this.EditNodes[i], oldParentNodes[i], (int)indexesInParent[i]);
		}
		
		private void CommitAdd()
		{
			var outgoingNames = new AxSet<String>();
			
			// The names of the existing children of the parent node are collected and passed to
			// AddNode. For a leaf node the set stays empty.
			if (!EditNode.IsLeafNode)
			{
				Node[] kids = EditNode.Children;
				foreach (Node kid in kids)
					outgoingNames.Add(this.EditTreeMap.GetNodeNameSimple(kid));
			}
			
			// NewNode is replaced by the node AddNode returns, which RollBackAdd later removes.
			this.NewNode = this.EditTreeMap.AddNode(this.NewNode, EditNode, InsertIndex, ObjectToAdd, outgoingNames);
		}
		
		private void RollBackAdd()
		{
			object oid = this.EditTreeMap.GetObjectFromNode(this.NewNode);
			// If the new node carried a package id, that package is removed from the document
			// before the node itself is removed.
			if (oid is Guid)
			{
				Guid id = (Guid) oid;
				this.EditNode.ParentDocument.RemovePackage(id);
			}
			this.EditTreeMap.RemoveNode(this.NewNode);
		}
		
		private void ProcessDeletePackageInfos()
		{
			// Walks the whole subtree depth-first. Each package is copied before it is removed, so
			// rollback keeps an intact snapshot of it.
			var nodes = new List<Node>(EditNode.DepthFirstNodeList);
			var pkgInfos = new List<PackageInfo>();
			foreach (Node node in nodes)
			{
				object oid = this.EditTreeMap.GetObjectFromNode(node);
				if (Type == TreeEditType.DeleteNode && oid is Guid)
				{
					Guid id = (Guid) oid;
					PackageInfo pkgInfo = node.ParentDocument.GetPackageInfo(id);
					// make a copy of the packageinfo to place in the rollback list
					pkgInfos.Add((PackageInfo) pkgInfo.Copy(node.ParentDocument));
					node.ParentDocument.RemovePackage(id);
				}
			}
			
			this.RollbackInfo["PackageInfos"] = pkgInfos;
		}
		
		private void CommitDelete()
		{
			// Gathers the Guid package ids of every node in the subtree.
			var objs = EditNode.DepthFirstNodeList.Select(n => new {n, nodeObj = EditTreeMap.GetObjectFromNode(n)}).Where(a => a.nodeObj is Guid).Select(a => (Guid)a.nodeObj).ToList();
			var cachedPkgInfos = new List<PackageInfo>();
			foreach (Guid packageId in objs)
			{
				var pkgInfo = EditNode.ParentDocument.GetPackageInfo(packageId);
				// For each package, copies of the dependent packages whose type name is
				// "Quaratia:Master" are cached. This must happen before ProcessDeletePackageInfos
				// removes the packages.
				List<PackageInfo> dependentMasterPackageInfos = pkgInfo.RecursiveDependentPackageIds.Select(id => new { id, depPkgInfo = (PackageInfo)EditNode.ParentDocument.GetPackageInfo(id).Copy(EditNode.ParentDocument) })
					.Where(a => a.depPkgInfo.PackageTypeName == "Quaratia:Master")
					.Select(a => a.depPkgInfo)
					.ToList();

				cachedPkgInfos.AddRange(dependentMasterPackageInfos);
			}

			this.RollbackInfo["DependentMasterPackageInfos"] = cachedPkgInfos;
			this.ProcessDeletePackageInfos();
			
			var parentNodes = new List<Node>();
			parentNodes.Add(EditNode.ParentNode);
			this.RollbackInfo["ParentNode"] = parentNodes;
			// The parent and index are captured before RemoveNode detaches the node.
			this.RollbackInfo["IndexInParent"] = EditNode.IndexInParent;
			
			this.EditTreeMap.RemoveNode(EditNode);
		}
		
		private void ProcessRollBackDeletePackageInfos()
		{
			Node editNode = this.EditNode;
			var pkgInfos = (List<PackageInfo>)this.RollbackInfo["PackageInfos"];
			foreach (PackageInfo pkgInfo in pkgInfos)
			{
				if (Type == TreeEditType.DeleteNode && pkgInfo != null)
					editNode.ParentDocument.SetPackageInfo((PackageInfo) pkgInfo.Copy(editNode.ParentDocument));
			}
		}
		
		private void RollBackDelete()
		{
			// The deleted packages are restored first, so the lookup below only finds master
			// packages that are still missing.
			ProcessRollBackDeletePackageInfos();
			
			var doc = (DesignDocument)this.EditNode.ParentDocument;
			var cachedPkgInfos = (List<PackageInfo>)this.RollbackInfo["DependentMasterPackageInfos"];
			
			var newInfos = cachedPkgInfos.Select(info => new { info, foundInfo = doc.GetPackageInfo(info.PackageId) }).Where(a => a.foundInfo == null).Select(a => a.info).ToList();
			// Each missing master package is re-added together with a new node in the master map.
			// The tree updates are grouped between BeginTreeUpdate and EndTreeUpdate.
			if (newInfos.Count > 0)
			{
				doc.MasterMap.BeginTreeUpdate();
				foreach (PackageInfo info in newInfos)
				{
					doc.SetPackageInfo((PackageInfo)info.Copy(info.Owner));
					Node node = doc.MasterMap.Tree.AddChild();
					doc.MasterMap.AssignObjectToNode(node, info.PackageId);
				}
				doc.MasterMap.EndTreeUpdate();
			}
			
			var parentNodes = (List<Node>)this.RollbackInfo["ParentNode"];
			var parentNode = parentNodes[0];
			
			var indexInParent = (int)this.RollbackInfo["IndexInParent"];
			// Finally the original node is reinserted at its saved parent and index.
			EditTreeMap.AddNode(EditNode, parentNode, indexInParent);
		}
		
		[ComVisible(true)]
		public override bool DoBeforeRollBack()
		{
			if (Type == TreeEditType.AddNode)
			{
				// A handler can set Cancel to veto undoing the add, in which case false is
				// returned without calling the base check.
				var e = new TreeEditEventArgs(this.NewNode);
				OnBeforeRollBackAddNode(e);
				if (e.Cancel)
					return false;
			}
			return base.DoBeforeRollBack();
		}
		
		[ComVisible(true)]
		public override void RollBack()
		{
			switch (Type)
			{
				case TreeEditType.AddNode:
					this.RollBackAdd();
					break;
				case TreeEditType.DeleteNode:
					this.RollBackDelete();
					break;
				case TreeEditType.MoveNode:
				case TreeEditType.OutdentMoveNode:
					this.RollBackMove();
					break;
				case TreeEditType.RenameNode:
					this.RollBackRename();
					break;
			}
			base.RollBack();
		}
		#endregion Commit and rollback, template pattern
	}
}
