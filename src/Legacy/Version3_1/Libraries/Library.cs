/*
 * Keeps a named collection of library elements in two parallel stores: an ordered list for
 * enumeration and a name-keyed table for lookup. Adding an element gives it a generated name if it
 * has none, rejects a name already in use, makes this library its parent and listens for its
 * renames. A rename moves the element to its new key in the table. Saving writes the name, the
 * ordered element references and the name-to-element pairs, and loading rebuilds both stores from
 * those entries and re-attaches the rename handler.
 */
#region Using Directives

using System;
using System.Collections;
using System.Runtime.InteropServices;
using Quaratia.Legacy.Version3_1.DocumentModel;
using Quaratia.Legacy.Version3_1.DocumentModel.Saving;
#endregion

namespace Quaratia.Legacy.Version3_1.Libraries {
	internal class Library : PersistableObject {

		#region Variables

		private string _Name = "";

		/// <summary>
		/// Keeps elements in the order they were added; Elements and the Has/DiagramIsInReference
		/// scans read from it.
		/// </summary>
		private ArrayList _LibraryElements = new ArrayList();
		/// <summary>
		/// Index from element name to element, kept in step with the ordered list by add, remove
		/// and rename.
		/// </summary>
		private Hashtable _Elements = new Hashtable();
		#endregion

		#region Events

		public event ElementEventHandler ElementAdded;
		public event ElementEventHandler ElementRenamed;
		public event ElementEventHandler ElementRemoved;

		#endregion

		#region Event Invokers

		private void OnElementAdded( ElementEventArgs e )
		{
			if( ElementAdded != null ) ElementAdded( this, e );
		}

		private void OnElementRenamed( ElementEventArgs e )
		{
			if( ElementRenamed != null ) ElementRenamed( this, e );
		}

		private void OnElementRemoved( ElementEventArgs e )
		{
			if( ElementRemoved != null ) ElementRemoved( this, e );
		}

		#endregion

		#region Constructors

		public Library( PersistableDocument doc ) : base( doc ) { }
		public Library( PersistableDocument doc, Guid id ) : base( doc, id ) { }

		#endregion

		#region Predicates

		public string Name { 
			get {
				return _Name;
			}
			set {
				_Name = value;
			}
		}

		/// <summary>
		/// Substitutes 1, 2, 3 and so on into the format until the result is not a key. For
		/// example, with "New Element 1" already present, "New Element {0}" yields "New Element 2".
		/// </summary>
		public string GetUniqueUnusedName( string format ) {
			int i = 1;
			while( true ) {
				string ret = string.Format( format, i );


				if( !IsNameCollision( ret, _Elements ) ) return ret;

				i++;
			}

		}

		private bool IsNameCollision( string newID, Hashtable ht ) {
			return ht.ContainsKey( newID );
		}

		///<summary> Adds an object to the library.</summary>
		public virtual void AddElement( ILibraryElement el ) {
			// A null or empty name gets a generated one. A supplied name that is already a key
			// throws before either store changes.
			if( el.Name == null || el.Name.Length==0 ) {
				el.Name = GetUniqueUnusedName( "New Element {0}" );
			} else {
				if( IsNameCollision( el.Name, _Elements ) ) {
					throw new InvalidOperationException( "You cannot have two elements with the same name." );
				}
			}
			_Elements.Add( el.Name, el );
			_LibraryElements.Add( el );
			el.ParentLibrary = this;
			// Without this subscription a rename would leave the element under its old key in the
			// table.
			el.Renamed+=new EventHandler( LibraryElement_Renamed );
			OnElementAdded( new ElementEventArgs( el ) );
		}

		/// <summary>
		/// The old name is no longer available from the element, so the old key is found by
		/// matching values. The break is needed because the table is changed while its keys are
		/// being enumerated. If the new name already belongs to another key, Hashtable.Add throws.
		/// </summary>
		private void LibraryElement_Renamed( object sender, EventArgs e ) {
			LibraryElement el = (LibraryElement)sender;
			foreach( string s in _Elements.Keys ) {
				if( _Elements[ s ].Equals( el ) ) {
					_Elements.Remove( s );
					_Elements.Add( el.Name, el );
					break;
				}
			}
			if( ElementRenamed!=null )
				ElementRenamed( this, new ElementEventArgs( el ) );
		}

		///<summary> Adds a whole range of library elements.</summary>
		public virtual void AddRange( ILibraryElement[] el ) {
			foreach( ILibraryElement element in el )
				AddElement( element );
		}

		///<summary> Removes a library element from the library.</summary>
		public virtual void RemoveElement( ILibraryElement el ) {
			// Uses the element's current name as the key and its identity for the list.
			_Elements.Remove( el.Name );
			_LibraryElements.Remove( el );
			OnElementRemoved( new ElementEventArgs( el ) );
		}

		public bool HasLibraryElement( string name ) {
			return _Elements.ContainsKey( name );
		}

		/// <summary>
		/// Linear scan over reference elements only, comparing the diagram of each contained
		/// reference.
		/// </summary>
		public bool DiagramIsInReference( Diagram d ) {
			foreach( ILibraryElement e in _LibraryElements ) {
				if( e is ReferenceLibraryElement ) {
					ReferenceLibraryElement rle = (ReferenceLibraryElement)e;
					if( rle.ContainedReference.Diagram == d ) return true;
				}
			}
			return false;
		}

		public bool HasTemplate( Template t ) {
			foreach( ILibraryElement e in _LibraryElements ) {
				if( e is TemplateLibraryElement ) {
					TemplateLibraryElement rle = (TemplateLibraryElement)e;
					if( rle.ContainedTemplate == t ) return true;
				}
			}
			return false;
		}
		
		public bool HasReference( Reference r ) {
			foreach( ILibraryElement e in _LibraryElements ) {
				if( e is ReferenceLibraryElement ) {
					ReferenceLibraryElement rle = (ReferenceLibraryElement)e;
					if( rle.ContainedReference == r ) return true;
				}
			}
			return false;
		}
		#endregion

		#region Properties

		///<summary> Retrieves a bundle of library elements for enumeration.</summary>
		public ILibraryElement[] Elements{
			get
			{
				// Copies the list into a new array, so changes to the returned array leave the
				// library untouched.
				return (ILibraryElement[])_LibraryElements.ToArray( typeof( ILibraryElement ) );
			}
		}

		///<summary> Retrieves a given element, by name.</summary>
		public ILibraryElement GetLibraryElement( string name ) {
			return (ILibraryElement)_Elements[ name ];
		}

		#endregion

		#region Persistable Object Interface

		public override string TypeName
		{
			get
			{
				return "Quaratia:Library";
			}
		}

		/// <summary>
		/// Writes three entries, "name", "library-elements" and "elements", whose keys must match
		/// those read in LoadObjectData.
		/// </summary>
		public override void CommitObjectData() {
			AssociatedContext.SaveEntry( 
				"name", new Scalar( _Name, AssociatedContext.DocumentContext ) );
			OrderedList libElements = new OrderedList( AssociatedContext.DocumentContext );
			AssociatedContext.SaveEntry( "library-elements", libElements );
			foreach( LibraryElement le in _LibraryElements )
				libElements.SaveEntry( new ObjectReference( le, AssociatedContext.DocumentContext ) );
			
			KeyedDictionary elements = new KeyedDictionary( AssociatedContext.DocumentContext );
			AssociatedContext.SaveEntry( "elements", elements );
			// Saves each name key alongside a reference to its element.
			foreach( string s in _Elements.Keys ) {
				elements.SaveEntry( 
					new Scalar( s, AssociatedContext.DocumentContext ),
					new ObjectReference( (LibraryElement)_Elements[ s ], AssociatedContext.DocumentContext ) );
			}
		}

		/// <summary>
		/// Rebuilds the list in saved order, then sets each element's parent and subscribes to its
		/// renames as AddElement does, without raising ElementAdded.
		/// </summary>
		public override void LoadObjectData() {
			_Name = (string)((Scalar)AssociatedContext.GetEntry( "name" )).Value;
			OrderedList libElements = (OrderedList)AssociatedContext.GetEntry( "library-elements" );
			foreach( ObjectReference e in libElements.Entries ) {
				ILibraryElement le = (ILibraryElement)e.ReferredObject;
				_LibraryElements.Add( le );
				le.ParentLibrary = this;
				le.Renamed+=new EventHandler( LibraryElement_Renamed );
			}
			KeyedDictionary elements = (KeyedDictionary)AssociatedContext.GetEntry( "elements" );
			foreach( Keyable s in elements.Keys ) {
				// Indexer assignment replaces a repeated key instead of throwing as Add would.
				_Elements[ (string)((Scalar)s).Value ] = (ILibraryElement)((ObjectReference)elements.GetEntry(s)).ReferredObject;
			}
		}

		#endregion
	}
}
