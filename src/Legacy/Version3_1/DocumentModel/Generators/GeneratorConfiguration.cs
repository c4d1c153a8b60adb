/*
 * Saves a generator configuration by writing an empty name entry and two lookup tables that map
 * property name ids to their names. CommitObjectData rebuilds both tables from the document's
 * diagram object annotation field set and page fragment annotation field set. It stores each table
 * as a keyed dictionary entry in which the id string is the key and the name is a scalar value.
 * LoadObjectData reads nothing back.
 */
#region REFERENCES

using System;
using System.Windows.Forms;
using System.Collections;

using Quaratia.Legacy.Version3_1.DocumentModel.Saving;

using System.Runtime.InteropServices;
#endregion

namespace Quaratia.Legacy.Version3_1.DocumentModel.Generators
{
	internal class GeneratorConfiguration : PersistableObject
	{
		#region FIELDS

		/// <summary>
		/// Guid id to name text for annotation properties; this table is rebuilt on every commit
		/// and stays null until then.
		/// </summary>
		SortedList _AnnotationPropertyNameIdToNameText = null;
		SortedList _NotesPropertyNameIdToNameText = null;
		#endregion

		#region INITIALIZERS
		public GeneratorConfiguration(PersistableDocument doc) : base(doc) { }

        public GeneratorConfiguration(PersistableDocument doc, Guid id) : base(doc, id) { }
		#endregion

		#region FIELD ACCESSOR/MUTATORS
		[ComVisible(true)]
		public override string TypeName { get { return "Quaratia:GeneratorConfiguration"; } }


        [ComVisible(true)]
        public override void CommitObjectData() {
			this.AssociatedContext.SaveEntry("name", new Scalar("", this.AssociatedContext.DocumentContext));

			_AnnotationPropertyNameIdToNameText = new SortedList();
			_NotesPropertyNameIdToNameText = new SortedList();

			PropertyName[] propertyNames = this.ContainingDocument.DiagramObjectAnnotationFieldSet.PropertyKey.PropertyNames;
			// Assigning through the indexer overwrites the entry, so if two property names share
			// an id, the later name is kept.
			foreach (PropertyName propertyName in propertyNames) { _AnnotationPropertyNameIdToNameText[propertyName.PropertyNameId] = propertyName.Name; }
			
			KeyedDictionary entrySources = new KeyedDictionary(this.AssociatedContext.DocumentContext);
			this.AssociatedContext.SaveEntry("annotation-property-name-id-to-name-text", entrySources);
			// SortedList returns its keys in sorted Guid order, so the entries are saved in that
			// order and not in field set order.
			foreach (Guid id in _AnnotationPropertyNameIdToNameText.Keys) {
				entrySources.SaveEntry(id.ToString(), new Scalar(_AnnotationPropertyNameIdToNameText[id].ToString(), this.AssociatedContext.DocumentContext));
			}

			propertyNames = this.ContainingDocument.PageFragmentAnnotationFieldSet.PropertyKey.PropertyNames;
			foreach (PropertyName propertyName in propertyNames) { _NotesPropertyNameIdToNameText[propertyName.PropertyNameId] = propertyName.Name; }
			
			entrySources = new KeyedDictionary(this.AssociatedContext.DocumentContext);
			this.AssociatedContext.SaveEntry("notes-property-name-id-to-name-text", entrySources);
			foreach (Guid id in _NotesPropertyNameIdToNameText.Keys) {
				entrySources.SaveEntry(id.ToString(), new Scalar(_NotesPropertyNameIdToNameText[id].ToString(), this.AssociatedContext.DocumentContext));
			}
		}

        /// <summary>
        /// Neither table is restored here, so after a load both fields stay null until the next
        /// commit.
        /// </summary>
        [ComVisible(true)]
		public override void LoadObjectData() { }
		#endregion
	}
}
