/*
 * Holds a named, ordered list of DocumentPropertyKeyItem objects that is saved through the
 * document's saving context. Callers edit the list with the add, remove and move methods.
 * CommitObjectData writes the name as a scalar and the items as an ordered list of object
 * references. LoadObjectData reads the same two entries back, so the item order survives a save
 * and reload.
 */
using System;
using System.Collections;
using Quaratia.Legacy.Version3_1.DocumentModel.Saving;

namespace Quaratia.Legacy.Version3_1.DocumentModel
{
	internal class AnnotationFieldView : PersistableObject
	{
		private string _Name;
		
		private ArrayList _DocumentPropertyKeyItems = new ArrayList();

		public AnnotationFieldView( PersistableDocument doc ) : base( doc )
		{
		}

		public AnnotationFieldView( PersistableDocument doc, Guid id ) : base( doc, id )
		{
		}

		public string Name { get{ return _Name; } set{ _Name = value; } }

		public ArrayList PropertyKeyItems { get { return _DocumentPropertyKeyItems; } }

		/// <summary>
		/// Duplicates are not checked, so the same item can be added more than once.
		/// </summary>
		public void AddPropertyKeyItem( DocumentPropertyKeyItem item )
		{
			_DocumentPropertyKeyItems.Add( item );
		}

		public void RemovePropertyKeyItem( DocumentPropertyKeyItem item )
		{
			if( _DocumentPropertyKeyItems.Contains( item ) )
				_DocumentPropertyKeyItems.Remove( item );
		}

		/// <summary>
		/// Shifts the item by delta positions only when the new index stays inside the list. If
		/// delta is zero or out of range, or the item is absent, nothing changes. Example: in a
		/// list of 4, an item at index 1 with delta 2 is removed and reinserted at index 3, while
		/// delta 3 is ignored.
		/// </summary>
		public void MovePropertyKeyItem( DocumentPropertyKeyItem item, int delta )
		{
			if( _DocumentPropertyKeyItems.Contains( item ) )
			{
				int oldIndex = _DocumentPropertyKeyItems.IndexOf( item );
				if( delta < 0 && oldIndex + delta >= 0 )
				{
					_DocumentPropertyKeyItems.RemoveAt( oldIndex );
					_DocumentPropertyKeyItems.Insert( oldIndex + delta, item );
				}
				else if( delta > 0 && oldIndex + delta < _DocumentPropertyKeyItems.Count )
				{
					_DocumentPropertyKeyItems.RemoveAt( oldIndex );
					_DocumentPropertyKeyItems.Insert( oldIndex + delta, item );
				}
			}
		}

		public override string TypeName{ get{ return "Quaratia:AnnotationFieldView"; } }

		public override void CommitObjectData()
		{			
			AssociatedContext.SaveEntry( "name", new Scalar( _Name, AssociatedContext.DocumentContext ) );
			OrderedList l = new OrderedList( AssociatedContext.DocumentContext );
			AssociatedContext.SaveEntry( "propertykey-items", l );
			foreach (DocumentPropertyKeyItem item in _DocumentPropertyKeyItems)
				l.SaveEntry( new ObjectReference( item, AssociatedContext.DocumentContext ) );
		}

		public override void LoadObjectData()
		{
			_Name = (string) ( (Scalar) AssociatedContext.GetEntry( "name" ) ).Value;
			
			OrderedList l = (OrderedList) AssociatedContext.GetEntry("propertykey-items");
			// Entries come back in the order they were saved. They are appended to whatever the
			// list already holds.
			foreach(ObjectReference ref_ in l.Entries)
				_DocumentPropertyKeyItems.Add( (DocumentPropertyKeyItem) ref_.ReferredObject );
		}
	}
}
