/*
 * Holds the node an edit concerns, fixed once by the constructor, plus a writable Cancel flag that
 * any code holding these arguments can read or set.
 */
using System;
using Quaratia.Linq;
using Quaratia.Constants;
using Quaratia.DocumentModel.Objects;
using System.Runtime.InteropServices;

namespace Quaratia.DocumentModel.Edit
{
	#region TreeEditEventArgs

	internal class TreeEditEventArgs : EventArgs
	{
		#region Ctor
		
		public TreeEditEventArgs(Node n)
		{
			Node = n;
		}
		
		#endregion

		#region Properties
		
		[ComVisible(true)]
		public Node Node
		{
			[ComVisible(true)]
			get
			{
				return this.node;
			}
			private set
			{
				this.node = value;
			}
		}
		
		/// <summary>
		/// Starts false through the field's default value until someone sets it.
		/// </summary>
		[ComVisible(true)]
		public bool Cancel
		{
			[ComVisible(true)]
			get
			{
				return cancel;
			}
			[ComVisible(true)]
			set
			{
				this.cancel = value;
			}
		}
		#endregion

		#region Data Members
		
		private Node node;
		private bool cancel;
		#endregion
	}
    #endregion
}
