using System;
using System.Collections;
using System.Drawing;
using System.Runtime.InteropServices;
using Quaratia.Legacy.Version3_1.Collections;
using Quaratia.Legacy.Version3_1.Drawing;

namespace Quaratia.Legacy.Version3_1.DocumentModel
{
	/// <summary>
	/// The diagram objects of a diagram or container, in drawing order: the first is drawn first,
	/// so the last lies on top. Adding and removing raise Inserted and Removed; reordering raises
	/// OrderChanged instead.
	/// </summary>
	internal class DiagramObjectCollection : CollectionWithEvents
	{
		public event OrderChangedEventHandler OrderChanged;

		public DiagramObjectCollection()
		{
		}

		public DiagramObjectCollection(DiagramObject obj)
		{
			Add(obj);
		}

		protected virtual void OnOrderChanged(OrderChangedEventArgs e)
		{
			if (OrderChanged != null)
				OrderChanged(this, e);
		}

		[ComVisible(true)]
		public DiagramObject this[int index]
		{
			[ComVisible(true)]
			get { return (DiagramObject)List[index]; }
		}

		[ComVisible(true)]
		public int Add(DiagramObject obj)
		{
			return List.Add(obj);
		}

		[ComVisible(true)]
		public void AddRange(DiagramObjectCollection objects)
		{
			foreach (DiagramObject obj in objects)
				Add(obj);
		}

		[ComVisible(true)]
		public void Insert(int index, DiagramObject obj)
		{
			List.Insert(index, obj);
		}

		[ComVisible(true)]
		public void Remove(DiagramObject obj)
		{
			List.Remove(obj);
		}

		[ComVisible(true)]
		public void RemoveRange(DiagramObjectCollection objects)
		{
			foreach (DiagramObject obj in objects)
				Remove(obj);
		}

		[ComVisible(true)]
		public bool Contains(DiagramObject obj)
		{
			return List.Contains(obj);
		}

		[ComVisible(true)]
		public int IndexOf(DiagramObject obj)
		{
			return List.IndexOf(obj);
		}

		/// <summary>
		/// The index in this collection of each of the given objects, in their order; -1 for one
		/// that is not here.
		/// </summary>
		[ComVisible(true)]
		public int[] GetIndiciesOfObjects(DiagramObjectCollection objects)
		{
			int[] indicies = new int[objects.Count];
			for (int i = 0; i < objects.Count; i++)
				indicies[i] = IndexOf(objects[i]);
			return indicies;
		}

		/// <summary>
		/// A new collection holding the same objects, raising no events on this one.
		/// </summary>
		[ComVisible(true)]
		public DiagramObjectCollection ShallowCopy()
		{
			DiagramObjectCollection c = new DiagramObjectCollection();
			c.InnerList.AddRange(InnerList);
			return c;
		}

		/// <summary>
		/// Copies every object into newDoc, recording each original against its copy in
		/// mapOldToNew.
		/// </summary>
		[ComVisible(true)]
		public DiagramObjectCollection DeepCopy(PersistableDocument newDoc, Hashtable mapOldToNew)
		{
			DiagramObjectCollection c = new DiagramObjectCollection();
			foreach (DiagramObject obj in this)
			{
				DiagramObject copy = obj.Copy(newDoc);
				mapOldToNew[obj] = copy;
				c.Add(copy);
			}
			return c;
		}

		/// <summary>
		/// The union of the objects' bounding rectangles; Empty for no objects.
		/// </summary>
		[ComVisible(true)]
		public DualRectangle BoundingRectangle
		{
			[ComVisible(true)]
			get
			{
				if (Count == 0)
					return DualRectangle.Empty;
				RectangleF r = this[0].BoundingRectangle;
				foreach (DiagramObject obj in this)
					r = RectangleF.Union(r, obj.BoundingRectangle);
				return r;
			}
		}

		/// <summary>
		/// The objects that overlap rect, in drawing order.
		/// </summary>
		[ComVisible(true)]
		public DiagramObjectCollection SelectContainedObjects(RectangleF rect)
		{
			DiagramObjectCollection c = new DiagramObjectCollection();
			foreach (DiagramObject obj in this)
			{
				if (obj.IsInsideRectangle(rect))
					c.InnerList.Add(obj);
			}
			return c;
		}

		/// <summary>
		/// Moves the given objects to the top, keeping their order among themselves.
		/// </summary>
		[ComVisible(true)]
		public void BringToFront(DiagramObjectCollection objects)
		{
			ArrayList moved = TakeOut(objects);
			InnerList.AddRange(moved);
			OnOrderChanged(new OrderChangedEventArgs());
		}

		/// <summary>
		/// Moves the given objects to the bottom, keeping their order among themselves.
		/// </summary>
		[ComVisible(true)]
		public void SendToBack(DiagramObjectCollection objects)
		{
			ArrayList moved = TakeOut(objects);
			InnerList.InsertRange(0, moved);
			OnOrderChanged(new OrderChangedEventArgs());
		}

		/// <summary>
		/// Moves each given object one place up, over the next object that is not moved.
		/// </summary>
		[ComVisible(true)]
		public void BringForwardOneLevel(DiagramObjectCollection objects)
		{
			for (int i = InnerList.Count - 2; i >= 0; i--)
			{
				if (objects.Contains(this[i]) && !objects.Contains(this[i + 1]))
					Swap(i, i + 1);
			}
			OnOrderChanged(new OrderChangedEventArgs());
		}

		/// <summary>
		/// Moves each given object one place down, under the previous object that is not moved.
		/// </summary>
		[ComVisible(true)]
		public void SendBackOneLevel(DiagramObjectCollection objects)
		{
			for (int i = 1; i < InnerList.Count; i++)
			{
				if (objects.Contains(this[i]) && !objects.Contains(this[i - 1]))
					Swap(i, i - 1);
			}
			OnOrderChanged(new OrderChangedEventArgs());
		}

		private ArrayList TakeOut(DiagramObjectCollection objects)
		{
			ArrayList moved = new ArrayList();
			foreach (DiagramObject obj in this)
			{
				if (objects.Contains(obj))
					moved.Add(obj);
			}
			foreach (DiagramObject obj in moved)
				InnerList.Remove(obj);
			return moved;
		}

		private void Swap(int i, int j)
		{
			object o = InnerList[i];
			InnerList[i] = InnerList[j];
			InnerList[j] = o;
		}
	}
}
