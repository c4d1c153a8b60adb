/*
 * Applies one change to a set of tree nodes as an undoable edit, with the kind of change fixed by
 * the edit type given to the constructor. Commit switches on that type, saves what RollBack needs
 * and then applies the change. What it saves can be old expanded flags, created nodes, the old
 * parent with each node's old index, or old icons. RollBack switches on the same type and restores
 * from those saved values. Inserts and structural moves record their data on the first Commit and
 * reuse it later, so a Commit after RollBack re-adds the same created nodes and uses the same old
 * positions.
 */
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Quaratia.DocumentModel.Edit;
using Quaratia.Platform.Drawing;
using Wintellect.PowerCollections;
using System;
using System.Drawing;

namespace Quaratia.DocumentModel.Objects
{
	internal class TreeNodeObjectEdit : DocumentEdit
	{
		/// <summary>
		/// The structural cases look up every node's index under the first node's parent, so these
		/// nodes are expected to be siblings.
		/// </summary>
		private DiagramObjectCollection _EditedObjects;
		/// <summary>
		/// Maps each node to its IsExpanded value before the Expanded commit; it is rebuilt on
		/// every Commit and read by RollBack.
		/// </summary>
		private Hashtable _ObjectToOldExpanded = new Hashtable();
		/// <summary>
		/// Maps each edited node to the node an insert created for it, so a repeated Commit re-adds
		/// that same node instead of creating another.
		/// </summary>
		private Dictionary<TreeNodeObject, TreeNodeObject> _TreeNodeToNewNode
			= new Dictionary<TreeNodeObject, TreeNodeObject>();
		/// <summary>
		/// Holds the parent before a delete, move, indent or outdent. It stays null until the first
		/// such Commit, and once it is set the old indices count as already recorded.
		/// </summary>
		private TreeNodeObject _OldParent;
		/// <summary>
		/// Maps old child index under _OldParent to node. Because it is sorted, iteration runs in
		/// ascending old index, and the move, indent, outdent and restore steps rely on that order.
		/// </summary>
		private SortedDictionary<int, TreeNodeObject> _OldIndexToTreeNode
			= new SortedDictionary<int, TreeNodeObject>();
		private TreeNodeObjectEditType _EditType;
		private Dictionary<TreeNodeObject, HashedImageRef> _OldTreeNodeToIcon 
			= new Dictionary<TreeNodeObject, HashedImageRef>();

		private bool _NewExpanded;

		private HashedImageRef _NewImage;

		private TreeNodeObject _NewParent;

		/// <summary>
		/// A strip 8 units wide at the right edge of the first node's root rectangle, spanning its
		/// height. It stays Empty when the collection is empty or its first item is not a
		/// TreeNodeObject.
		/// </summary>
		private AxRectangleF _InvalidateFootnotesRect;

		[ComVisible(true)]
		public bool NewExpanded
		{
			[ComVisible(true)]
			get
			{
				return this._NewExpanded;
			}
			[ComVisible(true)]
			set
			{
				this._NewExpanded = value;
			}
		}

		[ComVisible(true)]
		public HashedImageRef NewImage
		{
			[ComVisible(true)]
			get
			{
				return this._NewImage;
			}
			[ComVisible(true)]
			set
			{
				this._NewImage = value;
			}
		}

		[ComVisible(true)]
		public TreeNodeObjectEditType EditType
		{
			[ComVisible(true)]
			get
			{
				return this._EditType;
			}
		}

		[ComVisible(true)]
		public TreeNodeObject NewParent
		{
			[ComVisible(true)]
			get
			{
				return this._NewParent;
			}
			[ComVisible(true)]
			set
			{
				this._NewParent = value;
			}
		}

		[ComVisible(true)]
		public TreeNodeObject OldParent
		{
			[ComVisible(true)]
			get
			{
				return this._OldParent;
			}
		}

		[ComVisible(true)]
		public AxRectangleF InvalidateFootnotesRect
		{
			[ComVisible(true)]
			get
			{
				return this._InvalidateFootnotesRect;
			}
			[ComVisible(true)]
			set
			{
				this._InvalidateFootnotesRect = value;
			}
		}

		public TreeNodeObjectEdit(DiagramObjectCollection tns, TreeNodeObjectEditType editType)
			: base()
		{
			this._EditedObjects = tns;
			this._EditType = editType;
			this.InvalidateFootnotesRect = AxRectangleF.Empty;
			if (tns.Count > 0)
			{
				TreeNodeObject treeNodeObject = tns[0] as TreeNodeObject;
				if (treeNodeObject != null)
				{
					AxRectangleF rectangle = treeNodeObject.RootNode.Rectangle;
					this.InvalidateFootnotesRect = new AxRectangleF(rectangle.Right, rectangle.Top, 8f, rectangle.Height);
				}
			}
		}

		[ComVisible(true)]
		public DiagramObjectCollection EditedObjects
		{
			[ComVisible(true)]
			get
			{
				// Returns a new collection built from the stored one, not the stored instance
				// itself.
				return new DiagramObjectCollection(this._EditedObjects);
			}
		}

		[ComVisible(true)]
		public override void Commit()
		{
			TreeNodeObject treeNodeObject = null;
			List<Pair<TreeNodeObject, int>> list;
			TreeNodeObject grandparent = null;
			int indexOfChild;
			int index;
			switch (this._EditType)
			{
				case TreeNodeObjectEditType.Expanded:
				{
					// A fresh table on each Commit means the saved flags reflect the state at this
					// Commit.
					this._ObjectToOldExpanded = new Hashtable();
					foreach (TreeNodeObject edited in this._EditedObjects)
					{
						this._ObjectToOldExpanded[edited] = edited.IsExpanded;
						edited.IsExpanded = this.NewExpanded;
					}
					// Only an expand recomputes the strip, using the root rectangle as it is after
					// IsExpanded has been set.
					if (this.NewExpanded && this._EditedObjects.Count > 0)
					{
						TreeNodeObject treeNodeObject2 = this._EditedObjects[0] as TreeNodeObject;
						if (treeNodeObject2 != null)
						{
							AxRectangleF rectangle2 = treeNodeObject2.RootNode.Rectangle;
							this.InvalidateFootnotesRect = new AxRectangleF(rectangle2.Right, rectangle2.Top, 8f, rectangle2.Height);
						}
					}
					break;
				}
				case TreeNodeObjectEditType.InsertSiblingBefore:
				{
					foreach (TreeNodeObject treeNodeObject3 in this._EditedObjects)
					{
						// Inserting at the edited node's own index puts the new sibling in its
						// place and shifts the edited node to index + 1.
						int indexOfChild2 = treeNodeObject3.ParentNode.IndexOfChild(treeNodeObject3);
						// On a repeat Commit, the node created the first time is inserted again,
						// so the same node object comes back.
						if (this._TreeNodeToNewNode.ContainsKey(treeNodeObject3))
						{
							treeNodeObject3.ParentNode.AddChildNode(indexOfChild2, this._TreeNodeToNewNode[treeNodeObject3]);
						}
						else
						{
							TreeNodeObject treeNodeObject4 = treeNodeObject3.ParentNode.AddChildNode(indexOfChild2);
							treeNodeObject4.CopyIconAndStylesFrom(treeNodeObject3);
							this._TreeNodeToNewNode.Add(treeNodeObject3, treeNodeObject4);
						}
					}
					break;
				}
				case TreeNodeObjectEditType.InsertSiblingAfter:
				{
					foreach (TreeNodeObject treeNodeObject5 in this._EditedObjects)
					{
						// Index + 1 places the new sibling directly after the edited node, which
						// is the slot RollBack removes from.
						int indexOfChild3 = treeNodeObject5.ParentNode.IndexOfChild(treeNodeObject5) + 1;
						if (this._TreeNodeToNewNode.ContainsKey(treeNodeObject5))
						{
							treeNodeObject5.ParentNode.AddChildNode(indexOfChild3, this._TreeNodeToNewNode[treeNodeObject5]);
						}
						else
						{
							TreeNodeObject treeNodeObject6 = treeNodeObject5.ParentNode.AddChildNode(indexOfChild3);
							treeNodeObject6.CopyIconAndStylesFrom(treeNodeObject5);
							this._TreeNodeToNewNode.Add(treeNodeObject5, treeNodeObject6);
						}
					}
					break;
				}
				case TreeNodeObjectEditType.InsertChild:
				{
					foreach (TreeNodeObject treeNodeObject7 in this._EditedObjects)
					{
						if (this._TreeNodeToNewNode.ContainsKey(treeNodeObject7))
						{
							// A repeat Commit appends the earlier node at NumberChildren, the last
							// slot, which is where RollBack removes from.
							treeNodeObject7.AddChildNode(treeNodeObject7.NumberChildren, this._TreeNodeToNewNode[treeNodeObject7]);
						}
						else
						{
							TreeNodeObject treeNodeObject8 = treeNodeObject7.AddChildNode();
							treeNodeObject8.CopyIconAndStylesFrom(treeNodeObject7);
							this._TreeNodeToNewNode.Add(treeNodeObject7, treeNodeObject8);
						}
					}
					break;
				}
				case TreeNodeObjectEditType.Delete:
				{
					// Indexing [0] requires a non-empty collection. All edited nodes are then
					// looked up under this first node's parent.
					TreeNodeObject treeNodeObject9 = (TreeNodeObject)this._EditedObjects[0];
					if (this._OldParent == null)
					{
						this._OldParent = treeNodeObject9.ParentNode;
						foreach (TreeNodeObject treeNodeObject10 in this._EditedObjects)
						{
							// SortedDictionary.Add throws on a repeated key, so a node listed
							// twice fails here because both entries give the same index.
							this._OldIndexToTreeNode.Add(this._OldParent.IndexOfChild(treeNodeObject10), treeNodeObject10);
						}
					}
					this._OldParent.RemoveChildNodes(this._EditedObjects);
					break;
				}
				case TreeNodeObjectEditType.MoveUp:
				{
					TreeNodeObject treeNodeObject11 = (TreeNodeObject)this._EditedObjects[0];
					if (this._OldParent == null)
					{
						this._OldParent = treeNodeObject11.ParentNode;
						foreach (TreeNodeObject treeNodeObject12 in this._EditedObjects)
						{
							this._OldIndexToTreeNode.Add(this._OldParent.IndexOfChild(treeNodeObject12), treeNodeObject12);
						}
					}
					list = new List<Pair<TreeNodeObject, int>>();
					foreach (int oldIndex in this._OldIndexToTreeNode.Keys)
					{
						// Each node targets the slot one above its old index, in ascending order:
						// nodes at 2 and 3 are listed as (2→1), then (3→2).
						list.Add(new Pair<TreeNodeObject, int>(this._OldIndexToTreeNode[oldIndex], oldIndex - 1));
					}
					treeNodeObject11.ParentNode.MoveChildNodes(list, this._OldParent);
					break;
				}
				case TreeNodeObjectEditType.MoveDown:
				{
					TreeNodeObject treeNodeObject13 = (TreeNodeObject)this._EditedObjects[0];
					if (this._OldParent == null)
					{
						this._OldParent = treeNodeObject13.ParentNode;
						foreach (TreeNodeObject treeNodeObject14 in this._EditedObjects)
						{
							this._OldIndexToTreeNode.Add(this._OldParent.IndexOfChild(treeNodeObject14), treeNodeObject14);
						}
					}
					list = new List<Pair<TreeNodeObject, int>>();
					foreach (int oldIndex in this._OldIndexToTreeNode.Keys)
					{
						list.Add(new Pair<TreeNodeObject, int>(this._OldIndexToTreeNode[oldIndex], oldIndex + 1));
					}
					// The list is reversed so the highest node comes first: nodes at 2 and 3 give
					// (3→4), then (2→3).
					list.Reverse();
					treeNodeObject13.ParentNode.MoveChildNodes(list, this._OldParent);
					break;
				}
				case TreeNodeObjectEditType.Indent:
				{
					TreeNodeObject treeNodeObject15 = (TreeNodeObject)this._EditedObjects[0];
					if (this._OldParent == null)
					{
						this._OldParent = treeNodeObject15.ParentNode;
						using (IEnumerator<DiagramObject> enumerator2 = this._EditedObjects.GetEnumerator())
						{
							while (enumerator2.MoveNext())
							{
								TreeNodeObject treeNodeObject16 = (TreeNodeObject)enumerator2.Current;
								this._OldIndexToTreeNode.Add(this._OldParent.IndexOfChild(treeNodeObject16), treeNodeObject16);
							}
						}
					}
					using (SortedDictionary<int, TreeNodeObject>.ValueCollection.Enumerator enumerator3 = this._OldIndexToTreeNode.Values.GetEnumerator())
					{
						if (enumerator3.MoveNext())
						{
							// The new parent is the sibling just before the edited node with the
							// lowest old index.
							treeNodeObject = enumerator3.Current.SiblingBefore;
						}
					}
					list = new List<Pair<TreeNodeObject, int>>();
					// Target indices under the new parent follow its existing children, in the nodes' old order.
					index = treeNodeObject.NumberChildren;
					using (SortedDictionary<int, TreeNodeObject>.KeyCollection.Enumerator enumerator4 = this._OldIndexToTreeNode.Keys.GetEnumerator())
					{
						while (enumerator4.MoveNext())
						{
							int oldIndex = enumerator4.Current;
							// For example, if the new parent has 2 children and the nodes had old
							// indices 3 and 5, the list is (3→2), then (5→3).
							list.Add(new Pair<TreeNodeObject, int>(this._OldIndexToTreeNode[oldIndex], index));
							index++;
						}
					}
					treeNodeObject15.ParentNode.MoveChildNodes(list, treeNodeObject);
					this.NewParent = treeNodeObject;
					break;
				}
				case TreeNodeObjectEditType.Outdent:
				{
					TreeNodeObject treeNodeObject17 = (TreeNodeObject)this._EditedObjects[0];
					if (this._OldParent == null)
					{
						this._OldParent = treeNodeObject17.ParentNode;
						using (IEnumerator<DiagramObject> enumerator5 = this._EditedObjects.GetEnumerator())
						{
							while (enumerator5.MoveNext())
							{
								TreeNodeObject treeNodeObject18 = (TreeNodeObject)enumerator5.Current;
								this._OldIndexToTreeNode.Add(this._OldParent.IndexOfChild(treeNodeObject18), treeNodeObject18);
							}
						}
					}
					// Outdent moves the nodes up into the old parent's own parent, starting at the
					// slot right after the old parent.
					grandparent = this._OldParent.ParentNode;
					indexOfChild = grandparent.IndexOfChild(this._OldParent);
					list = new List<Pair<TreeNodeObject, int>>();
					index = 1;
					using (SortedDictionary<int, TreeNodeObject>.KeyCollection.Enumerator enumerator6 = this._OldIndexToTreeNode.Keys.GetEnumerator())
					{
						while (enumerator6.MoveNext())
						{
							int oldIndex = enumerator6.Current;
							// For example, with the old parent at index 4 in the grandparent and
							// two nodes, the targets are 5 and 6, in the nodes' old order.
							list.Add(new Pair<TreeNodeObject, int>(this._OldIndexToTreeNode[oldIndex], indexOfChild + index));
							index++;
						}
					}
					treeNodeObject17.ParentNode.MoveChildNodes(list, grandparent);
					break;
				}
				case TreeNodeObjectEditType.Icon:
					using (IEnumerator<DiagramObject> enumerator7 = this._EditedObjects.GetEnumerator())
					{
						while (enumerator7.MoveNext())
						{
							TreeNodeObject treeNodeObject19 = (TreeNodeObject)enumerator7.Current;
							// The indexer overwrites any earlier entry, so a repeat Commit records
							// the image that is current at that point.
							this._OldTreeNodeToIcon[treeNodeObject19] = treeNodeObject19.ContainedIcon.Image;
							treeNodeObject19.ContainedIcon.Image = this.NewImage;
						}
					}
					break;
			}
			base.Commit();
		}

		[ComVisible(true)]
		public override void RollBack()
		{
			List<Pair<TreeNodeObject, int>> list;
			switch (this._EditType)
			{
				case TreeNodeObjectEditType.Expanded:
					using (IEnumerator<DiagramObject> enumerator = this._EditedObjects.GetEnumerator())
					{
						while (enumerator.MoveNext())
						{
							TreeNodeObject treeNodeObject2 = (TreeNodeObject)enumerator.Current;
							treeNodeObject2.IsExpanded = (bool)this._ObjectToOldExpanded[treeNodeObject2];
						}
					}
					break;
				case TreeNodeObjectEditType.InsertSiblingBefore:
				{
					// Each removal reads the edited node's current index, so shifts caused by
					// earlier removals are taken into account.
					foreach (TreeNodeObject treeNodeObject3 in this._EditedObjects)
					{
						int indexOfChild = treeNodeObject3.ParentNode.IndexOfChild(treeNodeObject3);
						treeNodeObject3.ParentNode.RemoveChildNode(indexOfChild - 1); // new nodes sit at index - 1
					}
					break;
				}
				case TreeNodeObjectEditType.InsertSiblingAfter:
				{
					foreach (TreeNodeObject treeNodeObject4 in this._EditedObjects)
					{
						int indexOfChild2 = treeNodeObject4.ParentNode.IndexOfChild(treeNodeObject4);
						treeNodeObject4.ParentNode.RemoveChildNode(indexOfChild2 + 1); // new nodes sit at index + 1
					}
					break;
				}
				case TreeNodeObjectEditType.InsertChild:
				{
					foreach (TreeNodeObject treeNodeObject5 in this._EditedObjects)
					{
						// Removes the last child, which is where Commit appended the new node.
						treeNodeObject5.RemoveChildNode(treeNodeObject5.NumberChildren - 1);
					}
					break;
				}
				case TreeNodeObjectEditType.Delete:
				{
					// Nodes are reinserted in ascending old index. Nodes removed from 1 and 3 go
					// back at 1 and then at 3, so the earlier slot is filled before index 3 is
					// used, and both land at their old positions.
					foreach (int oldIndex in this._OldIndexToTreeNode.Keys)
					{
						TreeNodeObject treeNodeObject6 = this._OldIndexToTreeNode[oldIndex];
						this._OldParent.AddChildNode(oldIndex, treeNodeObject6);
					}
					break;
				}
				case TreeNodeObjectEditType.MoveUp:
				{
					list = new List<Pair<TreeNodeObject, int>>();
					foreach (int oldIndex in this._OldIndexToTreeNode.Keys)
					{
						list.Add(new Pair<TreeNodeObject, int>(this._OldIndexToTreeNode[oldIndex], oldIndex));
					}
					// The list is reversed to descending old index: nodes taken from 2 and 3 are
					// listed as (3→3), then (2→2).
					list.Reverse();
					this._OldParent.MoveChildNodes(list, this._OldParent);
					break;
				}
				case TreeNodeObjectEditType.MoveDown:
				{
					list = new List<Pair<TreeNodeObject, int>>();
					foreach (int oldIndex in this._OldIndexToTreeNode.Keys)
					{
						list.Add(new Pair<TreeNodeObject, int>(this._OldIndexToTreeNode[oldIndex], oldIndex));
					}
					// Ascending order here is the opposite of the descending order used by
					// MoveDown's Commit.
					this._OldParent.MoveChildNodes(list, this._OldParent);
					break;
				}
				case TreeNodeObjectEditType.Indent:
				case TreeNodeObjectEditType.Outdent:
				{
					// The first node's current parent is where Indent or Outdent put the nodes.
					// They return to _OldParent at their recorded indices, in ascending order.
					TreeNodeObject treeNodeObject7 = (TreeNodeObject)this._EditedObjects[0];
					list = new List<Pair<TreeNodeObject, int>>();
					foreach (int oldIndex in this._OldIndexToTreeNode.Keys)
					{
						list.Add(new Pair<TreeNodeObject, int>(this._OldIndexToTreeNode[oldIndex], oldIndex));
					}
					treeNodeObject7.ParentNode.MoveChildNodes(list, this._OldParent);
					break;
				}
				case TreeNodeObjectEditType.Icon:
					// Iterating the recorded nodes rather than _EditedObjects restores only the
					// nodes whose icon Commit changed.
					foreach (TreeNodeObject treeNodeObject8 in this._OldTreeNodeToIcon.Keys)
					{
						treeNodeObject8.ContainedIcon.Image = this._OldTreeNodeToIcon[treeNodeObject8];
					}
					break;
			}
			base.RollBack();
		}
	}
}
