/*
 * Wraps a tree node widget and exposes its flags and its child widgets, found by the identifiers
 * of the model's child nodes, together with a pre-order walk over all descendants.
 */
using System.Collections.Generic;
using Quaratia.DocumentModel.Objects;

namespace Quaratia.Document.Widgets
{
    public class RPTreeNode : RPWidget
    {
        internal RPTreeNode(TreeNodeObject tn)
            : base(tn)
        {
        }

        public bool IsRoot
        {
            get
            {
                var node = this.GetObjectTypedAs<TreeNodeObject>();

                return node.IsRoot;
            }
        }
        public bool IsExpanded
        {
            get
            {
                var node = this.GetObjectTypedAs<TreeNodeObject>();

                return node.IsExpanded;
            }
        }

        //Returns the direct children of the tree node.
        public IEnumerable<RPTreeNode> ChildNodes
        {
            get
            {
                TreeNodeObject node = this.GetObjectTypedAs<TreeNodeObject>();

                // This is an iterator, so the model's children are read again each time it is
                // enumerated and nothing is cached.
                foreach (var childNode in node.ChildNodes)
                {
                    // Each child is looked up by its identifier among the child widgets and then
                    // cast, which throws if that widget is not an RPTreeNode.
                    yield return (RPTreeNode)this.GetChildWidgetById(childNode.UniqueIdentifier);
                }
            }
        }

        public IEnumerable<RPTreeNode> DepthFirstChildNodes
        {
            get
            {
                // Walks pre-order: each child is returned before its own descendants, so root →
                // A(A1), B gives A, A1, B.
                foreach (var childNode in this.ChildNodes)
                {
                    yield return childNode;
                    foreach (var grandChildNode in childNode.DepthFirstChildNodes)
                    {
                        yield return grandChildNode;
                    }
                }
            }
        }

        public void ExpandAllChildNodes()
        {
            var node = this.GetObjectTypedAs<TreeNodeObject>();

            // Expands the nodes in the model itself.
            node.ExpandAllChildren();
        }
    }
}
