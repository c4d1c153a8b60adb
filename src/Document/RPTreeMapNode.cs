/*
 * Wraps a node of a document tree map, builds child wrappers on demand, and resolves the value
 * stored at the node through the tree that owns it. Every child receives the same parent tree,
 * because resolving a value needs both the node and its tree. A Guid value stands for a package
 * handle, and a MasterTreeFolder stands for a folder.
 */
using System;
using System.Collections.Generic;

namespace Quaratia.Document
{
    public class RPTreeMapNode:RPObject
    {
        /// <summary>
        /// The owning tree map; value lookups go through it, so it must be set for NodeType and
        /// NodeValue to work.
        /// </summary>
        private RPTreeMap _Tree;
        private List<RPTreeMapNode> _ChildNodes;

        internal RPTreeMapNode(Quaratia.DocumentModel.Node n, RPTreeMap parentTree)
            : base(n)
        {
            _Tree = parentTree;
        }


        public IEnumerable<RPTreeMapNode> ChildNodes
        {
            get
            {
                //Use Lazy Initialization
                if (_ChildNodes == null)
                {
                    // The children are read from the model once and cached, so later changes to
                    // the model's children are not shown.
                    _ChildNodes = new List<RPTreeMapNode>();
                    
                    var node = this.GetObjectTypedAs<Quaratia.DocumentModel.Node>();

                    foreach (Quaratia.DocumentModel.Node n in node.Children)
                    {
                        _ChildNodes.Add(new RPTreeMapNode(n, _Tree));
                    }
                }

                return _ChildNodes;
            }
        }

        public RPTreeMapNodeType NodeType
        {
            get
            {
                var nodeValue = GetUnwrappedNodeValue();

                // Only folder and Guid values are recognised; a value of any other type, null
                // included, gives None.
                if (nodeValue is Quaratia.DocumentModel.MasterTreeFolder)
                {
                    return RPTreeMapNodeType.Folder;
                }
                else if (nodeValue is Guid)
                {
                    return RPTreeMapNodeType.PackageHandle;
                }

                return RPTreeMapNodeType.None;
            }
        }

        public object NodeValue
        {
            get
            {
                var nodeValue = GetUnwrappedNodeValue();

                if (nodeValue is Guid)
                {
                    // A Guid is wrapped in a package handle and a folder is reduced to its name
                    // string; any other value is returned unchanged.
                    return new RPPackageHandle((Guid)nodeValue);
                }
                else if (nodeValue is Quaratia.DocumentModel.MasterTreeFolder)
                {
                    return (((Quaratia.DocumentModel.MasterTreeFolder)(nodeValue)).Name);
                }

                return nodeValue;
            }
        }

        private object GetUnwrappedNodeValue()
        {
            var node = this.GetObjectTypedAs<Quaratia.DocumentModel.Node>();
            // The value of a node is stored in the tree map, not in the node, so the parent tree's
            // model object is needed for the lookup.
            var tree = _Tree.GetObjectTypedAs<Quaratia.DocumentModel.TreeMap>();
            
            object nodeValue = tree.GetObjectFromNode(node);
            return nodeValue;
        }
    }
}
