/*
 * Keeps two Hashtables of Style objects: default styles keyed by a type name and custom styles
 * keyed by style name. Adding or removing a custom style raises an event.
 * SetDefaultAndCustomStyles replaces both tables at once, CommitObjectData writes each table as a
 * KeyedDictionary of object references, and LoadObjectData reads the entries back into the current
 * tables. Lookups of unknown keys return null because the Hashtable indexer does.
 */
namespace Quaratia.Legacy.Version3_1.DocumentModel {

	using System;
	using System.Collections;
	using Quaratia.Legacy.Version3_1.DocumentModel.Saving;

	internal class StyleSheet : PersistableObject {
        /// <summary>
        /// Keyed by a diagram object's TypeName, as GetDefaultStyle(DiagramObject) shows.
        /// </summary>
        private Hashtable _DefaultStyles = new Hashtable();
        private Hashtable _CustomStyles = new Hashtable();

        public event StyleEventHandler CustomStylesAdded;
        public event StyleEventHandler CustomStylesRemoved;

		public StyleSheet( PersistableDocument parentDocument ) : base( parentDocument ) {
			this.InitDefaultStyles();
		}

		public StyleSheet( PersistableDocument doc, Guid id ) : base( doc, id ) {}

        private void InitDefaultStyles() {
        }


        #region Public Accessor Methods

		[System.Runtime.InteropServices.ComVisibleAttribute(true)]
		public Style GetDefaultStyle( string typeName ) {
			return ( Style ) this._DefaultStyles[ typeName ];
		}

		[System.Runtime.InteropServices.ComVisibleAttribute(true)]
		public Style GetDefaultStyle( DiagramObject obj ) {
			return this.GetDefaultStyle( obj.TypeName );
		}

		[System.Runtime.InteropServices.ComVisibleAttribute(true)]
		public Style GetCustomStyle( string styleName ) {
			return ( Style ) this._CustomStyles[ styleName ];
		}

		[System.Runtime.InteropServices.ComVisibleAttribute(true)]
		public Style[] CustomStyles {
			[System.Runtime.InteropServices.ComVisibleAttribute(true)]
			get {
				// Returns a new array in the Hashtable's own order; changing the array does not
				// change the sheet.
				ArrayList l = new ArrayList( this._CustomStyles.Values );

				return ( Style[] ) l.ToArray( typeof( Style ) );
			}
		}

		[System.Runtime.InteropServices.ComVisibleAttribute(true)]
		public Style[] DefaultStyles {
			[System.Runtime.InteropServices.ComVisibleAttribute(true)]
			get {
				ArrayList l = new ArrayList( this._DefaultStyles.Values );

				return ( Style[] ) l.ToArray( typeof( Style ) );
			}
		}

		[System.Runtime.InteropServices.ComVisibleAttribute(true)]
		public bool IsValidCustomStyleName( string name, out string reason ) {
			// Only rejects names that are already used; an empty name is accepted, and a null name
			// makes ContainsKey throw ArgumentNullException.
			if( !this._CustomStyles.ContainsKey( name ) ) {
				reason = "";

				return true;
			}
			
			reason = "That style name has already been used.";

			return false;
		}

		[System.Runtime.InteropServices.ComVisibleAttribute(true)]
		public void AddCustomStyle( string styleName, Style s ) {
			// Renames the style to its key. Hashtable.Add throws ArgumentException on a duplicate
			// name, so check IsValidCustomStyleName first; on that throw no event is raised.
			s.Name = styleName;

			this._CustomStyles.Add( styleName, s );

            this.OnCustomStylesAdded( new StyleEventArgs( s ) );
		}

		[System.Runtime.InteropServices.ComVisibleAttribute(true)]
		public void RemoveCustomStyle( string styleName ) {
			// For an unknown name s is null, Remove does nothing, and the event is still raised
			// carrying null.
			Style s = ( Style ) this._CustomStyles[ styleName ];

			this._CustomStyles.Remove( styleName );

            this.OnCustomStylesRemoved( new StyleEventArgs( s ) );
		}

		[System.Runtime.InteropServices.ComVisibleAttribute(true)]
		public String[] CustomStyleNames {
			[System.Runtime.InteropServices.ComVisibleAttribute(true)]
			get {
				// Sized from Count and filled in Hashtable key order.
				String[] names = new String[ this._CustomStyles.Count ];

                int i = 0;

                foreach( String s in this._CustomStyles.Keys )
                    names[ i++ ] = s;

                return names;
			}
		}

		protected virtual void OnCustomStylesAdded( StyleEventArgs e ) {
			if (CustomStylesAdded != null)
				CustomStylesAdded(this, e);
		}

		protected virtual void OnCustomStylesRemoved( StyleEventArgs e ) {
			if (CustomStylesRemoved != null)
				CustomStylesRemoved(this, e);
		}

        #endregion


        #region Public Properties

		[System.Runtime.InteropServices.ComVisibleAttribute(true)]
		public override string TypeName {
			[System.Runtime.InteropServices.ComVisibleAttribute(true)]
			get {
				return "Quaratia:StyleSheet";
			}
		}

        #endregion

        #region Public Style Methods

		[System.Runtime.InteropServices.ComVisibleAttribute(true)]
		public void SetDefaultAndCustomStyles( Hashtable defaultStyles, Hashtable customStyles ) {
			Hashtable ret = new Hashtable();
			foreach( DictionaryEntry entry in defaultStyles ) {
				// Every key must be a string or this cast throws; entries with empty names are
				// dropped and each kept style is renamed to its key.
				String name = ( String ) entry.Key;
				Style s = ( Style ) entry.Value;

				//Only add styles with names.
				if( name.Length > 0 ) {
					s.Name = name;
					ret.Add( name, s );
				}
			}

			this._DefaultStyles = ret;
			// Custom styles are taken as given without renaming, and the caller's Hashtable itself
			// becomes the sheet's table.
			this._CustomStyles = customStyles;
		}

		#endregion

		#region Save/Load methods
		[System.Runtime.InteropServices.ComVisibleAttribute(true)]
		public override void CommitObjectData() {
			KeyedDictionary kd = new KeyedDictionary( this.AssociatedContext.DocumentContext );
			
			this.AssociatedContext.SaveEntry( "custom-styles", kd );

			foreach( string key in this._CustomStyles.Keys )
				kd.SaveEntry( key, new ObjectReference( ( Style ) this._CustomStyles[ key ], this.AssociatedContext.DocumentContext ) );

            KeyedDictionary kd2 = new KeyedDictionary( this.AssociatedContext.DocumentContext );

            this.AssociatedContext.SaveEntry( "default-styles", kd2 );

            foreach( string key in this._DefaultStyles.Keys )
                kd2.SaveEntry( key, new ObjectReference( ( Style ) this._DefaultStyles[ key ], this.AssociatedContext.DocumentContext ) );

            // An empty name entry is written alongside the two dictionaries.
            this.AssociatedContext.SaveEntry( "name", new Scalar( "", this.AssociatedContext.DocumentContext ) );
		}

		[System.Runtime.InteropServices.ComVisibleAttribute(true)]
		public override void LoadObjectData() {
			KeyedDictionary kd = ( KeyedDictionary ) this.AssociatedContext.GetEntry( "custom-styles" );

			// Keys are stored as Scalars whose Value is the style name; entries are merged into
			// the existing table, which starts empty for a sheet built with the loading
			// constructor.
			foreach( Scalar key in kd.Keys ) {
				string styleName = ( string ) key.Value;
				ObjectReference or = kd.GetEntry( key ) as ObjectReference;

				this._CustomStyles[ styleName ] = or.ReferredObject;
			}

			KeyedDictionary kd2 = ( KeyedDictionary ) this.AssociatedContext.GetEntry( "default-styles" );

			// Same scheme for default styles, with each value cast to Style before it is stored.
			foreach( Scalar key2 in kd2.Keys ) {
				string styleName = ( string ) key2.Value;
				ObjectReference or2 = kd2.GetEntry( key2 ) as ObjectReference;

				Style s = ( Style ) or2.ReferredObject;
				this._DefaultStyles[ styleName ] = s;
			}
		}

		#endregion
	}
}
