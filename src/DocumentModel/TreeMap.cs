using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Quaratia.DocumentModel.Saving;
using Quaratia.International;
using Quaratia.Linq.Collections;

namespace Quaratia.DocumentModel
{
    /// <summary>
    /// A tree of nodes, each mapped to the object it stands for (a package id, a folder, an
    /// interaction item). Subclasses say how the objects are named, saved and dropped.
    /// </summary>
    public abstract class TreeMap : PersistableObject
    {
        private Tree _Tree;
        private Dictionary<Node, object> _NodeTable = new Dictionary<Node, object>();
        private int _TreeUpdateDepth;

        public event TreeMapNodeEventHandler TreeMapNodeAdded;
        public event TreeMapNodeEventHandler TreeMapNodeRemoved;

        /// <summary>
        /// Raised when the outermost EndTreeUpdate is reached, so views rebuild from the tree.
        /// </summary>
        public event EventHandler TreeUpdated;

        /// <summary>
        /// A new map gets an empty tree; the id constructor gets its tree in LoadObjectData.
        /// </summary>
        protected TreeMap(PackageObject owner)
            : base(owner)
        {
            _Tree = new Tree(owner);
        }

        protected TreeMap(PackageObject owner, Guid id)
            : base(owner, id)
        {
        }

        [ComVisible(true)]
        public Tree Tree
        {
            [ComVisible(true)]
            get { return _Tree; }
        }

        #region Node-object mapping

        /// <summary>
        /// Maps a node to an object, in place of any object it was mapped to.
        /// </summary>
        [ComVisible(true)]
        public virtual void AssignObjectToNode(Node node, object obj)
        {
            _NodeTable[node] = obj;
        }

        /// <summary>
        /// Null for a node that was never mapped.
        /// </summary>
        [ComVisible(true)]
        public object GetObjectFromNode(Node node)
        {
            object obj;
            return node != null && _NodeTable.TryGetValue(node, out obj) ? obj : null;
        }

        /// <summary>
        /// The node still in the tree that holds an object equal to obj, or null.
        /// </summary>
        [ComVisible(true)]
        public Node GetNodeFromObject(object obj)
        {
            foreach (Node n in _Tree.All)
            {
                if (Equals(GetObjectFromNode(n), obj))
                    return n;
            }
            return null;
        }

        [ComVisible(true)]
        public abstract Guid GetObjectAsGuidFromNode(Node node);

        /// <summary>
        /// The node whose object's id (see GetObjectAsGuidFromNode) is the given one, or null.
        /// </summary>
        [ComVisible(true)]
        public Node GetNodeFromValueId(Guid id)
        {
            foreach (Node n in _Tree.All)
            {
                if (GetObjectAsGuidFromNode(n) == id)
                    return n;
            }
            return null;
        }

        [ComVisible(true)]
        public object GetObjectFromValueId(Guid id)
        {
            return GetObjectFromNode(GetNodeFromValueId(id));
        }

        /// <summary>
        /// Every node below the root against its object's id.
        /// </summary>
        [ComVisible(true)]
        public static Dictionary<Node, Guid> GetNodeToGuidDictionary(TreeMap treeMap)
        {
            var dict = new Dictionary<Node, Guid>();
            foreach (Node n in treeMap.Tree.All)
                dict[n] = treeMap.GetObjectAsGuidFromNode(n);
            return dict;
        }

        [ComVisible(true)]
        public static Dictionary<Guid, Node> GetGuidToNodeDictionary(TreeMap treeMap)
        {
            var dict = new Dictionary<Guid, Node>();
            foreach (Node n in treeMap.Tree.All)
                dict[treeMap.GetObjectAsGuidFromNode(n)] = n;
            return dict;
        }

        #endregion

        #region Adding, removing and moving nodes

        /// <summary>
        /// Puts a node under the parent at index (a new one when newNode is null), maps it to obj
        /// and raises TreeMapNodeAdded.
        /// </summary>
        [ComVisible(true)]
        public Node AddNode(Node newNode, Node parentNode, int index, object obj)
        {
            if (newNode == null)
                newNode = parentNode.InsertChild(index);
            else
                parentNode.InsertChild(newNode, index);

            AssignObjectToNode(newNode, obj);
            OnTreeMapNodeAdded(new TreeMapNodeEventArgs(newNode));
            return newNode;
        }

        /// <summary>
        /// As above, and names the node with GetNewName, unique against existingNames.
        /// </summary>
        [ComVisible(true)]
        public Node AddNode(Node newNode, Node parentNode, int index, object obj, AxSet<string> existingNames)
        {
            newNode = AddNode(newNode, parentNode, index, obj);
            SetNodeName(newNode, GetNewName(newNode, obj, existingNames));
            return newNode;
        }

        /// <summary>
        /// Puts back a node that keeps its object, as after RemoveNode.
        /// </summary>
        [ComVisible(true)]
        public Node AddNode(Node node, Node parentNode, int index)
        {
            return AddNode(node, parentNode, index, GetObjectFromNode(node));
        }

        /// <summary>
        /// Takes the node out of the tree; its mapping stays, so the node can be put back.
        /// </summary>
        [ComVisible(true)]
        public void RemoveNode(Node node)
        {
            node.PruneNode();
            OnTreeMapNodeRemoved(new TreeMapNodeEventArgs(node));
        }

        [ComVisible(true)]
        public void MoveNode(Node node, Node parentNode, int index)
        {
            node.MoveNode(parentNode, index);
        }

        [ComVisible(true)]
        public void BeginTreeUpdate()
        {
            _TreeUpdateDepth++;
        }

        [ComVisible(true)]
        public void EndTreeUpdate()
        {
            if (_TreeUpdateDepth > 0) _TreeUpdateDepth--;
            if (_TreeUpdateDepth == 0 && TreeUpdated != null)
                TreeUpdated(this, EventArgs.Empty);
        }

        [ComVisible(true)]
        public void OnTreeMapNodeAdded(TreeMapNodeEventArgs e)
        {
            if (TreeMapNodeAdded != null)
                TreeMapNodeAdded(this, e);
        }

        [ComVisible(true)]
        public void OnTreeMapNodeRemoved(TreeMapNodeEventArgs e)
        {
            if (TreeMapNodeRemoved != null)
                TreeMapNodeRemoved(this, e);
        }

        #endregion

        #region Names

        [ComVisible(true)]
        public abstract void SetNodeName(Node node, string name);

        [ComVisible(true)]
        public abstract string GetNodeName(Node node);

        [ComVisible(true)]
        public abstract string GetNodeNameSimple(Node node);

        /// <summary>
        /// "New Page" for a package id, "New Folder" for anything else, made unique.
        /// </summary>
        protected virtual string GetNewName(Node node, object obj, AxSet<string> existingNames)
        {
            return GetUniqueName(Local.GetString(obj is Guid ? "New Page" : "New Folder"), existingNames);
        }

        /// <summary>
        /// The name itself when it is not taken, else the name followed by the first free number
        /// from 1 ("New Page 1", "New Page 2", ...).
        /// </summary>
        [ComVisible(true)]
        public static string GetUniqueName(string name, AxSet<string> existingNames)
        {
            if (existingNames == null || !existingNames.Contains(name))
                return name;
            int i = 1;
            while (existingNames.Contains(name + " " + i))
                i++;
            return name + " " + i;
        }

        #endregion

        #region Placing nodes

        /// <summary>
        /// Adds go at the end of the target's children, or of the root when there is no target.
        /// </summary>
        [ComVisible(true)]
        public virtual void GetAddParams(Node targetNode, out Node parentNode, out int index)
        {
            parentNode = targetNode ?? Tree;
            index = parentNode.NumberChildren;
        }

        /// <summary>
        /// Drops go first among the drop node's children.
        /// </summary>
        [ComVisible(true)]
        public virtual void GetDropParams(Node dropNode, out Node parentNode, out int index)
        {
            parentNode = dropNode ?? Tree;
            index = 0;
        }

        [ComVisible(true)]
        public abstract bool CanDrop(ArrayList dragNodes, Node dropNode);

        /// <summary>
        /// True when child is parent or lies below it.
        /// </summary>
        [ComVisible(true)]
        public bool IsDescendantOf(Node child, Node parent)
        {
            for (Node n = child; n != null; n = n.IsRootNode ? null : n.ParentNode)
            {
                if (n.Equals(parent))
                    return true;
            }
            return false;
        }

        #endregion

        #region Saving

        protected abstract Saveable GetSaveable(object data);
        protected abstract object LoadSaveable(Saveable savedData);

        /// <summary>
        /// Only nodes still in the tree are saved, each as a reference keyed to its saved object.
        /// </summary>
        [ComVisible(true)]
        public override void CommitObjectData()
        {
            var nodeTable = new KeyedDictionary();
            foreach (Node n in _Tree.All)
                nodeTable.SaveEntry(new InternalObjectReference(n), GetSaveable(GetObjectFromNode(n)));
            AssociatedContext["node-table"] = nodeTable;
            AssociatedContext["tree"] = new InternalObjectReference(_Tree);
        }

        [ComVisible(true)]
        public override void LoadObjectData()
        {
            var nodeTable = (KeyedDictionary)AssociatedContext["node-table"];
            foreach (Keyable key in nodeTable.Keys)
            {
                var n = (Node)((ObjectReference)key).ReferredObject;
                _NodeTable[n] = LoadSaveable(nodeTable.GetEntry(key));
            }
            _Tree = (Tree)((ObjectReference)AssociatedContext["tree"]).ReferredObject;
        }

        #endregion
    }
}
