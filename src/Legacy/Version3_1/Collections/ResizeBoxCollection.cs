/*
 * Keeps a list of resize boxes and each box's link to its owning collection in step: adding or
 * inserting points the box at this collection, and removing clears the link. Boxes are found by
 * index, by fixed position, or by name for free boxes only, and a deep copy builds a new
 * collection of boxes copied for another document.
 */
using System;
using Quaratia.Legacy.Version3_1.DocumentModel;
using System.Runtime.InteropServices;

namespace Quaratia.Legacy.Version3_1.Collections
{
	internal class ResizeBoxCollection : CollectionWithEvents
	{
		public ResizeBoxCollection()
		{
		}
		[ComVisible(true)]
		public int Add(ResizeBox val)
		{
            val.SetCollection(this);
			return base.List.Add(val);
		}
		[ComVisible(true)]
		public void Remove(ResizeBox val)
		{
            val.SetCollection(null);
			base.List.Remove(val);
		}
		[ComVisible(true)]
		public void Insert(int index, ResizeBox val)
		{
            val.SetCollection(this);
			base.List.Insert(index, val );
		}
		[ComVisible(true)]
		public bool Contains( ResizeBox val )
		{
			return base.List.Contains(val );
		}

		[ComVisible(true)]
		public ResizeBoxCollection  DeepCopy(PersistableDocument  newDoc )
		{
			ResizeBoxCollection  res = new ResizeBoxCollection();
			foreach(ResizeBox  rb in this )
			{
				ResizeBox  newrb = rb.Copy(newDoc);
                newrb.SetCollection(res);

				res.Add(newrb);
			}
			return res;

		}
		
		[ComVisible(true)]
		public ResizeBox this[ResizeBoxPosition pos]
		{
			[ComVisible(true)]
			get{
				// Free boxes can only be found by name; for any other position the first matching
				// box is returned, or null if none matches.
				if( pos == ResizeBoxPosition.Free )
				{
					throw new InvalidOperationException ("You can't get a free resize box with this operator");
				}
				foreach(ResizeBox rb in this)
				{
					if( rb.Position == pos)
					{
						return rb;
					}
				
				}

				return null;

			}
		}
		[ComVisible(true)]
		public ResizeBox this[string name]
		{
			[ComVisible(true)]
			get{
				foreach(ResizeBox rb in this)
				{
					// A box with a fixed position is skipped even when its name matches.
					if( rb.Position == ResizeBoxPosition.Free && rb.Name.Equals(name))
					{
						return rb;
					}
				
				}

				return null;

			}
		}

		[ComVisible(true)]
		public ResizeBox this[int index]
		{
			[ComVisible(true)]
			get { return base.List[index] as ResizeBox; }
		}
    }

}
