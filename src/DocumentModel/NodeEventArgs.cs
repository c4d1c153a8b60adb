using System;

namespace Quaratia.DocumentModel
{
    /// <summary>
    /// Carries the node that was added to or removed from a tree. The node is fixed at construction.
    /// </summary>
    public class NodeEventArgs : EventArgs
    {
        private Node _Node;

        public NodeEventArgs(Node node)
        {
            _Node = node;
        }

        [System.Runtime.InteropServices.ComVisible(true)]
        public Node Node
        {
            [System.Runtime.InteropServices.ComVisible(true)]
            get { return _Node; }
        }
    }
}
