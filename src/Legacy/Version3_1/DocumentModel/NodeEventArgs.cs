using System;
using System.Runtime.InteropServices;

namespace Quaratia.Legacy.Version3_1.DocumentModel
{
	/// <summary>
	/// Names the node a Node event is about: the added child, or the removed node itself.
	/// </summary>
	internal class NodeEventArgs : EventArgs
	{
		private Node _Node;

		public NodeEventArgs(Node node)
		{
			_Node = node;
		}

		[ComVisible(true)]
		public Node Node
		{
			[ComVisible(true)]
			get { return _Node; }
		}
	}
}
