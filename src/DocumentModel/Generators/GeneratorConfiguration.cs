/*
 * Keeps the package's generator settings for the annotation and notes property-name selection
 * lists. InitializeFields reconciles a caller's SelectObject list with the special fields plus the
 * document's property key names. Saving writes each list of selections along with id-to-name maps
 * taken from the document's current property names. Loading happens in two stages:
 * LoadAnnotationAndNotesPropertyNames stores the raw saved entries in private fields, and
 * CompleteLoadAnnotationAndNotesPropertyNames later resolves them against the document's property
 * keys, so the first call must come before the second. Documents saved at version 4.7 or later
 * also have their package type name updated once loading completes.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using Quaratia.DocumentModel.Saving;
using Quaratia.DocumentModel.SpecGen;

using Quaratia.Linq;
using System.Linq;

namespace Quaratia.DocumentModel.Generators {
	public class GeneratorConfiguration : PackageObject {

		public GeneratorConfiguration(PersistableDocument parentDocument) : base(parentDocument) { }
		public GeneratorConfiguration(Guid id, Guid packageId) : base(id, packageId) { }

		//Temporary Properties
		private string _TempProjectName = Quaratia.International.Local.GetString("Untitled");
		/// <summary>
		/// CommitObjectData writes only the base data, so this value lives only in memory and
		/// starts as the localized Untitled.
		/// </summary>
		public string TempProjectName {
			get { return _TempProjectName; }
			set { _TempProjectName = value; } 
		}

		public override string TypeName {
			get {
				return "Quaratia:GeneratorConfiguration";
			}
		}

		/// <summary>
		/// Set during LoadObjectData and read in OnLoadComplete, so the package info is changed
		/// only after the whole load has finished.
		/// </summary>
		private bool _ConvertPackageInfoTypeNames;

		public override void CommitObjectData() {
			base.CommitObjectData();
		}

		public override void LoadObjectData() {
			base.LoadObjectData();

			// Version comparison is component by component: 4.7 and 4.10 set the flag, while 4.6
			// does not.
			if(AssociatedContext.PackageContext.SavedVersion >= new Version( 4, 7 )) {
				_ConvertPackageInfoTypeNames = true;
			}
		}

		protected override void OnLoadComplete(EventArgs e) {
			base.OnLoadComplete(e);

			if(_ConvertPackageInfoTypeNames) {
				// When no package info exists for this package id, the type name update is
				// silently skipped.
				var packageInfo = ParentDocument.GetPackageInfo(PackageId);
				if(packageInfo != null)
					packageInfo.PackageTypeName = TypeName;
			}
		}

		/// <summary>
		/// Builds fieldsArray with the special field friendly names first and the property key
		/// names after them. For example, two special fields and three keys give a length of 5,
		/// with indices 0 and 1 special and 2 to 4 keys. If both sources are empty, the list is
		/// left exactly as passed in.
		/// </summary>
		public void InitializeFields(List<SelectObject> fieldsArrayList, DocumentPropertyKey propertyKey, IEnumerable<AnnotationTableSpecialField> specialFields) {
			#region FillInList

			var specialFieldStrings = specialFields.Select(field => field.GetFriendlyName()).ToList();

			int specialFieldsCount = specialFieldStrings.Count;
			var fieldsArray = new String[ propertyKey.KeyNames.Count() + specialFieldsCount ];

			for(int i = 0; i < specialFieldsCount; i++) {
				fieldsArray[i] = specialFieldStrings[i];
			}

			var propertyKeysToList = propertyKey.KeyNames.ToList();
			for(int i = specialFieldsCount; i < fieldsArray.Length; i++) {
				fieldsArray[i] = propertyKeysToList[i - specialFieldsCount];
			}

			// if we don't have user defined property names in document, annotation popup selection list is empty.
			// This occurs when we open the project created from HTML connector.
			if(fieldsArray.Length < 1) return;

			for(int i = 0; i < fieldsArray.Length; i++) {
				var fieldArrayString = fieldsArray[i];

				var found = false;
				foreach(SelectObject selectObject in fieldsArrayList) {
					if(selectObject.TextValue.Equals(fieldArrayString)) {
						found = true;
						break;
					}
				}
				if(!found) {
					// The index tells the two sources apart: positions from specialFieldsCount on
					// hold property key names. New entries are created with the selected flag
					// true, which is the same third argument CompleteLoadPropertyNames fills from
					// saved data.
					if (i >= specialFieldsCount) {
						fieldsArrayList.Add(new SelectObject(Owner, propertyKey.GetPropertyName(fieldArrayString), true));
					} else {
						fieldsArrayList.Add(new SelectObject(Owner, fieldArrayString.IdentToLabel(), true));
					}
				}
			}

			// Removes entries whose TextValue no longer matches any field name or repeats an earlier entry's, walking backwards
			// so RemoveAt does not shift unvisited items. It repeats until the list is no longer
			// than fieldsArray.
			while (true) {
				for (int i = fieldsArrayList.Count - 1; i >=0 ; i--) {
					var fieldsArrayListString = fieldsArrayList[i].TextValue;
					var found = false;
					foreach (var fieldArrayString in fieldsArray) {
						if (fieldArrayString.Equals(fieldsArrayListString)) {
							found = true;
							break;
						}
					}
					// Only the first entry with a given text survives. For list [A, B, A] and
					// fields [A, B]: i=2 finds an earlier A and is removed, then i=1 and i=0 are
					// kept, leaving [A, B].
					for (int j = 0; found && j < i; j++) {
						if (fieldsArrayList[j].TextValue.Equals(fieldsArrayListString))
							found = false;
					}
					if(!found)
						fieldsArrayList.RemoveAt(i);
				}

				// After one pass every kept entry has a distinct text found in fieldsArray, so the
				// count cannot exceed fieldsArray.Length and the loop ends there.
				if (fieldsArray.Length >= fieldsArrayList.Count)
					break;
			}

			#endregion
		}

		/// <summary>
		/// Each selection is saved as a dictionary holding element-type, then either the property
		/// name Guid or the special field's legacy name, then selected as the text of a bool, which
		/// CompleteLoadPropertyNames reads back with bool.Parse.
		/// </summary>
		public void CommitAnnotationAndNotesPropertyNames(IEnumerable<SelectObject> annotationPropertyNameSelectObjects, IEnumerable<SelectObject> notesPropertyNameSelectObjects) {
			#region Save annotation-property-names
			var annotationEntry = new OrderedList();
			AssociatedContext.SaveEntry("annotation-property-names", annotationEntry);
			foreach(var selectedObject in annotationPropertyNameSelectObjects) {
				//If this is a PropertyName
				var entryDict = new KeyedDictionary();
				annotationEntry.SaveEntry(entryDict);
				if(selectedObject.Object is PropertyName) {
					entryDict.SaveEntry("element-type", "PropertyNameId");
					entryDict.SaveEntry("property-name-id", ((PropertyName)selectedObject.Object).PropertyNameId.ToString());
				}else {
					entryDict.SaveEntry("element-type", "String");
					// Any object that is not a PropertyName is cast to string and converted from
					// its friendly name to its legacy name; loading reverses this with
					// GetEnumFromLegacyName and GetFriendlyName.
					entryDict.SaveEntry("element-string", ((string)selectedObject.Object).GetEnumFromFriendlyName().GetLegacyName());
				}
				entryDict.SaveEntry("selected", selectedObject.Selected.ToString());
			}
			#endregion

			#region Save notes-property-names
			var notesEntry = new OrderedList();
			AssociatedContext.SaveEntry("notes-property-names", notesEntry);
			foreach(var selectedObject in notesPropertyNameSelectObjects) {
				//If this is a PropertyName
				var entryDict = new KeyedDictionary();
				notesEntry.SaveEntry(entryDict);
				if (selectedObject.Object is PropertyName) {
					entryDict.SaveEntry("element-type", "PropertyNameId");
					entryDict.SaveEntry("property-name-id", ((PropertyName)selectedObject.Object).PropertyNameId.ToString());
				} else {
					entryDict.SaveEntry("element-type", "String");
					entryDict.SaveEntry("element-string", ((string)selectedObject.Object).GetEnumFromFriendlyName().GetLegacyName());
				}
				entryDict.SaveEntry("selected", selectedObject.Selected.ToString());
			}
			#endregion

			//Now we also save out an directory so that we can gracefully handle old property names.

			_AnnotationPropertyNameIdToNameText = new SortedList();
			// Both maps are rebuilt from the document's property names at every commit. When a
			// saved Guid no longer resolves, CompleteLoadPropertyNames can still find the property
			// by the name recorded here.
			_NotesPropertyNameIdToNameText = new SortedList();

			foreach(var propName in ParentDocument.DiagramObjectAnnotationFieldSet.PropertyKey.PropertyNames) {
				_AnnotationPropertyNameIdToNameText[propName.PropertyNameId] = propName.Name;
			}

			#region Save annotation-property-name-id-to-name-text
			var annotationPropertyNameIdToNameText = new KeyedDictionary();
			AssociatedContext.SaveEntry("annotation-property-name-id-to-name-text", annotationPropertyNameIdToNameText);

			foreach(var propId in _AnnotationPropertyNameIdToNameText.Keys) {
				// Guids are written as strings, and LoadAnnotationAndNotesPropertyNames parses
				// them back with new Guid.
				annotationPropertyNameIdToNameText.SaveEntry(((Guid)propId).ToString(),  _AnnotationPropertyNameIdToNameText[propId].ToString());
			}
			#endregion

			#region Fill in notes-property-name-id-to-name-text
			foreach (var propName in ParentDocument.PageFragmentAnnotationFieldSet.PropertyKey.PropertyNames) {
				_NotesPropertyNameIdToNameText[propName.PropertyNameId] = propName.Name;
			}
			#endregion

			#region Save notes-property-name-id-to-name-text
			// The variable is reused, but this is a new dictionary saved under the notes key.
			annotationPropertyNameIdToNameText = new KeyedDictionary();
			AssociatedContext.SaveEntry("notes-property-name-id-to-name-text", annotationPropertyNameIdToNameText);

			foreach (var propId in _NotesPropertyNameIdToNameText.Keys) {
				annotationPropertyNameIdToNameText.SaveEntry(propId.ToString(), _NotesPropertyNameIdToNameText[propId].ToString());
			}
			#endregion
		}

		/// <summary>
		/// The two lists are filled by LoadAnnotationAndNotesPropertyNames and consumed by
		/// CompleteLoadAnnotationAndNotesPropertyNames; the two maps are filled either by a commit
		/// or by a load.
		/// </summary>
		Saving.OrderedList _TempSavingAnnotationPropertyNames;
		Saving.OrderedList _TempSavingNotesPropertyNames;
		SortedList _AnnotationPropertyNameIdToNameText;
		SortedList _NotesPropertyNameIdToNameText;

		/// <summary>
		/// Until this runs, the temporary lists are null, so calling
		/// CompleteLoadAnnotationAndNotesPropertyNames first makes CompleteLoadPropertyNames
		/// iterate a null list and throw.
		/// </summary>
		public void LoadAnnotationAndNotesPropertyNames() {
			#region Load Annotation and Notes
			_TempSavingAnnotationPropertyNames = (Saving.OrderedList)AssociatedContext.GetEntry("annotation-property-names");
			_TempSavingNotesPropertyNames = (Saving.OrderedList)AssociatedContext.GetEntry("notes-property-names");
			#endregion

			#region Temporary Legacy Name to Guid Compatibility
			_AnnotationPropertyNameIdToNameText = new SortedList();
			var annotationPropertyNameIdToNameText = (Saving.KeyedDictionary)AssociatedContext.GetEntry("annotation-property-name-id-to-name-text");

			foreach(Keyable k in annotationPropertyNameIdToNameText.Keys) {
				// Each key is a scalar whose value text is a Guid string, matching how the commit
				// wrote it.
				_AnnotationPropertyNameIdToNameText[new Guid( ((Scalar)k).Value.ToString() )] = (string)( (Scalar)annotationPropertyNameIdToNameText.GetEntry(k) ).Value;
			}

			_NotesPropertyNameIdToNameText = new SortedList();
			var notesPropertyNameIdToNameText = (Saving.KeyedDictionary)AssociatedContext.GetEntry("notes-property-name-id-to-name-text");
			
			foreach(Keyable k in notesPropertyNameIdToNameText.Keys) {
				_NotesPropertyNameIdToNameText[new Guid(((Scalar)k).Value.ToString())] = (string)((Scalar)notesPropertyNameIdToNameText.GetEntry(k)).Value;
			}
			#endregion

		}

		/// <summary>
		/// Resolves each saved entry in order: first by Guid; if that fails, by the name recorded
		/// for that Guid, provided that name is still defined; otherwise the entry is dropped. For
		/// example, a saved Guid G recorded as Author still resolves when the current Author has a
		/// different Guid. String entries are always added, and the saved selected flag is carried
		/// over in every case.
		/// </summary>
		public void CompleteLoadPropertyNames(List<SelectObject> propertyNameSelectObjects, Saving.OrderedList tempPropertyNames, DocumentPropertyKey pk, SortedList propertyIdToName) {
			#region Complete Load Annotation
			foreach(KeyedDictionary kd in tempPropertyNames) {
				var selected = bool.Parse(((Scalar)kd.GetEntry("selected")).Value.ToString());
				var elementType = ( (Scalar)kd.GetEntry("element-type") ).Value.ToString(); 
				if(elementType.Equals("PropertyNameId")) {
					var propertyNameId = new Guid(((Scalar)kd.GetEntry("property-name-id")).Value.ToString());
					var pn = pk.GetPropertyName(propertyNameId);
					if(pn != null) {
						//We have a property name with the correct Guid
						var annotationNameSelectObject = new SelectObject(Owner, pn, selected);
						propertyNameSelectObjects.Add(annotationNameSelectObject);
					}
					else if(propertyIdToName.ContainsKey(propertyNameId)) {
						//We may have loaded from a legacy document
						var propName = propertyIdToName[propertyNameId].ToString();
						if(pk.IsPropertyDefined(propName)) {
							pn = pk.GetPropertyName(propName);
							var annotationNameSelectObject = new SelectObject(Owner, pn, selected);
							propertyNameSelectObjects.Add(annotationNameSelectObject);
						}
					}
				} else {
					var propertyNameString = ((Scalar)kd.GetEntry("element-string")).Value.ToString();
					var specialField = propertyNameString.GetEnumFromLegacyName();
					var selectObjectString = specialField.GetFriendlyName();
					var annotationNameSelectObject = new SelectObject(Owner, selectObjectString, selected);
					propertyNameSelectObjects.Add(annotationNameSelectObject);
				}
			}
			#endregion
		}

		/// <summary>
		/// Each list is resolved against the same field set its commit drew names from:
		/// diagram-object annotations for annotations and page fragments for notes.
		/// </summary>
		public void CompleteLoadAnnotationAndNotesPropertyNames(List<SelectObject> annotationPropertyNameSelectObjects, List<SelectObject> notesPropertyNameSelectObjects) {
			CompleteLoadPropertyNames(annotationPropertyNameSelectObjects, _TempSavingAnnotationPropertyNames, ParentDocument.DiagramObjectAnnotationFieldSet.PropertyKey, _AnnotationPropertyNameIdToNameText);
			CompleteLoadPropertyNames(notesPropertyNameSelectObjects, _TempSavingNotesPropertyNames, ParentDocument.PageFragmentAnnotationFieldSet.PropertyKey, _NotesPropertyNameIdToNameText);
		}
		
	}
}
