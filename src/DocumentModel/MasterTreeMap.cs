/*
 * Builds a tree of masters and folders on top of TreeMap, where each node holds either a
 * MasterTreeFolder or a Guid naming a master's package info in the parent document. Names are read
 * from and written to the folder object or the package info, and renaming creates a package info
 * if none exists. Saving turns folders into internal references and guids into package ids with
 * their type name; loading also accepts scalar entries and turns strings into folders. Drop and
 * add placement resolve to a folder or the root, and slash-separated paths find or create nested
 * folders by case-insensitive name. MasterTreeMapEdit records masters' old modes so a new mode can
 * be committed and rolled back.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Text;
using Quaratia.Linq.Collections;
using System.Windows.Forms;
using System.Windows;
using Quaratia.DocumentModel.Saving;
using Quaratia.DocumentModel;
using Quaratia.DocumentModel.Edit;
using Quaratia.International;

namespace Quaratia.DocumentModel
{
    /// <summary>
    /// The affected masters are fixed when the edit is constructed; NewMode has to be set before
    /// Commit.
    /// </summary>
    class MasterTreeMapEdit : DocumentEdit
    {
        private readonly MasterTreeMapEditType _EditType;
        private readonly MasterTreeMap _MasterMap;
        private readonly Hashtable _MasterPackageInfoToOldMode;
        private readonly ArrayList _MasterPackageInfos;
        private readonly List<Node> _Nodes;
        private readonly bool _NullPkg;

        public MasterTreeMapEdit(MasterTreeMap map, List<Node> nodes, MasterTreeMapEditType editType)
        {
            _MasterMap = map;
            _Nodes = nodes;
            _EditType = editType;

            _MasterPackageInfoToOldMode = new Hashtable();
            _MasterPackageInfos = new ArrayList();
            // Only guid nodes are collected, so folder nodes are skipped.
            foreach (Node node in _Nodes)
            {
                var obj = _MasterMap.GetObjectFromNode(node);
                if (obj is Guid)
                {
                    // Each guid's package info is expected to be a MasterPackageInfo, because the
                    // direct cast throws for any other type.
                    var masterPackageInfo = (MasterPackageInfo)_MasterMap.ParentDocument.GetPackageInfo((Guid)obj);
                    if (masterPackageInfo == null)
                    {
                        // A guid with no package info is left out of both collections. Commit then
                        // warns but still sets the mode on the rest.
                        _NullPkg = true;
                    }
                    else
                    {
                        _MasterPackageInfos.Add(masterPackageInfo);
                        // The old mode is keyed by the info object itself, so RollBack can restore
                        // each master's own mode.
                        _MasterPackageInfoToOldMode[masterPackageInfo] = masterPackageInfo.Mode;
                    }
                }
            }
        }

        private MasterMode _NewMode;

        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public MasterMode NewMode
        {
            [System.Runtime.InteropServices.ComVisibleAttribute(true)]
            get { return this._NewMode; }
            [System.Runtime.InteropServices.ComVisibleAttribute(true)]
            set { this._NewMode = value; }
        }

        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public override void Commit()
        {
            // The warning does not stop the commit.
            if (_NullPkg)
            {
                OnWarningMessage("An error has occurred.  Please contact support@vendor.example\nwith a description of how you created this master.");
            }

            // Only SetMode changes package infos; any other edit type just reaches the base call.
            switch (_EditType)
            {
                case MasterTreeMapEditType.SetMode:
                    // Every collected master receives the same NewMode.
                    foreach (MasterPackageInfo pkg in _MasterPackageInfos)
                    {
                        pkg.Mode = NewMode;
                    }
                    break;
            }
            base.Commit();
        }

        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public override void RollBack()
        {
            switch (_EditType)
            {
                case MasterTreeMapEditType.SetMode:
                    foreach (MasterPackageInfo pkg in _MasterPackageInfos)
                    {
                        // Restores the mode captured at construction, not the one present at
                        // commit time.
                        pkg.Mode = (MasterMode)_MasterPackageInfoToOldMode[pkg];
                    }
                    break;
            }
            base.RollBack();
        }
    }
    public class MasterTreeMap : TreeMap
    {
        public MasterTreeMap(PackageObject owner)
            : base(owner)
        {
        }
        public MasterTreeMap(PackageObject owner, Guid id)
            : base(owner, id)
        {
        }

        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public List<Guid> FolderOrMasterGuids
        {
            [System.Runtime.InteropServices.ComVisibleAttribute(true)]
            get
            {
                List<Guid> ret = new List<Guid>();
                // Walks the tree depth-first and skips the root Tree node. Folders contribute
                // their FolderId; any other node data is cast to Guid, and that cast throws for
                // other types.
                foreach (Node node in Tree.DepthFirstNodeList)
                {
                    if (node is Tree) continue;

                    var data = GetObjectFromNode(node);
                    if (data is MasterTreeFolder)
                    {
                        ret.Add(((MasterTreeFolder)data).FolderId);
                    }
                    else
                    {
                        ret.Add((Guid)GetObjectFromNode(node));
                    }
                }

                return ret;
            }
        }
        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public override string TypeName
        {
            [System.Runtime.InteropServices.ComVisibleAttribute(true)]
            get { return "Quaratia:MasterTreeMap"; }
        }

        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public string GetNextName()
        {
            AxSet<string> existingNames = new AxSet<string>();
            // Only direct children of the root are checked, so names inside folders do not affect
            // the result.
            foreach (Node node in Tree.Children)
            {
                existingNames.Add(GetNodeNameSimple(node));
            }
            return GetUniqueName(Local.GetString("New Master"), existingNames);
        }

        protected override string GetNewName(Node node, object obj, AxSet<string> existingNames)
        {
            // A non-empty existing name wins. A master with no name gets a unique "New Master"
            // name, and other data falls through to the base rule.
            string nodeName = GetNodeName(node);
            if (nodeName.Length > 0)
            {
                return nodeName;
            }
            if (obj is Guid)
            {
                return GetUniqueName(Local.GetString("New Master"), existingNames);
            }
            return base.GetNewName(node, obj, existingNames);
        }

        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public override void SetNodeName(Node node, string name)
        {
            // Node data that is neither a folder nor a guid is ignored without error.
            var data = GetObjectFromNode(node);
            if (data is MasterTreeFolder)
            {
                ((MasterTreeFolder)data).Name = name; 
            }
            else if (data is Guid)
            {
                Guid bookmarkId = (Guid)data;
                // Renaming a master that has no package info yet creates one of type
                // "Quaratia:Master" to hold the name.
                var pkg = ParentDocument.GetPackageInfo(bookmarkId) ?? ParentDocument.CreatePackageInfo(bookmarkId, "Quaratia:Master");
                pkg.PackageName = name;
            }
        }

        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public override string GetNodeName(Node node)
        {
            var data = GetObjectFromNode(node);
            if (data is MasterTreeFolder)
            {
                return ((MasterTreeFolder)data).Name;
            }
            else if (data is Guid)
            {
                var pkg = ParentDocument.GetPackageInfo((Guid)data);
                // A missing package info gives an empty name, which GetNewName treats as unnamed.
                return pkg != null
                    ? pkg.PackageName 
                    : "";
            }

            return "";
        }

        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public override string GetNodeNameSimple(Node node)
        {
            return GetNodeName(node);
        }

        protected override Saveable GetSaveable(object data)
        {
            // LoadSaveable reverses this: folders become internal references, and guids become
            // package ids carrying their type name.
            if (data is MasterTreeFolder)
            {
                return new InternalObjectReference((MasterTreeFolder)data);
            }
            else if (data is Guid)
            {
                Guid id = (Guid)data;
                // The type name is stored with the id. A master with no package info is saved
                // with the master type name.
                PackageInfo pkg = ParentDocument.GetPackageInfo(id);
                return new PackageId(id, pkg != null ? pkg.TypeName : "Quaratia:Master");
            }
                 
            // Any other node data throws, so nodes may hold only folders or guids.
            throw new Exception("Master Maps should only contain strings and package ids");
        }

        protected override object LoadSaveable(Saveable savedData)
        {
            //old maps may contain strings, may need to keep the old bookmarks from loading
            var scalar = savedData as Scalar;
            // A string scalar becomes a new folder with that name; any other scalar value is
            // returned unchanged.
            if (scalar != null)
            {
                if (scalar.Value is string)
                {
                    var ret = new MasterTreeFolder(Owner);
                    ret.Name = (string)scalar.Value;
                    return ret;
                }

                return scalar.Value;
            }
            else if (savedData is InternalObjectReference)
            {
                // References to objects that are not PackageObjects, such as folders, are returned
                // directly; package objects fall through to the guid conversion below.
                if (((InternalObjectReference)savedData).ReferredObject is PackageObject == false)
                {
                    return ((InternalObjectReference)savedData).ReferredObject;
                }
            }

            // Everything left is converted to a PackageId and yields its guid.
            return ((PackageId)savedData.ConvertTo(typeof(PackageId))).Value;
        }

        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public override void GetDropParams(Node dropNode, out Node parentNode, out int index)
        {
            // Dropping on a folder inserts at its first position. Dropping on a master inserts
            // right after it in its folder; for example, a master at index 2 gives index 3.
            parentNode = GetParentFolder(dropNode);
            index = IsFolder(dropNode)
                ? 0
                : dropNode.IndexInParent + 1;
        }

        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public override void GetAddParams(Node targetNode, out Node parentNode, out int index)
        {
            // With no target, the node goes at the end of the root. A folder target appends to
            // that folder, and a master target inserts just after that master.
            if (targetNode == null)
            {
                parentNode = Tree;
                index = Tree.NumberChildren;
            }
            else if (IsFolder(targetNode))
            {
                parentNode = targetNode;
                index = parentNode.NumberChildren;
            }
            else
            {
                parentNode = GetParentFolder(targetNode);
                index = targetNode.IndexInParent + 1;
            }
        }

        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public override bool CanDrop(ArrayList dragNodes, Node dropNode)
        {
            // A null drop target is always accepted. Otherwise the target must be a folder that is
            // not under a dragged node and does not share a dragged node's guid; with no dragged
            // nodes, any target is accepted.
            if (dropNode == null) return true;
            Guid dropGuid = GetObjectAsGuidFromNode(dropNode);
            foreach (Node node in dragNodes)
            {
                Guid nodeGuid = GetObjectAsGuidFromNode(node);
                if (!IsFolder(dropNode)) return false;
                if (IsDescendantOf(dropNode, node)) return false;
                if (dropGuid == nodeGuid)
                    return false;
            }
            return true;
        }

        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public bool IsChildOfOrSiblingNotFolder(Node child, Node parent)
        {
            // True when child is the parent node itself, when it is a non-folder sharing parent's
            // parent node, or when parent appears among child's ancestors; the upward walk stops
            // at the root.
            if (child.Equals(parent)) return true;

            if (child.ParentNode == parent.ParentNode && !IsFolder(child))
            {
                return true;
            }

            Node n = child.ParentNode;
            while (n != null)
            {
                if (n.Equals(parent)) return true;
                if (n.IsRootNode) return false;
                n = n.ParentNode;
            }

            return false;
        }

        private Node GetParentFolder(Node node)
        {
            // Climbs from the node until it reaches a folder or the root Tree, and returns null if
            // the parent chain ends first.
            if (node == Tree || IsFolder(node))
            {
                return node;
            }
            Node parentNode = node.ParentNode;
            return parentNode == null ? null : GetParentFolder(parentNode);
        }

        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public Node GetPath(string path, bool create = false)
        {
            // An empty path returns the root. "a/b" finds folder a at the root and then folder b
            // inside it, comparing names with ToLower. When create is false, a missing segment
            // returns null; when it is true, the segment is appended to its parent with the name's
            // original case.
            if (path.Length == 0)
            {
                return Tree;
            }

            string[] directories = path.Split('/');
            Node parent = Tree;
            foreach (string directory in directories)
            {
                Node folder = null;

                //linear ordering.  forgive me
                foreach (Node child in parent.Children)
                {
                    var mtf = GetObjectFromNode(child) as MasterTreeFolder;
                    if (mtf != null && mtf.Name.ToLower().Equals(directory.ToLower()))
                    {
                        folder = child;
                        break;
                    }
                }

                if (folder == null)
                {
                    if (create == false) return null;
                    
                    folder = parent.AddChild();
                    MasterTreeFolder data = new MasterTreeFolder(Owner);
                    data.Name = directory;
                    AssignObjectToNode(folder, data);
                }

                parent = folder;
            }

            return parent;
        }

        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public string GetPathToNode(Node n)
        {
            var dirs = new ArrayList();
            var parent = n.ParentNode;
            // Collects folder names from the node's parent up to the root and then writes them in
            // reverse order; a node directly under the root gives an empty string. Every non-root
            // ancestor is expected to hold a folder.
            while (!parent.IsRootNode)
            {
                var mtf = GetObjectFromNode(parent) as MasterTreeFolder;
                dirs.Add(mtf.Name);
                parent = parent.ParentNode;
            }

            var builder = new StringBuilder();
            bool first = true;
            for (int i = dirs.Count - 1; i >= 0; i--)
            {
                var folder = dirs[i] as String;
                if (first)
                {
                    first = false;
                }
                else
                {
                    builder.Append('/');
                }

                builder.Append(folder);
            }

            return builder.ToString();
        }

        private bool IsFolder(Node node)
        {
            return GetObjectFromNode(node) is MasterTreeFolder;
        }

        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public override Guid GetObjectAsGuidFromNode(Node node)
        {
            var obj  = GetObjectFromNode(node);
            if (obj is MasterTreeFolder)
            {
                return ((MasterTreeFolder)obj).FolderId;
            }
            // Any data that is not a folder is cast to Guid.
            return (Guid)obj;
        }
    }
}
