/*
 * Keeps Saveable entries in the order they are saved, lets callers drop one by position, and hands
 * out the entries as a typed array.
 */
using System.Collections;
using System.Runtime.InteropServices;

namespace Quaratia.Legacy.Version3_1.DocumentModel.Saving
{
	internal class OrderedList : Saveable
	{
		ArrayList _publicList = new ArrayList();

		public OrderedList(DocumentPersistenceContext ctx) : base(ctx)
		{
		}

		[ComVisible(true)]                                                  
		public void SaveEntry(Saveable s)
		{
			_publicList.Add(s);
		}

        [ComVisible(true)]                                                  
        public void RemoveAt(int i)
        {
            // Later entries shift down one index; an index outside 0 to Count-1 throws
            // ArgumentOutOfRangeException.
            _publicList.RemoveAt(i);
        }

		[ComVisible(true)]                                                  
		public Saveable[] Entries
		{
			// Builds a new array on each read, so changing it leaves the list untouched.
			[ComVisible(true)]                                                  
			get{return (Saveable[])_publicList.ToArray(typeof(Saveable));}
		}

		[ComVisible(true)]                                                  
		public int Count
		{
			[ComVisible(true)]                                                  
			get{ return _publicList.Count;}
		}
	}
}
