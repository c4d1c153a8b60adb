/*
 * Event data that pairs a tree map Node with an associated object; both are fixed at construction
 * and read-only afterwards.
 */
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace Quaratia.Legacy.Version3_1.DocumentModel {
	class TreeMapNodeEventArgs {
		Node _TreeMapNode;
		object _TreeMapObject;

		public TreeMapNodeEventArgs(Node n, object obj) {
			_TreeMapNode = n;
			_TreeMapObject = obj;
		}

		[ComVisible(true)]
		public Node TreeMapNode {
			[ComVisible(true)]
			get { return _TreeMapNode; }
		}
		[ComVisible(true)]
		public object TreeMapObject {
			[ComVisible(true)]
			get { return _TreeMapObject; }
		}
	}
}
