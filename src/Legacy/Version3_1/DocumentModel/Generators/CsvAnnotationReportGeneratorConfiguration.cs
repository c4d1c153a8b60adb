/*
 * Holds the settings of the CSV annotation report generator and stores them in the document's
 * persistence context. Two lists of selectable fields, one for page notes and one for object
 * annotations, are reconciled on every read of their properties. Each reconciliation merges a
 * fixed set of special names with the property key names of the current document's field sets.
 * CommitObjectData writes every setting under a string key, and LoadObjectData reads the same keys
 * back, so the two methods must change together.
 */
using System;
using System.Collections;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using System.Security.Permissions;
using System.Windows.Forms;
using Microsoft.Win32;
using Quaratia.Legacy.Version3_1.DocumentModel;
using Quaratia.Legacy.Version3_1.DocumentModel.Edit;
using Quaratia.Legacy.Version3_1.DocumentModel.Saving;
using Quaratia.Legacy.Version3_1.DocumentModel.Generators;

namespace Quaratia.Legacy.Version3_1.DocumentModel.Generators
{
	internal class CsvAnnotationReportGeneratorConfiguration : GeneratorConfiguration
	{
        /// <summary>
        /// Each setting pairs a private field, initialised to its default, with a COM-visible
        /// property. All booleans default to true except OptimizeScreenshot, and the lists start
        /// empty.
        /// </summary>
        private bool _GeneratePageReport = true; [ComVisible(true)] public bool GeneratePageReport { get { return _GeneratePageReport; } set { _GeneratePageReport = value; } }
        private string _PageReportPath = ""; [ComVisible(true)] public string PageReportPath { get { return _PageReportPath; } set { _PageReportPath = value; } }
        private bool _GenerateAllPages = true; [ComVisible(true)] public bool GenerateAllPages { get { return _GenerateAllPages; } set { _GenerateAllPages = value; } }
		/// <summary>
		/// Reading this property runs InitializePageIdsToGenerate before returning the list. The
		/// setter replaces the list object. Entries must be Guid values, because CommitObjectData
		/// and LoadObjectData cast each one to Guid.
		/// </summary>
		private ArrayList _PageIdsToGenerate = new ArrayList(); [ComVisible(true)] public ArrayList PageIdsToGenerate { get { InitializePageIdsToGenerate(); return _PageIdsToGenerate; } set { _PageIdsToGenerate = value; } }
		private bool _GenerateAllMasters = true; [ComVisible(true)] public bool GenerateAllMasters { get { return _GenerateAllMasters; } set { _GenerateAllMasters = value; } }
		private ArrayList _MasterIdsToGenerate  = new ArrayList(); [ComVisible(true)] public ArrayList MasterIdsToGenerate { get { return _MasterIdsToGenerate; } set { _MasterIdsToGenerate = value; } }
		private bool _OnlyGenerateUsedMasters = true; [ComVisible(true)] public bool OnlyGenerateUsedMasters { get { return _OnlyGenerateUsedMasters; } set { _OnlyGenerateUsedMasters = value; } }
		/// <summary>
		/// Every read calls InitializeNotesPropertyNames, so the returned list has just been
		/// reconciled with the page fragment annotation field set. Entries are SelectObject
		/// instances, which CommitObjectData relies on when it iterates them.
		/// </summary>
		private ArrayList _NotesPropertyNameSelectObjects = new ArrayList(); [ComVisible(true)] public ArrayList NotesPropertyNameSelectObjects { get { InitializeNotesPropertyNames(); return _NotesPropertyNameSelectObjects; } set { _NotesPropertyNameSelectObjects = value; } }
		private bool _ShowScreenshot = true; [ComVisible(true)] public bool ShowScreenshot { get { return _ShowScreenshot; } set { _ShowScreenshot = value; } }
		private string _ScreenshotHeaderText = "User Interface"; [ComVisible(true)] public string ScreenshotHeaderText { get { return _ScreenshotHeaderText; } set { _ScreenshotHeaderText = value; } }
		private bool _ShowFootnotesOnScreenshot = true; [ComVisible(true)] public bool ShowFootnotesOnScreenshot { get { return _ShowFootnotesOnScreenshot; } set { _ShowFootnotesOnScreenshot = value; } }
        private bool _OptimizeScreenshot = false; [ComVisible(true)] public bool OptimizeScreenshot { get { return _OptimizeScreenshot; } set { _OptimizeScreenshot = value; } }
		private bool _GenerateObjectReport = true; [ComVisible(true)] public bool GenerateObjectReport { get { return _GenerateObjectReport; } set { _GenerateObjectReport = value; } }
		private string _ObjectReportPath = ""; [ComVisible(true)] public string ObjectReportPath { get { return _ObjectReportPath; } set { _ObjectReportPath = value; } }
		/// <summary>
		/// Every read reconciles the list with the diagram object annotation field set, with the
		/// names in SpecialFieldsArray placed first.
		/// </summary>
		private ArrayList _AnnotationPropertyNameSelectObjects = new ArrayList(); [ComVisible(true)] public ArrayList AnnotationPropertyNameSelectObjects { get { InitializeAnnotationPropertyNames(); return _AnnotationPropertyNameSelectObjects; } set { _AnnotationPropertyNameSelectObjects = value; } }

		/// <summary>
		/// Casts the base class's containing document, so an InvalidCastException follows if that
		/// document is not a DesignDocument.
		/// </summary>
		[ComVisible(true)] public DesignDocument CurrentDocument { get { return (DesignDocument)ContainingDocument; } }

		/// <summary>
		/// Hold the stored notes and annotation lists in their raw OrderedList form, as
		/// LoadObjectData read them.
		/// </summary>
		private OrderedList _TempSavingNotesPropertyNames;
		private OrderedList _TempSavingAnnoationPropertyNames;

		public CsvAnnotationReportGeneratorConfiguration(PersistableDocument parentDocument) : base(parentDocument) { }
		public CsvAnnotationReportGeneratorConfiguration(PersistableDocument parentDocument, Guid id) : base(parentDocument, id) { }
		
		/// <summary>
		/// The notes list puts these three special names ahead of the field set's key names.
		/// </summary>
		private void InitializeNotesPropertyNames()
		{
			DocumentPropertyKey propertyKey = this.CurrentDocument.PageFragmentAnnotationFieldSet.PropertyKey;
			this.InitializeFields(_NotesPropertyNameSelectObjects, propertyKey, new string[] { "Page/Master Id", "Page/Master Name", "Page Number" });
		}

		/// <summary>
		/// Returns a new array on each call, so a caller that changes it does not affect later
		/// reads.
		/// </summary>
		[ComVisible(true)]
		public string[] SpecialFieldsArray
		{
			get { return new string[] { "Annotation Id", "Page/Master Id", "Page/Master Name", "Footnote Number", "Label", "Link" }; }
		}

		private void InitializeAnnotationPropertyNames()
		{
			DocumentPropertyKey propertyKey = this.CurrentDocument.DiagramObjectAnnotationFieldSet.PropertyKey;
			this.InitializeFields(_AnnotationPropertyNameSelectObjects, propertyKey, this.SpecialFieldsArray);
		}
		
		private void InitializePageIdsToGenerate()
		{
		}
		
		/// <summary>
		/// Reconciles fieldsArrayList in place with the expected names, which are specialFields
		/// followed by propertyKey.KeyNames. Missing names are appended at the end. Entries whose
		/// TextValue is not an expected name, or that repeat an earlier entry, are removed.
		/// Surviving entries keep their order and their objects, so their selected state is kept
		/// too.
		/// </summary>
		private void InitializeFields(ArrayList fieldsArrayList, DocumentPropertyKey propertyKey, string[] specialFields)
		{
			int specialCount = specialFields.Length;
			// Example: with specials { "Label", "Link" } and no key names, a list [Link, Old,
			// Link] first gets Label appended. The backward pass then drops the second Link as a
			// duplicate and Old as unknown, leaving [Link, Label].
			string[] fieldNames = new string[propertyKey.KeyNames.Length + specialCount];
			for (int i=0; i<specialCount; i++)
			{
				fieldNames[i] = specialFields[i];
			}
			for (int i=specialCount; i<fieldNames.Length; i++)
			{
				fieldNames[i] = propertyKey.KeyNames[i - specialCount];
			}

			// add any default properties that have been added to the fieldsArrayList
			for (int i=0; i<fieldNames.Length; i++)
			{
				string fieldName = fieldNames[i];
				bool found = false;
				foreach (SelectObject fieldObj in fieldsArrayList)
				{
					if (fieldObj.TextValue.Equals(fieldName))
					{
						found = true;
						break;
					}
				}
				if (!found)
				{
					// Special names become plain string entries. Key names are passed through
					// propertyKey.GetPropertyName, and CommitObjectData saves an entry by id only
					// when its object is a PropertyName.
					if (i < specialCount)
					{
						fieldsArrayList.Add(new SelectObject(this.ContainingDocument, fieldName, true));
					} else
					{
						fieldsArrayList.Add(new SelectObject(this.ContainingDocument, propertyKey.GetPropertyName(fieldName), true));
					}
				}
			}
			
			// The removal pass repeats while the list still holds more entries than there are
			// expected names.
			do
			{
				// remove any properties that are not defined as properties
				for (int i=fieldsArrayList.Count-1; i>=0; i--)
				{
					string displayValue = ((SelectObject)fieldsArrayList[i]).TextValue;
					bool found = false;
					foreach (string defPropName in fieldNames)
					{
						if (defPropName.Equals(displayValue))
						{
							found = true;
							break;
						}
					}
					// Any earlier entry with the same text marks this one as a duplicate, so only
					// the first occurrence of a name survives.
					for (int j = 0; found && j < i; j++)
					{
						if (((SelectObject)fieldsArrayList[j]).TextValue.Equals(displayValue))
							found = false;
					}
					if (!found)
					{
						fieldsArrayList.RemoveAt(i);
					}
				}
			} while (fieldNames.Length < fieldsArrayList.Count);
		}

		#region GeneratorConfiguration Members
		[ComVisible(true)]
		public override string TypeName { get { return "Quaratia:CsvAnnotationReportGeneratorConfiguration"; } }

		[ComVisible(true)]
		public override void CommitObjectData()
		{
			base.CommitObjectData();
			// Booleans are stored as their ToString text, "True" or "False", which Boolean.Parse
			// in LoadObjectData turns back into values.
			AssociatedContext.SaveEntry("generate-page-report", new Scalar(_GeneratePageReport.ToString(), AssociatedContext.DocumentContext));
			AssociatedContext.SaveEntry("page-report-path", new Scalar(_PageReportPath, AssociatedContext.DocumentContext));
			AssociatedContext.SaveEntry("generate-all-pages", new Scalar(_GenerateAllPages.ToString(), AssociatedContext.DocumentContext));
			// Each id list is saved under its key as an OrderedList, then filled with one Guid
			// scalar per id in list order.
			OrderedList pageIdsToGenerateList = new OrderedList(AssociatedContext.DocumentContext);
			AssociatedContext.SaveEntry("page-ids-to-generate", pageIdsToGenerateList);
			// The foreach casts each element to Guid, so a non-Guid entry throws
			// InvalidCastException partway through the commit.
			foreach (Guid pageId in _PageIdsToGenerate)
			{
				pageIdsToGenerateList.SaveEntry(new Scalar(pageId, AssociatedContext.DocumentContext));
			}
			AssociatedContext.SaveEntry("only-generate-used-masters", new Scalar(_OnlyGenerateUsedMasters.ToString(), AssociatedContext.DocumentContext));
			AssociatedContext.SaveEntry("generate-all-masters", new Scalar(_GenerateAllMasters.ToString(), AssociatedContext.DocumentContext));
			OrderedList masterIdsToGenerateList = new OrderedList(AssociatedContext.DocumentContext);
			AssociatedContext.SaveEntry("master-ids-to-generate", masterIdsToGenerateList);
			foreach (Guid masterId in _MasterIdsToGenerate)
			{
				masterIdsToGenerateList.SaveEntry(new Scalar(masterId, AssociatedContext.DocumentContext));
			}
			OrderedList notesPropertyNamesList = new OrderedList(AssociatedContext.DocumentContext);
			AssociatedContext.SaveEntry("notes-property-names", notesPropertyNamesList);
			// This loop reads the private field directly, so the list is saved as it stands,
			// without the getter's reconciliation. Each entry becomes a dictionary tagged by
			// element-type, holding either the property name id or the object's string form, plus
			// its selected flag.
			foreach (SelectObject propertyObj in _NotesPropertyNameSelectObjects)
			{
				KeyedDictionary saveFieldObj = new KeyedDictionary(AssociatedContext.DocumentContext);
				notesPropertyNamesList.SaveEntry(saveFieldObj);
				if (propertyObj.Object is PropertyName)
				{
					saveFieldObj.SaveEntry("element-type", "PropertyNameId");
					saveFieldObj.SaveEntry("property-name-id", ((PropertyName)propertyObj.Object).PropertyNameId.ToString());
				} else
				{
					saveFieldObj.SaveEntry("element-type", "String");
					saveFieldObj.SaveEntry("element-string", propertyObj.Object.ToString());
				}
				saveFieldObj.SaveEntry("selected", propertyObj.Selected.ToString());
			}
			AssociatedContext.SaveEntry("show-screenshot", new Scalar(_ShowScreenshot.ToString(), AssociatedContext.DocumentContext));
			// This key text must match the one LoadObjectData reads character for character, or
			// the stored value is not the one read back.
			AssociatedContext.SaveEntry("show-footnoes-on-screenshot", new Scalar(_ShowFootnotesOnScreenshot.ToString(), AssociatedContext.DocumentContext));
			AssociatedContext.SaveEntry("optimize-screenshot", new Scalar(_OptimizeScreenshot.ToString(), AssociatedContext.DocumentContext));
			AssociatedContext.SaveEntry("screenshot-section-header", new Scalar(_ScreenshotHeaderText, AssociatedContext.DocumentContext));
			AssociatedContext.SaveEntry("generate-object-report", new Scalar(_GenerateObjectReport.ToString(), AssociatedContext.DocumentContext));
			AssociatedContext.SaveEntry("object-report-path", new Scalar(_ObjectReportPath, AssociatedContext.DocumentContext));
			OrderedList annotationPropertyNamesList = new OrderedList(AssociatedContext.DocumentContext);
			AssociatedContext.SaveEntry("annotation-property-names", annotationPropertyNamesList);
			// Uses the same record layout as the notes list, again without reconciling the list
			// first.
			foreach (SelectObject propertyObj in _AnnotationPropertyNameSelectObjects)
			{
				KeyedDictionary saveFieldObj = new KeyedDictionary(AssociatedContext.DocumentContext);
				annotationPropertyNamesList.SaveEntry(saveFieldObj);
				if (propertyObj.Object is PropertyName)
				{
					saveFieldObj.SaveEntry("element-type", "PropertyNameId");
					saveFieldObj.SaveEntry("property-name-id", ((PropertyName)propertyObj.Object).PropertyNameId.ToString());
				} else
				{
					saveFieldObj.SaveEntry("element-type", "String");
					saveFieldObj.SaveEntry("element-string", propertyObj.Object.ToString());
				}
				saveFieldObj.SaveEntry("selected", propertyObj.Selected.ToString());
			}
		}

		[ComVisible(true)]
		public override void LoadObjectData()
		{
			// Base data loads first, matching the order CommitObjectData uses.
			base.LoadObjectData();
			// Each value is cast to the type that CommitObjectData wrote, so a different stored
			// type throws InvalidCastException. Boolean.Parse throws FormatException on text other
			// than true or false, in any letter case.
			_GeneratePageReport = Boolean.Parse(((Scalar)AssociatedContext.GetEntry("generate-page-report")).Value.ToString());
			_PageReportPath = (string)((Scalar)AssociatedContext.GetEntry("page-report-path")).Value;
			_GenerateAllPages = Boolean.Parse(((Scalar)AssociatedContext.GetEntry("generate-all-pages")).Value.ToString());
			// Ids are appended with Add, so ids already in the list before loading stay ahead of
			// the loaded ones.
			OrderedList pageIdsToGenerateList = (OrderedList)AssociatedContext.GetEntry("page-ids-to-generate");
			foreach (Scalar pageScalar in pageIdsToGenerateList.Entries)
			{
				_PageIdsToGenerate.Add((Guid)pageScalar.Value);
			}
			_OnlyGenerateUsedMasters = Boolean.Parse(((Scalar)AssociatedContext.GetEntry("only-generate-used-masters")).Value.ToString());
			_GenerateAllMasters = Boolean.Parse(((Scalar)AssociatedContext.GetEntry("generate-all-masters")).Value.ToString());
			OrderedList masterIdsToGenerateList = (OrderedList)AssociatedContext.GetEntry("master-ids-to-generate");
			foreach (Scalar masterScalar in masterIdsToGenerateList.Entries)
			{
				_MasterIdsToGenerate.Add((Guid)masterScalar.Value);
			}
			// The notes list is kept in its stored OrderedList form rather than rebuilt into
			// SelectObject entries here.
			_TempSavingNotesPropertyNames = (OrderedList)AssociatedContext.GetEntry("notes-property-names");
			_ShowScreenshot = Boolean.Parse(((Scalar)AssociatedContext.GetEntry("show-screenshot")).Value.ToString());
			_ShowFootnotesOnScreenshot = Boolean.Parse(((Scalar)AssociatedContext.GetEntry("show-footnoes-on-screenshot")).Value.ToString());
			_OptimizeScreenshot = Boolean.Parse(((Scalar)AssociatedContext.GetEntry("optimize-screenshot")).Value.ToString());
			_ScreenshotHeaderText = (string)((Scalar)AssociatedContext.GetEntry("screenshot-section-header")).Value;
			_GenerateObjectReport = Boolean.Parse(((Scalar)AssociatedContext.GetEntry("generate-object-report")).Value.ToString());
			_ObjectReportPath = (string)((Scalar)AssociatedContext.GetEntry("object-report-path")).Value;
			// Like the notes list, the annotation list stays raw, so the property getter's
			// reconciliation still starts from the in-memory list.
			_TempSavingAnnoationPropertyNames = (OrderedList)AssociatedContext.GetEntry("annotation-property-names");
		}
		#endregion
	}
}
