using System;
using System.Collections;
using System.Linq;
using System.Drawing;
using Quaratia.Legacy.Version3_1.DocumentModel.Saving;
using System.Runtime.InteropServices;


namespace Quaratia.Legacy.Version3_1.DocumentModel
{
    /// <summary>
    /// Holds data about pages in a tree of pages.
    /// </summary>
    internal abstract class TreeMap : PersistableObject
    {
        // this class handles a lot of the node-lookup logic, since
        // the tree that uses it just provides relationship information
        /// <summary>
        /// Constructs a TreeMap.
        /// </summary>
        /// <param name="doc">The associated document.</param>
        public TreeMap(PersistableDocument doc) : base(doc)
        {
            // Only this constructor creates a tree; the Guid constructor leaves it null until
            // LoadObjectData.
            _Tree = new Tree(doc);
        }

        /// <summary>
        /// Constructs a TreeMap off a Guid.
        /// </summary>
        /// <param name="doc">The associated document.</param>
        /// <param name="id">The Guid.</param>
        public TreeMap(PersistableDocument doc, Guid id)
            : base(doc, id)
        {
        }

        #region Tree & Node-Object Mapping

        /// <summary>
        /// The associated tree.
        /// </summary>
        [ComVisible(true)]
        public Tree Tree
        {
            get { return _Tree; }
        }

        /// <summary>
        /// Maps a node to an object in the TreeMap.
        /// </summary>
        /// <param name="node">The node.</param>
        /// <param name="obj">The object.</param>
        [ComVisible(true)]
        public void AssignObjectToNode(Node node, object obj)
        {
            // A node missing from the Hashtable reads as null. Only an unmapped node gets an
            // object, so a second call for the same node keeps the first object.
            if (_NodeTable[node] == null)
            {
                _NodeTable[node] = obj;
                return;
            }
        }

        /// <summary>
        /// Obtains the object assoiated with a node.
        /// </summary>
        /// <param name="node">The node.</param>
        /// <returns>The object.</returns>
        [ComVisible(true)]
        public object GetObjectFromNode(Node node)
        {
            // Null for a node that was never assigned.
            return (object)_NodeTable[node];
        }

        /// <summary>
        /// Gets the associated Node for an object.
        /// </summary>
        /// <param name="obj">The object.</param>
        /// <returns>The node.</returns>
        [ComVisible(true)]
        public Node GetNodeFromObject(object obj)
        {
            foreach (Node n in _NodeTable.Keys)
            {
                // Compares by value, so an equal Guid boxed separately still matches.
                if (object.Equals(_NodeTable[n], obj))
                {
                    return n;
                }
            }
            return null;
        }

        #endregion

        #region Finding Nodes

        /// <summary>
        /// Adds a node to the tree.
        /// </summary>
        /// <param name="newNode">The new node to use with this page. If this is Node.Invalid, it is
        /// created automatically.</param>
        /// <param name="parentNode">The node which is the parent of this new node.</param>
        /// <param name="index">The index of this new node in the parent node's children.</param>
        /// <param name="obj">The page to associate with this node.</param>
        [ComVisible(true)]
        public Node AddNode(Node newNode, Node parentNode, int index, object obj)
        {
            // With no node given, the parent creates the child at index.
            if (newNode == null)
            {
                newNode = parentNode.InsertChild(index);
            }
            else
            {
                parentNode.InsertChild(newNode, index);
            }

            // Mapped before the event is raised, so handlers can already look up the object.
            AssignObjectToNode(newNode, obj);
            OnTreeMapNodeAdded(new TreeMapNodeEventArgs(newNode, obj));

            return newNode;
        }

        /// <summary>
        /// Removes a node from the tree.
        /// </summary>
        /// <param name="node">The node to remove.</param>
        [ComVisible(true)]
        public void RemoveNode(Node node)
        {
            // Read before pruning. The mapping is kept after removal; PageExists and
            // CommitObjectData skip nodes no longer in the tree.
            object nodeObject = _NodeTable[node];
            node.PruneNode();
            OnTreeMapNodeRemoved(new TreeMapNodeEventArgs(node, nodeObject));
        }

        /// <summary>
        /// Gets a name which can be used to add a new folder.
        /// </summary>
        /// <param name="node">The current node, so that the name won't conflict with this folder.</param>
        /// <returns>The name.</returns>
        [ComVisible(true)]
        public string GetNewFolderName(Node node)
        {
            return "New Folder";
        }

        /// <summary>
        /// Obtains the proper new name to use for a newly-added item.
        /// </summary>
        /// <param name="node">The node which will have a new item added.</param>
        /// <param name="obj">The object being added.</param>
        /// <returns>The name.</returns>
        [ComVisible(true)]
        public virtual string GetNewName(Node node, object obj)
        {
            // A Guid marks a page and a string a folder, the same split the image index methods
            // use.
            if (obj is Guid)
            {
                return "New Page";
            }
            else if (obj is string)
            {
                return this.GetNewFolderName(node);
            }
            else
            {
                return "New";
            }
        }

        #endregion

        #region Querying Decendant Nodes

        /// <summary>
        /// The root page's package ID.
        /// </summary>
        [ComVisible(true)]
        public Guid RootPagePackageId
        {
            get
            {
                // The first top-level child must hold a Guid; an empty tree or a folder there
                // makes this throw.
                return GetPagePackageId(Tree.Children[0]);
            }
        }

        /// <summary>
        /// Gets the node that holds a page.
        /// </summary>
        /// <param name="p">The page.</param>
        /// <returns>The node.</returns>
        [ComVisible(true)]
        public Node GetNode(Page p)
        {
            foreach (Node n in _NodeTable.Keys)
            {
                // Values that are not pages never match. Pruned nodes are still scanned.
                if (p == _NodeTable[n] as Page)
                {
                    return n;
                }
            }

            throw new Exception("Page not found!");
        }

        /// <summary>
        /// Gets the unique key which identifies the page contained within a given node.
        /// </summary>
        /// <param name="n">The node.</param>
        /// <returns>The unique key.</returns>
        [ComVisible(true)]
        public Guid GetPagePackageId(Node n)
        {
            return (Guid)_NodeTable[n];
        }

        /// <summary>
        /// Gets a page within the TreeMap given its unique identifier.
        /// </summary>
        /// <param name="id">The unique identifier.</param>
        /// <returns>The associated page, or null.</returns>
        [ComVisible(true)]
        public Page GetPageByUniqueIdentifier(Guid id)
        {
            // Values that are not pages, including null, are skipped.
            foreach (Page associatedPage in _NodeTable.Values.OfType<Page>())
            {
                Guid currentId = associatedPage.UniqueIdentifier;
                if (currentId.Equals(id))
                {
                    return associatedPage;
                }
            }

            return null;
        }

        /// <summary>
        /// Returns whether or not a page is within the map.
        /// </summary>
        /// <param name="page">The page to check for.</param>
        /// <returns>true if the page is in the map.</returns>
        [ComVisible(true)]
        public bool PageExists(Page page)
        {
            foreach (Node n in _NodeTable.Keys)
            {
                // Only nodes still in the tree count, so mappings left behind by RemoveNode are
                // ignored.
                if (_Tree.AllArrayList.Contains(n))
                {
                    Page p = _NodeTable[n] as Page;
                    if (p == page)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Determines whether or not the tree holds any nodes.
        /// </summary>
        [ComVisible(true)]
        public bool HasPages
        {
            get
            {
                // The tree acts as the hidden root; with no children there are no pages.
                return (!_Tree.IsLeafNode);
            }
        }

        #endregion

        #region UI

        /// <summary>
        /// Determines whether or not a tree node can be dragged and dropped onto another node.
        /// </summary>
        /// <param name="dragNode">The node being dragged.</param>
        /// <param name="dropNode">The node it's being dropped on.</param>
        /// <returns>true if they can be dragged and dropped.</returns>
        [ComVisible(true)]
        public virtual bool CanDrop(Node dragNode, Node dropNode)
        {
            // Rejects a drop onto the dragged node itself or onto any of its descendants, which
            // would make the node its own ancestor.
            return (!IsChildOf(dropNode, dragNode));
        }

        /// <summary>
        /// Determines whether or not the tree node is renamable.
        /// </summary>
        /// <param name="node">The node that would be renamed.</param>
        /// <returns>true if renaming is permitted.</returns>
        [ComVisible(true)]
        public virtual bool CanRename(Node node)
        {
            return true;
        }

        /// <summary>
        /// Determines how to call AddNode() to add a node.
        /// </summary>
        /// <param name="obj">The object to be added.</param>
        /// <param name="targetNode">The previously-selected node.</param>
        /// <param name="parentNode">The parent node to add the child node to.</param>
        /// <param name="index">The index of the child to add at.</param>
        [ComVisible(true)]
        public virtual void GetAddParams(object obj, Node targetNode, out Node parentNode, out int index)
        {
            // With nothing selected, the item goes at the end of the tree's top-level children.
            parentNode = targetNode ?? this.Tree;
            if (targetNode != null)
            {
                // Appends after the last existing child.
                index = targetNode.NumberChildren;
            }
            else
            {
                index = this.Tree.NumberChildren;
            }
        }

        /// <summary>
        /// Determines how to redirect a drop of an item.
        /// </summary>
        /// <param name="dropNode">The node which is being dropped on.</param>
        /// <param name="parentNode">The node which will be parent to the child.</param>
        /// <param name="index">The index at which we'll add the child to.</param>
        [ComVisible(true)]
        public virtual void GetDropParams(Node dropNode, out Node parentNode, out int index)
        {
            parentNode = dropNode;
            // Dropped items go first among the drop node's children.
            index = 0;
        }

        /// <summary>
        /// Gets the image index to show for a collapsed node.
        /// </summary>
        /// <param name="node">The node.</param>
        /// <returns>The image index.</returns>
        [ComVisible(true)]
        public virtual int GetCollapsedImageIndex(Node node)
        {
            // Indexes: 0 for pages and unknown values, 2 for a collapsed folder.
            if (_NodeTable[node] is Guid)
            {
                return (int)0;
            }
            else if (_NodeTable[node] is string)
            {
                return (int)2;
            }
            else
            {
                return 0;
            }
        }

        /// <summary>
        /// Gets the image index to show for an expanded node.
        /// </summary>
        /// <param name="node">The node.</param>
        /// <returns>The image index.</returns>
        [ComVisible(true)]
        public virtual int GetExpandedImageIndex(Node node)
        {
            if (_NodeTable[node] is Guid)
            {
                return (int)0;
            }
            else if (_NodeTable[node] is string)
            {
                // An expanded folder uses 1 where the collapsed one uses 2.
                return (int)1;
            }
            else
            {
                return 0;
            }
        }

        /// <summary>
        /// Gets a preview image for the item.
        /// </summary>
        /// <param name="node">The node which represents the item.</param>
        /// <returns>The preview image, or null if there is none available.</returns>
        [ComVisible(true)]
        public virtual Image GetPreviewImage(Node node)
        {
            return null;
        }

        #endregion

        #region Extraneous

        /// <summary>
        /// Determines whether or not a node is a child of another node.
        /// </summary>
        /// <param name="child">The child</param>
        /// <param name="parent">The parent</param>
        /// <returns>true if the first node is actually a child of the second node.</returns>
        [ComVisible(true)]
        public bool IsChildOf(Node child, Node parent)
        {
            // A node counts as a child of itself, which is what keeps CanDrop from allowing a drop
            // onto itself.
            if (child.Equals(parent))
            {
                return true;
            }

            Node currentNode;

            // Walks ancestors upward and stops at the root, so nodes in another branch return
            // false.
            for (currentNode = child.ParentNode; currentNode != null; currentNode = currentNode.ParentNode)
            {
                if (currentNode.Equals(parent))
                {
                    return true;
                }
                else if (currentNode.IsRootNode)
                {
                    return false;
                }
            }

            return false;
        }

        #endregion

        #region Persistable.Object

        /// <summary>
        /// Does the actual saving of data...
        /// </summary>
        [ComVisible(true)]
        public override void CommitObjectData()
        {
            // Only nodes still in the tree are saved, so mappings of removed nodes are dropped
            // from the file.
            ArrayList nodeList = _Tree.AllArrayList;

            KeyedDictionary nodeTable = new KeyedDictionary(this.AssociatedContext.DocumentContext);
            AssociatedContext.SaveEntry("node-table", nodeTable);

            foreach (Node n in _NodeTable.Keys)
            {
                if (nodeList.Contains(n))
                {
                    object data = _NodeTable[n];
                    Saveable saveableObject = this.GetSaveable(data, this.AssociatedContext.DocumentContext);

                    // Keys are saved as references to the nodes; the nodes themselves are saved
                    // through the tree entry below.
                    nodeTable.SaveEntry(new ObjectReference(n, this.AssociatedContext.DocumentContext), saveableObject);
                }
            }

            AssociatedContext.SaveEntry("tree", new ObjectReference(_Tree, this.AssociatedContext.DocumentContext));
        }

        /// <summary>
        /// Loads the object data from disk.
        /// </summary>
        [ComVisible(true)]
        public override void LoadObjectData()
        {
            KeyedDictionary nodeTable = (KeyedDictionary)(AssociatedContext.GetEntry("node-table"));

            Keyable[] keys = nodeTable.Keys;

            foreach(Keyable key in keys)
            {
                // Keys must be references to Node objects, as CommitObjectData writes them.
                Node n = (Node)((ObjectReference)key).ReferredObject;
                Saveable savedData = nodeTable.GetEntry(key);

                object loadedObject = this.LoadSaveable(savedData);

                // Sets the indexer directly, so unlike AssignObjectToNode this overwrites any
                // existing mapping.
                _NodeTable[n] = loadedObject;
            }

            _Tree = (Tree)((ObjectReference)AssociatedContext.GetEntry("tree")).ReferredObject;
        }
        #endregion
	
        /// <summary>
        /// Occurs when a node and it's associated object are removed from the tree.
        /// </summary>
        public event TreeMapNodeEventHandler TreeMapNodeRemoved;

        /// <summary>
        /// Occurs when a node and it's associated object are added to the tree.
        /// </summary>
        public event TreeMapNodeEventHandler TreeMapNodeAdded;

        /// <summary>
        /// Occurs when the page changes.
        /// </summary>
        public event PageChangedEventHandler PageChanged;

        /// <summary>
        /// Invokes the NodeRemoved event.
        /// </summary>
        /// <param name="e">The arguments of the event.</param>
        [ComVisible(true)]
        public void OnTreeMapNodeRemoved(TreeMapNodeEventArgs e)
        {
            // With no subscribers the event is null, and raising it would throw.
            if (TreeMapNodeRemoved != null)
            {
                TreeMapNodeRemoved(this, e);
            }
        }

        /// <summary>
        /// Invokes the NodeAdded event.
        /// </summary>
        /// <param name="e">The arguments of the event.</param>
        [ComVisible(true)]
        public void OnTreeMapNodeAdded(TreeMapNodeEventArgs e)
        {
            if (TreeMapNodeAdded != null)
            {
                TreeMapNodeAdded(this, e);
            }
        }

        /// <summary>
        /// Invokes the PageChanged event.
        /// </summary>
        /// <param name="e">The arguments of the event.</param>
        [ComVisible(true)]
        public void OnPageChanged(PageChangedEventArgs e)
        {
            if (PageChanged != null)
            {
                PageChanged(this, e);
            }
        }

        /// <summary>
        /// Gets a saveable representing the data in an object understood by this class.
        /// </summary>
        /// <param name="data">The object data.</param>
        /// <param name="docCtx">The associated document context.</param>
        /// <returns>The saveable.</returns>
        protected abstract Saveable GetSaveable(object data, DocumentPersistenceContext docCtx);
        /// <summary>
        /// Gets an object understood by this class given a saveable.
        /// </summary>
        /// <param name="savedData">The saveable data.</param>
        /// <returns>An object understood by this class.</returns>
        protected abstract object LoadSaveable(Saveable savedData);

        #region Private Data Members
        /// <summary>
        /// The tree containing associated nodes.
        /// </summary>
        private Tree _Tree;

        /// <summary>
        /// The mapping of nodes to objects contained within nodes (e.g. folders, pages).
        /// </summary>
        private Hashtable _NodeTable = new Hashtable();

        #endregion
    }
}
