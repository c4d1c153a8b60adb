/*
 * One link of a circular doubly linked list holding an arbitrary value. It has public link fields
 * and read-only link properties for IListNode.
 */
using System;
using System.Runtime.InteropServices;

namespace Quaratia.Legacy.Version3_1.Collections
{
	/// <summary>
	/// A node representing a single link in a doubly-linked list
	/// </summary>
	[Serializable]
	internal class ListNode: IListNode
	{
		[ComVisible(true)]
		public ListNode next;
		[ComVisible(true)]
		public ListNode previous;
		[ComVisible(true)]
		public object value;
		
		public ListNode()
		{
			// A new node links to itself in both directions, forming a one-node ring, so neither
			// link starts out null.
			next=this.previous=this;
		}
		
		public ListNode(ListNode source)
		{
			// Only the links and value are copied. The neighbours still point at source, so the
			// copy is not spliced into the list.
			next=source.next;
			previous=source.previous;
			value=source.Value;
		}
		
		public ListNode(ListNode next, ListNode previous, object value)
		{
			this.next=next;
			this.previous=previous;
			this.value=value;
		}

		#region Properties

		[ComVisible(true)]
		public IListNode Next
		{
			get{return next;}
		}

		[ComVisible(true)]
		public IListNode Previous
		{
			get{return previous;}
		}

		[ComVisible(true)]
		public object Value
		{
			get{return value;}
			set{this.value=value;}
		}

		#endregion
	}
}
