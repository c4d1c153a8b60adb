/*
 * Keeps an ordered, persistable set of named and typed properties for one document object type,
 * and defines the event data sent when one is removed. Items sit in _KeyItems in order, and
 * _NameIndexMap maps each name to its position. Every insert, removal or move therefore re-syncs
 * the map with ResetNameIndexMap, starting from the first shifted position. Editing methods raise
 * Changed, and deleting also raises PropertyDeleted. CommitObjectData and LoadObjectData save and
 * restore the type name, the item list and the map as separate entries.
 */
using System;
using System.Collections;

using Quaratia.Legacy.Version3_1.DocumentModel.Saving;

namespace Quaratia.Legacy.Version3_1.DocumentModel
{
	/// <summary>
	/// Carries the name and data type of a property removed by DocumentPropertyKey.DeleteProperty
	/// to PropertyDeleted handlers.
	/// </summary>
	internal class PropertyDeletedEventArgs : EventArgs
	{
		#region Values...

		private string _DeletedPropertyName;
		private DocumentDataType _DeletedPropertyType;

		#endregion

		#region Constructors

        public PropertyDeletedEventArgs(
			string propertyName,
			DocumentDataType type )
		{
			_DeletedPropertyName = propertyName;
			_DeletedPropertyType = type;
		}

		#endregion

		#region Public Properties...

		[System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public string DeletedPropertyName
		{
			get { return _DeletedPropertyName; }
		}

		[System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public DocumentDataType DeletedPropertyType
		{
			get { return _DeletedPropertyType; }
		}

		#endregion
	}

	internal class DocumentPropertyKey : PersistableObject
	{
		#region Constructors

        public DocumentPropertyKey(
			PersistableDocument doc,
			string typeName)
			: base(doc)
		{
			// The Guid constructor leaves this unset; LoadObjectData fills it from the saved
			// entry.
			_DocumentObjectTypeName = typeName;
		}

        public DocumentPropertyKey( PersistableDocument doc, Guid id ) : base( doc, id )
		{
		}

		#endregion

		#region Key Type

		[System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public string DocumentObjectTypeName
		{
			get { return _DocumentObjectTypeName; }
		}

		string _DocumentObjectTypeName;

		#endregion
		#region PersistableObject Overrides...

		[System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public override string TypeName { get { return "Quaratia:PropertyKey"; } }
		
		#endregion
		#region Key Information

		[System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public DocumentPropertyKey Copy( PersistableDocument newDoc )
		{
			DocumentPropertyKey clone = (DocumentPropertyKey) this.CopyToDocument(newDoc);
			// The clone gets its own lists and no Changed or PropertyDeleted handlers, so editing it
			// never notifies anyone listening to this key.
			clone.Changed = null;
			clone.PropertyDeleted = null;
			clone._DocumentObjectTypeName = this._DocumentObjectTypeName;
			clone._KeyItems = new ArrayList();
			clone._NameIndexMap = new Hashtable();
			// Items are rebuilt through the clone's AddProperty, so only each item's name, type
			// and SelectListText carry over, and the clone's index map is built along the way.
			foreach ( DocumentPropertyKeyItem oldItem in this._KeyItems )
			{
				DocumentPropertyKeyItem newItem = clone.AddProperty(oldItem.Name,oldItem.Type);
				if ( newItem != null )
				{
					newItem.SelectListText = oldItem.SelectListText;
				}
			}
			return clone;
		}

		[System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public DocumentPropertyKeyItem AddProperty( string name, DocumentDataType type )
		{
			// Check for existing property with same name.
			foreach ( DocumentPropertyKeyItem aKeyItem in  this._KeyItems )
			{
				// Names compare exactly and case-sensitively. A duplicate returns null without
				// changing the list or raising Changed.
				if ( aKeyItem.Name.Equals(name) )
					return null;
			}

			DocumentPropertyKeyItem newItem = new DocumentPropertyKeyItem(this.ContainingDocument, name, type );
			// ArrayList.Add returns the new item's position, which is the last index, so no other
			// map entry needs updating.
			int newIndex = this._KeyItems.Add(newItem);
			this._NameIndexMap[name] = newIndex;
			this.OnChanged(EventArgs.Empty);
			return newItem;
		}

		[System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public void MoveProperty( string name, int delta )
		{
			// The name must be mapped, or unboxing the missing entry throws. Example with [a, b,
			// c, d]: moving d by -2 gives [a, d, b, c] and reindexes from 1, while moving a by +2
			// gives [b, c, a, d] and reindexes from 0. A zero delta, or one that would leave the
			// list, changes nothing but still raises Changed.
			int oldIndex = (int) this._NameIndexMap[ name ];
			if ( ( delta < 0) && ( (oldIndex+delta) >= 0 ) )
			{
				DocumentPropertyKeyItem itemToMove = (DocumentPropertyKeyItem) this._KeyItems[ oldIndex ];
				this._KeyItems.RemoveAt(oldIndex);
				this._KeyItems.Insert( oldIndex+delta, itemToMove );
				this.ResetNameIndexMap( oldIndex+delta );
			}
			else if ( ( delta > 0) && ( (oldIndex+delta) < this._KeyItems.Count ) )
			{
				DocumentPropertyKeyItem itemToMove = (DocumentPropertyKeyItem) this._KeyItems[ oldIndex ];
				this._KeyItems.RemoveAt(oldIndex);
				this._KeyItems.Insert( oldIndex+delta, itemToMove );
				this.ResetNameIndexMap( oldIndex );
			}
			this.OnChanged(EventArgs.Empty);
		}

		/// <summary>
		/// Rewrites the map entry of every item from startIndex to the end. Callers pass the lowest
		/// position whose item shifted, since entries below it are still correct.
		/// </summary>
		private void ResetNameIndexMap( int startIndex )
		{
			for (int index = startIndex; index < this._KeyItems.Count; index++ )
			{
				DocumentPropertyKeyItem item = (DocumentPropertyKeyItem) _KeyItems[index];
				this._NameIndexMap[ item.Name ] = index;
			}
		}

		[System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public void DeleteProperty( string name )
		{
			// Listeners receive Changed from the index overload and then once more here.
			int index = (int) this._NameIndexMap[name];
			this.DeleteProperty(index);
			this.OnChanged(EventArgs.Empty);
		}

		[System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public void DeleteProperty( int index )
		{
			// Later items shift down one place, so the deleted name is dropped and the map is
			// rebuilt from index onward. PropertyDeleted fires before Changed.
			DocumentPropertyKeyItem item = (DocumentPropertyKeyItem) this._KeyItems[index];
			this._KeyItems.RemoveAt(index);
			this._NameIndexMap.Remove(item.Name);
			this.ResetNameIndexMap(index);
			if ( this.PropertyDeleted != null )
			{
				this.PropertyDeleted(this, new PropertyDeletedEventArgs( item.Name, item.Type ));
			}
			this.OnChanged(EventArgs.Empty);
		}

		[System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public bool IsPropertyDefined( string name )
		{
			// An unknown name gives -1 and so false. A mapped index is also checked against the
			// list length.
			int index = this.GetPropertyIndex(name);
			if ( index < 0)
				return false;
			else
				return this._KeyItems.Count > index;
		}

		[System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public int GetPropertyIndex( string name )
		{
			// Hashtable returns null for a missing key, so an unknown name yields -1 here. The
			// other name-based methods cast the entry directly and throw instead.
			object index = this._NameIndexMap[name];
			if ( index != null )
				return (int) index;
			else
				return -1;
		}

		[System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public void ReorderProperty(string name, int newIndex)
		{
			int oldIndex = (int) this._NameIndexMap[name];
			this.ReorderProperty(oldIndex, newIndex );
			this.OnChanged(EventArgs.Empty);
		}

		[System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public void ReorderProperty(int oldIndex, int newIndex)
		{
			// newIndex is a position in the list after removal, so it must lie between 0 and Count
			// - 1. Example: [a, b, c] with (0, 2) gives [b, c, a]. The map is rebuilt from the
			// smaller index because every item between the two positions moved.
			DocumentPropertyKeyItem item = (DocumentPropertyKeyItem) this._KeyItems[oldIndex];
			this._KeyItems.RemoveAt(oldIndex);
			this._KeyItems.Insert(newIndex, item);
			this.ResetNameIndexMap( Math.Min(oldIndex, newIndex) );
			this.OnChanged(EventArgs.Empty);
		}

		[System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public string[] KeyNames
		{
			get
			{
				// Both name arrays are new, in list order, and replacing their elements does not
				// change the key.
				string[] result = new string [ this._KeyItems.Count ];
				for( int index = 0; index < result.Length; index++ )
				{
					result[index] = ((DocumentPropertyKeyItem) _KeyItems[index]).Name;
				}
				return result;
			}
		}

		[System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public PropertyName[] PropertyNames
		{
			get
			{
				PropertyName[] result = new PropertyName[ this._KeyItems.Count ];
				for( int index = 0; index < result.Length; index++ )
				{
					result[index] = ((DocumentPropertyKeyItem) _KeyItems[index]).PropertyName;
				}
				return result;
			}
		}

		[System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public int PropertyCount { get { return this._KeyItems.Count; } }
		
		[System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public PropertyName GetPropertyName( string name )
		{
			// This and the lookups below require the name to be mapped; an unknown name throws
			// when the missing entry is unboxed.
			int index = (int) this._NameIndexMap[name];
			return ((DocumentPropertyKeyItem) this._KeyItems[index]).PropertyName;

		}

		[System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public void GetPropertyInfo(int index, out string name, out DocumentDataType dataType)
		{
			DocumentPropertyKeyItem kv = (DocumentPropertyKeyItem) this._KeyItems[index];
			name = kv.Name;
			dataType = kv.Type;
		}

		[System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public DocumentDataType GetPropertyDataType(string name)
		{
			int index = (int) this._NameIndexMap[name];
			return (( DocumentPropertyKeyItem) this._KeyItems[index] ).Type;
		}

		[System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public string[] GetPropertySelectListItems(string name)
		{
			int index = (int) this._NameIndexMap[name];
			return (( DocumentPropertyKeyItem) this._KeyItems[index] ).SelectListItems;
		}

		[System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public string GetPropertySelectListText(string name)
		{
			int index = (int) this._NameIndexMap[name];
			return (( DocumentPropertyKeyItem) this._KeyItems[index] ).SelectListText;
		}

		[System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public void SetPropertySelectListText(string name, string text)
		{
			int index = (int) this._NameIndexMap[name];
			(( DocumentPropertyKeyItem) this._KeyItems[index] ).SelectListText = text;
			this.OnChanged(EventArgs.Empty);
		}

		[System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public void RenameProperty(string oldName, string newName)
		{
			// The item keeps its position. The old name is dropped and every map entry is
			// rewritten from the items' Name values.
			int index = (int) this._NameIndexMap[oldName];
			(( DocumentPropertyKeyItem) this._KeyItems[index] ).PropertyName.Name = newName;
			this._NameIndexMap.Remove(oldName);
			this.ResetNameIndexMap(0);
			this.OnChanged(EventArgs.Empty);
		}

		#endregion

		#region Events...

        public event PropertyDeletedEventHandler PropertyDeleted;

        public event EventHandler Changed;

		/// <summary>
		/// Raised by every method that edits the list, names or select-list text, including a
		/// MoveProperty that moved nothing.
		/// </summary>
		private void OnChanged( EventArgs e )
		{
			if ( this.Changed != null )
				Changed(this, e);
		}

		#endregion
		#region Contained Values...
		
		/// <summary>
		/// _KeyItems holds DocumentPropertyKeyItem objects in key order, and _NameIndexMap maps
		/// each item's name to its boxed position there. The two must agree after every change.
		/// </summary>
		ArrayList _KeyItems = new ArrayList();
		Hashtable _NameIndexMap = new Hashtable();

		#endregion

		#region Save and Load

		[System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public override void CommitObjectData()
		{
			// Writes three entries: the object type name, an ordered list of references to the
			// items, and the name-to-index map as integer scalars keyed by name.
			this.AssociatedContext.SaveEntry( "propertykey-type" ,
				new Scalar( _DocumentObjectTypeName, this.AssociatedContext.DocumentContext ) );
			OrderedList itemList = new OrderedList(this.AssociatedContext.DocumentContext);
			this.AssociatedContext.SaveEntry( "propertykey-items", itemList );
			foreach ( DocumentPropertyKeyItem item in _KeyItems )
			{
				itemList.SaveEntry( new ObjectReference((PersistableObject) item, this.AssociatedContext.DocumentContext) );
			}

			KeyedDictionary nameIndexDict = new KeyedDictionary(this.AssociatedContext.DocumentContext);
			this.AssociatedContext.SaveEntry( "name-index", nameIndexDict );
			foreach ( DocumentPropertyKeyItem item in _KeyItems)
			{
				nameIndexDict.SaveEntry( item.Name, 
					new Scalar( ScalarType.Integer, _NameIndexMap[item.Name].ToString(), this.AssociatedContext.DocumentContext ) );
			}
		}

		[System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public override void LoadObjectData()
		{
			_DocumentObjectTypeName = (string) ((Scalar) this.AssociatedContext.GetEntry( "propertykey-type" )).Value;
			// Items are appended in saved order, and the map is read back as stored rather than
			// rebuilt, so the saved indexes must match the saved list order.
			OrderedList itemList = (OrderedList) this.AssociatedContext.GetEntry( "propertykey-items" );
			foreach ( ObjectReference itemRef in itemList.Entries )
			{
				_KeyItems.Add( (DocumentPropertyKeyItem) itemRef.ReferredObject );
			}

			KeyedDictionary nameIndexDict = (KeyedDictionary) this.AssociatedContext.GetEntry("name-index");
			foreach ( Keyable nameKey in nameIndexDict.Keys )
			{
				_NameIndexMap[ ((Scalar) nameKey).Value ] = (int) ((Scalar) nameIndexDict.GetEntry(nameKey)).Value;
			}

		}

		#endregion

	}
}
