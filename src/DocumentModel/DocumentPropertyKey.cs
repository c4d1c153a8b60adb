/*
 * Keeps an ordered list of property definitions, each with a name, a data type, a property name
 * object and select-list text, and lets callers add, move, rename, delete and query them by name
 * or position. Items live in an ArrayList whose order is the property order. A name-to-position
 * dictionary gives lookups by name. Every mutation rewrites the affected dictionary entries, then
 * raises Changed (deletions also raise PropertyDeleted first). Saving writes both the item
 * references and the name-to-position map, and loading reads both back.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;

using Quaratia.DocumentModel.Saving;
using Quaratia.Linq;
using System.Linq;

namespace Quaratia.DocumentModel 
{
/// <summary>
/// Lookups by a name that is not in the map go through the Dictionary indexer, so they throw
/// KeyNotFoundException. GetPropertyIndex and IsPropertyDefined are the non-throwing ways to test a
/// name.
/// </summary>
public class DocumentPropertyKey : PersistableObject
{
		public DocumentPropertyKey( PackageObject owner )
			: base( owner )
		{
		}
		public DocumentPropertyKey( PackageObject owner, Guid id )
			: base( owner, id )
		{
		}

        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
		public override string TypeName
		{
            [System.Runtime.InteropServices.ComVisibleAttribute(true)]
			get { return "Quaratia:PropertyKey"; }
		}

		/// <summary>
		/// Holds the property order. Every entry is a DocumentPropertyKeyItem and is cast back on
		/// each read.
		/// </summary>
		private readonly ArrayList				_KeyItems = new ArrayList();
		/// <summary>
		/// Maps each item's Name to its current position in _KeyItems. Any insert or remove in the
		/// list must be followed by ResetNameIndexMap from the lowest position that shifted.
		/// </summary>
		private readonly Dictionary<string,int>	_NameIndexMap = new Dictionary<string,int>();

        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
		public IEnumerable<string>				KeyNames
		{
            [System.Runtime.InteropServices.ComVisibleAttribute(true)]
			get { return from keyItem in _KeyItems.Cast<DocumentPropertyKeyItem>() select keyItem.Name; }
		}

        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
		public IEnumerable<PropertyName>		PropertyNames
		{
            [System.Runtime.InteropServices.ComVisibleAttribute(true)]
			get { return from keyItem in _KeyItems.Cast<DocumentPropertyKeyItem>() select keyItem.PropertyName; }
		}

		/// <summary>
		/// Raised by DeleteProperty with the removed item, before Changed.
		/// </summary>
		public event EventHandler<PropertyDeletedEventArgs>	PropertyDeleted;
		public event EventHandler							Changed;

        private void OnChanged(EventArgs e)
		{
			if( Changed != null )
				Changed(this, e);
		}

        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
		public DocumentPropertyKeyItem AddProperty(
			string name,
			DocumentDataType type )
		{
			// Names are compared with string.Equals, which is ordinal and case-sensitive. A
			// duplicate adds nothing, raises no event and returns null.
			foreach( DocumentPropertyKeyItem keyItem in _KeyItems )
			{
				if( keyItem.Name.Equals(name) )
					return null;
			}

			DocumentPropertyKeyItem newKeyItem = new DocumentPropertyKeyItem( Owner, name, type );

			// ArrayList.Add returns the new item's position, which is the last slot, so no other
			// entries need updating.
			int index = _KeyItems.Add(newKeyItem);
			_NameIndexMap[name] = index;

			OnChanged(EventArgs.Empty);
			return newKeyItem;
		}

        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
		public bool MoveProperty( string name, int delta )
		{
			// The item is taken out and reinserted delta slots away. A delta of zero, or a target
			// outside 0..Count-1, returns false and changes nothing.
			int index = _NameIndexMap[name];
			if( delta < 0 && (index + delta >= 0) )
			{
				DocumentPropertyKeyItem sectorKey = (DocumentPropertyKeyItem)_KeyItems[index];
				_KeyItems.RemoveAt(index);
				_KeyItems.Insert(index + delta, sectorKey);
				// Moving left means the lowest shifted slot is the target. For [A,B,C,D] with "D"
				// and delta -2: index 3 is removed, then D is inserted at 1, giving [A,D,B,C].
				// Resetting from 1 stores D=1, B=2, C=3.
				ResetNameIndexMap(index + delta);
				OnChanged(EventArgs.Empty);
				return true;
			}
			else if( delta > 0 && (index + delta < _KeyItems.Count) )
			{
				DocumentPropertyKeyItem sectorKey = (DocumentPropertyKeyItem)_KeyItems[index];
				_KeyItems.RemoveAt(index);
				_KeyItems.Insert(index + delta, sectorKey);
				// Moving right means the lowest shifted slot is the original one. For [A,B,C,D]
				// with "A" and delta +1: the list becomes [B,C,D] after removal, then [B,A,C,D],
				// and resetting from 0 fixes B and A.
				ResetNameIndexMap(index);
				OnChanged(EventArgs.Empty);
				return true;
			}

			return false;
		}

		/// <summary>
		/// Rewrites map entries for positions startIndex through the end, using each item's current
		/// Name. Entries before startIndex are left as they are.
		/// </summary>
		private void ResetNameIndexMap( int startIndex )
		{
			for( int index = startIndex; index < _KeyItems.Count; ++index )
			{
				_NameIndexMap[((DocumentPropertyKeyItem)_KeyItems[index]).Name] = index;
			}
		}

        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
		public void DeleteProperty( string name )
		{
			DeleteProperty( _NameIndexMap[name] );
		}

        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
		public void DeleteProperty( int index )
		{
			DocumentPropertyKeyItem deletedKeyItem = (DocumentPropertyKeyItem)_KeyItems[index];
			_KeyItems.RemoveAt( index );
			// The name is removed before the reset so it no longer resolves. Later items then move
			// down one slot: deleting 0 from [A,B,C] leaves B=0 and C=1.
			if( _NameIndexMap.ContainsKey(deletedKeyItem.Name) )
				_NameIndexMap.Remove( deletedKeyItem.Name );
			ResetNameIndexMap( index );

			if( PropertyDeleted != null )
			{
				PropertyDeleted( this, new PropertyDeletedEventArgs(deletedKeyItem) );
			}
			OnChanged( EventArgs.Empty );
		}

        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
		public bool IsPropertyDefined( string name )
		{
			// A name that is absent gives -1 and thus false. The Count check also rejects a stored
			// position past the list's end.
			int index = GetPropertyIndex( name );
			if( index >= 0 )
				return _KeyItems.Count > index;
			else
				return false;
		}

        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
		public bool IsPropertyDefined(Guid propertyNameId)
		{
			// Searches by the id of each item's PropertyName rather than by name, so this is a
			// linear scan.
			foreach( DocumentPropertyKeyItem keyItem in _KeyItems )
			{
				if( keyItem.PropertyName.PropertyNameId == propertyNameId )
					return true;
			}

			return false;
		}

        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
		public int GetPropertyIndex( string name )
		{
			// Returns -1 for an unknown name instead of throwing.
			if( !_NameIndexMap.ContainsKey(name) )
				return -1;

			return _NameIndexMap[name];
		}

		/// <summary>
		/// Moves the property with the given name so that it appears at the given index.
		/// </summary>
        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
		public void ReorderProperty( string name, int newIndex )
		{
			int oldIndex = _NameIndexMap[name];
			ReorderProperty( oldIndex, newIndex );
			OnChanged( EventArgs.Empty );
		}

		/// <summary>
		/// Moves the property at the given index so that it appears at the
		/// new index.
		/// </summary>
        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
		public void ReorderProperty( int oldIndex, int newIndex )
		{
			// newIndex is a position in the list after removal. For [A,B,C] with old 0 and new 2:
			// the list becomes [B,C], then [B,C,A]. Resetting from the smaller index, 0, covers
			// every shifted slot.
			DocumentPropertyKeyItem propertyKeyItem = (DocumentPropertyKeyItem)_KeyItems[oldIndex];
			_KeyItems.RemoveAt( oldIndex );
			_KeyItems.Insert( newIndex, propertyKeyItem );
			ResetNameIndexMap( Math.Min(oldIndex, newIndex) );
			OnChanged( EventArgs.Empty );
		}

        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
		public PropertyName GetPropertyName( string name )
		{
			int index = _NameIndexMap[name];
			return ((DocumentPropertyKeyItem)_KeyItems[index]).PropertyName;
		}

        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
		public DocumentPropertyKeyItem GetPropertyKeyItem( string name )
		{
			int index = _NameIndexMap[name];
			return ((DocumentPropertyKeyItem)_KeyItems[index]);
		}

        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
		public DocumentPropertyKeyItem GetPropertyKeyItem( int index )
		{
			return (DocumentPropertyKeyItem) _KeyItems[index];
		}

        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
		public PropertyName GetPropertyName( Guid propertyNameId )
		{
			// Returns the first match in list order, or null if no item has that id.
			foreach( DocumentPropertyKeyItem keyItem in _KeyItems )
			{
				if( keyItem.PropertyName.PropertyNameId == propertyNameId )
					return keyItem.PropertyName;
			}

			return null;
		}

        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
		public void GetPropertyInfo( int index, out string name, out DocumentDataType dataType )
		{
			DocumentPropertyKeyItem keyItem = (DocumentPropertyKeyItem)_KeyItems[index];
			name = keyItem.Name;
			dataType = keyItem.Type;
		}

        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
		public DocumentDataType GetPropertyDataType( string name )
		{
			int index = _NameIndexMap[name];
			return ((DocumentPropertyKeyItem)_KeyItems[index]).Type;
		}

        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
		public IEnumerable<string> GetPropertySelectListItems( string name )
		{
			int index = _NameIndexMap[name];
			return ((DocumentPropertyKeyItem)_KeyItems[index]).SelectListItems;
		}

        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
		public string GetPropertySelectListText( string name )
		{
			int index = _NameIndexMap[name];
			return ((DocumentPropertyKeyItem)_KeyItems[index]).SelectListText;
		}

        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
		public void SetPropertySelectListText( string name, string text )
		{
			int index = _NameIndexMap[name];
			((DocumentPropertyKeyItem)_KeyItems[index]).SelectListText = text;
			OnChanged( EventArgs.Empty );
		}

        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
		public void RenameProperty( string oldName, string newName )
		{
			int index = _NameIndexMap[oldName];
			((DocumentPropertyKeyItem)_KeyItems[index]).PropertyName.Name = newName;
			_NameIndexMap.Remove( oldName );
			ResetNameIndexMap( 0 );
			OnChanged( EventArgs.Empty );
		}

        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
		public override void CommitObjectData()
		{
			// The list is registered with the context before it is filled, and items are saved in
			// list order so loading restores the same order.
			OrderedList keyItemsList = new OrderedList();
			AssociatedContext.SaveEntry( "propertykey-items", keyItemsList );

			foreach( DocumentPropertyKeyItem keyItem in _KeyItems )
			{
				keyItemsList.SaveEntry( new InternalObjectReference(keyItem) );
			}

			KeyedDictionary nameIndexMap = new KeyedDictionary();
			AssociatedContext.SaveEntry( "name-index", nameIndexMap );
			foreach( DocumentPropertyKeyItem keyItem in _KeyItems )
			{
				// A name is written only if the map has an entry for it, and its index is stored
				// as a Scalar under that name.
				if( _NameIndexMap.ContainsKey( keyItem.Name ) )
				{
					int index = _NameIndexMap[keyItem.Name];
					nameIndexMap.SaveEntry( keyItem.Name, new Scalar(index) );
				}
			}
		}

        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
		public override void LoadObjectData()
		{
			OrderedList keyItemsList = (OrderedList)AssociatedContext.GetEntry( "propertykey-items" );
			foreach( ObjectReference keyItemReference in keyItemsList )
			{
				// Items are appended in the saved order, so their positions match the saved
				// name-index values.
				_KeyItems.Add( keyItemReference.ReferredObject );
			}

			KeyedDictionary nameIndexMap = (KeyedDictionary)AssociatedContext.GetEntry("name-index");
			foreach( Keyable nameKey in nameIndexMap.Keys )
			{
				int index = (int)((Scalar)nameIndexMap.GetEntry(nameKey)).Value;
				// Each key is a Scalar whose value, turned into a string, gives back the property
				// name.
				_NameIndexMap[((Scalar)nameKey).Value.ToString()] = index;
			}
		}
}
}
