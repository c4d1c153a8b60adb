/*
 * Holds the options that control how a spec document is generated: which pages and masters to
 * include, section headers, screenshot sizing, annotation tables, and the order of content blocks
 * on each page. Most settings are plain fields behind COM-visible properties. CommitObjectData
 * writes them as keyed entries, and LoadObjectData reads them back, using null checks and the
 * saved package version to handle files written before newer keys existed. Anything that refers to
 * document property names is only parked during LoadObjectData, as raw ids, lists and index maps.
 * OnLoadComplete then resolves those into live objects. ContentTypeOrder rebuilds itself from the
 * current include flags on every read.
 */
#region Using Directives

using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Runtime.InteropServices;
using System.Security.Permissions;
using Quaratia;
using Quaratia.DocumentModel.Saving;
using Quaratia.International;
using Quaratia.Linq;
using System.Linq;
using Quaratia.Linq.Collections;
using Wintellect.PowerCollections;

#endregion


namespace Quaratia.DocumentModel.SpecGen
{
	/// <summary>
	/// An object with spec generator options.
	/// </summary>
	/// <threadsafety>
	/// Public static members of this type are safe for multithreaded operations.
	/// Instance members are not safe for multithreaded operations.
	/// </threadsafety>
	[Serializable]
	public class GeneratorSpecOptions : PersistableObject
	{

		/// <summary>
		/// Instantiates a GeneratorSpecOptions object.
		/// </summary>
		/// <param name="owner">The owning package object.</param>
		public GeneratorSpecOptions(PackageObject owner)
			: base(owner)
		{
			// A new options object starts with exactly one annotation table whose header is the
			// localized "Widget Table" text; the constructor that takes an id does not do this, so
			// its table list stays empty until LoadObjectData fills it.
			AnnotationTableDefinition widgetNoteTable = new AnnotationTableDefinition(Owner);
			widgetNoteTable.Header = Local.GetString("Widget Table");
			List<AnnotationTableDefinition> tables = new List<AnnotationTableDefinition>();
			tables.Add(widgetNoteTable);
			// Assigning through the AnnotationTables property rather than the field makes the
			// setter stamp TableIndex 0 and TableCount 1 on the new table.
			AnnotationTables = tables;
		}

		/// <summary>
		/// Instantiates a GeneratorSpecOptions object.
		/// </summary>
		/// <param name="owner">The owning package object.</param>
		/// <param name="id">The unique identifier for this object.</param>
		public GeneratorSpecOptions(PackageObject owner, Guid id)
			: base(owner, id)
		{
		}

		[ComVisible(true)]
		public KeyedDictionary GetObjectDictionary()
		{
			// Only the include-sub-menus flag is exposed here; every other option stays reachable
			// only through its own property.
			KeyedDictionary res = new KeyedDictionary();
			res["include-sub-menus"] = _IncludeSubMenus;
			return res;
		}

		private bool _ExcludeMasterNotesInPagesSection = false;
		[ComVisible(true)]
		public bool ExcludeMasterNotesInPagesSection
		{
			[ComVisible(true)]
			get { return _ExcludeMasterNotesInPagesSection; }
			[ComVisible(true)]
			set { _ExcludeMasterNotesInPagesSection = value; }
		}


		private bool _DisableSketchOptions = false;
		[ComVisible(true)]
		public bool DisableSketchOptions
		{
			[ComVisible(true)]
			get { return _DisableSketchOptions; }
			[ComVisible(true)]
			set { _DisableSketchOptions = value; }
		}

		private bool _DisableBackgroundStyles = false;
		[ComVisible(true)]
		public bool DisableBackgroundStyles
		{
			[ComVisible(true)]
			get { return _DisableBackgroundStyles; }
			[ComVisible(true)]
			set { _DisableBackgroundStyles = value; }
		}

		/// <summary>
		/// Like ExcludeMasterNotesInPagesSection, this is read back only when the saved version is
		/// at least 6.0.2.0.
		/// </summary>
		private bool _AllowScreenshotsToBreak = false;
		[ComVisible(true)]
		public bool AllowScreenshotsToBreak
		{
			[ComVisible(true)]
			get { return _AllowScreenshotsToBreak; }
			[ComVisible(true)]
			set { _AllowScreenshotsToBreak = value; }
		}


		/// <summary>
		/// Each entry is a content type plus an optional object. A page note carries its
		/// PropertyName, a widget table carries its AnnotationTableDefinition, and every other type
		/// carries null. The list position is the order in which content appears on a page.
		/// </summary>
		private List<AxPair<ContentType, Object>> _ContentTypeOrder = new List<AxPair<ContentType, Object>>();
		/// <summary>
		/// Maps a position in _ContentTypeOrder to the saved property id string of a page note at
		/// that position. LoadObjectData fills it, and CompleteLoadContentTypeOrder swaps those
		/// placeholders for live property names.
		/// </summary>
		private OrderedDictionary<int, String> _TempContentIndexToPropertyId = new OrderedDictionary<int, String>();
		[ComVisible(true)]
		public List<AxPair<ContentType, Object>> ContentTypeOrder
		{
			[ComVisible(true)]
			get
			{
				// Each read reconciles the stored order with the current include flags, adding and
				// removing entries in place, so callers get a list that matches the other options.
				InitializeContentTypeOrder();
				return _ContentTypeOrder;
			}

			[ComVisible(true)]
			set
			{
				// The setter copies the incoming sequence, so later changes to the caller's list
				// do not affect this object.
				_ContentTypeOrder = new List<AxPair<ContentType, Object>>(value);
			}
		}

		/// <summary>
		/// Initializes the content type sort order list.
		/// </summary>
		private void InitializeContentTypeOrder()
		{
			// newIndex is the insertion cursor. Every preset type is placed right after the one
			// handled before it, or right after that type's existing position. With defaults, an
			// empty list becomes note fields, PageInteractions, Screenshot, then one entry per
			// widget table.
			int newIndex = 0;
			//Add the preset content types
			if (_IncludeNotes)
				newIndex = AddContentTypeHelper(ContentType.PageNote, newIndex);
			// These checks run in a fixed order, and that order sets where new entries land. Types
			// already in the list keep their place; only the cursor moves past them.
			if (_IncludePageInteractions)
				newIndex = AddContentTypeHelper(ContentType.PageInteractions, newIndex);
			if (_IncludeMasterUsageReport)
				newIndex = AddContentTypeHelper(ContentType.MasterUsage, newIndex);
			if (_IncludeScreenshot)
				newIndex = AddContentTypeHelper(ContentType.Screenshot, newIndex);
			if (_IncludeAnnotationsSection)
				newIndex = AddContentTypeHelper(ContentType.WidgetTable, newIndex);
			if (_IncludeUsedMasters)
				newIndex = AddContentTypeHelper(ContentType.MasterList, newIndex);
			if (_TwoColumnLayout)
				newIndex = AddContentTypeHelper(ContentType.ColumnBreak, newIndex);
			//Remove any content types that are not selected.
			int i = 0;
			// Indices are gathered first and removed later, because removing from
			// _ContentTypeOrder while the foreach walks it would throw.
			List<int> removalIndices = new List<int>();
			// This pass drops entries whose option has been turned off. It also drops entries
			// whose note field or table no longer exists, which the adding pass above never does.
			foreach (AxPair<ContentType, Object> contentItem in _ContentTypeOrder)
			{
				switch (contentItem.First)
				{
					// A column break survives only while two-column layout is on.
					case ContentType.ColumnBreak:
						if (!_TwoColumnLayout)
							removalIndices.Add(i);
						break;
					// A note entry is kept only if its object still appears in
					// OrderedNoteFieldsToGenerate and that field is selected while notes are
					// included.
					case ContentType.PageNote:
						Object itemObject = contentItem.Second;
						bool found = false;
						// Reading OrderedNoteFieldsToGenerate also re-syncs the note field list
						// with the document's current page note fields, through
						// InitializeNotesPropertyNames.
						foreach (SelectObject noteFieldSelectObject in OrderedNoteFieldsToGenerate)
						{
							if (noteFieldSelectObject.Object == itemObject)
							{
								found = true;
								// A match that is selected while notes are included ends the
								// search with found set, so nothing is queued. A match that fails
								// the test is queued for removal.
								if (_IncludeNotes && noteFieldSelectObject.Selected)
									break;
								removalIndices.Add(i);
							}

						}
						// A note whose field is no longer in the list at all is removed as well.
						if (!found)
							removalIndices.Add(i);
						break;
					case ContentType.PageInteractions:
						if (!IncludePageInteractions)
							removalIndices.Add(i);
						break;
					case ContentType.Screenshot:
						if (!IncludeScreenshot)
							removalIndices.Add(i);
						break;
					case ContentType.WidgetTable:
						// The as-cast yields null for an entry without a table, and such an entry
						// then matches no table and is removed.
						AnnotationTableDefinition tableDef = contentItem.Second as AnnotationTableDefinition;
						found = false;
						// When the annotations section is off, found stays false, so every widget
						// table entry is dropped.
						if (_IncludeAnnotationsSection)
						{
							foreach (AnnotationTableDefinition annotationTableDefinition in AnnotationTables)
							{
								if (annotationTableDefinition == tableDef)
								{
									found = true;
									break;
								}
							}
						}
						// Tables that were removed from AnnotationTables lose their entry here as
						// well.
						if (!found)
							removalIndices.Add(i);
						break;
					case ContentType.MasterList:
						if (!_IncludeUsedMasters)
							removalIndices.Add(i);
						break;
					case ContentType.MasterUsage:
						if (!IncludeMasterUsageReport)
							removalIndices.Add(i);
						break;
					default:
						break;
				}
				i++;
			}
			//Remove extra content types.
			for (int j = removalIndices.Count - 1; j >= 0; j--)
			{
				// Removing from the highest index down keeps the lower queued indices pointing at
				// the same entries. For example, queued [1, 3] removes 3 first and then 1.
				_ContentTypeOrder.RemoveAt(removalIndices[j]);
			}
		}

		/// <summary>
		/// Adds a content type to the list, and returns the new index to use as the insertion point.
		/// </summary>
		/// <param name="contentType">The content type to add.</param>
		/// <param name="index">The requested insertion point.</param>
		private int AddContentTypeHelper(ContentType contentType, int index)
		{
			// The column break ignores the cursor passed in. It goes right after the screenshot if
			// one is present; otherwise it goes at the middle, rounded up. Five entries give
			// ceil(2.5) = 3, and four give 2.
			if (contentType == ContentType.ColumnBreak)//The column break goes after the screenshot, or else in the middle.
			{
				// This lookup builds a fresh pair with a null object, so it finds the screenshot
				// only when the stored pair compares equal to it by type and object.
				if (_ContentTypeOrder.Contains(new AxPair<ContentType, object>(ContentType.Screenshot, null)))
					index = _ContentTypeOrder.IndexOf(new AxPair<ContentType, object>(ContentType.Screenshot, null)) + 1;
				else
					index = (int)Math.Ceiling(_ContentTypeOrder.Count / 2f);
			}

			// Every selected note field gets its own entry, so one PageNote request can insert
			// several pairs in field order.
			if (contentType == ContentType.PageNote)//Adds each note type at this point.
			{
				// Unselected fields are skipped here, and the removal pass in
				// InitializeContentTypeOrder deletes any entries they already had.
				foreach (SelectObject noteFieldSelectObject in OrderedNoteFieldsToGenerate)
				{
					if (noteFieldSelectObject.Selected)
					{
						//Check if it is already present
						if (!_ContentTypeOrder.Contains(new AxPair<ContentType, object>(ContentType.PageNote, noteFieldSelectObject.Object)))
						{
							//It is not, so insert it and continue after.
							_ContentTypeOrder.Insert(index, new AxPair<ContentType, object>(ContentType.PageNote, noteFieldSelectObject.Object));
							// The cursor moves past each insertion, so the next field lands after
							// this one. With index 0 and fields A and B, A goes to 0 and B to 1,
							// and 2 is returned.
							index++;
						}
						else
						{
							//It is, so continue after
							index = _ContentTypeOrder.IndexOf(new AxPair<ContentType, object>(ContentType.PageNote, noteFieldSelectObject.Object)) + 1;
						}
					}
				}
			}
			else if (contentType == ContentType.WidgetTable)	//Adds each widget table at this point (Yes, it ignores inclusion requests & if the table actually has content. Handled by elsewhere.)
			{
				// This reads the backing field directly and adds every table, even when the
				// annotations section is off. The removal pass then drops them again in that case.
				foreach (AnnotationTableDefinition annotationTableDefinition in _AnnotationTables)
				{
					if (!_ContentTypeOrder.Contains(new AxPair<ContentType, object>(ContentType.WidgetTable, annotationTableDefinition)))
					{
						//It is not, so insert it and continue after.
						_ContentTypeOrder.Insert(index, new AxPair<ContentType, object>(ContentType.WidgetTable, annotationTableDefinition));
						index++;
					}
					else
					{
						//It is, so continue after
						index = _ContentTypeOrder.IndexOf(new AxPair<ContentType, object>(ContentType.WidgetTable, annotationTableDefinition)) + 1;
					}
				}
			}
			else //Adds basically everything else.
			{
				// Other types are single entries keyed by type alone, with a null object.
				if (!_ContentTypeOrder.Contains(new AxPair<ContentType, object>(contentType, null)))
				{
					//It is not, so insert it and continue after.
					_ContentTypeOrder.Insert(index, new AxPair<ContentType, object>(contentType, null));
					index++;
				}
				else
				{
					//It is, so continue after
					index = _ContentTypeOrder.IndexOf(new AxPair<ContentType, object>(contentType, null)) + 1;
				}
			}

			// The returned value is where the next preset type should be inserted. For a type
			// already present, it is the slot after that type's existing entry.
			return index;
		}

		#region old variables
		//old variables
		private float _LeftColumnWidthPercent = 0.5F;
		private bool _SeperateDynamicPanelTables = true;
		private Boolean _IncludePagesSection = true;
		private String _PagesSectionHeader = Local.GetString("Pages");
		private Boolean _IncludeSitemapList = true;
		private String _SitemapHeader = Local.GetString("Page Tree");
		private Boolean _GenerateAllPages = true;
		private List<Guid> _PageIdsToGenerate = new List<Guid>(0);
		private Boolean _IncludePagesSectionHeader = true;
		private Boolean _IncludeSitemapHeader = true;
		private Boolean _IncludeMastersSection = true;
		private String _MastersSectionHeader = Local.GetString("Masters");
		private Boolean _IncludeMasterList = true;
		private String _MasterListHeader = Local.GetString("Master List");
		private Boolean _OnlyListGeneratedMasters = true;
		private Boolean _GenerateAllMasters = true;
		private List<Guid> _MasterIdsToGenerate = new List<Guid>(0);
		private Boolean _IncludeMastersSectionHeader = true;
		private Boolean _IncludeMasterListHeader = true;
		/// <summary>
		/// These field initializers are the defaults for a new object. They also remain in effect
		/// for any key that LoadObjectData skips because it is missing or version-gated.
		/// </summary>
		private Boolean _IncludeNotes = true;
		/// <summary>
		/// A list of SelectObjects whose objects are items of annotation fields, ordered in the user's desired order.
		/// </summary>
		private List<SelectObject> _OrderedNoteFieldsToGenerate = new List<SelectObject>(0);
		private Boolean _IncludePageInteractions = true;
		private String _PageInteractionsHeader = Local.GetString("Page Interactions");
		private Boolean _IncludeScreenshot = true;
		private String _ScreenshotSectionHeader = Local.GetString("User Interface");
		private Boolean _ShowFootnotesOnScreenshot = true;
		private Boolean _DrawSubmenuParentCell = true;
		private Boolean _CheckForPanelInteractions = true;
		private float _MaxImageHeightPercent = .8F;
		private float _MaxImageWidthPercent = 1.0F;
		private bool _IncludeScreenshotSectionHeader = true;
		private bool _ExcludeFootnotesNotInTables = true;
		/// <summary>
		/// When false, InitializeContentTypeOrder removes every widget table entry.
		/// </summary>
		private bool _IncludeAnnotationsSection = true;
		/// <summary>
		/// A list of AnnotationTableDefinitions, ordered in the user's desired order of tables.
		/// </summary>
		private List<AnnotationTableDefinition> _AnnotationTables = new List<AnnotationTableDefinition>(0);
		/// <summary>
		/// This setting is read only from older files that still have
		/// remove-unused-annotation-fields. CompleteLoadAnnotationTables then copies it onto each
		/// table's RemoveEmptyColumns.
		/// </summary>
		private bool _RemoveUnusedAnnotationFields = true;
		private String _FootnoteFieldHeading = Local.GetString("Footnote");
		private String _LabelFieldHeading = Local.GetString("Label");
		private String _InteractionFieldHeading = Local.GetString("Interactions");
		private String _ToolTipHeading = Local.GetString("ToolTip");
		private String _TextHeading = Local.GetString("Text");
		private String _ListOptionsHeading = Local.GetString("List Options");
		private Boolean _IncludeDynamicPanels = true;
		private String _UsedMastersHeader = Local.GetString("Masters Used");
		private String _ObjectsWithRolloverHeader = Local.GetString("Rollovers");
		private String _RolloverDefaultStateLabel = Local.GetString("Default State");
		private String _RolloverMouseOverStateLabel = Local.GetString("Rollover State");
		private String _DroplistOptionsHeader = Local.GetString("Droplists");
		private String _ListBoxOptionsHeader = Local.GetString("List Boxes");
		private Boolean _IncludeSubMenus = true;
		private Boolean _IncludeUsedMastersHeader = true;
		private String _MasterUsageHeader = Local.GetString("Usage Report");
		private String _MasterUsagePagesHeader = Local.GetString("Used on pages:");
		private String _MasterUsageMastersHeader = Local.GetString("Used on masters:");
		private Boolean _IncludeMasterUsageHeader = true;
		private Boolean _IncludeMasterUsagePagesHeader = true;
		private Boolean _IncludeMasterUsageMastersHeader = true;
		#endregion

		#region new variables
		//new variables
		private Boolean _TwoColumnLayout = false;

		private Boolean _CollapseMastersIntoPageSection = false;

		private Boolean _FirstMasterUseInPagesSection = false;

		private Boolean _OnlyGenerateUsedMasters = false;

		private Boolean _ExcludeCustomWidgits = false;

		private Boolean _ShowNoteNames = false;

		private Boolean _NoteNamesUseBasicHeading = false;

		private Boolean _IncludePageInteractionsHeader = false;

		private Boolean _PageInteractionsUseBasicHeading = false;

		private Boolean _ShowBorderOnScreenshot = false;

		private Boolean _LockFootnoteAspectRatio = false;

		private Boolean _RemoveObjectAnnotationsWithNoData = false;

		/// <summary>
		/// When true, InitializeContentTypeOrder adds a MasterList entry; when false, it removes
		/// one.
		/// </summary>
		private Boolean _IncludeUsedMasters = false;

		private Boolean _IncludeObjectsWithRollover = false;

		private Boolean _IncludeDroplistOptions = false;

		private Boolean _IncludeListBoxOptions = false;

		private bool _IncludeExpandedTrees = false;
		private bool _LoadInlineFrameDefaults = false;

		/// <summary>
		/// When true, a MasterUsage entry is added to the content order.
		/// </summary>
		private Boolean _IncludeMasterUsageReport = false;

		/// <summary>
		/// This flag is set during load when the older annotation filter keys are present. It tells
		/// CompleteLoadAnnotationTables to copy the two removal flags onto every table.
		/// </summary>
		private Boolean _TempConvertAnnotationFilters = false;

		/// <summary>
		/// This flag is set for files older than 6.0.0.0. It makes CompleteLoadAnnotationTables
		/// build one table for droplist and list box options in place of the old separate settings.
		/// </summary>
		private Boolean _TempConvertDroplistAndListboxes = false;

		/// <summary>
		/// Maps a diagram object annotation property id (Guid) to its name when last saved. If an
		/// id no longer resolves, the name is used to find a property that still exists under that
		/// name.
		/// </summary>
		private SortedList _AnnotationPropertyNameIdToNameText;

		/// <summary>
		/// The same id-to-name map, built from the page fragment annotation fields that back note
		/// columns.
		/// </summary>
		private SortedList _NotesPropertyNameIdToNameText;

		/// <summary>
		/// Holds the raw saved note field list between LoadObjectData and OnLoadComplete, because
		/// the property names it refers to are resolved only then.
		/// </summary>
		private OrderedList _TempSavingNotesFieldsToGenerate;
		#endregion

		#region Properties
		[ComVisible(true)]
		public Boolean SeperateDynamicPanelTables
		{
			[ComVisible(true)]
			get { return true; }
			[ComVisible(true)]
			set { _SeperateDynamicPanelTables = value; }
		}

		/// <summary>
		/// Turning this on makes the content order gain a ColumnBreak entry; turning it off makes
		/// the next read remove that entry.
		/// </summary>
		[ComVisible(true)]
		public Boolean TwoColumnLayout
		{
			[ComVisible(true)]
			get { return _TwoColumnLayout; }
			[ComVisible(true)]
			set
			{
				_TwoColumnLayout = value;
			}
		}
        /// <summary>
        /// The percent of the width of the page that the left column takes up.
        /// </summary>
        [ComVisible(true)]
		public float LeftColumnWidthPercent
		{
			[ComVisible(true)]
			get { return _LeftColumnWidthPercent; }
			[ComVisible(true)]
			set { _LeftColumnWidthPercent = value; }
		}

		[ComVisible(true)]
		public Boolean IncludePagesSection
		{
			[ComVisible(true)]
			get { return _IncludePagesSection; }
			[ComVisible(true)]
			set { _IncludePagesSection = value; }
		}

		[ComVisible(true)]
		public Boolean IncludePagesSectionHeader
		{
			[ComVisible(true)]
			get { return _IncludePagesSectionHeader; }
			[ComVisible(true)]
			set { _IncludePagesSectionHeader = value; }
		}

		[ComVisible(true)]
		public String PagesSectionHeader
		{
			[ComVisible(true)]
			get { return _PagesSectionHeader; }
			[ComVisible(true)]
			set { _PagesSectionHeader = value; }
		}

		[ComVisible(true)]
		public Boolean IncludeSitemapList
		{
			[ComVisible(true)]
			get { return _IncludeSitemapList; }
			[ComVisible(true)]
			set { _IncludeSitemapList = value; }
		}

		[ComVisible(true)]
		public Boolean IncludeSitemapHeader
		{
			[ComVisible(true)]
			get { return _IncludeSitemapHeader; }
			[ComVisible(true)]
			set { _IncludeSitemapHeader = value; }
		}

		[ComVisible(true)]
		public String SitemapHeader
		{
			[ComVisible(true)]
			get { return _SitemapHeader; }
			[ComVisible(true)]
			set { _SitemapHeader = value; }
		}

		[ComVisible(true)]
		public Boolean GenerateAllPages
		{
			[ComVisible(true)]
			get { return _GenerateAllPages; }
			[ComVisible(true)]
			set { _GenerateAllPages = value; }
		}

		/// <summary>
		/// The getter hands out the internal list. The setter copies whatever sequence it is given.
		/// </summary>
		[ComVisible(true)]
		public IEnumerable<Guid> PageIdsToGenerate
		{
			[ComVisible(true)]
			get { return _PageIdsToGenerate; }
			[ComVisible(true)]
			set { _PageIdsToGenerate = new List<Guid>(value); }
		}

		[ComVisible(true)]
		public Boolean IncludeMastersSection
		{
			[ComVisible(true)]
			get { return _IncludeMastersSection; }
			[ComVisible(true)]
			set { _IncludeMastersSection = value; }
		}

		[ComVisible(true)]
		public String MastersSectionHeader
		{
			[ComVisible(true)]
			get { return _MastersSectionHeader; }
			[ComVisible(true)]
			set { _MastersSectionHeader = value; }
		}

		[ComVisible(true)]
		public Boolean IncludeMastersSectionHeader
		{
			[ComVisible(true)]
			get { return _IncludeMastersSectionHeader; }
			[ComVisible(true)]
			set { _IncludeMastersSectionHeader = value; }
		}

		[ComVisible(true)]
		public Boolean IncludeMasterList
		{
			[ComVisible(true)]
			get { return _IncludeMasterList; }
			[ComVisible(true)]
			set { _IncludeMasterList = value; }
		}

		[ComVisible(true)]
		public String MasterListHeader
		{
			[ComVisible(true)]
			get { return _MasterListHeader; }
			[ComVisible(true)]
			set { _MasterListHeader = value; }
		}

		[ComVisible(true)]
		public Boolean IncludeMasterListHeader
		{
			[ComVisible(true)]
			get { return _IncludeMasterListHeader; }
			[ComVisible(true)]
			set { _IncludeMasterListHeader = value; }
		}

		[ComVisible(true)]
		public Boolean OnlyListGeneratedMasters
		{
			[ComVisible(true)]
			get { return _OnlyListGeneratedMasters; }
			[ComVisible(true)]
			set { _OnlyListGeneratedMasters = value; }
		}

		[ComVisible(true)]
		public Boolean GenerateAllMasters
		{
			[ComVisible(true)]
			get { return _GenerateAllMasters; }
			[ComVisible(true)]
			set { _GenerateAllMasters = value; }
		}

		[ComVisible(true)]
		public IEnumerable<Guid> MasterIdsToGenerate
		{
			[ComVisible(true)]
			get { return _MasterIdsToGenerate; }
			[ComVisible(true)]
			set { _MasterIdsToGenerate = new List<Guid>(value); }
		}

		/// <summary>
		/// Saved under only-generate-used-masters and read back unconditionally, so older files
		/// must contain this key.
		/// </summary>
		[ComVisible(true)]
		public Boolean OnlyGenerateUsedMasters
		{
			[ComVisible(true)]
			get { return _OnlyGenerateUsedMasters; }
			[ComVisible(true)]
			set { _OnlyGenerateUsedMasters = value; }
		}

		/// <summary>
		/// The property name and its backing field are spelled differently. The save key,
		/// exclude-custom-widgets, is the one that matters for persistence.
		/// </summary>
		[ComVisible(true)]
		public Boolean ExcludeCustomWidgets
		{
			[ComVisible(true)]
			get { return _ExcludeCustomWidgits; }
			[ComVisible(true)]
			set { _ExcludeCustomWidgits = value; }
		}

		[ComVisible(true)]
		public Boolean CollapseMastersIntoPagesSection
		{
			[ComVisible(true)]
			get { return _CollapseMastersIntoPageSection; }
			[ComVisible(true)]
			set { _CollapseMastersIntoPageSection = value; }
		}

		[ComVisible(true)]
		public Boolean FirstMasterUseInPagesSection
		{
			[ComVisible(true)]
			get { return _FirstMasterUseInPagesSection; }
			[ComVisible(true)]
			set { _FirstMasterUseInPagesSection = value; }
		}

		[ComVisible(true)]
		public Boolean IncludeNotes
		{
			[ComVisible(true)]
			get { return _IncludeNotes; }
			[ComVisible(true)]
			set { _IncludeNotes = value; }
		}

		[ComVisible(true)]
		public Boolean IncludeMasterUsageReport
		{
			[ComVisible(true)]
			get { return _IncludeMasterUsageReport; }
			[ComVisible(true)]
			set { _IncludeMasterUsageReport = value; }
		}

		/// <summary>
		/// Each entry wraps either a PropertyName or a special-field text, with a Selected flag.
		/// List order is the order in which notes are generated.
		/// </summary>
		[ComVisible(true)]
		public IEnumerable<SelectObject> OrderedNoteFieldsToGenerate
		{
			[ComVisible(true)]
			set { _OrderedNoteFieldsToGenerate = new List<SelectObject>(value); }
			[ComVisible(true)]
			get
			{
				// The sync runs before every return, so the list always reflects the page fragment
				// fields as they are now.
				InitializeNotesPropertyNames();
				return _OrderedNoteFieldsToGenerate;
			}
		}

		[ComVisible(true)]
		public Boolean ShowNoteNames
		{
			[ComVisible(true)]
			get { return _ShowNoteNames; }
			[ComVisible(true)]
			set { _ShowNoteNames = value; }
		}

		[ComVisible(true)]
		public Boolean NoteNamesUseBasicHeading
		{
			[ComVisible(true)]
			get { return _NoteNamesUseBasicHeading; }
			[ComVisible(true)]
			set { _NoteNamesUseBasicHeading = value; }
		}

		[ComVisible(true)]
		public Boolean IncludePageInteractionsHeader
		{
			[ComVisible(true)]
			get { return _IncludePageInteractionsHeader; }
			[ComVisible(true)]
			set { _IncludePageInteractionsHeader = value; }
		}

		[ComVisible(true)]
		public Boolean PageInteractionsUseBasicHeading
		{
			[ComVisible(true)]
			get { return _PageInteractionsUseBasicHeading; }
			[ComVisible(true)]
			set { _PageInteractionsUseBasicHeading = value; }
		}

		[ComVisible(true)]
		public Boolean IncludePageInteractions
		{
			[ComVisible(true)]
			get { return _IncludePageInteractions; }
			[ComVisible(true)]
			set { _IncludePageInteractions = value; }
		}

		[ComVisible(true)]
		public String PageInteractionsHeader
		{
			[ComVisible(true)]
			get { return _PageInteractionsHeader; }
			[ComVisible(true)]
			set { _PageInteractionsHeader = value; }
		}

		[ComVisible(true)]
		public Boolean IncludeScreenshot
		{
			[ComVisible(true)]
			get { return _IncludeScreenshot; }
			[ComVisible(true)]
			set { _IncludeScreenshot = value; }
		}

		[ComVisible(true)]
		public Boolean LockFootnoteAspectRatio
		{
			[ComVisible(true)]
			get { return _LockFootnoteAspectRatio; }
			[ComVisible(true)]
			set { _LockFootnoteAspectRatio = value; }
		}

		[ComVisible(true)]
		public String ScreenshotSectionHeader
		{
			[ComVisible(true)]
			get { return _ScreenshotSectionHeader; }
			[ComVisible(true)]
			set { _ScreenshotSectionHeader = value; }
		}

		[ComVisible(true)]
		public Boolean IncludeScreenshotSectionHeader
		{
			[ComVisible(true)]
			get { return _IncludeScreenshotSectionHeader; }
			[ComVisible(true)]
			set { _IncludeScreenshotSectionHeader = value; }
		}

		[ComVisible(true)]
		public Boolean ExcludeFootnotesNotInTables
		{
			[ComVisible(true)]
			get { return _ExcludeFootnotesNotInTables; }
			[ComVisible(true)]
			set { _ExcludeFootnotesNotInTables = value; }
		}

		[ComVisible(true)]
		public Boolean ShowFootnotesOnScreenshot
		{
			[ComVisible(true)]
			get { return _ShowFootnotesOnScreenshot; }
			[ComVisible(true)]
			set { _ShowFootnotesOnScreenshot = value; }
		}

		[ComVisible(true)]
		public Boolean ShowBorderOnScreenshot
		{
			[ComVisible(true)]
			get { return _ShowBorderOnScreenshot; }
			[ComVisible(true)]
			set { _ShowBorderOnScreenshot = value; }
		}

		[ComVisible(true)]
		public Boolean DrawSubmenuParentCell
		{
			[ComVisible(true)]
			get { return _DrawSubmenuParentCell; }
			[ComVisible(true)]
			set { _DrawSubmenuParentCell = value; }
		}

		[ComVisible(true)]
		public Boolean CheckForPanelInteractions
		{
			[ComVisible(true)]
			get { return _CheckForPanelInteractions; }
			[ComVisible(true)]
			set { _CheckForPanelInteractions = value; }
		}

		[ComVisible(true)]
		public float MaxImageHeightPercent
		{
			[ComVisible(true)]
			get { return _MaxImageHeightPercent; }
			[ComVisible(true)]
			set { _MaxImageHeightPercent = value; }
		}

		[ComVisible(true)]
		public float MaxImageWidthPercent
		{
			[ComVisible(true)]
			get { return _MaxImageWidthPercent; }
			[ComVisible(true)]
			set { _MaxImageWidthPercent = value; }
		}

		[ComVisible(true)]
		public Boolean IncludeAnnotationsSection
		{
			[ComVisible(true)]
			get { return _IncludeAnnotationsSection; }
			[ComVisible(true)]
			set { _IncludeAnnotationsSection = value; }
		}

		/// <summary>
		/// The getter exposes the internal list. Code that must renumber the tables should assign a
		/// new sequence through the setter instead.
		/// </summary>
		[ComVisible(true)]
		public IEnumerable<AnnotationTableDefinition> AnnotationTables
		{
			[ComVisible(true)]
			get { return _AnnotationTables; }
			[ComVisible(true)]
			set
			{
				// The copy means a later change to the caller's list will not shift table
				// numbering.
				_AnnotationTables = new List<AnnotationTableDefinition>(value);
				for (int i = 0; i < _AnnotationTables.Count; i++)
				{
					// Each table learns its own position and the total count. Three tables get
					// indices 0, 1 and 2, each with count 3.
					_AnnotationTables[i].TableIndex = i;
					_AnnotationTables[i].TableCount = _AnnotationTables.Count;
				}
			}
		}

		[ComVisible(true)]
		public List<String> AnnotationTableNames
		{
			[ComVisible(true)]
			get
			{
				List<String> names = new List<String>();
				// Display numbering starts at 1 even though TableIndex starts at 0. A table with
				// header "Widgets" at index 0 yields "1: Widgets", with the format text passed
				// through Local.GetString.
				int i = 1;
				foreach (AnnotationTableDefinition table in this.AnnotationTables)
				{
					names.Add(String.Format(Local.GetString("{0}: {1}"), i.ToString(), table.Header));
					i++;
				}
				return names;
			}
		}

		[ComVisible(true)]
		public String LabelFieldHeading
		{
			[ComVisible(true)]
			get { return _LabelFieldHeading; }
			[ComVisible(true)]
			set { _LabelFieldHeading = value; }
		}

		[ComVisible(true)]
		public String FootnoteFieldHeading
		{
			[ComVisible(true)]
			get { return _FootnoteFieldHeading; }
			[ComVisible(true)]
			set { _FootnoteFieldHeading = value; }
		}

		[ComVisible(true)]
		public String InteractionFieldHeading
		{
			[ComVisible(true)]
			get { return _InteractionFieldHeading; }
			[ComVisible(true)]
			set { _InteractionFieldHeading = value; }
		}

		[ComVisible(true)]
		public String ToolTipHeading
		{
			[ComVisible(true)]
			get { return _ToolTipHeading; }
			[ComVisible(true)]
			set { _ToolTipHeading = value; }
		}

		[ComVisible(true)]
		public String TextHeading
		{
			[ComVisible(true)]
			get { return _TextHeading; }
			[ComVisible(true)]
			set { _TextHeading = value; }
		}

		[ComVisible(true)]
		public String ListOptionsHeading
		{
			[ComVisible(true)]
			get { return _ListOptionsHeading; }
			[ComVisible(true)]
			set { _ListOptionsHeading = value; }
		}

		[ComVisible(true)]
		public Boolean IncludeDynamicPanels
		{
			[ComVisible(true)]
			get { return _IncludeDynamicPanels; }
			[ComVisible(true)]
			set { _IncludeDynamicPanels = value; }
		}

		[ComVisible(true)]
		public Boolean IncludeUsedMasters
		{
			[ComVisible(true)]
			get { return _IncludeUsedMasters; }
			[ComVisible(true)]
			set { _IncludeUsedMasters = value; }
		}

		[ComVisible(true)]
		public String UsedMastersHeader
		{
			[ComVisible(true)]
			get { return _UsedMastersHeader; }
			[ComVisible(true)]
			set { _UsedMastersHeader = value; }
		}

		[ComVisible(true)]
		public Boolean IncludeUsedMastersHeader
		{
			[ComVisible(true)]
			get { return _IncludeUsedMastersHeader; }
			[ComVisible(true)]
			set { _IncludeUsedMastersHeader = value; }
		}

		[ComVisible(true)]
		public Boolean IncludeSubMenus
		{
			[ComVisible(true)]
			get { return _IncludeSubMenus; }
			[ComVisible(true)]
			set { _IncludeSubMenus = value; }
		}
		[ComVisible(true)]
		public Boolean IncludeExpandedTrees
		{
			[ComVisible(true)]
			get { return _IncludeExpandedTrees; }
			[ComVisible(true)]
			set { _IncludeExpandedTrees = value; }
		}
		[ComVisible(true)]
		public Boolean LoadInlineFrameDefaults
		{
			[ComVisible(true)]
			get { return _LoadInlineFrameDefaults; }
			[ComVisible(true)]
			set { _LoadInlineFrameDefaults = value; }
		}

		[ComVisible(true)]
		public String MasterUsageHeader
		{
			[ComVisible(true)]
			get { return _MasterUsageHeader; }
			[ComVisible(true)]
			set { _MasterUsageHeader = value; }
		}

		[ComVisible(true)]
		public String MasterUsagePagesHeader
		{
			[ComVisible(true)]
			get { return _MasterUsagePagesHeader; }
			[ComVisible(true)]
			set { _MasterUsagePagesHeader = value; }
		}

		[ComVisible(true)]
		public String MasterUsageMastersHeader
		{
			[ComVisible(true)]
			get { return _MasterUsageMastersHeader; }
			[ComVisible(true)]
			set { _MasterUsageMastersHeader = value; }
		}

		[ComVisible(true)]
		public Boolean IncludeMasterUsageHeader
		{
			[ComVisible(true)]
			get { return _IncludeMasterUsageHeader; }
			[ComVisible(true)]
			set { _IncludeMasterUsageHeader = value; }
		}

		[ComVisible(true)]
		public Boolean IncludeMasterUsagePagesHeader
		{
			[ComVisible(true)]
			get { return _IncludeMasterUsagePagesHeader; }
			[ComVisible(true)]
			set { _IncludeMasterUsagePagesHeader = value; }
		}

		[ComVisible(true)]
		public Boolean IncludeMasterUsageMastersHeader
		{
			[ComVisible(true)]
			get { return _IncludeMasterUsageMastersHeader; }
			[ComVisible(true)]
			set { _IncludeMasterUsageMastersHeader = value; }
		}

		#endregion

		/// <summary>
		/// Gets the name of the type that identifies this object class for XML representation.
		/// </summary>
		/// <value>The type's name, as a string.</value>
		[ComVisible(true)]
		public override String TypeName
		{
			// This fixed string is the identity under which this object's data is stored and
			// looked up.
			[ComVisible(true)]
			get { return "Quaratia:SpecGen:GeneratorSpecOptions"; }
		}

		/// <summary>
		/// When overridden in a derived class, writes any object data out to storage.
		/// </summary>
		/// <remarks>
		/// Derived classes must override this function to write their data to storage.
		/// The base class will take care of writing generic object information first.
		/// </remarks>
		[ComVisible(true)]
		public override void CommitObjectData()
		{
			// Booleans are saved as their ToString text, and LoadObjectData reads them back with
			// bool.Parse, so the two must stay in step.
			AssociatedContext.SaveEntry("show-pages-section", new Scalar(_IncludePagesSection.ToString()));

			AssociatedContext.SaveEntry("show-sitemap-list", new Scalar(_IncludeSitemapList.ToString()));

			AssociatedContext.SaveEntry("pages-section-header", new Scalar(_PagesSectionHeader));

			AssociatedContext.SaveEntry("sitemap-section-header", new Scalar(_SitemapHeader));

			AssociatedContext.SaveEntry("generate-all-pages", new Scalar(_GenerateAllPages.ToString()));

			OrderedList pagesToGenerate = new OrderedList();

			// The empty list is attached to the context first and the ids are added afterwards.
			// This works because the entries go into the same OrderedList instance.
			AssociatedContext.SaveEntry("page-ids-to-generate", pagesToGenerate);

			foreach (Guid guid in _PageIdsToGenerate)
				pagesToGenerate.SaveEntry(new Scalar(guid));

			AssociatedContext.SaveEntry("include-masters-section", new Scalar(_IncludeMastersSection.ToString()));

			AssociatedContext.SaveEntry("include-master-list", new Scalar(_IncludeMasterList.ToString()));

			AssociatedContext.SaveEntry("only-list-generated-masters", new Scalar(_OnlyListGeneratedMasters.ToString()));

			AssociatedContext.SaveEntry("only-generate-used-masters", new Scalar(_OnlyGenerateUsedMasters.ToString()));

			AssociatedContext.SaveEntry("exclude-custom-widgets", new Scalar(_ExcludeCustomWidgits.ToString()));

			AssociatedContext.SaveEntry("masters-section-header", new Scalar(_MastersSectionHeader));

			AssociatedContext.SaveEntry("masters-list-section-header", new Scalar(_MasterListHeader));

			AssociatedContext.SaveEntry("generate-all-masters", new Scalar(_GenerateAllMasters.ToString()));

			AssociatedContext.SaveEntry("collapse-masters-into-page-section", new Scalar(_CollapseMastersIntoPageSection.ToString()));

			OrderedList mastersToGenerate = new OrderedList();

			AssociatedContext.SaveEntry("master-ids-to-generate", mastersToGenerate);

			foreach (Guid guid in _MasterIdsToGenerate)
				mastersToGenerate.SaveEntry(new Scalar(guid));

			AssociatedContext.SaveEntry("include-notes", new Scalar(_IncludeNotes.ToString()));

			AssociatedContext.SaveEntry("show-note-names", new Scalar(_ShowNoteNames.ToString()));

			AssociatedContext.SaveEntry("include-page-interactions", new Scalar(_IncludePageInteractions.ToString()));

			// Each note field is saved as a small dictionary whose element-type tells
			// CompleteLoadPropertyNames how to rebuild it: either by property id or by
			// special-field text.
			OrderedList notesFieldsToGenerate = new OrderedList();
			AssociatedContext.SaveEntry("notes-fields-to-generate", notesFieldsToGenerate);
			foreach (SelectObject noteFieldSelectObject in _OrderedNoteFieldsToGenerate)
			{
				KeyedDictionary obj = new KeyedDictionary();
				notesFieldsToGenerate.SaveEntry(obj);

				// Property names are stored by id, not by name, so a renamed field can still be
				// matched. CommitAnnotationAndNotesPropertyNames keeps the name as a fallback.
				if (noteFieldSelectObject.Object is PropertyName)
				{
					obj.SaveEntry("element-type", "PropertyNameId");
					obj.SaveEntry("property-name-id", ((PropertyName)noteFieldSelectObject.Object).PropertyNameId.ToString());
				}
				else
				{
					obj.SaveEntry("element-type", "String");
					obj.SaveEntry("element-string", noteFieldSelectObject.Object.ToString());
				}
				obj.SaveEntry("selected", noteFieldSelectObject.Selected.ToString());
			}

			AssociatedContext.SaveEntry("include-screenshot", new Scalar(_IncludeScreenshot.ToString()));

			// The key text must match what LoadObjectData reads, letter for letter. Changing it
			// would break loading of files already saved with it.
			AssociatedContext.SaveEntry("show-footnoes-on-screenshot", new Scalar(_ShowFootnotesOnScreenshot.ToString()));

			AssociatedContext.SaveEntry("screenshot-section-header", new Scalar(_ScreenshotSectionHeader));

			AssociatedContext.SaveEntry("show-border-on-screenshot", new Scalar(_ShowBorderOnScreenshot.ToString()));

			AssociatedContext.SaveEntry("lock-footnote-aspect-ratio", new Scalar(_LockFootnoteAspectRatio.ToString()));

			AssociatedContext.SaveEntry("check-panel-interactions", new Scalar(_CheckForPanelInteractions.ToString()));

			AssociatedContext.SaveEntry("include-annotations", new Scalar(_IncludeAnnotationsSection.ToString()));

			AssociatedContext.SaveEntry("footnote-heading", new Scalar(_FootnoteFieldHeading));

			AssociatedContext.SaveEntry("label-field-heading", new Scalar(_LabelFieldHeading));

			AssociatedContext.SaveEntry("interaction-field-heading", new Scalar(_InteractionFieldHeading));

			AssociatedContext.SaveEntry("text-heading", new Scalar(_TextHeading));

			AssociatedContext.SaveEntry("tooltip-heading", new Scalar(_ToolTipHeading));

			// Tables are stored as object references, not copies. Each table persists its own
			// columns and filters.
			OrderedList annotationTables = new OrderedList();

			AssociatedContext.SaveEntry("annotation-tables", annotationTables);

			foreach (AnnotationTableDefinition annotationTableDefinition in _AnnotationTables)
			{
				annotationTables.SaveEntry(new InternalObjectReference(annotationTableDefinition));
			}

			AssociatedContext.SaveEntry("include-masters-on-page", new Scalar(_IncludeUsedMasters.ToString()));

			// The master list header is written under two keys. Load reads
			// masters-list-section-header first and then this one, so this value is the one that
			// ends up in the field.
			AssociatedContext.SaveEntry("master-list-header", new Scalar(_MasterListHeader));

			AssociatedContext.SaveEntry("include-rollovers-on-page", new Scalar(_IncludeObjectsWithRollover.ToString()));

			AssociatedContext.SaveEntry("rollover-image-header", new Scalar(_ObjectsWithRolloverHeader));

			AssociatedContext.SaveEntry("default-image-text", new Scalar(_RolloverDefaultStateLabel));

			AssociatedContext.SaveEntry("rollover-image-text", new Scalar(_RolloverMouseOverStateLabel));

			AssociatedContext.SaveEntry("include-droplist-options-on-page", new Scalar(_IncludeDroplistOptions.ToString()));

			AssociatedContext.SaveEntry("droplist-header", new Scalar(_DroplistOptionsHeader));

			AssociatedContext.SaveEntry("include-listbox-options-on-page", new Scalar(_IncludeListBoxOptions.ToString()));

			AssociatedContext.SaveEntry("listbox-header", new Scalar(_ListBoxOptionsHeader));

			AssociatedContext.SaveEntry("include-dynamic-panels-on-page", new Scalar(_IncludeDynamicPanels.ToString()));

			AssociatedContext.SaveEntry("include-submenus-on-page", new Scalar(_IncludeSubMenus.ToString()));

			AssociatedContext.SaveEntry("separate-dynamic-panel-tables", new Scalar(_SeperateDynamicPanelTables.ToString()));

			AssociatedContext.SaveEntry("included-list-of-masters-header", new Scalar(_UsedMastersHeader));
			AssociatedContext.SaveEntry("include-expanded-trees", new Scalar(_IncludeExpandedTrees.ToString()));
			AssociatedContext.SaveEntry("load-inline-frame-defaults", new Scalar(_LoadInlineFrameDefaults.ToString()));

			AssociatedContext.SaveEntry("two-column-layout", new Scalar(_TwoColumnLayout.ToString()));

			// The id-to-name maps are written in the middle of the save. Load reads them back at
			// the end of LoadObjectData, before OnLoadComplete needs them.
			this.CommitAnnotationAndNotesPropertyNames();

			AssociatedContext.SaveEntry("include-master-usage-report", new Scalar(_IncludeMasterUsageReport.ToString()));

			AssociatedContext.SaveEntry("master-usage-header", new Scalar(_MasterUsageHeader));

			AssociatedContext.SaveEntry("master-usage-pages-header", new Scalar(_MasterUsagePagesHeader));

			AssociatedContext.SaveEntry("master-usage-masters-header", new Scalar(_MasterUsageMastersHeader));

			// Float options are stored as float scalars, not text, and load casts them straight
			// back to float.
			AssociatedContext.SaveEntry("left-column-width-percent", new Scalar(_LeftColumnWidthPercent));

			AssociatedContext.SaveEntry("max-image-height-percent", new Scalar(_MaxImageHeightPercent));

			AssociatedContext.SaveEntry("max-image-width-percent", new Scalar(_MaxImageWidthPercent));

			AssociatedContext.SaveEntry("disable-sketch-options", new Scalar(_DisableSketchOptions.ToString()));

			AssociatedContext.SaveEntry("disable-background-styles", new Scalar(_DisableBackgroundStyles.ToString()));

			AssociatedContext.SaveEntry("allow-screenshots-break", new Scalar(_AllowScreenshotsToBreak.ToString()));

			// Each content entry is saved as a two-item list of [type as int, payload].
			// LoadObjectData expects exactly this shape.
			OrderedList contentTypeOrder = new OrderedList();

			AssociatedContext.SaveEntry("content-list", contentTypeOrder);

			foreach (AxPair<ContentType, Object> contentType in _ContentTypeOrder)
			{
				if (contentType.First == ContentType.PageNote)
				{
					OrderedList contentTypePair = new OrderedList();
					contentTypeOrder.SaveEntry(contentTypePair);
					contentTypePair.SaveEntry(new Scalar((int)contentType.First));
					// For notes, the payload is the property id text, and
					// CompleteLoadContentTypeOrder maps it back to a live property name.
					contentTypePair.SaveEntry(new Scalar(((PropertyName)contentType.Second).PropertyNameId.ToString()));
				}
				else if (contentType.First == ContentType.WidgetTable)
				{
					OrderedList contentTypePair = new OrderedList();
					contentTypeOrder.SaveEntry(contentTypePair);
					contentTypePair.SaveEntry(new Scalar((int)contentType.First));
					// For widget tables, the payload is a reference to the table object, which
					// load resolves through ReferredObject.
					contentTypePair.SaveEntry(new InternalObjectReference((PersistableObject)contentType.Second));
				}
				else
				{
					OrderedList contentTypePair = new OrderedList();
					contentTypeOrder.SaveEntry(contentTypePair);
					contentTypePair.SaveEntry(new Scalar((int)contentType.First));
					// Other types have no object, so an empty scalar fills the second slot and
					// keeps every entry two items long.
					contentTypePair.SaveEntry(new Scalar(""));
				}
			}

			AssociatedContext.SaveEntry("list-options-heading", new Scalar(_ListOptionsHeading));

			AssociatedContext.SaveEntry("note-names-use-basic-heading", new Scalar(_NoteNamesUseBasicHeading.ToString()));

			AssociatedContext.SaveEntry("include-page-interactions-header", new Scalar(_IncludePageInteractionsHeader.ToString()));

			AssociatedContext.SaveEntry("page-interactions-use-basic-heading", new Scalar(_PageInteractionsUseBasicHeading.ToString()));

			AssociatedContext.SaveEntry("first-master-use-in-pages-section", new Scalar(_FirstMasterUseInPagesSection.ToString()));

			AssociatedContext.SaveEntry("exclude-master-notes-in-pages-section", new Scalar(_ExcludeMasterNotesInPagesSection.ToString()));

			AssociatedContext.SaveEntry("exclude-footnotes-not-in-tables", new Scalar(_ExcludeFootnotesNotInTables.ToString()));

			AssociatedContext.SaveEntry("include-pages-section-header", new Scalar(_IncludePagesSectionHeader.ToString()));

			AssociatedContext.SaveEntry("include-sitemap-header", new Scalar(_IncludeSitemapHeader.ToString()));

			AssociatedContext.SaveEntry("include-masters-section-header", new Scalar(_IncludeMastersSectionHeader.ToString()));

			AssociatedContext.SaveEntry("include-master-list-header", new Scalar(_IncludeMasterListHeader.ToString()));

			AssociatedContext.SaveEntry("include-master-usage-header", new Scalar(_IncludeMasterUsageHeader.ToString()));

			AssociatedContext.SaveEntry("include-master-usage-pages-header", new Scalar(_IncludeMasterUsagePagesHeader.ToString()));

			AssociatedContext.SaveEntry("include-master-usage-masters-header", new Scalar(_IncludeMasterUsageMastersHeader.ToString()));

			AssociatedContext.SaveEntry("include-screenshot-header", new Scalar(_IncludeScreenshotSectionHeader.ToString()));

			AssociatedContext.SaveEntry("include-used-masters-header", new Scalar(_IncludeUsedMastersHeader.ToString()));
		}

		/// <summary>
		/// When overridden in a derived class, loads any object data from storage.
		/// </summary>
		/// <remarks>
		/// Derived classes must override this function to load their data from storage.
		/// The base class will take care of reading generic object information first.
		/// </remarks>
		[ComVisible(true)]
		public override void LoadObjectData()
		{
			// Entries read this way are required. A file missing any of them fails on the cast or
			// the parse instead of falling back to a default.
			_IncludePagesSection = bool.Parse(((Scalar)AssociatedContext.GetEntry("show-pages-section")).Value.ToString());

			_IncludeSitemapList = bool.Parse(((Scalar)AssociatedContext.GetEntry("show-sitemap-list")).Value.ToString());

			_PagesSectionHeader = (String)((Scalar)AssociatedContext.GetEntry("pages-section-header")).Value;

			_SitemapHeader = (String)((Scalar)AssociatedContext.GetEntry("sitemap-section-header")).Value;

			_GenerateAllPages = bool.Parse(((Scalar)AssociatedContext.GetEntry("generate-all-pages")).Value.ToString());

			OrderedList tempPagesToGenerate;
			tempPagesToGenerate = (OrderedList)AssociatedContext.GetEntry("page-ids-to-generate");

			// Ids are appended to the existing list, which starts empty, so the loaded list equals
			// the saved one.
			foreach (Scalar guidSaveString in tempPagesToGenerate)
				this._PageIdsToGenerate.Add((Guid)guidSaveString.Value);

			_IncludeMastersSection = bool.Parse(((Scalar)AssociatedContext.GetEntry("include-masters-section")).Value.ToString());

			_IncludeMasterList = bool.Parse(((Scalar)AssociatedContext.GetEntry("include-master-list")).Value.ToString());

			_OnlyListGeneratedMasters = bool.Parse(((Scalar)AssociatedContext.GetEntry("only-list-generated-masters")).Value.ToString());

			_OnlyGenerateUsedMasters = bool.Parse(((Scalar)AssociatedContext.GetEntry("only-generate-used-masters")).Value.ToString());

			_ExcludeCustomWidgits = bool.Parse(((Scalar)AssociatedContext.GetEntry("exclude-custom-widgets")).Value.ToString());

			_MastersSectionHeader = (String)((Scalar)AssociatedContext.GetEntry("masters-section-header")).Value;

			// This assignment is later overwritten by master-list-header, because save writes the
			// same value under both keys.
			_MasterListHeader = (String)((Scalar)AssociatedContext.GetEntry("masters-list-section-header")).Value;

			_GenerateAllMasters = bool.Parse(((Scalar)AssociatedContext.GetEntry("generate-all-masters")).Value.ToString());

			_CollapseMastersIntoPageSection = bool.Parse(((Scalar)AssociatedContext.GetEntry("collapse-masters-into-page-section")).Value.ToString());

			OrderedList tempMastersToGenerate;
			tempMastersToGenerate = (OrderedList)AssociatedContext.GetEntry("master-ids-to-generate");

			foreach (Scalar guidSaveString in tempMastersToGenerate)
				this._MasterIdsToGenerate.Add((Guid)guidSaveString.Value);

			_IncludeNotes = bool.Parse(((Scalar)AssociatedContext.GetEntry("include-notes")).Value.ToString());

			_ShowNoteNames = bool.Parse(((Scalar)AssociatedContext.GetEntry("show-note-names")).Value.ToString());

			_IncludePageInteractions = bool.Parse(((Scalar)AssociatedContext.GetEntry("include-page-interactions")).Value.ToString());

			// Only the raw list is kept for now. CompleteLoadOrderedNoteFieldsToGenerate turns it
			// into SelectObjects once the document's property keys can be looked up.
			_TempSavingNotesFieldsToGenerate = (OrderedList)AssociatedContext.GetEntry("notes-fields-to-generate");

			_IncludeScreenshot = bool.Parse(((Scalar)AssociatedContext.GetEntry("include-screenshot")).Value.ToString());

			_ShowFootnotesOnScreenshot = bool.Parse(((Scalar)AssociatedContext.GetEntry("show-footnoes-on-screenshot")).Value.ToString());

			_ScreenshotSectionHeader = (String)((Scalar)AssociatedContext.GetEntry("screenshot-section-header")).Value;

			_ShowBorderOnScreenshot = bool.Parse(((Scalar)AssociatedContext.GetEntry("show-border-on-screenshot")).Value.ToString());

			//Compatiablity check for older versions.
			if (this.AssociatedContext.GetEntry("lock-footnote-aspect-ratio") != null)
				_LockFootnoteAspectRatio = bool.Parse(((Scalar)AssociatedContext.GetEntry("lock-footnote-aspect-ratio")).Value.ToString());

			//Compatiablity check for older versions.
			if (this.AssociatedContext.GetEntry("check-panel-interactions") != null)
				_CheckForPanelInteractions = bool.Parse(((Scalar)AssociatedContext.GetEntry("check-panel-interactions")).Value.ToString());

			_IncludeAnnotationsSection = bool.Parse(((Scalar)AssociatedContext.GetEntry("include-annotations")).Value.ToString());

			//Compatiablity check for older versions.
			if (this.AssociatedContext.GetEntry("remove-unused-annotation-fields") != null)
			{
				// Both keys are read together. A file with the first key is assumed to have the
				// second one as well.
				_RemoveUnusedAnnotationFields = bool.Parse(((Scalar)AssociatedContext.GetEntry("remove-unused-annotation-fields")).Value.ToString());
				_RemoveObjectAnnotationsWithNoData = bool.Parse(((Scalar)AssociatedContext.GetEntry("remove-object-annotations-with-no-data")).Value.ToString());

				// This flag marks the file as using the older per-document annotation filters, so
				// CompleteLoadAnnotationTables copies these values onto each table.
				_TempConvertAnnotationFilters = true;
			}

			_FootnoteFieldHeading = (String)((Scalar)AssociatedContext.GetEntry("footnote-heading")).Value;

			_LabelFieldHeading = (String)((Scalar)AssociatedContext.GetEntry("label-field-heading")).Value;

			_InteractionFieldHeading = (String)((Scalar)AssociatedContext.GetEntry("interaction-field-heading")).Value;

			//Compatiablity check for older versions.
			if (this.AssociatedContext.GetEntry("text-heading") != null)
				_TextHeading = (String)((Scalar)AssociatedContext.GetEntry("text-heading")).Value;

			//Compatiablity check for older versions.
			if (this.AssociatedContext.GetEntry("tooltip-heading") != null)
				_ToolTipHeading = (String)((Scalar)AssociatedContext.GetEntry("tooltip-heading")).Value;

			// The table references are resolved here, but each table's columns and filters are
			// completed later in CompleteLoadAnnotationTables.
			OrderedList tempAnnotationTables = (OrderedList)AssociatedContext.GetEntry("annotation-tables");

			
			foreach (ObjectReference objectReference in tempAnnotationTables)
			{
				// This adds straight to the field, skipping the setter, so TableIndex and
				// TableCount are not recomputed here.
				_AnnotationTables.Add((AnnotationTableDefinition)objectReference.ReferredObject);
			}
			
			_IncludeUsedMasters = bool.Parse(((Scalar)AssociatedContext.GetEntry("include-masters-on-page")).Value.ToString());

			_MasterListHeader = (String)((Scalar)AssociatedContext.GetEntry("master-list-header")).Value;

			_IncludeObjectsWithRollover = bool.Parse(((Scalar)AssociatedContext.GetEntry("include-rollovers-on-page")).Value.ToString());

			_ObjectsWithRolloverHeader = (String)((Scalar)AssociatedContext.GetEntry("rollover-image-header")).Value;

			_RolloverDefaultStateLabel = (String)((Scalar)AssociatedContext.GetEntry("default-image-text")).Value;

			_RolloverMouseOverStateLabel = (String)((Scalar)AssociatedContext.GetEntry("rollover-image-text")).Value;

			_IncludeDroplistOptions = bool.Parse(((Scalar)AssociatedContext.GetEntry("include-droplist-options-on-page")).Value.ToString());

			_DroplistOptionsHeader = (String)((Scalar)AssociatedContext.GetEntry("droplist-header")).Value;

			_IncludeListBoxOptions = bool.Parse(((Scalar)AssociatedContext.GetEntry("include-listbox-options-on-page")).Value.ToString());

			_ListBoxOptionsHeader = (String)((Scalar)AssociatedContext.GetEntry("listbox-header")).Value;

			_IncludeDynamicPanels = bool.Parse(((Scalar)AssociatedContext.GetEntry("include-dynamic-panels-on-page")).Value.ToString());

			_IncludeSubMenus = bool.Parse(((Scalar)AssociatedContext.GetEntry("include-submenus-on-page")).Value.ToString());

			_SeperateDynamicPanelTables = bool.Parse(((Scalar)AssociatedContext.GetEntry("separate-dynamic-panel-tables")).Value.ToString());

			if (this.AssociatedContext.GetEntry("included-list-of-masters-header") != null) //Compatibility for old version
				_UsedMastersHeader = (String)((Scalar)AssociatedContext.GetEntry("included-list-of-masters-header")).Value;

			if (this.AssociatedContext.GetEntry("include-expanded-trees") != null) //Compatibility for old version
				_IncludeExpandedTrees = bool.Parse(((Scalar)AssociatedContext.GetEntry("include-expanded-trees")).Value.ToString());

			if (this.AssociatedContext.GetEntry("load-inline-frame-defaults") != null) //Compatibility for old version
				_LoadInlineFrameDefaults = bool.Parse(((Scalar)AssociatedContext.GetEntry("load-inline-frame-defaults")).Value.ToString());

			_TwoColumnLayout = bool.Parse(((Scalar)AssociatedContext.GetEntry("two-column-layout")).Value.ToString());

			if (AssociatedContext.PackageContext.SavedVersion >= new Version(6, 0, 0, 0))
			{
				_IncludeMasterUsageReport = bool.Parse(((Scalar)AssociatedContext.GetEntry("include-master-usage-report")).Value.ToString());

				_MasterUsageHeader = (String)((Scalar)AssociatedContext.GetEntry("master-usage-header")).Value;

				_MasterUsagePagesHeader = (String)((Scalar)AssociatedContext.GetEntry("master-usage-pages-header")).Value;

				_MasterUsageMastersHeader = (String)((Scalar)AssociatedContext.GetEntry("master-usage-masters-header")).Value;

				// The stored value is cast directly to float, which matches the float scalar that
				// CommitObjectData writes.
				_LeftColumnWidthPercent = (float)((Scalar)AssociatedContext.GetEntry("left-column-width-percent")).Value;

				_MaxImageHeightPercent = (float)((Scalar)AssociatedContext.GetEntry("max-image-height-percent")).Value;

				_MaxImageWidthPercent = (float)((Scalar)AssociatedContext.GetEntry("max-image-width-percent")).Value;

				this.DisableSketchOptions = bool.Parse(((Scalar)AssociatedContext.GetEntry("disable-sketch-options")).Value.ToString());

				this.DisableBackgroundStyles = bool.Parse(((Scalar)AssociatedContext.GetEntry("disable-background-styles")).Value.ToString());

				OrderedList contentTypeOrder = (OrderedList)AssociatedContext.GetEntry("content-list");

				// The saved order is rebuilt in sequence, so the list position of each entry
				// matches its saved position.
				foreach (OrderedList contentElement in contentTypeOrder)
				{
					// The first item is the stored int, converted back to a ContentType.
					ContentType type = (ContentType)(int)contentElement[0];
					Object theObj = null;
					if (type == ContentType.PageNote)
					{
						// The key is taken before the Add below, so it equals the position the
						// placeholder is about to occupy. The third entry saved gets key 2.
						_TempContentIndexToPropertyId.Add(_ContentTypeOrder.Count, (String)contentElement[1]);
					}
					else if (type == ContentType.WidgetTable)
					{
						theObj = ((ObjectReference)(contentElement[1])).ReferredObject;
					}
					// Page notes go in with a null object as a placeholder. Entries that are
					// neither notes nor tables are null by design.
					_ContentTypeOrder.Add(new AxPair<ContentType, object>(type, theObj));
				}

				_ListOptionsHeading = (String)((Scalar)AssociatedContext.GetEntry("list-options-heading")).Value;

				_NoteNamesUseBasicHeading = bool.Parse(((Scalar)AssociatedContext.GetEntry("note-names-use-basic-heading")).Value.ToString());

				_IncludePageInteractionsHeader = bool.Parse(((Scalar)AssociatedContext.GetEntry("include-page-interactions-header")).Value.ToString());

				_PageInteractionsUseBasicHeading = bool.Parse(((Scalar)AssociatedContext.GetEntry("page-interactions-use-basic-heading")).Value.ToString());

				_FirstMasterUseInPagesSection = bool.Parse(((Scalar)AssociatedContext.GetEntry("first-master-use-in-pages-section")).Value.ToString());

				_ExcludeFootnotesNotInTables = bool.Parse(((Scalar)AssociatedContext.GetEntry("exclude-footnotes-not-in-tables")).Value.ToString());
				_IncludePagesSectionHeader = bool.Parse(((Scalar)AssociatedContext.GetEntry("include-pages-section-header")).Value.ToString());

				_IncludeSitemapHeader = bool.Parse(((Scalar)AssociatedContext.GetEntry("include-sitemap-header")).Value.ToString());

				_IncludeMastersSectionHeader = bool.Parse(((Scalar)AssociatedContext.GetEntry("include-masters-section-header")).Value.ToString());

				_IncludeMasterListHeader = bool.Parse(((Scalar)AssociatedContext.GetEntry("include-master-list-header")).Value.ToString());

				_IncludeMasterUsageHeader = bool.Parse(((Scalar)AssociatedContext.GetEntry("include-master-usage-header")).Value.ToString());

				_IncludeMasterUsagePagesHeader = bool.Parse(((Scalar)AssociatedContext.GetEntry("include-master-usage-pages-header")).Value.ToString());

				_IncludeMasterUsageMastersHeader = bool.Parse(((Scalar)AssociatedContext.GetEntry("include-master-usage-masters-header")).Value.ToString());

				_IncludeScreenshotSectionHeader = bool.Parse(((Scalar)AssociatedContext.GetEntry("include-screenshot-header")).Value.ToString());

				_IncludeUsedMastersHeader = bool.Parse(((Scalar)AssociatedContext.GetEntry("include-used-masters-header")).Value.ToString());
			}
			else
			{
				// Older files get defaults that differ from those of a new object. Basic headings
				// are used, and footnotes are not excluded just because they are not in tables.
				_NoteNamesUseBasicHeading = true;
				_PageInteractionsUseBasicHeading = true;
				_ExcludeFootnotesNotInTables = false;
				// The page interactions header follows the older show-note-names setting, so older
				// documents keep the headings they showed before.
				_IncludePageInteractionsHeader = _ShowNoteNames;
				// This triggers the conversion in CompleteLoadAnnotationTables that turns the
				// droplist and list box options into one annotation table.
				_TempConvertDroplistAndListboxes = true;
			}

			if (AssociatedContext.PackageContext.SavedVersion >= new Version(6, 0, 2, 0))
			{
				this.AllowScreenshotsToBreak = bool.Parse(((Scalar)AssociatedContext.GetEntry("allow-screenshots-break")).Value.ToString());

				this.ExcludeMasterNotesInPagesSection = bool.Parse(((Scalar)AssociatedContext.GetEntry("exclude-master-notes-in-pages-section")).Value.ToString());
			}

			// The id-to-name maps are loaded last, so they are ready when OnLoadComplete resolves
			// note fields, table columns and the content order.
			this.LoadAnnotationAndNotesPropertyNames();
		}

		/// <summary>
		/// Initiates the delayed load steps that are subsequent to loading.
		/// </summary>
		/// <param name="e">The event data.</param>
		protected override void OnLoadComplete(EventArgs e)
		{
			// Note fields must be resolved first, because CompleteLoadContentTypeOrder looks up
			// placeholder notes in _OrderedNoteFieldsToGenerate.
			this.CompleteLoadOrderedNoteFieldsToGenerate();
			this.CompleteLoadAnnotationTables();
			this.CompleteLoadContentTypeOrder();

			// The base handling runs only after all three deferred steps have finished.
			base.OnLoadComplete(e);
		}

		/// <summary>
		/// Initiates the loading of the property names associated with the notes fields to generate.
		/// </summary>
		private void InitializeNotesPropertyNames()
		{
			// Notes draw on the page fragment annotation fields, while widget tables use the
			// diagram object field set.
			DocumentPropertyKey pk = ((DesignDocument)ParentDocument).PageFragmentAnnotationFieldSet.PropertyKey;
			// Empty special-field arrays mean the note list holds only real property names, with
			// no head or tail entries.
			InitializeFields(_OrderedNoteFieldsToGenerate, pk, new AnnotationTableSpecialField[] { }, new AnnotationTableSpecialField[] { }, Owner);
		}

		/// <summary>
		/// Integrates the specified names of the fields to be included in the new version of the list that will be reordered.  The new list will not contain invalid field names.
		/// </summary>
		/// <param name="fieldsArrayList">The ArrayList to be filled.</param>
		/// <param name="propertyKey">The DocumentPropertyKey to use to full the list.</param>
		/// <param name="specialFields">The special field names that are at the head of the list.</param>
		/// <param name="tailSpecialFields">The special field names that are at the tail of the list.</param>
		/// <param name="Owner">The owning object of newly added items</param>
		[ComVisible(true)]
		public static void InitializeFields(List<SelectObject> fieldsArrayList, DocumentPropertyKey propertyKey, IEnumerable<AnnotationTableSpecialField> specialFields, IEnumerable<AnnotationTableSpecialField> tailSpecialFields, PackageObject Owner)
		{
			// The special fields are compared by friendly name, because that is the text the
			// SelectObjects carry.
			List<String> ht = specialFields.Select(field => AnnotationTableSpecialFieldFunctions.GetFriendlyName(field)).ToList();
			List<String> tht = tailSpecialFields.Select(field => AnnotationTableSpecialFieldFunctions.GetFriendlyName(field)).ToList();

			// allNames is the full valid set in canonical order: head specials, then the property
			// key names, then tail specials.
			List<String> allNames = new List<string>();

			allNames.AddRange(ht);
			allNames.AddRange(propertyKey.KeyNames);
			allNames.AddRange(tht);

			// The first pass adds every valid name not already present. Existing entries keep
			// their place and order.
			for (int i = 0; i < allNames.Count; i++)
			{
				String st = allNames[i];
				bool found = false;
				// Matching is by each SelectObject's TextValue, so an entry counts as present when
				// its text matches, whatever object it wraps.
				foreach (SelectObject so in fieldsArrayList)
				{
					if (so.TextValue.Equals(st))
					{
						found = true;
						break;
					}
				}

				// A missing property name is appended and selected. A missing head special is
				// inserted at its canonical position and selected. A missing tail special is
				// appended unselected.
				if (!found)
				{
					bool head = ht.Contains(st);
					bool tail = tht.Contains(st);
					if (!head && !tail)
						fieldsArrayList.Add(new SelectObject(Owner, propertyKey.GetPropertyName(st), true));
					else if (!tail)
						fieldsArrayList.Insert(i, new SelectObject(Owner, st, true));
					else
						fieldsArrayList.Add(new SelectObject(Owner, st, false));
				}
			}

			// The second pass walks backwards, so RemoveAt does not shift entries not yet checked.
			// It removes names that are no longer valid and later duplicates of earlier entries.
			do
			{
				// Example: list [B, X] with names [A, B]. The first pass appends A, giving [B, X,
				// A]. This pass keeps A, drops X and keeps B, leaving [B, A] with the user's order
				// intact.
				for (int i = fieldsArrayList.Count - 1; i >= 0; i--)
				{
					String st = fieldsArrayList[i].TextValue;
					bool found = false;
					foreach (String s in allNames)
					{
						if (s.Equals(st))
						{
							found = true;
							break;
						}
					}
					// Finding an earlier entry with the same text marks this one for removal, so
					// the first occurrence is the one that is kept.
					for (int j = 0; found && j < i; j++)
					{
						if (fieldsArrayList[j].TextValue.Equals(st))
							found = false;
					}
					// The outer loop repeats while the list is still longer than the set of valid
					// names.
					if (!found)
						fieldsArrayList.RemoveAt(i);
				}
			} while (allNames.Count < fieldsArrayList.Count);
		}

		/// <summary>
		/// Saves the data structures for the properties needed to load existing references on future loads.
		/// </summary>
		[ComVisible(true)]
		public void CommitAnnotationAndNotesPropertyNames()
		{
			// Both maps are rebuilt from the document at each save, so they record names as they
			// are at save time.
			_AnnotationPropertyNameIdToNameText = new SortedList();
			_NotesPropertyNameIdToNameText = new SortedList();
			foreach (PropertyName pn in ParentDocument.DiagramObjectAnnotationFieldSet.PropertyKey.PropertyNames)
			{
				_AnnotationPropertyNameIdToNameText[pn.PropertyNameId] = pn.Name;
			}

			// The dictionary is attached before it is filled. The Guids are written as strings and
			// parsed back with new Guid on load.
			KeyedDictionary dict = new KeyedDictionary();
			AssociatedContext.SaveEntry("annotation-property-name-id-to-name-text", dict);
			foreach (Guid guid in _AnnotationPropertyNameIdToNameText.Keys)
			{
				dict.SaveEntry(guid.ToString(), _AnnotationPropertyNameIdToNameText[guid].ToString());
			}

			// Note fields take their names from the page fragment field set, which
			// GetNoteFieldSelectObject and CompleteLoadOrderedNoteFieldsToGenerate resolve
			// against.
			foreach (PropertyName pn in ParentDocument.PageFragmentAnnotationFieldSet.PropertyKey.PropertyNames)
			{
				_NotesPropertyNameIdToNameText[pn.PropertyNameId] = pn.Name;
			}

			dict = new KeyedDictionary();
			AssociatedContext.SaveEntry("notes-property-name-id-to-name-text", dict);
			foreach (Guid guid in _NotesPropertyNameIdToNameText.Keys)
			{
				dict.SaveEntry(guid.ToString(), _NotesPropertyNameIdToNameText[guid].ToString());
			}

		}

		/// <summary>
		/// Loads the data structures for the properties needed for loading existing references on future loads.
		/// </summary>
		[ComVisible(true)]
		public void LoadAnnotationAndNotesPropertyNames()
		{
			// These entries are read unconditionally, so a saved file is expected to contain both
			// dictionaries.
			_AnnotationPropertyNameIdToNameText = new SortedList();
			KeyedDictionary dict = (KeyedDictionary)AssociatedContext.GetEntry("annotation-property-name-id-to-name-text");
			// Each key is a scalar holding Guid text, and the value holds the property name
			// recorded at save time.
			foreach (Keyable keyable in dict.Keys)
			{
				_AnnotationPropertyNameIdToNameText[new Guid(((Scalar)keyable).Value.ToString())] = (String)(((Scalar)dict.GetEntry(keyable)).Value);
			}

			_NotesPropertyNameIdToNameText = new SortedList();
			dict = (KeyedDictionary)AssociatedContext.GetEntry("notes-property-name-id-to-name-text");
			foreach (Keyable keyable in dict.Keys)
			{
				_NotesPropertyNameIdToNameText[new Guid(((Scalar)keyable).Value.ToString())] = (String)(((Scalar)dict.GetEntry(keyable)).Value);
			}
		}

		/// <summary>
		/// Finishes the loading of the specific fields that were saved during load.
		/// </summary>
		/// <param name="propertyNameSelectObjects">The list containing the SelectObjects</param>
		/// <param name="tempPropertyNames">The list containing the temporary ids and settings read from the document.</param>
		/// <param name="pk">The DocumentPropertyKey to load each property of into the select objects.</param>
		/// <param name="propertyIdToName">A mapping from property names reference ids to their original name.</param>
		[ComVisible(true)]
		public void CompleteLoadPropertyNames(List<SelectObject> propertyNameSelectObjects, OrderedList tempPropertyNames, DocumentPropertyKey pk, SortedList propertyIdToName)
		{
			// Each saved dictionary becomes at most one SelectObject. Entries that cannot be
			// resolved are skipped, so the result may be shorter than the saved list.
			foreach (KeyedDictionary objectToBuildFrom in tempPropertyNames)
			{
				Boolean selected = Boolean.Parse(((Scalar)objectToBuildFrom.GetEntry("selected")).Value.ToString());
				String type = ((Scalar)objectToBuildFrom.GetEntry("element-type")).Value.ToString();

				// The type is resolved by id first. If that fails, the saved name is tried,
				// provided a property with that name is still defined. If both fail, the field is
				// dropped.
				if (type.Equals("PropertyNameId"))
				{
					Guid id = new Guid(((Scalar)objectToBuildFrom.GetEntry("property-name-id")).Value.ToString());
					// Resolving by id finds the property even if it was renamed after the save.
					PropertyName pn = pk.GetPropertyName(id);
					if (pn != null)
					{
						SelectObject so = new SelectObject(Owner, pn, selected);
						propertyNameSelectObjects.Add(so);
					}
					else if (propertyIdToName.ContainsKey(id))
					{
						// This fallback matches by the name recorded at save time, for cases where
						// the id no longer resolves.
						String propName = propertyIdToName[id].ToString();
						if (pk.IsPropertyDefined(propName))
						{
							pn = pk.GetPropertyName(propName);
							SelectObject so = new SelectObject(Owner, pn, selected);
							propertyNameSelectObjects.Add(so);
						}
					}
				}
				else if (type == "String")
				{
					// String entries are special fields saved by their text. They are converted
					// through the legacy-name lookup and then stored under their current friendly
					// name.
					String typeString = ((Scalar)objectToBuildFrom.GetEntry("element-string")).Value.ToString();

					AnnotationTableSpecialField atsf = AnnotationTableSpecialFieldFunctions.GetEnumFromLegacyName(typeString);
					String name = AnnotationTableSpecialFieldFunctions.GetFriendlyName(atsf);
					SelectObject so = new SelectObject(Owner, name, selected);
					propertyNameSelectObjects.Add(so);
				}
			}
		}

		/// <summary>
		/// Loads the content type order, choosing the full property names for Page Notes and the corresponding widget tables for Widget Tables.
		/// </summary>
		private void CompleteLoadContentTypeOrder()
		{
			// Each page note placeholder is replaced by a live property name, or removed when its
			// field is gone or not selected.
			List<int> removalIndices = new List<int>();
			// Keys were added in ascending list order, so the collected removal indices are
			// ascending too, which the reverse loop below relies on.
			foreach (int i in _TempContentIndexToPropertyId.Keys)
			{
				String st = _TempContentIndexToPropertyId[i];
				Guid id = new Guid(st);

				SelectObject so = GetNoteFieldSelectObject(id);
				// A note is kept only if its field resolves and is selected. This matches what
				// InitializeContentTypeOrder would keep.
				if (so != null && so.Selected)
				{
					_ContentTypeOrder[i] = new AxPair<ContentType, object>(ContentType.PageNote, so.Object);
					continue;
				}
				// A field that cannot be resolved, or is unselected, loses its content slot.
				removalIndices.Add(i);
			}
			// Removing from the back keeps the earlier indices valid. Indices [1, 4] remove 4
			// first and then 1.
			for (int i = removalIndices.Count - 1; i >= 0; i--)
			{
				_ContentTypeOrder.RemoveAt(removalIndices[i]);
			}
		}

		/// <summary>
		/// Gets the corresponding item seek among the note fields to display for a given property name reference id.
		/// </summary>
		/// <param name="id">The property name reference id to search with.</param>
		/// <returns>The select object associated with the specified id.</returns>
		private SelectObject GetNoteFieldSelectObject(Guid id)
		{
			// The lookup tries the saved id first. If that fails, it tries the saved name against
			// the current page fragment fields, as CompleteLoadPropertyNames does.
			DocumentPropertyKey pk = ParentDocument.PageFragmentAnnotationFieldSet.PropertyKey;
			PropertyName pn = pk.GetPropertyName(id);
			// Without a name in the map, or with a name no longer defined, pn stays null and the
			// method returns null.
			if (pn == null)
			{
				if (_NotesPropertyNameIdToNameText.ContainsKey(id))
				{
					String propName = _NotesPropertyNameIdToNameText[id].ToString();
					if (pk.IsPropertyDefined(propName))
					{
						pn = pk.GetPropertyName(propName);
					}
				}
			}
			// The match is made with == against each SelectObject's object, so the resolved name
			// has to be the same one held in the note field list.
			if (pn != null)
			{
				foreach (SelectObject so in _OrderedNoteFieldsToGenerate)
				{
					if (so.Object == pn)
					{
						return so;
					}
				}
			}
			// null tells CompleteLoadContentTypeOrder to remove that content entry.
			return null;
		}

		/// <summary>
		/// Finishes the loading of the note fields to display.
		/// </summary>
		[ComVisible(true)]
		public void CompleteLoadOrderedNoteFieldsToGenerate()
		{
			// New SelectObjects are appended to the existing list, which the id-taking constructor
			// leaves empty.
			CompleteLoadPropertyNames(_OrderedNoteFieldsToGenerate, _TempSavingNotesFieldsToGenerate, ParentDocument.PageFragmentAnnotationFieldSet.PropertyKey, _NotesPropertyNameIdToNameText);
		}

		/// <summary>
		/// Finishes the loading of the settings for the annotation tables.
		/// </summary>
		[ComVisible(true)]
		public void CompleteLoadAnnotationTables()
		{
			// Each table resolves its saved columns and filter fields against the diagram object
			// annotation fields, then finishes its own load.
			foreach (AnnotationTableDefinition annotationTableDefinition in _AnnotationTables)
			{
				DocumentPropertyKey pk = ParentDocument.DiagramObjectAnnotationFieldSet.PropertyKey;
				List<SelectObject> objList = new List<SelectObject>();

				// Columns are rebuilt from the table's raw saved data, with the same id-then-name
				// fallback used for notes.
				CompleteLoadPropertyNames(objList, annotationTableDefinition.TempSavingColumns, pk, _AnnotationPropertyNameIdToNameText);

				// Columns that could not be resolved are simply missing from the new list.
				annotationTableDefinition.Columns = objList;
				// Tables without saved field values have no filter to resolve.
				if (annotationTableDefinition.TempSavingFieldValues != null)
					foreach (AxPair<Int32, String> propertyFilter in annotationTableDefinition.TempSavingFieldValues)
					{
						Guid id = new Guid(propertyFilter.Second);
						PropertyName pn = pk.GetPropertyName(id);
						if (pn != null)
						{
							// Only a filter entry whose first value is 0 sets FilterField. Other
							// entries are resolved but not used here.
							if (propertyFilter.First == 0)
								annotationTableDefinition.FilterField = pn;
						}
						else if (_AnnotationPropertyNameIdToNameText.ContainsKey(id))
						{
							// The name fallback applies only when the id fails, using the name
							// recorded at the last save.
							String propName = _AnnotationPropertyNameIdToNameText[id].ToString();
							if (pk.IsPropertyDefined(propName))
							{
								pn = pk.GetPropertyName(propName);
								if (propertyFilter.First == 0)
									annotationTableDefinition.FilterField = pn;
							}
						}
					}
				//Compatiablity check for older versions.
				if (_TempConvertAnnotationFilters)
				{
					// In files with the older per-document keys, every table inherits the same two
					// removal settings.
					annotationTableDefinition.RemoveEmptyColumns = _RemoveUnusedAnnotationFields;
					annotationTableDefinition.RemoveEmptyRows = _RemoveObjectAnnotationsWithNoData;
				}
				// This runs after columns and filters are set, so the table finishes with its
				// resolved fields in place.
				annotationTableDefinition.FinishExternalLoad();
			}
			if (_TempConvertDroplistAndListboxes)
			{
				if (_IncludeDroplistOptions || _IncludeListBoxOptions)
				{
					AnnotationTableDefinition listOptionsTable = new AnnotationTableDefinition(Owner);
					// The header joins the two old headers with a localized " and ". Default texts
					// would yield "Droplists and List Boxes".
					listOptionsTable.Header = _DroplistOptionsHeader + Local.GetString(" and ") + _ListBoxOptionsHeader;
					listOptionsTable.OnlyWidgetsWithFootnotes = false;
					listOptionsTable.RemoveEmptyRows = true;
					// Only the Label and List Options special columns stay selected. Every other
					// column, including every property name column, is unselected.
					foreach (SelectObject columnHeaderSelectObject in listOptionsTable.Columns)
					{
						if (columnHeaderSelectObject.Object is String)
						{
							if (((String)columnHeaderSelectObject.Object).Equals(AnnotationTableSpecialFieldFunctions.GetFriendlyName(AnnotationTableSpecialField.Label)) || ((String)columnHeaderSelectObject.Object).Equals(AnnotationTableSpecialFieldFunctions.GetFriendlyName(AnnotationTableSpecialField.ListOptions)))
							{
								columnHeaderSelectObject.Selected = true;
								continue;
							}
						}
						// Any column that is not a String, or has other text, reaches this line
						// and is turned off.
						columnHeaderSelectObject.Selected = false;
					}
					// Assigning a new list through the setter renumbers all tables, so the added
					// table gets the last index and every table gets the new count.
					List<AnnotationTableDefinition> list = new List<AnnotationTableDefinition>(AnnotationTables);
					list.Add(listOptionsTable);
					AnnotationTables = list;
				}
			}
		}
	}
}
