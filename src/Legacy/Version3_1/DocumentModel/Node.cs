using System;
using System.Collections;
using System.Text;
using System.Web;
using System.Runtime.InteropServices;
using Quaratia.Legacy.Version3_1.DocumentModel.Saving;

namespace Quaratia.Legacy.Version3_1.DocumentModel {
	internal partial class Node : PersistableObject {

		#region FIELDS
		/// <summary>
		/// Null for the root node and for a node pruned from its tree; IsRootNode, Depth,
		/// IndexInParent and saving all branch on it.
		/// </summary>
		private Node _ParentNode = null;
		private Tree _Tree = null;
        // Private array list to make sure only the node class can add and remove children.
        // Otherwise children didn't know their parents and other Node methods would fail.
        private ArrayList _ChildrenArrayList = new ArrayList(); 
		#endregion

		#region INITIALIZERS

		protected internal Node(PersistableDocument doc) : this(doc, null) { }

		public Node(PersistableDocument doc, Guid id) : base(doc, id) { }

		private Node(PersistableDocument doc, Node parentNode) : this(doc, parentNode, parentNode == null ? 0 : parentNode.NumberChildren) { }
		
		private Node(PersistableDocument doc, Node parentNode, int index) : base(doc) {
			if (parentNode != null) {
				// The tree is set before inserting because InsertChild rejects any node whose Tree
				// differs from the parent's.
				this._Tree = parentNode.Tree;
				parentNode.InsertChild(this, index);
			} else {
				// A parentless node becomes its own tree, so this cast throws InvalidCastException
				// unless the instance is a Tree.
				this._Tree = (Tree)(object)this; // Note that there are now two references to this object, one in the Tree field and one as the "this" pointer.
				parentNode = null;
			}
		}
		#endregion


        #region NODE-SPECIFIC EVENT DEFINITIONS
        // See this article for reference (+1): http://msdn.microsoft.com/en-us/library/8627sbea.aspx

        public event NodeEventHandler ChildAdded;

        public event NodeEventHandler Removed;
        #endregion


        #region NODE-SPECIFIC EVENT METHODS

        [ComVisible(true)]
        public void OnChildAdded(NodeEventArgs e) { if (null != ChildAdded) ChildAdded(this, e); }

        [ComVisible(true)]
        public void OnRemoved(NodeEventArgs e) { if (null != Removed) Removed(this, e); }

        #endregion


        #region FIELD ACCESSOR/MUTATORS
        [ComVisible(true)]
        public Node ParentNode { get { if (!IsRootNode) return _ParentNode; else throw new InvalidOperationException("No parent node exists for this node."); } }

        /// <summary>
        /// ToArray builds a new array on every call, so changing the array leaves the tree
        /// untouched.
        /// </summary>
        [ComVisible(true)]
        public Node[] Children { get { return (Node[])_ChildrenArrayList.ToArray(typeof(Node)); } }

		/// <summary>
		/// Returns a boolean that is true if and only if the
		/// node is the root node (i.e., it has no parent).
		/// </summary>
		[ComVisible(true)]
		public bool IsRootNode { get { return _ParentNode == null; } }

		/// <summary>
		/// Returns a boolean that is true if and only if the
		/// node has no children nodes.
		/// </summary>
		[ComVisible(true)]
		public bool IsLeafNode { get { return (_ChildrenArrayList.Count == 0); } }

        [ComVisible(true)]
        public int IndexOf(Node child) { return _ChildrenArrayList.IndexOf(child); }

        /// <summary>
		/// Returns the index of this particular node in its parent
        /// node's children. The RootNode has an index of 0.
        /// </summary>
		[ComVisible(true)]
		public int IndexInParent {
			get {
				if (_ParentNode != null) {
					// ArrayList.IndexOf returns -1 when this node is not in the parent's list.
					return _ParentNode.IndexOf(this);
				} else {
					return 0;
				}
			}
		}

		/// <summary>
		/// Returns the tree depth of this particular node in its
		/// tree. The root node has a depth of 0.
		/// </summary>
		[ComVisible(true)]
		public int Depth {
			get {
				if (_ParentNode != null) {
					// Recursive walk to the root, so each call costs one step per level.
					return 1 + _ParentNode.Depth;
				} else {
					return 0;
				}
			}
		}

		/// <summary>
		/// Returns the maximum tree depth of this tree,
		/// by recursively getting the maximum tree depth
		/// from the children of this node.
		/// </summary>
		[ComVisible(true)]
		public int MaxChildDepth {
			get {
				// This is the absolute depth of the deepest leaf below, not a height relative to
				// this node; BuildQuadrant subtracts this.Depth to get a row count.
				if (this.IsLeafNode) {
					return this.Depth;
				} else {
					// Starting at 0 does no harm, since every depth is at least 0.
					int maxDepth = 0;
					foreach (Node child in _ChildrenArrayList) {
						maxDepth = Math.Max(maxDepth, child.MaxChildDepth);
					}
					return maxDepth;
				}
			}
		}

		/// <summary>
		/// Returns the number of leaf nodes that are
		/// children of this node (including itself).
		/// </summary>
		[ComVisible(true)]
		public int NumberLeaves {
			get {
				if (this.IsLeafNode) {
					// A childless node counts itself, so the result is never below 1.
					return 1;
				} else {
					int numberLeaves = 0;

                    foreach (Node child in _ChildrenArrayList) { numberLeaves += child.NumberLeaves; }

					return numberLeaves;
				}
			}
		}
		
		[ComVisible(true)]
		public Tree Tree { get { return this._Tree; } }
		
		private void AddLeavesToListHelper(ArrayList leavesList) {
			if (this.IsLeafNode) {
				leavesList.Add(this);
			} else {
				foreach (Node n in _ChildrenArrayList) { n.AddLeavesToListHelper(leavesList); }
			}
		}

		/// <summary>
		/// Returns an array of the leaves of the node.
		/// </summary>
		[ComVisible(true)]
		public Node[] Leaves {
			get {
				ArrayList leavesList = new ArrayList();
				this.AddLeavesToListHelper(leavesList);
				return (Node[]) leavesList.ToArray(typeof(Node));
			}
		}

		/// <summary>
		/// Returns the number of children of this particular node.
		/// </summary>
		[ComVisible(true)]
		public int NumberChildren { get { return _ChildrenArrayList.Count; } }
	    #endregion

		#region METHODS
		/// <summary>
		/// Returns true if the node passed is an ancestor of this node.
		/// An ancestor of a node is its parent or the parent of its parent, etc.
		/// </summary>
		[ComVisible(true)]
		public bool IsAncestorNode(Node node) {
			Node crtNode = this;
			// Matching is by reference. The loop stops at the root and the final check covers the
			// root itself. This node counts as its own ancestor.
			while (!crtNode.IsRootNode) {
				if (object.ReferenceEquals(crtNode, node))
					return true;
				
				crtNode = crtNode.ParentNode;
			}
			return object.ReferenceEquals(crtNode, node);
		}

		/// <summary>
		/// Returns a reference to a new child node of this node.
		/// </summary>
		[ComVisible(true)]
		public Node AddChild() { return new Node(this.ContainingDocument, this); }

        private Node AddChildCopy(Node nodeToCopy) {
            Node copy = new Node(this.ContainingDocument, this);
				
            return copy;
        }

		/// <summary>
		/// Method to add a child to the end of this
		/// node's list of children given that the tree
		/// does not already contain this specified node.
		/// </summary>
		[ComVisible(true)]
		public void AddChild(Node node) { this.InsertChild(node, this.NumberChildren); }

		/// <summary>
		/// Returns a reference to a new child node inserted
		/// to this node at the index specified.  Note: the
		/// index is that of the child being added.  Thus, if
		/// the index is 0, the new child will be the first
		/// child of this node.
		/// </summary>
		[ComVisible(true)]
		public Node InsertChild(int index) { return new Node(this.ContainingDocument, this, index); }

		/// <summary>
		/// This method inserts a child node to this node at the given index,
		/// prior to the child already there.  If no child already exists,
		/// it is simply added to this node.  If a child at the given index
		/// exists, the new child added.
		/// </summary>
		[ComVisible(true)]
		public void InsertChild(Node node, int index) {
			if (node.Tree != this.Tree) { throw new InvalidOperationException("This child never belonged to the same tree."); }

			// ArrayList.Insert accepts 0 through Count, where Count appends; any other index
			// throws ArgumentOutOfRangeException. The node is not detached from any earlier
			// parent, which is why MoveNode prunes it first.
			this._ChildrenArrayList.Insert(index, node);
			node._ParentNode = this;
            // Raised after the parent link is set, so handlers see the finished link.
            OnChildAdded(new NodeEventArgs(node));
        }

		/// <summary>
		/// This method inserts a new node, as a sibling to this node,
		/// before this node.
		/// </summary>
		[ComVisible(true)]
		public Node InsertSiblingBefore() { return this.ParentNode.InsertChild(this.IndexInParent); }

		/// <summary>
		/// This method inserts a new node, as a sibling to this node,
		/// after this node.
		/// </summary>
		[ComVisible(true)]
		public Node InsertSiblingAfter() { return this.ParentNode.InsertChild(this.IndexInParent+1); }
		
		/// <summary>
		/// This method takes a source node and copies it to be a child
		/// of this node.
		/// </summary>
		[ComVisible(true)]
		public Node CopyAsChild(Node nodeToCopy) {
			// The source is rejected if it is this node or one of its ancestors. The check runs
			// before the child is created, so a rejected copy leaves the tree unchanged.
			if (this.IsAncestorNode(nodeToCopy)) {
				throw new InvalidOperationException("You cannot insert a copy or move a node to a child of itself");
			}
			
			Node copy = new Node(this.ContainingDocument, this);
				
			Node.DeepCopyNodeHelper(nodeToCopy, copy);
				
			return copy;
		}

		[ComVisible(true)]
		public Node CopyAsChild(int index, Node nodeToCopy) {
			if (this.IsAncestorNode(nodeToCopy)) {
				throw new InvalidOperationException("You cannot insert a copy or move a node to a child of itself");
			}
			
			Node copy = new Node(this.ContainingDocument, this, index);
				
			Node.DeepCopyNodeHelper(nodeToCopy, copy);
				
			return copy;
		}

		/// <summary>
		/// This method takes a source node and copies it to be a
		/// sibling of before this node.
		/// </summary>
		[ComVisible(true)]
		public Node CopyAsSiblingBefore(Node node) { return this.ParentNode.CopyAsChild(this.IndexInParent, node); }

		/// <summary>
		/// This method takes a source node and copies it to be a
		/// sibling of after this node.
		/// </summary>
		[ComVisible(true)]
		public Node CopyAsSiblingAfter(Node node) { return this.ParentNode.CopyAsChild(this.IndexInParent+1, node); }

		/// <summary>
		/// Only the identifier and the child structure are copied, so every copy carries the same
		/// identifier as its source. Child copies are appended in source order.
		/// </summary>
		protected static void DeepCopyNodeHelper(Node sourceNode, Node targetNode) {
			targetNode.SetUniqueIdentifier(sourceNode.UniqueIdentifier);

			if (!sourceNode.IsLeafNode) {
                foreach (Node node in sourceNode._ChildrenArrayList) {
					Node childCopy = targetNode.AddChildCopy(node);
					DeepCopyNodeHelper(node, childCopy);
				}
			}
		}

		[ComVisible(true)]
		public virtual Node DeepCopy() {
			Node copy = new Node(this.ContainingDocument);
			Node.DeepCopyNodeHelper(this, copy);
			
			return copy;
		}
		
		/// <summary>
		/// Prunes this node and all children from their respective tree.
		/// </summary>
		[ComVisible(true)]
		public void PruneNode() {
			// Must not be called on the root, because the parent is used without a null check.
			Node parentNode = this._ParentNode;
			ArrayList childrenArrayList = parentNode._ChildrenArrayList;
			if (childrenArrayList.Count == 1) {
                parentNode._ChildrenArrayList.Clear();
			} else {
				childrenArrayList.RemoveAt(this.IndexInParent);
			}
			this._ParentNode = null;
            // Raised on the pruned node itself, not on its former parent.
            OnRemoved(new NodeEventArgs(this));
		}

        #region QUADRANT
        [ComVisible(true)]
        public void BuildQuadrant(out Node[,] quadrant, out Hashtable nodePositions) {
		    nodePositions = new Hashtable();

		    // MaxChildDepth is absolute, so subtracting this.Depth gives the rows. For example,
		    // this node at depth 1 with its deepest leaf at depth 3 gives 3 rows.
		    short maxDepth = (short)(this.MaxChildDepth - this.Depth + 1);
		    // Two columns per leaf: with 3 leaves the grid is 6 wide, the leaves sit at columns 0,
		    // 2 and 4, and the odd columns stay empty. Sizes are cast to short, so the layout
		    // assumes at most 16383 leaves.
		    short paddedWidth = (short)(this.NumberLeaves * 2);
		    Node[,] newQuadrant = new Node[maxDepth, paddedWidth];

		    // Insert leaf nodes as bottom to keep leaves separated by empty space.
		    Node[] leaves = this.Leaves;
            for (short i = 0; i < leaves.Length; ++i) {
			    Node leaf = leaves[i];
			    short colValue = (short)(2 * i);
			    // Rows are relative to this node, which takes row 0.
			    short rowValue = (short)(leaf.Depth - this.Depth);
			    newQuadrant[rowValue, colValue] = leaf;
			    nodePositions.Add(leaf, new Position(rowValue, colValue));
		    }

		    // Working backwards, insert parent nodes in the middle of the
		    // highest and lowest position between other children.
		    for (int rowValue = maxDepth-1; rowValue > 0; --rowValue) {
			    // Rows are scanned from the bottom, so all of a node's children are placed before
			    // that node's row is read and the node can be centred on them.
			    for (int colValue = 0; colValue < paddedWidth; ++colValue) {
				    Node node = newQuadrant[rowValue, colValue];
				    if (node != null && !node.IsRootNode) {
					    Node parent = node.ParentNode;
					    // Siblings reach the same parent, and without this check Hashtable.Add
					    // would throw on the second sibling.
					    if (!nodePositions.ContainsKey(parent)) {
						    Position first = (Position)nodePositions[parent._ChildrenArrayList[0]];
						    Position last = (Position)nodePositions[parent._ChildrenArrayList[parent._ChildrenArrayList.Count-1]];
						    // Integer division rounds down: children at columns 0 and 4 put the
						    // parent at 2, and children at 0 and 2 put it at 1.
						    short avgCol = (short)((first.ColumnPosition + last.ColumnPosition) / 2);
						    short newNodeRow = (short)(parent.Depth - this.Depth);
						    newQuadrant[newNodeRow, avgCol] = parent;
						    nodePositions.Add(parent, new Position(newNodeRow, avgCol));
					    }
				    }
			    }
		    }

		    quadrant = newQuadrant;
	    }

        [ComVisible(true)]
        public void ShowQuadrant() {
	        Node[,] quadrant;
	        Hashtable nodePositions;
	        this.BuildQuadrant(out quadrant, out nodePositions);
		    System.Text.StringBuilder stringMaker = new System.Text.StringBuilder();
	        for (int i = 0; i < quadrant.GetLength(0); ++i) {
		        for (int j = 0; j < quadrant.GetLength(1); ++j) {
			        stringMaker.AppendFormat("|{0}", quadrant[i,j] != null ? "X" : "_");
		        }
		        stringMaker.Append("|\n");
	        }
        }
        #endregion

        [ComVisible(true)]
        public override void CommitObjectData() {
            OrderedList children = new OrderedList(this.AssociatedContext.DocumentContext);
			this.AssociatedContext.SaveEntry("children", children);
			
            // Children are saved as an ordered list of references, so their order survives a save
            // and load.
            foreach (Node child in _ChildrenArrayList) { children.SaveEntry(new ObjectReference(child, this.AssociatedContext.DocumentContext)); }

			// The root saves no parent entry.
			if (_ParentNode != null) this.AssociatedContext.SaveEntry("parent-node", new ObjectReference(_ParentNode, this.AssociatedContext.DocumentContext));
			if (_Tree != null) this.AssociatedContext.SaveEntry("tree", new ObjectReference(_Tree, this.AssociatedContext.DocumentContext));
        }

        [ComVisible(true)]
		public override void LoadObjectData() {
			OrderedList children = (OrderedList)this.AssociatedContext.GetEntry("children");
			
			foreach (ObjectReference entry in children.Entries) { _ChildrenArrayList.Add((Node)entry.ReferredObject); }
			
			Saveable parentEntry = this.AssociatedContext.GetEntry("parent-node");
			// When no parent entry comes back, the field stays null and the node loads as a root.
			if (parentEntry != null) this._ParentNode = (Node)((ObjectReference)parentEntry).ReferredObject;
			Saveable treeEntry = this.AssociatedContext.GetEntry("tree");
			if (treeEntry != null) this._Tree = (Tree)((ObjectReference)treeEntry).ReferredObject;
		}

        [ComVisible(true)]
		public override string TypeName { get { return "Quaratia:Node"; } }

        [ComVisible(true)]
		public Tree ParentTree { 
			get {
				try {
					Node node = this;
					while (!node.IsRootNode) {
						node = node.ParentNode;
					}
					return (Tree)(object)node;
				} catch (Exception exc) {
					throw exc;
				}
			}
		}

        /// <summary>
        /// Adds this node and all of its descendants to the list, depth first.
        /// </summary>
		private void DepthFirstNodeCopyHelper(ArrayList list) {
            // Pre-order traversal that includes this node, unlike All, which starts with the
            // children.
            list.Add(this);
			if (!IsLeafNode) { foreach (Node child in this._ChildrenArrayList) child.DepthFirstNodeCopyHelper(list); }
		}
		
        [ComVisible(true)]
		public Node[] DepthFirstNodeList {
			get { ArrayList list = new ArrayList(); this.DepthFirstNodeCopyHelper(list); return (Node[])list.ToArray(typeof(Node)); }
		}

		/// <summary>
		/// Returns an array containing all of this nodes children and their children.
		/// </summary>
        [ComVisible(true)]
		public Node[] All {
			get {
				ArrayList list = new ArrayList();
                // Pre-order list of descendants that leaves out this node itself.
                Node[] children = Children;
                for (int i = 0; i < children.Length; ++i) {
                    Node child = children[i];
                    list.Add(child);
                    if (!child.IsLeafNode) list.AddRange(child.All);
				}

				return (Node[])list.ToArray(typeof(Node));
			}
		}

		[ComVisible(true)]
		public ArrayList AllArrayList {
			get {
				ArrayList list = new ArrayList();
				Node[] children = Children;
                for (int i = 0; i < children.Length; ++i) {
                    Node child = children[i];
                    list.Add(child);
                    if (!child.IsLeafNode) list.AddRange(child.AllArrayList);
				}

				return list;
			}
		}

        [ComVisible(true)]
        public void MoveNode(Node parent, int index) {
            // Pruning first takes the node out of its old list, so within the same parent the
            // index counts positions after that removal. For example, moving the first of three
            // children to index 2 puts it last.
            if (parent.IsAncestorNode(this)) {
                throw new InvalidOperationException("You cannot insert a copy or move a node to a child of itself");
            }
            this.PruneNode();
            parent.InsertChild(this, index);
        }
        #endregion
    }
}
