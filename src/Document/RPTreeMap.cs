/*
 * Exposes a tree map's top-level nodes as wrapper objects, built on first request.
 */
using Quaratia.DocumentModel;
using System.Collections.Generic;

namespace Quaratia.Document
{
    public class RPTreeMap : RPObject
    {
        private List<RPTreeMapNode> _RootNodes;

        internal RPTreeMap(TreeMap tm)
            : base(tm)
        {

        }

        public IEnumerable<RPTreeMapNode> RootNodes
        {
            get
            {
                // The list is filled once from the tree's direct children and then cached, so
                // later changes to those children are not reflected in it.
                if (_RootNodes == null)
                {
                    _RootNodes = new List<RPTreeMapNode>();
                    TreeMap tm = GetObjectTypedAs<TreeMap>();
                    foreach (Node curNode in tm.Tree.Children)
                    {
                        // Each wrapper is given this tree map as its owner.
                        _RootNodes.Add(new RPTreeMapNode(curNode, this));
                    }
                }

                return _RootNodes;
            }
        }
    }
}
