namespace Quaratia.Legacy.Version3_1.Collections
{
	/// <summary>
	/// A node of a circular doubly linked list.
	/// </summary>
	internal interface IListNode
	{
		IListNode Next { get; }
		IListNode Previous { get; }
		object Value { get; set; }
	}
}
