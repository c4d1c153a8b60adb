/*
 * Holds the options for a document generator: section toggles, header texts, page and master
 * selections, and two ordered, selectable field lists for notes and the annotation table. Most
 * members are COM-visible properties over private fields, and the field initializers are the
 * defaults a new instance starts with. The two field-list getters rebuild their lists on every
 * read by merging the current document's field-set key names into the stored SelectObject list and
 * dropping entries that no longer match. CommitObjectData writes the settings into
 * AssociatedContext under string keys, and LoadObjectData reads them back under the same keys, so
 * the two methods must stay in step. Both call their base method before touching any field.
 */
using System;
using System.Collections;

using Quaratia.Legacy.Version3_1.DocumentModel.Saving;

namespace Quaratia.Legacy.Version3_1.DocumentModel.Generators
{
	/// <summary>
	/// Relies on GeneratorConfiguration for ContainingDocument, AssociatedContext and the base save
	/// and load steps. Each setting is a private field with a declared default.
	/// </summary>
	internal class SpecificationGeneratorConfiguration : GeneratorConfiguration
	{
		/// <summary>
		/// Starts as an empty string rather than null. CommitObjectData writes it verbatim under
		/// "report-path", and the load casts it back to string.
		/// </summary>
		private string _ReportPath = "";

		// General
		private int _NumberDocs = 1;

		// Site Map
		private bool _ShowPagesSection = true;
		/// <summary>
		/// Saved under "pages-section-header" and restored from the same key.
		/// </summary>
		private string _PagesSectionHeaderText = "Pages";
		/// <summary>
		/// Stored under the key "sitemap-section-header", not under a key built from the field
		/// name.
		/// </summary>
		private string _SitemapHeaderText = "Page Tree";

		/// <summary>
		/// Saved as the text of the bool under "show-sitemap-list" and parsed back with bool.Parse.
		/// </summary>
		private bool _ShowSitemapList = true;
		/// <summary>
		/// The only sitemap toggle that starts false. It travels as "show-sitemap-image".
		/// </summary>
		private bool _ShowSitemapImage = false;

		/// <summary>
		/// Saved under "generate-all-pages". The id list below is saved and loaded whatever value
		/// this flag has.
		/// </summary>
		private bool _GenerateAllPages = true;
		/// <summary>
		/// Expected to hold Guid values, because CommitObjectData casts each element to Guid while
		/// saving. LoadObjectData appends to this list instead of replacing it.
		/// </summary>
		private ArrayList _PageIdsToGenerate = new ArrayList();

		// Masters
		private bool _ShowMastersSection = true;
		/// <summary>
		/// Saved under "masters-section-header". It shares the default text "Masters" with
		/// _MastersOnPageListHeaderText, but the two are separate settings with separate keys.
		/// </summary>
		private string _MastersSectionHeaderText = "Masters";

		/// <summary>
		/// Saved under "masters-list-section-header".
		/// </summary>
		private string _MasterListHeaderText = "Master List";
		/// <summary>
		/// Saved under "show-master-list".
		/// </summary>
		private bool _ShowMasterList = true;
		/// <summary>
		/// Saved under "list-only-generated-masters" and defaults to true.
		/// </summary>
		private bool _ListOnlyGeneratedMasters = true;

		/// <summary>
		/// Saved under "generate-all-masters". The master id list is saved alongside it regardless
		/// of its value.
		/// </summary>
		private bool _GenerateAllMasters = true;
		/// <summary>
		/// Like the page id list, its elements must be Guid values for the save loop's cast to
		/// succeed. Loading appends to it.
		/// </summary>
		private ArrayList _MasterIdsToGenerate = new ArrayList();
		/// <summary>
		/// Starts false, unlike most toggles here. It travels under "only-generate-used-masters".
		/// </summary>
		private bool _OnlyGenerateUsedMasters = false;

		// Notes
		private bool _ShowNotes = true;
		/// <summary>
		/// Holds SelectObject items, one per notes field. The NotesPropertyNameSelectObjects getter
		/// reconciles it against the document's field set each time it is read.
		/// </summary>
		private ArrayList _NotesPropertyNameSelectObjects = new ArrayList();
		/// <summary>
		/// LoadObjectData assigns this from the "notes-property-names" entry. It holds the
		/// OrderedList of KeyedDictionary entries in the shape CommitObjectData writes.
		/// </summary>
		private OrderedList _TempSavingNotesPropertyNames;		// This is so that the order list selected object can be "rehydrated" from the save file.

		// ScreenShot
		private bool _ShowScreenshot = true;
		/// <summary>
		/// Saved under "screenshot-section-header".
		/// </summary>
		private string _ScreenshotHeaderText = "User Interface";
		/// <summary>
		/// Persisted under the key "show-footnoes-on-screenshot". The key is spelled that way in
		/// both save and load, and they must keep matching.
		/// </summary>
		private bool _ShowFootnotesOnScreenshot = true;
		/// <summary>
		/// Starts false and is saved under "optimize-screenshot".
		/// </summary>
		private bool _OptimizeScreenshot = false;
		/// <summary>
		/// Starts false. CommitObjectData writes it under "border-screenshot".
		/// </summary>
		private bool _BorderScreenshot = false;

		// Annotations
		private bool _ShowAnnotations = true;
		/// <summary>
		/// Saved under "annotations-section-header".
		/// </summary>
		private string _AnnotationHeaderText = "Object Table";
		/// <summary>
		/// Holds SelectObject items for the annotation table. After reconciliation, the special
		/// fields "Label" and "Interactions" come before the document's annotation key names.
		/// </summary>
		private ArrayList _AnnotationPropertyNameSelectObjects = new ArrayList();
		/// <summary>
		/// LoadObjectData fills this from the "annotation-property-names" entry, using the same
		/// per-item dictionary format as the notes list.
		/// </summary>
		private OrderedList _TempSavingAnnoationPropertyNames;		// This is so that the order list selected object can be "rehydrated" from the save file.
		/// <summary>
		/// Saved under "remove-annotation-columns-with-no-data".
		/// </summary>
		private bool _RemoveAnnotationColumnsWithNoData = true;
		/// <summary>
		/// Saved under "remove-rows-with-no-annotation-data".
		/// </summary>
		private bool _RemoveRowsWithNoAnnotationData = true;

		// Interactions
		private bool _ShowInteractions = true;
		/// <summary>
		/// Saved under "interactions-section-header".
		/// </summary>
		private string _InteractionHeaderText = "Interactions";
		/// <summary>
		/// Saved under "include-label-column-for-interactions".
		/// </summary>
		private bool _IncludeLabelColumnForInteractions = true;

		// Overview (on page)
		private bool _ShowMastersOnPageList = true;
		/// <summary>
		/// Header for the masters-on-page list. It is persisted under "master-list-header", which
		/// is a different key from the masters-section and master-list headers.
		/// </summary>
		private string _MastersOnPageListHeaderText = "Masters";

		/// <summary>
		/// Saved under "show-rollovers-on-page".
		/// </summary>
		private bool _ShowImagesWithRolloverOnPage = true;
		/// <summary>
		/// Saved under "rollover-images-header".
		/// </summary>
		private string _RolloverImagesHeaderText = "Rollover Images";
		/// <summary>
		/// Saved under "displayed-image-text".
		/// </summary>
		private string _DisplayedImageText = "Displayed Image";
		/// <summary>
		/// Saved under "rollover-image-text".
		/// </summary>
		private string _RolloverImageText = "Rollover Image";

		/// <summary>
		/// Saved under "show-combobox-items-on-page". Its header defaults to "Droplists".
		/// </summary>
		private bool _ShowListItemsInComboBoxesOnPage = true;
		private string _ComboBoxesHeaderText = "Droplists";

		/// <summary>
		/// Saved under "show-listbox-items-on-page".
		/// </summary>
		private bool _ShowListItemsInListBoxesOnPage = true;
		private string _ListBoxesHeaderText = "List Boxes";

		/// <summary>
		/// Saved under "show-dynamic-panels-on-page".
		/// </summary>
		private bool _ShowDynamicPanelsOnPage = true;
		private string _DynamicPanelsHeaderText = "Dynamic Panels";

		#region Constructors

		/// <summary>
		/// Only forwards to the base constructor, so every field keeps the initializer value
		/// declared above.
		/// </summary>
		public SpecificationGeneratorConfiguration(PersistableDocument parentDocument)
			: base(parentDocument)
		{
		}

		/// <summary>
		/// Passes the given Guid to the base constructor. All settings still start at their
		/// declared defaults until LoadObjectData or a setter changes them.
		/// </summary>
		public SpecificationGeneratorConfiguration(PersistableDocument parentDocument, Guid id)
			: base(parentDocument, id)
		{
		}

		#endregion

		#region General

		/// <summary>
		/// Plain getter and setter with no validation. CommitObjectData writes the string as is,
		/// and LoadObjectData casts it back to string.
		/// </summary>
		[System.Runtime.InteropServices.ComVisibleAttribute(true)]
		public string ReportPath
		{
			[System.Runtime.InteropServices.ComVisibleAttribute(true)]
			get { return _ReportPath; }
			[System.Runtime.InteropServices.ComVisibleAttribute(true)]
			set { _ReportPath = value; }
		}

		/// <summary>
		/// Has no range check, so zero or negative values are stored as given. The value is saved
		/// as an int Scalar, and the load's unboxing cast needs the stored Value to be a boxed int.
		/// </summary>
		[System.Runtime.InteropServices.ComVisibleAttribute(true)]
		public int NumberDocs
		{
			[System.Runtime.InteropServices.ComVisibleAttribute(true)]
			get { return _NumberDocs; }
			[System.Runtime.InteropServices.ComVisibleAttribute(true)]
			set { _NumberDocs = value; }
		}

		#endregion

		#region Site Map

		/// <summary>
		/// Boolean toggles like this one are saved as "True" or "False" text. bool.Parse reads them
		/// back and throws FormatException on any other text.
		/// </summary>
		[System.Runtime.InteropServices.ComVisibleAttribute(true)]
		public bool ShowPagesSection
		{
			[System.Runtime.InteropServices.ComVisibleAttribute(true)]
			get { return _ShowPagesSection; }
			[System.Runtime.InteropServices.ComVisibleAttribute(true)]
			set { _ShowPagesSection = value; }
		}

		[System.Runtime.InteropServices.ComVisibleAttribute(true)]
		public string PagesSectionHeaderText
		{
			[System.Runtime.InteropServices.ComVisibleAttribute(true)]
			get { return _PagesSectionHeaderText; }
			[System.Runtime.InteropServices.ComVisibleAttribute(true)]
			set { _PagesSectionHeaderText = value; }
		}

		[System.Runtime.InteropServices.ComVisibleAttribute(true)]
		public string SitemapHeaderText
		{
			[System.Runtime.InteropServices.ComVisibleAttribute(true)]
			get { return _SitemapHeaderText; }
			[System.Runtime.InteropServices.ComVisibleAttribute(true)]
			set { _SitemapHeaderText = value; }
		}

		[System.Runtime.InteropServices.ComVisibleAttribute(true)]
		public bool ShowSitemapList
		{
			[System.Runtime.InteropServices.ComVisibleAttribute(true)]
			get { return _ShowSitemapList; }
			[System.Runtime.InteropServices.ComVisibleAttribute(true)]
			set { _ShowSitemapList = value; }
		}

		[System.Runtime.InteropServices.ComVisibleAttribute(true)]
		public bool ShowSitemapImage
		{
			[System.Runtime.InteropServices.ComVisibleAttribute(true)]
			get { return _ShowSitemapImage; }
			[System.Runtime.InteropServices.ComVisibleAttribute(true)]
			set { _ShowSitemapImage = value; }
		}

		[System.Runtime.InteropServices.ComVisibleAttribute(true)]
		public bool GenerateAllPages
		{
			[System.Runtime.InteropServices.ComVisibleAttribute(true)]
			get { return _GenerateAllPages; }
			[System.Runtime.InteropServices.ComVisibleAttribute(true)]
			set { _GenerateAllPages = value; }
		}

		/// <summary>
		/// Setting a list whose elements are not Guid makes the save loop throw
		/// InvalidCastException. Setting null makes the save loop's foreach throw
		/// NullReferenceException.
		/// </summary>
		[System.Runtime.InteropServices.ComVisibleAttribute(true)]
		public ArrayList PageIdsToGenerate
		{
			[System.Runtime.InteropServices.ComVisibleAttribute(true)]
			get
			{
				InitializePageIdsToGenerate();
				// Returns the stored list itself, so Add and Remove calls made by callers change
				// what CommitObjectData saves.
				return _PageIdsToGenerate;
			}
			[System.Runtime.InteropServices.ComVisibleAttribute(true)]
			set { _PageIdsToGenerate = value; }
		}

		#endregion

		#region Masters

		// Masters Section
		[System.Runtime.InteropServices.ComVisibleAttribute(true)]
		public bool ShowMastersSection
		{
			[System.Runtime.InteropServices.ComVisibleAttribute(true)]
			get { return _ShowMastersSection; }
			[System.Runtime.InteropServices.ComVisibleAttribute(true)]
			set { _ShowMastersSection = value; }
		}

		[System.Runtime.InteropServices.ComVisibleAttribute(true)]
		public string MastersSectionHeaderText
		{
			[System.Runtime.InteropServices.ComVisibleAttribute(true)]
			get { return _MastersSectionHeaderText; }
			[System.Runtime.InteropServices.ComVisibleAttribute(true)]
			set { _MastersSectionHeaderText = value; }
		}

		// Master List
		[System.Runtime.InteropServices.ComVisibleAttribute(true)]
		public string MasterListHeaderText
		{
			[System.Runtime.InteropServices.ComVisibleAttribute(true)]
			get { return _MasterListHeaderText; }
			[System.Runtime.InteropServices.ComVisibleAttribute(true)]
			set { _MasterListHeaderText = value; }
		}

		[System.Runtime.InteropServices.ComVisibleAttribute(true)]
		public bool ShowMasterList
		{
			[System.Runtime.InteropServices.ComVisibleAttribute(true)]
			get { return _ShowMasterList; }
			[System.Runtime.InteropServices.ComVisibleAttribute(true)]
			set { _ShowMasterList = value; }
		}

		[System.Runtime.InteropServices.ComVisibleAttribute(true)]
		public bool ListOnlyGeneratedMasters
		{
			[System.Runtime.InteropServices.ComVisibleAttribute(true)]
			get { return _ListOnlyGeneratedMasters; }
			[System.Runtime.InteropServices.ComVisibleAttribute(true)]
			set { _ListOnlyGeneratedMasters = value; }
		}

		// Masters Details
		[System.Runtime.InteropServices.ComVisibleAttribute(true)]
		public bool GenerateAllMasters
		{
			[System.Runtime.InteropServices.ComVisibleAttribute(true)]
			get { return _GenerateAllMasters; }
			[System.Runtime.InteropServices.ComVisibleAttribute(true)]
			set { _GenerateAllMasters = value; }
		}

		/// <summary>
		/// Unlike the notes and annotation lists, this getter does no reconciliation and returns
		/// the stored list as it is. Its elements must be Guid values for the save to succeed.
		/// </summary>
		[System.Runtime.InteropServices.ComVisibleAttribute(true)]
		public ArrayList MasterIdsToGenerate
		{
			[System.Runtime.InteropServices.ComVisibleAttribute(true)]
			get { return _MasterIdsToGenerate; }
			[System.Runtime.InteropServices.ComVisibleAttribute(true)]
			set { _MasterIdsToGenerate = value; }
		}

		[System.Runtime.InteropServices.ComVisibleAttribute(true)]
		public bool OnlyGenerateUsedMasters
		{
			[System.Runtime.InteropServices.ComVisibleAttribute(true)]
			get { return _OnlyGenerateUsedMasters; }
			[System.Runtime.InteropServices.ComVisibleAttribute(true)]
			set { _OnlyGenerateUsedMasters = value; }
		}

		#endregion

		#region Notes

		[System.Runtime.InteropServices.ComVisibleAttribute(true)]
		public bool ShowNotes
		{
			[System.Runtime.InteropServices.ComVisibleAttribute(true)]
			get { return _ShowNotes; }
			[System.Runtime.InteropServices.ComVisibleAttribute(true)]
			set { _ShowNotes = value; }

		}

		/// <summary>
		/// Reading this property can change the list, because the getter first merges in missing
		/// fields and removes stale ones. It therefore needs ContainingDocument to be a
		/// DesignDocument.
		/// </summary>
		[System.Runtime.InteropServices.ComVisibleAttribute(true)]
		public ArrayList NotesPropertyNameSelectObjects
		{
			[System.Runtime.InteropServices.ComVisibleAttribute(true)]
			get
			{
				// Runs on every read, so a field added to or removed from the document's notes
				// field set shows up here the next time this property is accessed.
				InitializeNotesPropertyNames();
				return _NotesPropertyNameSelectObjects;
			}
			// The assigned list is reconciled on the next get. Its elements must be SelectObject,
			// or the match loop in InitializeFields throws InvalidCastException.
			[System.Runtime.InteropServices.ComVisibleAttribute(true)]
			set { _NotesPropertyNameSelectObjects = value; }
		}

		#endregion

		#region Screenshot

		[System.Runtime.InteropServices.ComVisibleAttribute(true)]
		public bool ShowScreenshot
		{
			[System.Runtime.InteropServices.ComVisibleAttribute(true)]
			get { return _ShowScreenshot; }
			[System.Runtime.InteropServices.ComVisibleAttribute(true)]
			set { _ShowScreenshot = value; }
		}

		[System.Runtime.InteropServices.ComVisibleAttribute(true)]
		public string ScreenshotHeaderText
		{
			[System.Runtime.InteropServices.ComVisibleAttribute(true)]
			get { return _ScreenshotHeaderText; }
			[System.Runtime.InteropServices.ComVisibleAttribute(true)]
			set { _ScreenshotHeaderText = value; }
		}

		[System.Runtime.InteropServices.ComVisibleAttribute(true)]
		public bool ShowFootnotesOnScreenshot
		{
			[System.Runtime.InteropServices.ComVisibleAttribute(true)]
			get { return _ShowFootnotesOnScreenshot; }
			[System.Runtime.InteropServices.ComVisibleAttribute(true)]
			set { _ShowFootnotesOnScreenshot = value; }

		}

		[System.Runtime.InteropServices.ComVisibleAttribute(true)]
		public bool OptimizeScreenshot
		{
			[System.Runtime.InteropServices.ComVisibleAttribute(true)]
			get { return _OptimizeScreenshot; }
			[System.Runtime.InteropServices.ComVisibleAttribute(true)]
			set { _OptimizeScreenshot = value; }

		}

		#endregion

		#region Annotations

		[System.Runtime.InteropServices.ComVisibleAttribute(true)]
		public bool ShowAnnotations
		{
			[System.Runtime.InteropServices.ComVisibleAttribute(true)]
			get { return _ShowAnnotations; }
			[System.Runtime.InteropServices.ComVisibleAttribute(true)]
			set { _ShowAnnotations = value; }
		}

		[System.Runtime.InteropServices.ComVisibleAttribute(true)]
		public string AnnotationHeaderText
		{
			[System.Runtime.InteropServices.ComVisibleAttribute(true)]
			get { return _AnnotationHeaderText; }
			[System.Runtime.InteropServices.ComVisibleAttribute(true)]
			set { _AnnotationHeaderText = value; }
		}

		/// <summary>
		/// Reading this property reconciles the list against the diagram-object annotation field
		/// set, with "Label" and "Interactions" as extra fields.
		/// </summary>
		[System.Runtime.InteropServices.ComVisibleAttribute(true)]
		public ArrayList AnnotationPropertyNameSelectObjects
		{
			[System.Runtime.InteropServices.ComVisibleAttribute(true)]
			get
			{
				// Reconciles on each read, like the notes getter. Existing items keep their
				// positions, and new fields are appended at the end.
				InitializeAnnotationPropertyNames();
				return _AnnotationPropertyNameSelectObjects;
			}
			// As with the notes list, elements of an assigned list must be SelectObject for the
			// reconciliation loops to cast them.
			[System.Runtime.InteropServices.ComVisibleAttribute(true)]
			set { _AnnotationPropertyNameSelectObjects = value; }
		}

		[System.Runtime.InteropServices.ComVisibleAttribute(true)]
		public bool RemoveAnnotationColumnsWithNoData
		{
			[System.Runtime.InteropServices.ComVisibleAttribute(true)]
			get { return _RemoveAnnotationColumnsWithNoData; }
			[System.Runtime.InteropServices.ComVisibleAttribute(true)]
			set { _RemoveAnnotationColumnsWithNoData = value; }
		}

		[System.Runtime.InteropServices.ComVisibleAttribute(true)]
		public bool RemoveRowsWithNoAnnotationData
		{
			[System.Runtime.InteropServices.ComVisibleAttribute(true)]
			get { return _RemoveRowsWithNoAnnotationData; }
			[System.Runtime.InteropServices.ComVisibleAttribute(true)]
			set { _RemoveRowsWithNoAnnotationData = value; }
		}

		#endregion

		#region Interactions
		[System.Runtime.InteropServices.ComVisibleAttribute(true)]
		public bool ShowInteractions
		{
			[System.Runtime.InteropServices.ComVisibleAttribute(true)]
			get { return _ShowInteractions; }
			[System.Runtime.InteropServices.ComVisibleAttribute(true)]
			set { _ShowInteractions = value; }
		}

		[System.Runtime.InteropServices.ComVisibleAttribute(true)]
		public string InteractionHeaderText
		{
			[System.Runtime.InteropServices.ComVisibleAttribute(true)]
			get { return _InteractionHeaderText; }
			[System.Runtime.InteropServices.ComVisibleAttribute(true)]
			set { _InteractionHeaderText = value; }
		}

		[System.Runtime.InteropServices.ComVisibleAttribute(true)]
		public bool IncludeLabelColumnForInteractions
		{
			[System.Runtime.InteropServices.ComVisibleAttribute(true)]
			get { return _IncludeLabelColumnForInteractions; }
			[System.Runtime.InteropServices.ComVisibleAttribute(true)]
			set { _IncludeLabelColumnForInteractions = value; }
		}
		#endregion

		#region Page Overview 

		[System.Runtime.InteropServices.ComVisibleAttribute(true)]
		public bool ShowMastersOnPageList
		{
			[System.Runtime.InteropServices.ComVisibleAttribute(true)]
			get { return _ShowMastersOnPageList; }
			[System.Runtime.InteropServices.ComVisibleAttribute(true)]
			set { _ShowMastersOnPageList = value; }
		}

		[System.Runtime.InteropServices.ComVisibleAttribute(true)]
		public string MastersOnPageListHeaderText
		{
			[System.Runtime.InteropServices.ComVisibleAttribute(true)]
			get { return _MastersOnPageListHeaderText; }
			[System.Runtime.InteropServices.ComVisibleAttribute(true)]
			set { _MastersOnPageListHeaderText = value; }
		}

		[System.Runtime.InteropServices.ComVisibleAttribute(true)]
		public bool ShowImagesWithRolloverOnPage
		{
			[System.Runtime.InteropServices.ComVisibleAttribute(true)]
			get { return _ShowImagesWithRolloverOnPage; }
			[System.Runtime.InteropServices.ComVisibleAttribute(true)]
			set { _ShowImagesWithRolloverOnPage = value; }
		}

		[System.Runtime.InteropServices.ComVisibleAttribute(true)]
		public string RolloverImagesHeaderText
		{
			[System.Runtime.InteropServices.ComVisibleAttribute(true)]
			get { return _RolloverImagesHeaderText; }
			[System.Runtime.InteropServices.ComVisibleAttribute(true)]
			set { _RolloverImagesHeaderText = value; }
		}

		[System.Runtime.InteropServices.ComVisibleAttribute(true)]
		public string DisplayedImageText
		{
			[System.Runtime.InteropServices.ComVisibleAttribute(true)]
			get { return _DisplayedImageText; }
			[System.Runtime.InteropServices.ComVisibleAttribute(true)]
			set { _DisplayedImageText = value; }
		}

		[System.Runtime.InteropServices.ComVisibleAttribute(true)]
		public string RolloverImageText
		{
			[System.Runtime.InteropServices.ComVisibleAttribute(true)]
			get { return _RolloverImageText; }
			[System.Runtime.InteropServices.ComVisibleAttribute(true)]
			set { _RolloverImageText = value; }
		}

		[System.Runtime.InteropServices.ComVisibleAttribute(true)]
		public bool ShowListItemsInComboBoxesOnPage
		{
			[System.Runtime.InteropServices.ComVisibleAttribute(true)]
			get { return _ShowListItemsInComboBoxesOnPage; }
			[System.Runtime.InteropServices.ComVisibleAttribute(true)]
			set { _ShowListItemsInComboBoxesOnPage = value; }
		}

		[System.Runtime.InteropServices.ComVisibleAttribute(true)]
		public string ComboBoxesHeaderText
		{
			[System.Runtime.InteropServices.ComVisibleAttribute(true)]
			get { return _ComboBoxesHeaderText; }
			[System.Runtime.InteropServices.ComVisibleAttribute(true)]
			set { _ComboBoxesHeaderText = value; }
		}

		[System.Runtime.InteropServices.ComVisibleAttribute(true)]
		public bool ShowListItemsInListBoxesOnPage
		{
			[System.Runtime.InteropServices.ComVisibleAttribute(true)]
			get { return _ShowListItemsInListBoxesOnPage; }
			[System.Runtime.InteropServices.ComVisibleAttribute(true)]
			set { _ShowListItemsInListBoxesOnPage = value; }
		}

		[System.Runtime.InteropServices.ComVisibleAttribute(true)]
		public string ListBoxesHeaderText
		{
			[System.Runtime.InteropServices.ComVisibleAttribute(true)]
			get { return _ListBoxesHeaderText; }
			[System.Runtime.InteropServices.ComVisibleAttribute(true)]
			set { _ListBoxesHeaderText = value; }
		}

		[System.Runtime.InteropServices.ComVisibleAttribute(true)]
		public bool ShowDynamicPanelsOnPage
		{
			[System.Runtime.InteropServices.ComVisibleAttribute(true)]
			get { return _ShowDynamicPanelsOnPage; }
			[System.Runtime.InteropServices.ComVisibleAttribute(true)]
			set { _ShowDynamicPanelsOnPage = value; }
		}

		[System.Runtime.InteropServices.ComVisibleAttribute(true)]
		public string DynamicPanelsHeaderText
		{
			[System.Runtime.InteropServices.ComVisibleAttribute(true)]
			get { return _DynamicPanelsHeaderText; }
			[System.Runtime.InteropServices.ComVisibleAttribute(true)]
			set { _DynamicPanelsHeaderText = value; }
		}

		#endregion

		#region Internals

		/// <summary>
		/// Casts ContainingDocument to DesignDocument on each read and throws InvalidCastException
		/// if the container is another type. Both field-list initializers depend on it.
		/// </summary>
		[System.Runtime.InteropServices.ComVisibleAttribute(true)]
		public DesignDocument CurrentDocument
		{
			[System.Runtime.InteropServices.ComVisibleAttribute(true)]
			get { return (DesignDocument)ContainingDocument; }
		}

		private void InitializeNotesPropertyNames()
		{
			// Notes draw their keys from the page-fragment annotation field set. They pass an
			// empty special-field array, so only the key names take part.
			DocumentPropertyKey key = CurrentDocument.PageFragmentAnnotationFieldSet.PropertyKey;
			InitializeFields(_NotesPropertyNameSelectObjects, key, new string[] { });
		}

		[System.Runtime.InteropServices.ComVisibleAttribute(true)]
		public string[] SpecialFieldsArray
		{
			// Builds a new two-element array on each call, so changing a returned array cannot
			// alter the special fields used later.
			[System.Runtime.InteropServices.ComVisibleAttribute(true)]
			get { return new string[] { "Label", "Interactions" }; }
		}
		private void InitializeAnnotationPropertyNames()
		{
			// Annotations use the diagram-object field set and put SpecialFieldsArray ahead of its
			// key names.
			DocumentPropertyKey key = CurrentDocument.DiagramObjectAnnotationFieldSet.PropertyKey;
			InitializeFields(_AnnotationPropertyNameSelectObjects, key, SpecialFieldsArray);
		}

		private void InitializePageIdsToGenerate()
		{
		}

		/// <summary>
		/// Brings fieldsArrayList into line with specialFields plus propertyKey.KeyNames, matching
		/// by TextValue. Example: specials {"Label","Interactions"} and KeyNames {"A","B"} give
		/// allFields {"Label","Interactions","A","B"}. If the list holds items with texts
		/// "Interactions" and "Old", items for "Label", "A" and "B" are appended, and the removal
		/// pass drops "Old". The list is changed in place and nothing is returned.
		/// </summary>
		private void InitializeFields(ArrayList fieldsArrayList, DocumentPropertyKey propertyKey, string[] specialFields)
		{
			int specialFieldsTotalLength = specialFields.Length;
			// The combined length is the special count plus the key count. With no special fields,
			// allFields is a copy of KeyNames.
			string[] allFields = new string[propertyKey.KeyNames.Length + specialFieldsTotalLength];
			for (int i = 0; i < specialFieldsTotalLength; i++)
			{
				allFields[i] = specialFields[i];
			}
			// Key names fill the slots after the specials, so index i maps to KeyNames[i -
			// specialFieldsTotalLength]. With two specials, slot 2 takes KeyNames[0].
			for (int i = specialFieldsTotalLength; i < allFields.Length; i++)
			{
				allFields[i] = propertyKey.KeyNames[i - specialFieldsTotalLength];
			}
			for (int i = 0; i < allFields.Length; i++)
			{
				string keyString = allFields[i];
				bool found = false;
				// The search stops at the first item whose TextValue equals the field text. An
				// existing item keeps its place and its object.
				foreach (SelectObject selectObject in fieldsArrayList)
				{
					if (selectObject.TextValue.Equals(keyString))
					{
						found = true;
						break;
					}
				}
				if (!found)
				{
					// A missing special field is added with its raw string. A missing key name is
					// added with the object that propertyKey.GetPropertyName returns, which
					// CommitObjectData later saves as a PropertyNameId entry when it is a
					// PropertyName.
					if (i < specialFieldsTotalLength)
					{
						fieldsArrayList.Add(new SelectObject(ContainingDocument, keyString, true));
					}
					else
					{
						fieldsArrayList.Add(new SelectObject(ContainingDocument, propertyKey.GetPropertyName(keyString), true));
					}
				}
			}
			// remove properties which don't exist in the contianing PropertyKey
			do
			{
				// Walks backwards so that RemoveAt(i) never shifts an index not yet visited. The
				// earlier items checked in the duplicate test are all still in place when item i
				// is examined.
				for (int i = fieldsArrayList.Count - 1; i >= 0; i--)
				{
					string selectObjectString = ((SelectObject)fieldsArrayList[i]).TextValue;
					bool found = false;
					foreach (string keyString in allFields)
					{
						if (keyString.Equals(selectObjectString))
						{
							found = true;
							break;
						}
					}
					// If an earlier item has the same text, this later one is treated as not found
					// and removed. The first occurrence of each text survives.
					for (int j = 0; found && j < i; j++)
					{
						if (((SelectObject)fieldsArrayList[j]).TextValue.Equals(selectObjectString))
							found = false;
					}
					// After one pass, every remaining item has a text in allFields and no text
					// repeats. The count then cannot exceed allFields.Length, so the do-while
					// condition stops the loop.
					if (!found)
					{
						fieldsArrayList.RemoveAt(i);
					}
				}
			} while (allFields.Length < fieldsArrayList.Count);
		}

		#endregion

		#region SaveTree Methods

		/// <summary>
		/// Overrides the base with a constant string, so every instance reports the same type name.
		/// </summary>
		[System.Runtime.InteropServices.ComVisibleAttribute(true)]
		public override string TypeName
		{
			[System.Runtime.InteropServices.ComVisibleAttribute(true)]
			get { return "Quaratia:SpecificationGeneratorConfiguration"; }
		}

		/// <summary>
		/// Writes the base data first and then each setting into AssociatedContext. The key strings
		/// used here are exactly the ones LoadObjectData reads, so renaming a key in one method
		/// requires the same change in the other.
		/// </summary>
		[System.Runtime.InteropServices.ComVisibleAttribute(true)]
		public override void CommitObjectData()
		{
			base.CommitObjectData();
			// General
			AssociatedContext.SaveEntry("report-path", new Scalar(_ReportPath, AssociatedContext.DocumentContext));
			// Stored as an int, which LoadObjectData later unboxes with an (int) cast.
			AssociatedContext.SaveEntry("number-docs", new Scalar(_NumberDocs, AssociatedContext.DocumentContext));

			// Sitemap 
			AssociatedContext.SaveEntry("show-pages-section", new Scalar(_ShowPagesSection.ToString(), AssociatedContext.DocumentContext));
			// Booleans are stored as their ToString text, "True" or "False", which is the format
			// bool.Parse accepts when loading.
			AssociatedContext.SaveEntry("show-sitemap-list", new Scalar(_ShowSitemapList.ToString(), AssociatedContext.DocumentContext));
			AssociatedContext.SaveEntry("show-sitemap-image", new Scalar(_ShowSitemapImage.ToString(), AssociatedContext.DocumentContext));
			AssociatedContext.SaveEntry("pages-section-header", new Scalar(_PagesSectionHeaderText, AssociatedContext.DocumentContext));
			AssociatedContext.SaveEntry("sitemap-section-header", new Scalar(_SitemapHeaderText, AssociatedContext.DocumentContext));
			AssociatedContext.SaveEntry("generate-all-pages", new Scalar(_GenerateAllPages.ToString(), AssociatedContext.DocumentContext));
			// The ordered list is registered under its key first and then filled, one Guid Scalar
			// per element, in list order.
			OrderedList pageIdsToGenerateOrderedList = new OrderedList(AssociatedContext.DocumentContext);
			AssociatedContext.SaveEntry("page-ids-to-generate", pageIdsToGenerateOrderedList);
			// The foreach casts each element to Guid. A non-Guid element throws
			// InvalidCastException before the remaining ids are written.
			foreach (Guid pageId in _PageIdsToGenerate)
			{
				pageIdsToGenerateOrderedList.SaveEntry(new Scalar(pageId, AssociatedContext.DocumentContext));
			}

			// Masters
			AssociatedContext.SaveEntry("show-masters-section", new Scalar(_ShowMastersSection.ToString(), AssociatedContext.DocumentContext));
			AssociatedContext.SaveEntry("show-master-list", new Scalar(_ShowMasterList.ToString(), AssociatedContext.DocumentContext));
			AssociatedContext.SaveEntry("list-only-generated-masters", new Scalar(_ListOnlyGeneratedMasters.ToString(), AssociatedContext.DocumentContext));
			AssociatedContext.SaveEntry("only-generate-used-masters", new Scalar(_OnlyGenerateUsedMasters.ToString(), AssociatedContext.DocumentContext));
			AssociatedContext.SaveEntry("masters-section-header", new Scalar(_MastersSectionHeaderText, AssociatedContext.DocumentContext));
			AssociatedContext.SaveEntry("masters-list-section-header", new Scalar(_MasterListHeaderText, AssociatedContext.DocumentContext));
			AssociatedContext.SaveEntry("generate-all-masters", new Scalar(_GenerateAllMasters.ToString(), AssociatedContext.DocumentContext));
			OrderedList masterIdsToGenerateOrderedList = new OrderedList(AssociatedContext.DocumentContext);
			AssociatedContext.SaveEntry("master-ids-to-generate", masterIdsToGenerateOrderedList);
			// Saved the same way as the page ids: a registered OrderedList of Guid Scalars.
			foreach (Guid masterId in _MasterIdsToGenerate)
			{
				masterIdsToGenerateOrderedList.SaveEntry(new Scalar(masterId, AssociatedContext.DocumentContext));
			}

			// Notes
			AssociatedContext.SaveEntry("show-notes", new Scalar(_ShowNotes.ToString(), AssociatedContext.DocumentContext));
			// Each notes item becomes one KeyedDictionary in the ordered list, so the saved order
			// follows the list's current order.
			OrderedList notesPropertyNamesList = new OrderedList(AssociatedContext.DocumentContext);
			AssociatedContext.SaveEntry("notes-property-names", notesPropertyNamesList);
			// Iterates the private field rather than the property, so no reconciliation runs here.
			// The save writes whatever the list held after its last read or assignment.
			foreach (SelectObject selectObject in _NotesPropertyNameSelectObjects)
			{
				KeyedDictionary entryKeyedDictionary = new KeyedDictionary(AssociatedContext.DocumentContext);
				notesPropertyNamesList.SaveEntry(entryKeyedDictionary);
				// A PropertyName is saved by its PropertyNameId with element-type
				// "PropertyNameId". Any other object is saved as its ToString text with
				// element-type "String".
				if (selectObject.Object is PropertyName)
				{
					entryKeyedDictionary.SaveEntry("element-type", "PropertyNameId");
					entryKeyedDictionary.SaveEntry("property-name-id", ((PropertyName)selectObject.Object).PropertyNameId.ToString());
				}
				else
				{
					entryKeyedDictionary.SaveEntry("element-type", "String");
					entryKeyedDictionary.SaveEntry("element-string", selectObject.Object.ToString());
				}
				// The selection state is saved as bool text for both element types.
				entryKeyedDictionary.SaveEntry("selected", selectObject.Selected.ToString());
			}

			// Screenshot
			AssociatedContext.SaveEntry("show-screenshot", new Scalar(_ShowScreenshot.ToString(), AssociatedContext.DocumentContext));
			// The key text must stay identical to the one read in LoadObjectData, including its
			// spelling.
			AssociatedContext.SaveEntry("show-footnoes-on-screenshot", new Scalar(_ShowFootnotesOnScreenshot.ToString(), AssociatedContext.DocumentContext));
			AssociatedContext.SaveEntry("optimize-screenshot", new Scalar(_OptimizeScreenshot.ToString(), AssociatedContext.DocumentContext));
			AssociatedContext.SaveEntry("screenshot-section-header", new Scalar(_ScreenshotHeaderText, AssociatedContext.DocumentContext));
			// The border flag is written under "border-screenshot".
			AssociatedContext.SaveEntry("border-screenshot", new Scalar(_BorderScreenshot.ToString(), AssociatedContext.DocumentContext));

			// Annotations
			AssociatedContext.SaveEntry("show-annotations", new Scalar(_ShowAnnotations.ToString(), AssociatedContext.DocumentContext));
			AssociatedContext.SaveEntry("annotations-section-header", new Scalar(_AnnotationHeaderText, AssociatedContext.DocumentContext));
			AssociatedContext.SaveEntry("remove-annotation-columns-with-no-data", new Scalar(_RemoveAnnotationColumnsWithNoData.ToString(), AssociatedContext.DocumentContext));
			AssociatedContext.SaveEntry("remove-rows-with-no-annotation-data", new Scalar(_RemoveRowsWithNoAnnotationData.ToString(), AssociatedContext.DocumentContext));
			OrderedList annotationPropertyNamesList = new OrderedList(AssociatedContext.DocumentContext);
			AssociatedContext.SaveEntry("annotation-property-names", annotationPropertyNamesList);
			// Uses the same per-item dictionary format as the notes list and also skips
			// reconciliation, because it reads the field directly.
			foreach (SelectObject selectObject in _AnnotationPropertyNameSelectObjects)
			{
				KeyedDictionary entryKeyedDictionary = new KeyedDictionary(AssociatedContext.DocumentContext);
				annotationPropertyNamesList.SaveEntry(entryKeyedDictionary);
				if (selectObject.Object is PropertyName)
				{
					entryKeyedDictionary.SaveEntry("element-type", "PropertyNameId");
					entryKeyedDictionary.SaveEntry("property-name-id", ((PropertyName)selectObject.Object).PropertyNameId.ToString());
				}
				else
				{
					entryKeyedDictionary.SaveEntry("element-type", "String");
					entryKeyedDictionary.SaveEntry("element-string", selectObject.Object.ToString());
				}
				entryKeyedDictionary.SaveEntry("selected", selectObject.Selected.ToString());
			}

			// Interactions
			AssociatedContext.SaveEntry("show-interactions", new Scalar(_ShowInteractions.ToString(), AssociatedContext.DocumentContext));
			AssociatedContext.SaveEntry("interactions-section-header", new Scalar(_InteractionHeaderText, AssociatedContext.DocumentContext));
			AssociatedContext.SaveEntry("include-label-column-for-interactions", new Scalar(_IncludeLabelColumnForInteractions.ToString(), AssociatedContext.DocumentContext));

			// Page Overview
			AssociatedContext.SaveEntry("show-masters-on-page", new Scalar(_ShowMastersOnPageList.ToString(), AssociatedContext.DocumentContext));
			// This key carries the masters-on-page list header, separate from
			// "masters-list-section-header" above.
			AssociatedContext.SaveEntry("master-list-header", new Scalar(_MastersOnPageListHeaderText, AssociatedContext.DocumentContext));
			// The remaining page-overview settings follow the same pattern: toggles as bool text
			// and header strings as plain Scalars.
			AssociatedContext.SaveEntry("show-rollovers-on-page", new Scalar(_ShowImagesWithRolloverOnPage.ToString(), AssociatedContext.DocumentContext));
			AssociatedContext.SaveEntry("rollover-images-header", new Scalar(_RolloverImagesHeaderText, AssociatedContext.DocumentContext));
			AssociatedContext.SaveEntry("displayed-image-text", new Scalar(_DisplayedImageText, AssociatedContext.DocumentContext));
			AssociatedContext.SaveEntry("rollover-image-text", new Scalar(_RolloverImageText, AssociatedContext.DocumentContext));
			AssociatedContext.SaveEntry("show-combobox-items-on-page", new Scalar(_ShowListItemsInComboBoxesOnPage.ToString(), AssociatedContext.DocumentContext));
			AssociatedContext.SaveEntry("comboboxes-header", new Scalar(_ComboBoxesHeaderText, AssociatedContext.DocumentContext));
			AssociatedContext.SaveEntry("show-listbox-items-on-page", new Scalar(_ShowListItemsInListBoxesOnPage.ToString(), AssociatedContext.DocumentContext));
			AssociatedContext.SaveEntry("listboxes-header", new Scalar(_ListBoxesHeaderText, AssociatedContext.DocumentContext));
			AssociatedContext.SaveEntry("show-dynamic-panels-on-page", new Scalar(_ShowDynamicPanelsOnPage.ToString(), AssociatedContext.DocumentContext));
			AssociatedContext.SaveEntry("dynamic-panels-header", new Scalar(_DynamicPanelsHeaderText, AssociatedContext.DocumentContext));
		}

		/// <summary>
		/// Calls the base load first and then reads each key written by CommitObjectData. Every
		/// read casts the entry, so a missing key or an entry of another type makes the load throw
		/// partway, leaving earlier fields already overwritten.
		/// </summary>
		[System.Runtime.InteropServices.ComVisibleAttribute(true)]
		public override void LoadObjectData()
		{
			base.LoadObjectData();
			// General
			_ReportPath = (string)((Scalar)AssociatedContext.GetEntry("report-path")).Value;
			// The unboxing cast succeeds only if Value is a boxed int. Any other numeric type
			// throws InvalidCastException.
			_NumberDocs = (int)((Scalar)AssociatedContext.GetEntry("number-docs")).Value;

			// Sitemap
			_ShowPagesSection = bool.Parse(((Scalar)AssociatedContext.GetEntry("show-pages-section")).Value.ToString());
			// bool.Parse accepts "True" or "False" in any letter case, which matches what the save
			// wrote. Other text throws FormatException.
			_ShowSitemapList = bool.Parse(((Scalar)AssociatedContext.GetEntry("show-sitemap-list")).Value.ToString());
			_ShowSitemapImage = bool.Parse(((Scalar)AssociatedContext.GetEntry("show-sitemap-image")).Value.ToString());
			_PagesSectionHeaderText = (string)((Scalar)AssociatedContext.GetEntry("pages-section-header")).Value;
			_SitemapHeaderText = (string)((Scalar)AssociatedContext.GetEntry("sitemap-section-header")).Value;
			_GenerateAllPages = bool.Parse(((Scalar)AssociatedContext.GetEntry("generate-all-pages")).Value.ToString());				
			// Each entry is cast to Scalar and its Value unboxed to Guid. The ids are appended to
			// the current list in saved order.
			OrderedList pageIdsToGenerateOrderedList = (OrderedList)AssociatedContext.GetEntry("page-ids-to-generate");
			foreach (Scalar pageIdObj in pageIdsToGenerateOrderedList.Entries)
			{
				// Because this adds to the existing list, loading into the same instance again
				// appends a second copy of the ids.
				_PageIdsToGenerate.Add((Guid)pageIdObj.Value);
			}

			// Masters
			_ShowMastersSection = bool.Parse(((Scalar)AssociatedContext.GetEntry("show-masters-section")).Value.ToString());
			_ShowMasterList = bool.Parse(((Scalar)AssociatedContext.GetEntry("show-master-list")).Value.ToString());
			_ListOnlyGeneratedMasters = bool.Parse(((Scalar)AssociatedContext.GetEntry("list-only-generated-masters")).Value.ToString());
			_OnlyGenerateUsedMasters = bool.Parse(((Scalar)AssociatedContext.GetEntry("only-generate-used-masters")).Value.ToString());
			_MastersSectionHeaderText = (string)((Scalar)AssociatedContext.GetEntry("masters-section-header")).Value;
			_MasterListHeaderText = (string)((Scalar)AssociatedContext.GetEntry("masters-list-section-header")).Value;
			_GenerateAllMasters = bool.Parse(((Scalar)AssociatedContext.GetEntry("generate-all-masters")).Value.ToString());
			OrderedList masterIdsToGenerateOrderedList = (OrderedList)AssociatedContext.GetEntry("master-ids-to-generate");
			foreach (Scalar masterIdObj in masterIdsToGenerateOrderedList.Entries)
			{
				// Appends master ids in saved order, the same way as the page ids.
				_MasterIdsToGenerate.Add((Guid)masterIdObj.Value);
			}

			// Notes
			_ShowNotes = bool.Parse(((Scalar)AssociatedContext.GetEntry("show-notes")).Value.ToString());
			// Keeps the saved notes entries as the raw OrderedList, without building SelectObject
			// items, so _NotesPropertyNameSelectObjects keeps its current contents here.
			_TempSavingNotesPropertyNames = (OrderedList)AssociatedContext.GetEntry("notes-property-names");

			// Screenshot
			_ShowScreenshot = bool.Parse(((Scalar)AssociatedContext.GetEntry("show-screenshot")).Value.ToString());
			_ShowFootnotesOnScreenshot = bool.Parse(((Scalar)AssociatedContext.GetEntry("show-footnoes-on-screenshot")).Value.ToString());
			_OptimizeScreenshot = bool.Parse(((Scalar)AssociatedContext.GetEntry("optimize-screenshot")).Value.ToString());
			_ScreenshotHeaderText = (string)((Scalar)AssociatedContext.GetEntry("screenshot-section-header")).Value;

			// Annotations
			_ShowAnnotations = bool.Parse(((Scalar)AssociatedContext.GetEntry("show-annotations")).Value.ToString());
			_AnnotationHeaderText = (string)((Scalar)AssociatedContext.GetEntry("annotations-section-header")).Value;
			// Keeps the raw annotation entries in the same way. The annotation SelectObject list
			// is not changed by this load.
			_TempSavingAnnoationPropertyNames = (OrderedList)AssociatedContext.GetEntry("annotation-property-names");
			_RemoveAnnotationColumnsWithNoData = bool.Parse(((Scalar)AssociatedContext.GetEntry("remove-annotation-columns-with-no-data")).Value.ToString());
			_RemoveRowsWithNoAnnotationData = bool.Parse(((Scalar)AssociatedContext.GetEntry("remove-rows-with-no-annotation-data")).Value.ToString());

			// Interactions
			_ShowInteractions = bool.Parse(((Scalar)AssociatedContext.GetEntry("show-interactions")).Value.ToString());
			_InteractionHeaderText = (string)((Scalar)AssociatedContext.GetEntry("interactions-section-header")).Value;
			// Read from the same key the save writes, "include-label-column-for-interactions".
			_IncludeLabelColumnForInteractions = bool.Parse(((Scalar)AssociatedContext.GetEntry("include-label-column-for-interactions")).Value.ToString());

			// Page Overview
			_ShowMastersOnPageList = bool.Parse(((Scalar)AssociatedContext.GetEntry("show-masters-on-page")).Value.ToString());
			// This key carries the masters-on-page list header, separate from
			// "masters-list-section-header" read earlier.
			_MastersOnPageListHeaderText = (string)((Scalar)AssociatedContext.GetEntry("master-list-header")).Value;
			// The remaining reads mirror the save's page-overview block key for key: toggles
			// through bool.Parse and headers through a string cast.
			_ShowImagesWithRolloverOnPage = bool.Parse(((Scalar)AssociatedContext.GetEntry("show-rollovers-on-page")).Value.ToString());
			_RolloverImagesHeaderText = (string)((Scalar)AssociatedContext.GetEntry("rollover-images-header")).Value;
			_DisplayedImageText = (string)((Scalar)AssociatedContext.GetEntry("displayed-image-text")).Value;
			_RolloverImageText = (string)((Scalar)AssociatedContext.GetEntry("rollover-image-text")).Value;
			_ShowListItemsInComboBoxesOnPage = bool.Parse(((Scalar)AssociatedContext.GetEntry("show-combobox-items-on-page")).Value.ToString());
			_ComboBoxesHeaderText = (string)((Scalar)AssociatedContext.GetEntry("comboboxes-header")).Value;
			_ShowListItemsInListBoxesOnPage = bool.Parse(((Scalar)AssociatedContext.GetEntry("show-listbox-items-on-page")).Value.ToString());
			_ListBoxesHeaderText = (string)((Scalar)AssociatedContext.GetEntry("listboxes-header")).Value;
			_ShowDynamicPanelsOnPage = bool.Parse(((Scalar)AssociatedContext.GetEntry("show-dynamic-panels-on-page")).Value.ToString());
			// The last read. If any earlier entry throws, this field and the ones before it keep
			// their previous values.
			_DynamicPanelsHeaderText = (string)((Scalar)AssociatedContext.GetEntry("dynamic-panels-header")).Value;
		}

		#endregion
	}
}
