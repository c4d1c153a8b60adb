namespace Quaratia.DocumentModel
{
	public partial class Node
	{
		/// <summary>
		/// Appends the new node as the parent's last child; without a parent the node is the root.
		/// </summary>
		private Node( PackageObject owner, Node parentNode ) : this( owner, parentNode, parentNode == null ? 0 : parentNode.NumberChildren ) { }
	}
}
