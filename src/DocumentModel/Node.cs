using System;
using System.Collections;

using Quaratia.DocumentModel.Saving;

namespace Quaratia.DocumentModel
{
	/// <summary>
	/// The Node class is the building block of a tree. It stores all node-related
	/// attributes and provides all node-based functionality.
	/// </summary>
	public partial class Node : PersistableObject
	{
		#region NodeEvents
		public event NodeEventHandler ChildAdded;
		public event NodeEventHandler ChildRemoved;
		public event NodeEventHandler Removed;

		[System.Runtime.InteropServices.ComVisible( true )]
		public void OnChildAdded( NodeEventArgs e )
		{
			if( ChildAdded != null )
				ChildAdded( this,  e );
		}

		[System.Runtime.InteropServices.ComVisible( true )]
		public void OnChildRemoved( NodeEventArgs e )
		{
			if( ChildRemoved != null )
				ChildRemoved( this,  e );
		}

		[System.Runtime.InteropServices.ComVisible( true )]
		public void OnRemoved( NodeEventArgs e )
		{
			if( Removed != null )
				Removed( this,  e );
		}
		#endregion

		#region Private variable declaration
		private Node					_ParentNode			= null;
		private ArrayList				_ChildrenArrayList	= new ArrayList();
		private Tree					_Tree;
		#endregion

		#region Constructors
		public Node( PackageObject owner, Guid id ) : base( owner, id )
		{
		}

		protected internal Node( PackageObject owner ) : this( owner, (Node)null ) { }
		private Node( PackageObject owner, Node parentNode, int index ) : base( owner )
		{
			if( parentNode != null )
			{
				_Tree					= parentNode.Tree;
				parentNode.InsertChild( this, index );
				return;
			}
			// A node built without a parent is the root and must itself be a Tree, or this cast
			// throws InvalidCastException.
			_Tree					= (Tree)this;
			parentNode				= null;
		}
		#endregion

		[System.Runtime.InteropServices.ComVisible( true )]
		public override void Dispose()
		{
			_ParentNode		= null;
			if( _ChildrenArrayList != null )
			{
				foreach( Node n in _ChildrenArrayList )
				{
					n.Dispose();
				}
				_ChildrenArrayList		= null;
			}
		}
		#region Single node properties
		/// <summary>
		/// Returns the parent of this node.
		/// An exception will be thrown if the node is the root node
		/// </summary>
		[System.Runtime.InteropServices.ComVisible( true )]
		public Node ParentNode
		{
			[System.Runtime.InteropServices.ComVisible( true )]
			get
			{
				if( !IsRootNode )
				{
					return _ParentNode;
				}
				throw new InvalidOperationException( "No parent node exists for this node." );
			}
		}

		/// <summary>
		/// Returns all children nodes of this node.
		/// </summary>
		[System.Runtime.InteropServices.ComVisible( true )]
		public Node[] Children
		{
			[System.Runtime.InteropServices.ComVisible( true )]
			get
			{
				// The result is a fresh array, so changing it does not reorder or change the
				// children.
				return (Node[]) _ChildrenArrayList.ToArray( typeof( Node ) );
			}
		}

		/// <summary>
		/// Returns whether or not this node is the root node of the tree.
		/// </summary>
		[System.Runtime.InteropServices.ComVisible( true )]
		public bool IsRootNode
		{
			[System.Runtime.InteropServices.ComVisible( true )]
			get
			{
				return _ParentNode == null;
			}
		}

		/// <summary>
		/// This method determines if a node is a leaf node. It does this
		/// by checking the children array to see if the array is null,
		/// or if there are not children.
		/// </summary>
		[System.Runtime.InteropServices.ComVisible( true )]
		public bool IsLeafNode
		{
			[System.Runtime.InteropServices.ComVisible( true )]
			get
			{
				// Dispose sets the list to null, and this check treats that as having no children.
				// Children and NumberChildren throw after Dispose.
				if( _ChildrenArrayList == null )
					return true;

				return _ChildrenArrayList.Count == 0;
			}
		}
		/// <summary>
		/// Returns the index of the child given, or -1 if it's not a child.
		/// </summary>
		[System.Runtime.InteropServices.ComVisible( true )]
		public int IndexOf( Node child )
		{
			return _ChildrenArrayList.IndexOf( child );
		}

		/// <summary>
		/// Returns the n-th position this node is inside its parent. For the
		/// root node, -1 is returned.
		/// </summary>
		[System.Runtime.InteropServices.ComVisible( true )]
		public int IndexInParent
		{
			[System.Runtime.InteropServices.ComVisible( true )]
			get
			{
				if( _ParentNode != null )
				{
					return _ParentNode.IndexOf( this );
				}
				return -1;
			}
		}

		/// <summary>
		/// Returns the depth of this node from the root of the tree, with 0 being the value for the root node.
		/// </summary>
		[System.Runtime.InteropServices.ComVisible( true )]
		public int Depth
		{
			[System.Runtime.InteropServices.ComVisible( true )]
			get
			{
				if( _ParentNode != null )
				{
					return _ParentNode.Depth + 1;
				}
				return 0;
			}
		}

		/// <summary>
		/// Returns the maximum depth of any child node of this node
		/// (and, by nature, of any child of this node, of any child
		/// of it, and so forth, recursively).
		/// </summary>
		[System.Runtime.InteropServices.ComVisible( true )]
		public int MaxChildDepth
		{
			[System.Runtime.InteropServices.ComVisible( true )]
			get
			{
				// A leaf returns its own absolute depth, so a leaf at depth 4 under this node
				// gives 4, not a depth relative to this node.
				if( IsLeafNode )
				{
					return Depth;
				}
				int max = 0;
				foreach( Node n in _ChildrenArrayList )
				{
					max = Math.Max(max, n.MaxChildDepth );
				}
				return max;
			}
		}

		/// <summary>
		/// Returns the number of leaves this node has under it.
		/// </summary>
		[System.Runtime.InteropServices.ComVisible( true )]
		public int NumberLeaves
		{
			[System.Runtime.InteropServices.ComVisible( true )]
			get
			{
				if( IsLeafNode )
				{
					// A node with no children counts itself, so a lone node has 1 leaf.
					return 1;
				}
				int num = 0;
				foreach( Node n in _ChildrenArrayList )
				{
					num += n.NumberLeaves;
				}
				return num;
			}
		}

		/// <summary>
		/// Refers to the tree to which the node belongs
		/// </summary>
		[System.Runtime.InteropServices.ComVisible( true )]
		public Tree Tree
		{
			[System.Runtime.InteropServices.ComVisible( true )]
			get
			{
				return _Tree;
			}
		}

		[System.Runtime.InteropServices.ComVisible( true )]
		public void SetTree( Tree tree )
		{
			_Tree = tree;
		}


		private void AddLeavesToListHelper( ArrayList leavesList )
		{
			if( IsLeafNode )
			{
				leavesList.Add( this );
			}
			else
			{
				foreach( Node n in _ChildrenArrayList )
				{
					n.AddLeavesToListHelper( leavesList );
				}
			}
		}

		/// <summary>
		/// Returns all nodes that are leaves under this node.
		/// </summary>
		[System.Runtime.InteropServices.ComVisible( true )]
		public Node[] Leaves
		{
			[System.Runtime.InteropServices.ComVisible( true )]
			get
			{
				ArrayList list = new ArrayList();
				this.AddLeavesToListHelper( list );

				return (Node[])list.ToArray( typeof( Node ) );
			}
		}

		/// <summary>
		/// Returns the number of children that have this node as a
		/// parent.
		/// </summary>
		[System.Runtime.InteropServices.ComVisible( true )]
		public int NumberChildren
		{
			[System.Runtime.InteropServices.ComVisible( true )]
			get
			{
				return _ChildrenArrayList.Count;
			}
		}

		/// <summary>
		/// Returns whether or not the node given is an ancestor node of this node.
		/// </summary>
		[System.Runtime.InteropServices.ComVisible( true )]
		public bool IsAncestorNode( Node node )
		{
			Node n = this;
			// The walk checks IsRootNode before each step because ParentNode throws on the root.
			// The last comparison also covers the root.
			while( !n.IsRootNode )
			{
				if( Object.ReferenceEquals( n, node ) )
				{
					return true;
				}
				n = n.ParentNode;
			}
			return Object.ReferenceEquals( n, node );
		}
		#endregion

		#region Node insertion methods
		/// <summary>
		/// This method builds a new node instance and makes it a child of this node. A 
		/// new node instance is returned to the caller.
		/// </summary>
		[System.Runtime.InteropServices.ComVisible( true )]
		public Node AddChild()
		{
			return new Node( this.Owner, this );
		}

		/// <summary>
		/// This method creates a copy of the given node and then adds it to
		/// the childArray. This method It does not con sider
		/// the children of the nodeToCopy. It only copies the node itself,
		/// not its descendants.
		/// </summary>
		private Node AddChildCopy( Node nodeToCopy )
		{
			Node newChild			= new Node( this.Owner, this );
			return newChild;
		}

		/// <summary>
		/// This method builds a new node at the desired location, having this
		/// node as its parent. As always, the indexing of the child positions
		/// in this node starts at 0.
		/// </summary>
		/// <param name="index"></param>
		[System.Runtime.InteropServices.ComVisible( true )]
		public Node InsertChild( int index )
		{
			return new Node( this.Owner, this, index );
		}

		/// <summary>
		/// This method inserts a custom node at the desired location, having this
		/// node as its parent. As always, the indexing of the child positions
		/// in this node starts at 0.
		/// </summary>
		[System.Runtime.InteropServices.ComVisible( true )]
		public void InsertChild( Node node, int index )
		{
			// The node must already carry this tree, which the private constructor or SetTree
			// sets. The node is not taken out of any former parent, so callers such as MoveNode
			// prune first.
			if( (PersistableObject)node.Tree != (PersistableObject)this.Tree )
			{
				throw new InvalidOperationException( "This child never belonged to the same tree." );
			}
			_ChildrenArrayList.Insert( index, node );
			node._ParentNode = this;
			// The event is raised after the parent link is set, so handlers can read the node's
			// position.
			this.OnChildAdded( new NodeEventArgs( node ) );
		}
		
		/// <summary>
		/// This method builds a new node at the desired location, having this
		/// node's parent as its parent, and becoming a sibling of this node.
		/// The location is the same (before) as this node.
		/// </summary>
		[System.Runtime.InteropServices.ComVisible( true )]
		public Node InsertSiblingBefore()
		{
			// The new node takes this node's index and pushes this node one place later. On the
			// root, ParentNode throws.
			return this.ParentNode.InsertChild( this.IndexInParent );
		}

		/// <summary>
		/// This method builds a new node at the desired location, having this
		/// node's parent as its parent, and becoming a sibling of this node.
		/// The location is after this node. This method does not call BuildSiblingBefore.
		/// </summary>
		[System.Runtime.InteropServices.ComVisible( true )]
		public Node InsertSiblingAfter()
		{
			return this.ParentNode.InsertChild( this.IndexInParent + 1 );
		}
		#endregion

		#region Node copy methods
		/// <summary>
		/// This method performs a copy of the nodeToCopy, sharing the specific
		/// node data reference. However, it generates a new identifier.
		/// </summary>
		[System.Runtime.InteropServices.ComVisible( true )]
		public Node CopyAsChild( Node nodeToCopy )
		{
			// IsAncestorNode also matches this node itself. Copying this node or one of its
			// ancestors would add to a child list that DeepCopyNodeHelper is still walking.
			if( IsAncestorNode( nodeToCopy ) )
			{
				throw new InvalidOperationException("You cannot insert a copy or move a node to a child of itself");
			}
			Node newChild			= new Node( this.Owner, this );
			Node.DeepCopyNodeHelper( nodeToCopy, newChild );
			return newChild;
		}

		/// <summary>
		/// This method performs a copy of the nodeToCopy, sharing the specific
		/// node data reference, but building a new node, at the specified location
		/// (consequently, shifting all subsequent children by one).
		/// </summary>
		[System.Runtime.InteropServices.ComVisible( true )]
		public Node CopyAsChild( int index, Node nodeToCopy )
		{
			if( IsAncestorNode( nodeToCopy ) )
			{
				throw new InvalidOperationException("You cannot insert a copy or move a node to a child of itself");
			}
			Node newChild			= new Node( this.Owner, this, index );
			Node.DeepCopyNodeHelper( nodeToCopy, newChild );
			return newChild;
		}

		/// <summary>
		/// This method performs a copy of the node, sharing the same exact
		/// specific data as the copied node. However, it gives the new node a 
		/// new identifier. It inserts the new node before the node making the call.
		/// </summary>
		[System.Runtime.InteropServices.ComVisible( true )]
		public Node CopyAsSiblingBefore( Node node )
		{
			return this.ParentNode.CopyAsChild( this.IndexInParent, node );
		}
		/// <summary>
		/// This method performs a copy of the node, sharing the same exact
		/// specific data as the copied node. However, it gives the new node a 
		/// new identifier. It inserts the new node after the node making the call.
		/// </summary>
		[System.Runtime.InteropServices.ComVisible( true )]
		public Node CopyAsSiblingAfter( Node node )
		{
			return this.ParentNode.CopyAsChild( this.IndexInParent + 1, node );
		}
		#endregion

		#region Node Copying
		/// <summary>
		/// This method copies the source node unique identifier into the target node, then
		/// recursively performs the same thing with its children if they exist.
		/// </summary>
		protected static void DeepCopyNodeHelper( Node sourceNode, Node targetNode )
		{
			// The copy takes the source's identifier, then each child gets a new node that is
			// filled recursively in the same order.
			targetNode.SetUniqueIdentifier( sourceNode.UniqueIdentifier );

			if( !sourceNode.IsLeafNode )
			{
				foreach( Node n in sourceNode._ChildrenArrayList )
				{
					Node n2			= targetNode.AddChildCopy( n );
					Node.DeepCopyNodeHelper( n, n2 );
				}
			}
		}
		#endregion

		#region Pruning node
		/// <summary>
		/// This method removes the node from its parent and does not look at the children.
		/// </summary>
		[System.Runtime.InteropServices.ComVisible( true )]
		public void PruneNode()
		{
			// A root has no parent, so this line throws NullReferenceException for it. A node not
			// found in its parent's list returns without raising any event.
			Node parent				= _ParentNode;
			ArrayList children		= parent._ChildrenArrayList;

			if( !children.Contains( this ) )
				return;
	
			if( children.Count == 1 )
			{
				parent._ChildrenArrayList.Clear();
				parent.OnChildRemoved( new NodeEventArgs( this ) );
			}
			else
			{
				int index = children.IndexOf( this );
				if( index >= 0 )
				{
					children.RemoveAt( this.IndexInParent );
					parent.OnChildRemoved( new NodeEventArgs( this ) );
				}
			}
			// The parent's ChildRemoved is raised before this node's Removed. _ParentNode is left
			// as it was until InsertChild sets it again.
			this.OnRemoved( new NodeEventArgs( this ) );
		}
		#endregion

		#region Quadrant
		/// <summary>
		/// This method builds a 2D grid of the leaves and non-leaves and the
		/// way they are ordered. There are 2 spaces between nodes in the x
		/// direction.
		/// </summary>
		[System.Runtime.InteropServices.ComVisible( true )]
		public void BuildQuadrant( out Node[,] quadrant, out Hashtable nodePositions )
		{
			nodePositions				= new Hashtable();
			// Rows run from this node's depth down to the deepest leaf, and MaxChildDepth is
			// absolute. With this node at depth 1 and the deepest leaf at depth 3 there are 3
			// rows.
			short maxRow				= (short)(this.MaxChildDepth - this.Depth + 1); // because 0,0 is the upper left corner
			// Leaves sit two columns apart, so 3 leaves take columns 0, 2 and 4 of a 6-column
			// grid. The casts to short wrap silently once there are more than 16383 leaves.
			short maxColumn				= (short)(this.NumberLeaves * 2); // because there are two spaces between the leaves
			quadrant					= new Node[maxRow,maxColumn];

			// Populating the 2D array with the leaves
			Node[] leaves				= Leaves;
			for( short i = 0; i < leaves.Length; i++ )
			{
				Node n				= leaves[i];
				// Here row holds the column (2 * i) and col holds the depth offset, so the grid is
				// indexed [depth, column].
				short row			= (short)(2 * i);
				short col			= (short)(n.Depth - this.Depth);

				quadrant[col,row]	= n;
				nodePositions.Add( n, new NodePosition(col,row ) );
			}

			// Populating upwards
			for( int depth = maxRow - 1; depth > 0; depth-- )
			{
				for( int columnPosition = 0; columnPosition < maxColumn; columnPosition++ )
				{
					Node n			= quadrant[depth,columnPosition];
					// ParentNode throws on the root, so the root check must come first.
					if( n != null && !n.IsRootNode )
					{
						Node parent		= n.ParentNode;
						// The ContainsKey check keeps Hashtable.Add from throwing when a second
						// child of the same parent is visited.
						if( nodePositions.ContainsKey( parent ) == false )
						{
							// The first and last children must already be in nodePositions.
							// Unboxing a missing entry throws NullReferenceException.
							NodePosition firstChild		= (NodePosition)nodePositions[parent._ChildrenArrayList[0]];
							NodePosition lastChild		= (NodePosition)nodePositions[parent._ChildrenArrayList[ parent._ChildrenArrayList.Count - 1 ]];
							// The parent is centred over its outer children with integer division.
							// Children in columns 0 and 4 give column 2, and 0 and 2 give column
							// 1.
							short col					= (short)((firstChild.ColumnPosition + lastChild.ColumnPosition) / 2);
							short row					= (short)(parent.Depth - this.Depth);
						
							quadrant[row,col]			= parent;
							nodePositions.Add( parent, new NodePosition( row, col ) );
						}
					}
				}
			}
		}

        [System.Runtime.InteropServices.ComVisible( true )]
        public void ShowQuadrant()
		{
			Node[,]			q;
			Hashtable		h;

			this.BuildQuadrant( out q, out h );

			System.Text.StringBuilder sb		= new System.Text.StringBuilder();
			for( int i = 0; i < q.GetLength(0); i++ )
			{
				for( int j = 0; j < q.GetLength(1); j++ )
				{
					sb.AppendFormat(
						"|{0}",
						( q[i,j] == null ) ? "_" : "X"
						);
				}
				sb.Append("|\n");
			}
		}
		#endregion

		/// <summary>
		/// This method copies all of the node data that is unique to this instance of the
		/// node into the componet data that is stored within the given data manager.
		/// </summary>
		[System.Runtime.InteropServices.ComVisible( true )]
		public override void CommitObjectData()
		{
			OrderedList childrenOrderingList		= new OrderedList();
			AssociatedContext.SaveEntry( "children", childrenOrderingList );

			// Children are written in list order so LoadObjectData rebuilds the same order.
			foreach( Node n in this._ChildrenArrayList )
			{
				childrenOrderingList.SaveEntry( new InternalObjectReference(n) );
			}

			if( _ParentNode != null )
				AssociatedContext.SaveEntry( "parent-node", new InternalObjectReference( _ParentNode ) );

			if( _Tree != null )
				AssociatedContext.SaveEntry( "tree", new InternalObjectReference( _Tree ) );
		}

		[System.Runtime.InteropServices.ComVisible( true )]
		public override void LoadObjectData()
		{
				OrderedList childrenOrderingList	= (OrderedList)AssociatedContext.GetEntry( "children" );
				foreach( ObjectReference ref1 in childrenOrderingList )
				{
					// Loaded children are appended, so this expects an empty child list.
					_ChildrenArrayList.Add( (Node)ref1.ReferredObject );
				}

				Saveable parentNodeRef				= AssociatedContext.GetEntry( "parent-node" );
				// A missing "parent-node" entry leaves the node as a root.
				if( parentNodeRef != null )
					_ParentNode						= (Node)((ObjectReference)parentNodeRef).ReferredObject;

				Saveable treeRef					= AssociatedContext.GetEntry( "tree" );
				if( treeRef != null )
					_Tree							= (Tree)((ObjectReference)treeRef).ReferredObject;
		}
	
		/// <summary>
		/// Returns the type "Quaratia:Node".
		/// </summary>
		[System.Runtime.InteropServices.ComVisible( true )]
		public override string TypeName
		{
			[System.Runtime.InteropServices.ComVisible( true )]
			get
			{
				return "Quaratia:Node";
			}
		}

		#region Dept First Search Tree Release
		[System.Runtime.InteropServices.ComVisible( true )]
		public Tree ParentTree
		{
			[System.Runtime.InteropServices.ComVisible( true )]
			get
			{
				try
				{
					Node dftHelperNode			= this;
					// Every node's root must be a Tree. The cast throws when it is not.
					while( !dftHelperNode.IsRootNode )
						dftHelperNode			= dftHelperNode.ParentNode;

					return (Tree)dftHelperNode;
				}
				catch( Exception err )
				{
					throw err;
				}
			}
		}

		private void DepthFirstNodeCopyHelper( ArrayList list )
		{
			list.Add( this );
			if( !IsLeafNode )
			{
				foreach( Node n in this._ChildrenArrayList )
					n.DepthFirstNodeCopyHelper( list );
			}
		}

		[System.Runtime.InteropServices.ComVisible( true )]
		public Node[] DepthFirstNodeList
		{
			[System.Runtime.InteropServices.ComVisible( true )]
			get
			{
				ArrayList list				= new ArrayList();
				this.DepthFirstNodeCopyHelper( list );

				return (Node[])list.ToArray( typeof( Node ) );
			}
		}
		#endregion

		/// <summary>
		/// This method gets an array of ALL of its children levels (from 0 - infinity).
		/// To Get only the first level children, use the Children method.
		/// </summary>
		[System.Runtime.InteropServices.ComVisible( true )]
		public Node[] All
		{
			[System.Runtime.InteropServices.ComVisible( true )]
			get
			{
				ArrayList		list		= new ArrayList();
				Node[]			children	= this.Children;

				// This returns the descendants in pre-order and leaves this node out.
				// DepthFirstNodeList puts this node first.
				for( int i = 0; i < children.Length; i++ )
				{
					Node n					= children[i];
					list.Add( n );

					if( n.IsLeafNode == false )
					{
						list.AddRange( n.All );
					}
				}
				return (Node[])list.ToArray( typeof( Node ) );
			}
		}

		/// <summary>
		/// This method gets an array of ALL of its children levels (from 0 - infinity).
		/// To Get only the first level children, use the Children method.
		/// </summary>
		[System.Runtime.InteropServices.ComVisible( true )]
		public ArrayList AllArrayList
		{
			[System.Runtime.InteropServices.ComVisible( true )]
			get
			{
				ArrayList		list		= new ArrayList();
				Node[]			children	= this.Children;

				for( int i = 0; i < children.Length; i++ )
				{
					Node n					= children[i];
					list.Add( n );

					if( n.IsLeafNode == false )
					{
						list.AddRange( n.AllArrayList );
					}
				}
				return list;
			}
		}

		// Moves a node to a new position
		[System.Runtime.InteropServices.ComVisible( true )]
		public void MoveNode( Node parent, int index )
		{
			// Pruning shifts the later siblings down by one, so a later target in the same parent
			// is reduced. A node at index 1 moved to index 4 is inserted at 3. ParentNode throws
			// when this is the root.
			if( parent.IsAncestorNode( this ) )
			{
				throw new InvalidOperationException("You cannot insert a copy or move a node to a child of itself");
			}
			if( parent == this.ParentNode && this.IndexInParent + 1 < index )
				index			= index - 1;
			
			this.PruneNode();
			// The index is clamped to the end of the list after pruning. A negative index still
			// makes ArrayList.Insert throw.
			index					= Math.Min( index, parent.NumberChildren );
			parent.InsertChild( this, index );
		}

		//swaps the locations of the children
		[System.Runtime.InteropServices.ComVisible( true )]
		public void SwapChildren( Node n1, Node n2 )
		{
			// Both nodes must be children of this node. An index of -1 makes the ArrayList indexer
			// throw. No ChildAdded or ChildRemoved event is raised.
			int n1Index = n1.IndexInParent;
			int n2Index = n2.IndexInParent;

			Object temp = _ChildrenArrayList[n1Index];
			_ChildrenArrayList[n1Index] = _ChildrenArrayList[n2Index];
			_ChildrenArrayList[n2Index] = temp;

		}
	}
}
