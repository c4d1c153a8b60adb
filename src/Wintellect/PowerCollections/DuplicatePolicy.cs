using System.Runtime.InteropServices;

namespace Wintellect.PowerCollections
{
	/// <summary>
	/// Policy for how to handle inserts that would result in duplicates.
	/// </summary>
	internal enum DuplicatePolicy
	{		
		/// <summary>
		/// Put the new item in an existing set before any items equal to it.
		/// </summary>
		[ComVisible(true)]
		InsertFirst,	
		/// <summary>
		/// Put the new item in an existing set after any items equal to it.
		/// </summary>
		[ComVisible(true)]
		InsertLast,
		/// <summary>
		/// Replace the first item in a set that is equal to the new item with the new item.
		/// </summary>
		[ComVisible(true)]
		ReplaceFirst,	
		/// <summary>
		/// Replace the last item in a set that is equal to the new item with the new item.
		/// </summary>
		[ComVisible(true)]
		ReplaceLast,	
		/// <summary>
		/// Leave the collection unchanged if an item already exists.
		/// </summary>
		[ComVisible(true)]
		DoNothing,
	}
}
