/*
 * Holds the options for generating a specification document from a design document: which pages
 * and masters to include, which sections and headers to emit, how screenshots, notes, annotations
 * and interactions are shown, and where output goes. Options sit in private fields with defaults
 * from field initializers and are exposed as COM-visible properties. CommitObjectData writes most
 * fields under string keys into AssociatedContext, and LoadObjectData reads them back by the same
 * keys and value forms, so the two methods must change together; the three Temp destination
 * options are in neither. The page-ID, notes and annotation list getters first reconcile their
 * lists with CurrentDocument, which is ParentDocument cast to DesignDocument. Property-name
 * selections are saved and loaded through inherited helpers, with a further step in
 * OnLoadComplete.
 */
namespace Quaratia.DocumentModel.Generators {
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Text;
    using System.Diagnostics.CodeAnalysis;
    using System.Runtime.InteropServices;
    using Quaratia.DocumentModel.Saving;
    using Quaratia.DocumentModel.SpecGen;
    
    
    /// <summary>
    /// The Specification Generator Configuration object
    /// </summary>
    internal class SpecificationGeneratorConfiguration : GeneratorConfiguration {
        
        /// <summary>
        /// This flag and the others up to _TempGenerateUsingOverrideDestination have no
        /// initializer, so they start false until set or loaded; all of them except the two Temp
        /// flags are written by CommitObjectData.
        /// </summary>
        private bool _ShowSitemapImage;
        
        private bool _OnlyGenerateUsedMasters;
        
        /// <summary>
        /// LoadObjectData reads this only when the "show-notes-names" entry exists; otherwise it
        /// keeps the false it started with.
        /// </summary>
        private bool _ShowNotesNames;
        
        private bool _OptimizeScreenshot;
        
        private bool _BorderScreenshot;
        
        private bool _RemoveRowsWithNoAnnotationData;
        
        private bool _ShowInteractions;
        
        private bool _ShowMastersOnPageList;
        
        private bool _ShowImagesWithRolloverOnPage;
        
        private bool _ShowListItemsInComboBoxesOnPage;
        
        private bool _ShowListItemsInListBoxesOnPage;
        
        /// <summary>
        /// Neither saved nor loaded, and GenerateDestinationPath does not consult it; only
        /// _TempGenerateUsingOverrideDestination selects the override path.
        /// </summary>
        private bool _TempOverrideDestination;
        
        /// <summary>
        /// When true, GenerateDestinationPath returns _TempOverrideDestinationPath instead of
        /// _ReportPath; not persisted, so a newly built or loaded object starts with false.
        /// </summary>
        private bool _TempGenerateUsingOverrideDestination;
        
        #region ShortcutCode
        /// <summary>
        /// Saved as a plain string under "report-path" and cast back to string on load; it is the
        /// destination whenever the override flag is false.
        /// </summary>
        private string _ReportPath = "";
        
        /// <summary>
        /// Stored as an int scalar and read back with an (int) cast, so the saved value must stay a
        /// boxed int or loading throws InvalidCastException.
        /// </summary>
        private int _NumberDocs = 1;
        
        // Page tab
        private bool _ShowPagesSection = true;
        
        /// <summary>
        /// Header defaults like this one come from Local.GetString at construction time, so a new
        /// object gets text in the language active then; LoadObjectData replaces them with the
        /// saved strings, so a loaded configuration keeps the text it was saved with.
        /// </summary>
        private string _PagesSectionHeaderText = Quaratia.International.Local.GetString("Pages");
        
        private string _SitemapHeaderText = Quaratia.International.Local.GetString("Page Tree");
        
        private bool _ShowSitemapList = true;
        
        /// <summary>
        /// Stored alongside _PageIdsToGenerate; this class saves and loads both but does not itself
        /// decide between them.
        /// </summary>
        private bool _GenerateAllPages = true;
        
        /// <summary>
        /// Holds boxed Guids of page packages. Reading PageIdsToGenerate prunes IDs the document no
        /// longer lists; LoadObjectData appends to this list rather than replacing it.
        /// </summary>
        private System.Collections.ArrayList _PageIdsToGenerate = new System.Collections.ArrayList();
        
        /// <summary>
        /// Read on load only when its entry exists, so a missing "show-page-interactions" entry
        /// leaves this at true.
        /// </summary>
        private bool _ShowPageInteractions = true;

        private bool _ShowMastersSection = true;
        
        private string _MastersSectionHeaderText = Quaratia.International.Local.GetString("Masters");
        
        private string _MasterListHeaderText = Quaratia.International.Local.GetString("Master List");

        private bool _ShowMasterList = true;

        private bool _ListOnlyGeneratedMasters = true;

        private bool _GenerateAllMasters = true;

        /// <summary>
        /// Holds boxed Guids like _PageIdsToGenerate, but nothing in this class prunes it against
        /// the document.
        /// </summary>
        private System.Collections.ArrayList _MasterIdsToGenerate = new System.Collections.ArrayList();
        
        /// <summary>
        /// Optional on load: a missing "include-custom-widget-masters" entry leaves the default
        /// true.
        /// </summary>
        private bool _IncludeCustomWidgetMasters = true;

        // Shared notes/annotaion/screenshot tab
        private bool  _ShowNotes = true;

        /// <summary>
        /// Populated through InitializeFields with the page-fragment annotation field set whenever
        /// NotesPropertyNameSelectObjects is read; saved and restored by the inherited
        /// annotation-and-notes helpers.
        /// </summary>
        private List<SelectObject> _NotesPropertyNameSelectObjects = new List<SelectObject>();
        
        private bool _ShowScreenshot = true;

        private string _ScreenshotHeaderText = Quaratia.International.Local.GetString("User Interface");
        
        private bool _ShowFootnotesOnScreenshot = true;

        private bool _ShowAnnotations = true;
        
        private string _AnnotationHeaderText = Quaratia.International.Local.GetString("Widget Table");

        /// <summary>
        /// Populated through InitializeFields with the diagram-object annotation field set plus the
        /// SpecialFields entries whenever AnnotationPropertyNameSelectObjects is read.
        /// </summary>
        private List<SelectObject> _AnnotationPropertyNameSelectObjects = new List<SelectObject>();
        
        private bool _RemoveAnnotationColumnsWithNoData = true;
        
        // Interaction tab
        private string _InteractionHeaderText = Quaratia.International.Local.GetString("Interactions");
                
        private bool _IncludeLabelColumnForInteractions = true;
        
        // Page-specific tab
        private string _MastersOnPageListHeaderText = Quaratia.International.Local.GetString("Masters");
        
        private string _RolloverImagesHeaderText = Quaratia.International.Local.GetString("Rollover Images");
        
        private string _DisplayedImageText = Quaratia.International.Local.GetString("Displayed Image");
        
        private string _RolloverImageText = Quaratia.International.Local.GetString("Rollover Image");
        
        private string _ComboBoxesHeaderText = Quaratia.International.Local.GetString("Droplists");
        
        private string _ListBoxesHeaderText = Quaratia.International.Local.GetString("List Boxes");

        private bool _ShowDynamicPanelsOnPage = true;
        
        private string _DynamicPanelsHeaderText = Quaratia.International.Local.GetString("Dynamic Panels");
        
        /// <summary>
        /// Optional on load: a missing "show-submenus-on-page" entry leaves this true.
        /// </summary>
        private bool _ShowSubmenusOnPage = true;

        /// <summary>
        /// Not persisted; only used by GenerateDestinationPath when
        /// _TempGenerateUsingOverrideDestination is true.
        /// </summary>
        private string _TempOverrideDestinationPath = "";
        
        #endregion
        
        #region Constructors
        /// <summary>
        /// C# runs the field initializers above before the base constructor, so every default is
        /// already in place when base code runs.
        /// </summary>
        public SpecificationGeneratorConfiguration(PersistableDocument parentDocument) : 
                base(parentDocument) {
        }
        
        /// <summary>
        /// Passes id and packageId to the base unchanged; fields still start from their initializer
        /// defaults, and CurrentDocument works only if a DesignDocument parent is set later.
        /// </summary>
        public SpecificationGeneratorConfiguration(Guid id, Guid packageId) : 
                base(id, packageId) {
        }
        #endregion
        
        #region ShortcutProperties
        /// <summary>
        /// Any string is accepted with no path validation; GenerateDestinationPath falls back to
        /// this value.
        /// </summary>
        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public string ReportPath {[System.Runtime.InteropServices.ComVisibleAttribute(true)]
        get { return this._ReportPath; } [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        set { this._ReportPath = value; }}

        /// <summary>
        /// No range check: zero or negative values are stored and saved as given.
        /// </summary>
        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public int NumberDocs {[System.Runtime.InteropServices.ComVisibleAttribute(true)]
        get { return this._NumberDocs; } [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        set { this._NumberDocs = value; }}
        
        /// <summary>
        /// Session-only value: not saved by CommitObjectData and not read anywhere in this class.
        /// </summary>
        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public bool TempOverrideDestination {[System.Runtime.InteropServices.ComVisibleAttribute(true)]
        get { return this._TempOverrideDestination; } [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        set { this._TempOverrideDestination = value; }}
        
        /// <summary>
        /// Session-only path returned by GenerateDestinationPath when
        /// TempGenerateUsingOverrideDestination is true, even if it is empty.
        /// </summary>
        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public string TempOverrideDestinationPath {[System.Runtime.InteropServices.ComVisibleAttribute(true)]
        get { return this._TempOverrideDestinationPath; } [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        set { this._TempOverrideDestinationPath = value; }}
        
        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public bool TempGenerateUsingOverrideDestination {[System.Runtime.InteropServices.ComVisibleAttribute(true)]
        get { return this._TempGenerateUsingOverrideDestination; } [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        set { this._TempGenerateUsingOverrideDestination = value; }}
        
        /// <summary>
        /// Read-only choice of output path. With ReportPath = A and TempOverrideDestinationPath =
        /// B, a true TempGenerateUsingOverrideDestination gives B and false gives A;
        /// TempOverrideDestination never affects the result.
        /// </summary>
        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public string GenerateDestinationPath {
            [System.Runtime.InteropServices.ComVisibleAttribute(true)]
            get {
                if ((this.TempGenerateUsingOverrideDestination == true)) {
                    return this.TempOverrideDestinationPath;
                }
                return this.ReportPath;
            }
        }
        
        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public bool ShowPagesSection {[System.Runtime.InteropServices.ComVisibleAttribute(true)]
        get { return this._ShowPagesSection; } [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        set { this._ShowPagesSection = value; }}
        
        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public string PagesSectionHeaderText {[System.Runtime.InteropServices.ComVisibleAttribute(true)]
        get { return this._PagesSectionHeaderText; } [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        set { this._PagesSectionHeaderText = value; }}
        
        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public string SitemapHeaderText {[System.Runtime.InteropServices.ComVisibleAttribute(true)]
        get { return this._SitemapHeaderText; } [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        set { this._SitemapHeaderText = value; }}
        
        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public bool ShowSitemapList {[System.Runtime.InteropServices.ComVisibleAttribute(true)]
        get { return this._ShowSitemapList; } [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        set { this._ShowSitemapList = value; }}
        
        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public bool ShowSitemapImage {[System.Runtime.InteropServices.ComVisibleAttribute(true)]
        get { return this._ShowSitemapImage; } [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        set { this._ShowSitemapImage = value; }}

        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public bool GenerateAllPages {[System.Runtime.InteropServices.ComVisibleAttribute(true)]
        get { return this._GenerateAllPages; } [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        set { this._GenerateAllPages = value; }}
        
        /// <summary>
        /// Every read mutates the stored list by removing IDs absent from the document, so callers
        /// never see stale pages. The setter stores the given list as is and pruning happens on the
        /// next read; elements must be boxed Guids or the pruning cast throws.
        /// </summary>
        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public System.Collections.ArrayList PageIdsToGenerate {
            [System.Runtime.InteropServices.ComVisibleAttribute(true)]
            get {
                this.InitializePageIdsToGenerate();
                return this._PageIdsToGenerate;
            }
            [System.Runtime.InteropServices.ComVisibleAttribute(true)]
            set { this._PageIdsToGenerate = value; }
        }
        
        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public bool ShowPageInteractions {[System.Runtime.InteropServices.ComVisibleAttribute(true)]
        get { return this._ShowPageInteractions; } [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        set { this._ShowPageInteractions = value; }}

        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public bool ShowMastersSection {[System.Runtime.InteropServices.ComVisibleAttribute(true)]
        get { return this._ShowMastersSection; } [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        set { this._ShowMastersSection = value; }}
        
        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public string MastersSectionHeaderText {[System.Runtime.InteropServices.ComVisibleAttribute(true)]
        get { return this._MastersSectionHeaderText; } [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        set { this._MastersSectionHeaderText = value; }}
        
        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public string MasterListHeaderText {[System.Runtime.InteropServices.ComVisibleAttribute(true)]
        get { return this._MasterListHeaderText; } [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        set { this._MasterListHeaderText = value; }}
        
        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public bool ShowMasterList {[System.Runtime.InteropServices.ComVisibleAttribute(true)]
        get { return this._ShowMasterList; } [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        set { this._ShowMasterList = value; }}
        
        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public bool ListOnlyGeneratedMasters {[System.Runtime.InteropServices.ComVisibleAttribute(true)]
        get { return this._ListOnlyGeneratedMasters; } [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        set { this._ListOnlyGeneratedMasters = value; }}
        
        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public bool GenerateAllMasters {[System.Runtime.InteropServices.ComVisibleAttribute(true)]
        get { return this._GenerateAllMasters; } [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        set { this._GenerateAllMasters = value; }}

        /// <summary>
        /// Returned exactly as stored, with no reconciliation against the document, unlike
        /// PageIdsToGenerate.
        /// </summary>
        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public System.Collections.ArrayList MasterIdsToGenerate {[System.Runtime.InteropServices.ComVisibleAttribute(true)]
        get { return this._MasterIdsToGenerate; } [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        set { this._MasterIdsToGenerate = value; }}
        
        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public bool OnlyGenerateUsedMasters {[System.Runtime.InteropServices.ComVisibleAttribute(true)]
        get { return this._OnlyGenerateUsedMasters; } [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        set { this._OnlyGenerateUsedMasters = value; }}
        
        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public bool IncludeCustomWidgetMasters {[System.Runtime.InteropServices.ComVisibleAttribute(true)]
        get { return this._IncludeCustomWidgetMasters; } [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        set { this._IncludeCustomWidgetMasters = value; }}

        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public bool ShowNotes {[System.Runtime.InteropServices.ComVisibleAttribute(true)]
        get { return this._ShowNotes; } [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        set { this._ShowNotes = value; }}
        
        /// <summary>
        /// Each read reruns InitializeNotesPropertyNames on the stored list before returning it, so
        /// it requires CurrentDocument to be a DesignDocument.
        /// </summary>
        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public System.Collections.Generic.List<SelectObject> NotesPropertyNameSelectObjects {
            [System.Runtime.InteropServices.ComVisibleAttribute(true)]
            get {
                this.InitializeNotesPropertyNames();
                return this._NotesPropertyNameSelectObjects;
            }
            [System.Runtime.InteropServices.ComVisibleAttribute(true)]
            set { this._NotesPropertyNameSelectObjects = value; }
        }
        
        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public bool ShowNotesNames {[System.Runtime.InteropServices.ComVisibleAttribute(true)]
        get { return this._ShowNotesNames; } [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        set { this._ShowNotesNames = value; }}
        
        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public bool ShowScreenshot {[System.Runtime.InteropServices.ComVisibleAttribute(true)]
        get { return this._ShowScreenshot; } [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        set { this._ShowScreenshot = value; }}
        
        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public string ScreenshotHeaderText {[System.Runtime.InteropServices.ComVisibleAttribute(true)]
        get { return this._ScreenshotHeaderText; } [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        set { this._ScreenshotHeaderText = value; }}
        
        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public bool ShowFootnotesOnScreenshot {[System.Runtime.InteropServices.ComVisibleAttribute(true)]
        get { return this._ShowFootnotesOnScreenshot; } [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        set { this._ShowFootnotesOnScreenshot = value; }}

        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public bool OptimizeScreenshot {[System.Runtime.InteropServices.ComVisibleAttribute(true)]
        get { return this._OptimizeScreenshot; } [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        set { this._OptimizeScreenshot = value; }}
        
        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public bool BorderScreenshot {[System.Runtime.InteropServices.ComVisibleAttribute(true)]
        get { return this._BorderScreenshot; } [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        set { this._BorderScreenshot = value; }}

        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public bool ShowAnnotations {[System.Runtime.InteropServices.ComVisibleAttribute(true)]
        get { return this._ShowAnnotations; } [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        set { this._ShowAnnotations = value; }}
        
        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public string AnnotationHeaderText {[System.Runtime.InteropServices.ComVisibleAttribute(true)]
        get { return this._AnnotationHeaderText; } [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        set { this._AnnotationHeaderText = value; }}
        
        /// <summary>
        /// Each read reruns InitializeAnnotationPropertyNames on the stored list; the setter
        /// replaces the list object and the next read initializes the new one.
        /// </summary>
        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public System.Collections.Generic.List<SelectObject> AnnotationPropertyNameSelectObjects {
            [System.Runtime.InteropServices.ComVisibleAttribute(true)]
            get {
                this.InitializeAnnotationPropertyNames();
                return this._AnnotationPropertyNameSelectObjects;
            }
            [System.Runtime.InteropServices.ComVisibleAttribute(true)]
            set { this._AnnotationPropertyNameSelectObjects = value; }
        }
        
        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public bool RemoveAnnotationColumnsWithNoData {[System.Runtime.InteropServices.ComVisibleAttribute(true)]
        get { return this._RemoveAnnotationColumnsWithNoData; } [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        set { this._RemoveAnnotationColumnsWithNoData = value; }}
        
        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public bool RemoveRowsWithNoAnnotationData {[System.Runtime.InteropServices.ComVisibleAttribute(true)]
        get { return this._RemoveRowsWithNoAnnotationData; } [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        set { this._RemoveRowsWithNoAnnotationData = value; }}
        
        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public bool ShowInteractions {[System.Runtime.InteropServices.ComVisibleAttribute(true)]
        get { return this._ShowInteractions; } [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        set { this._ShowInteractions = value; }}
        
        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public string InteractionHeaderText {[System.Runtime.InteropServices.ComVisibleAttribute(true)]
        get { return this._InteractionHeaderText; } [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        set { this._InteractionHeaderText = value; }}
        
        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public bool IncludeLabelColumnForInteractions {[System.Runtime.InteropServices.ComVisibleAttribute(true)]
        get { return this._IncludeLabelColumnForInteractions; } [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        set { this._IncludeLabelColumnForInteractions = value; }}
        
        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public bool ShowMastersOnPageList {[System.Runtime.InteropServices.ComVisibleAttribute(true)]
        get { return this._ShowMastersOnPageList; } [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        set { this._ShowMastersOnPageList = value; }}
        
        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public string MastersOnPageListHeaderText {[System.Runtime.InteropServices.ComVisibleAttribute(true)]
        get { return this._MastersOnPageListHeaderText; } [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        set { this._MastersOnPageListHeaderText = value; }}
        
        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public bool ShowImagesWithRolloverOnPage {[System.Runtime.InteropServices.ComVisibleAttribute(true)]
        get { return this._ShowImagesWithRolloverOnPage; } [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        set { this._ShowImagesWithRolloverOnPage = value; }}
        
        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public string RolloverImagesHeaderText {[System.Runtime.InteropServices.ComVisibleAttribute(true)]
        get { return this._RolloverImagesHeaderText; } [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        set { this._RolloverImagesHeaderText = value; }}
        
        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public string DisplayedImageText {[System.Runtime.InteropServices.ComVisibleAttribute(true)]
        get { return this._DisplayedImageText; } [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        set { this._DisplayedImageText = value; }}
        
        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public string RolloverImageText {[System.Runtime.InteropServices.ComVisibleAttribute(true)]
        get { return this._RolloverImageText; } [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        set { this._RolloverImageText = value; }}
        
        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public bool ShowListItemsInComboBoxesOnPage {[System.Runtime.InteropServices.ComVisibleAttribute(true)]
        get { return this._ShowListItemsInComboBoxesOnPage; } [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        set { this._ShowListItemsInComboBoxesOnPage = value; }}
        
        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public string ComboBoxesHeaderText {[System.Runtime.InteropServices.ComVisibleAttribute(true)]
        get { return this._ComboBoxesHeaderText; } [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        set { this._ComboBoxesHeaderText = value; }}

        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public bool ShowListItemsInListBoxesOnPage {[System.Runtime.InteropServices.ComVisibleAttribute(true)]
        get { return this._ShowListItemsInListBoxesOnPage; } [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        set { this._ShowListItemsInListBoxesOnPage = value; }}
        
        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public string ListBoxesHeaderText {[System.Runtime.InteropServices.ComVisibleAttribute(true)]
        get { return this._ListBoxesHeaderText; } [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        set { this._ListBoxesHeaderText = value; }}

        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public bool ShowDynamicPanelsOnPage {[System.Runtime.InteropServices.ComVisibleAttribute(true)]
        get { return this._ShowDynamicPanelsOnPage; } [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        set { this._ShowDynamicPanelsOnPage = value; }}
        
        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public string DynamicPanelsHeaderText {[System.Runtime.InteropServices.ComVisibleAttribute(true)]
        get { return this._DynamicPanelsHeaderText; } [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        set { this._DynamicPanelsHeaderText = value; }}

        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public bool ShowSubmenusOnPage {[System.Runtime.InteropServices.ComVisibleAttribute(true)]
        get { return this._ShowSubmenusOnPage; } [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        set { this._ShowSubmenusOnPage = value; }}
        #endregion
        
        #region Public Properties
        /// <summary>
        /// Casts ParentDocument on every call; if the parent is not a DesignDocument the cast
        /// throws InvalidCastException, which also breaks the three list getters that use it.
        /// </summary>
        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public DesignDocument CurrentDocument {[System.Runtime.InteropServices.ComVisibleAttribute(true)]
        get { return ((DesignDocument)(this.ParentDocument)); }}
        #endregion
        
        /// <summary>
        /// Uses the page-fragment field set's key, despite the local's name, and an empty
        /// special-field array, where the annotation variant passes Label and Interactions.
        /// </summary>
        private void InitializeNotesPropertyNames() {
            DocumentPropertyKey diagramObjectAnnotationFieldSet = this.CurrentDocument.PageFragmentAnnotationFieldSet.PropertyKey;
            IEnumerable<Quaratia.DocumentModel.SpecGen.AnnotationTableSpecialField> specialFields = new Quaratia.DocumentModel.SpecGen.AnnotationTableSpecialField[0];
            this.InitializeFields(this._NotesPropertyNameSelectObjects, diagramObjectAnnotationFieldSet, specialFields);
        }
        
        /// <summary>
        /// Builds a new two-element array on each call, Label then Interactions, so callers may not
        /// rely on getting the same instance twice.
        /// </summary>
        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public IEnumerable<Quaratia.DocumentModel.SpecGen.AnnotationTableSpecialField> SpecialFields {
            [System.Runtime.InteropServices.ComVisibleAttribute(true)]
            get {
                return new Quaratia.DocumentModel.SpecGen.AnnotationTableSpecialField[] {
                        Quaratia.DocumentModel.SpecGen.AnnotationTableSpecialField.Label,
                        Quaratia.DocumentModel.SpecGen.AnnotationTableSpecialField.Interactions};
            }
        }
        
        /// <summary>
        /// Same pattern as the notes variant, but with the diagram-object field set and both
        /// special fields.
        /// </summary>
        private void InitializeAnnotationPropertyNames() {
            DocumentPropertyKey diagramObjectAnnotationFieldSet = this.CurrentDocument.DiagramObjectAnnotationFieldSet.PropertyKey;
            this.InitializeFields(this._AnnotationPropertyNameSelectObjects, diagramObjectAnnotationFieldSet, this.SpecialFields);
        }
        
        /// <summary>
        /// Removes from _PageIdsToGenerate every ID not found in the document's depth-first page
        /// package list. Example: stored {A, B, C} with document pages {A, C} collects B in the
        /// first pass and removes it in the second, leaving {A, C}.
        /// </summary>
        private void InitializePageIdsToGenerate() {
            // Array.IndexOf scans linearly, so pruning costs stored IDs times document pages
            // comparisons.
            Guid[] packageIdList = this.CurrentDocument.DepthFirstPagePackageIdList;
            // Stale IDs are gathered first because removing from an ArrayList while its enumerator
            // is active makes the next MoveNext throw InvalidOperationException.
            System.Collections.ArrayList pageIdsToRemove = new System.Collections.ArrayList();
            System.Collections.IEnumerator collectionEnum = this._PageIdsToGenerate.GetEnumerator();
            try {
                while (collectionEnum.MoveNext()) {
                    // Unboxing requires each element to be a Guid; any other element type throws
                    // InvalidCastException here.
                    Guid pageId = (Guid)(collectionEnum.Current);
                    if ((Array.IndexOf(packageIdList, pageId) < 0)) {
                        pageIdsToRemove.Add(pageId);
                    }
                }
            } finally {
                // The non-generic IEnumerator does not itself extend IDisposable, so disposal is
                // done only when the runtime enumerator implements it.
                IDisposable disposable = collectionEnum as System.IDisposable;
                if (disposable != null) {
                    disposable.Dispose();
                }
            }
            System.Collections.IEnumerator removeEnum = pageIdsToRemove.GetEnumerator();
            try {
                while (removeEnum.MoveNext()) {
                    Guid remove = ((Guid)(removeEnum.Current));
                    // ArrayList.Remove drops only the first equal element, but a duplicated stale
                    // ID is collected once per occurrence: stored {A, B, B} with document {A}
                    // removes B twice and leaves {A}. Boxed Guids compare by value through Equals.
                    this._PageIdsToGenerate.Remove(remove);
                }
            } finally {
                IDisposable disposable = removeEnum as System.IDisposable;
                if (disposable != null) {
                    disposable.Dispose();
                }
            }
        }
        
        /// <summary>
        /// Fixed identifier string, the same for every instance regardless of its settings.
        /// </summary>
        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public override string TypeName {
            [System.Runtime.InteropServices.ComVisibleAttribute(true)]
            get {
                return "Quaratia:SpecificationGeneratorConfiguration";
            }
        }
        
        /// <summary>
        /// Base data is saved first, then each option under its own key. Booleans go out as
        /// bool.ToString(), "True" or "False", which bool.Parse in LoadObjectData reads back; any
        /// key or value form changed here must change there as well.
        /// </summary>
        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public override void CommitObjectData() {
            base.CommitObjectData();
            this.AssociatedContext.SaveEntry("report-path", new Scalar(this._ReportPath));
            this.AssociatedContext.SaveEntry("number-docs", new Scalar(this._NumberDocs));
            this.AssociatedContext.SaveEntry("show-pages-section", new Scalar(this._ShowPagesSection.ToString()));
            this.AssociatedContext.SaveEntry("show-sitemap-list", new Scalar(this._ShowSitemapList.ToString()));
            this.AssociatedContext.SaveEntry("show-sitemap-image", new Scalar(this._ShowSitemapImage.ToString()));
            this.AssociatedContext.SaveEntry("pages-section-header", new Scalar(this._PagesSectionHeaderText));
            this.AssociatedContext.SaveEntry("sitemap-section-header", new Scalar(this._SitemapHeaderText));
            this.AssociatedContext.SaveEntry("generate-all-pages", new Scalar(this._GenerateAllPages.ToString()));
            // The list is attached under its key before being filled with one Guid scalar per ID,
            // in stored order.
            OrderedList pageIdListKey = new OrderedList();
            this.AssociatedContext.SaveEntry("page-ids-to-generate", pageIdListKey);
            // Reads the raw field rather than PageIdsToGenerate, so no pruning runs at save time
            // and IDs of removed pages are saved if the property was not read since.
            System.Collections.IEnumerator pageIdEnum = this._PageIdsToGenerate.GetEnumerator();
            try {
                while (pageIdEnum.MoveNext()) {
                    Guid pageId = (Guid)(pageIdEnum.Current);
                    pageIdListKey.SaveEntry(new Scalar(pageId));
                }
            } finally {
                IDisposable disposable = pageIdEnum as System.IDisposable;
                if (disposable != null) {
                    disposable.Dispose();
                }
            }
            this.AssociatedContext.SaveEntry("show-page-interactions", new Scalar(this._ShowPageInteractions.ToString()));
            this.AssociatedContext.SaveEntry("show-masters-section", new Scalar(this._ShowMastersSection.ToString()));
            this.AssociatedContext.SaveEntry("show-master-list", new Scalar(this._ShowMasterList.ToString()));
            this.AssociatedContext.SaveEntry("list-only-generated-masters", new Scalar(this._ListOnlyGeneratedMasters.ToString()));
            this.AssociatedContext.SaveEntry("only-generate-used-masters", new Scalar(this._OnlyGenerateUsedMasters.ToString()));
            this.AssociatedContext.SaveEntry("include-custom-widget-masters", new Scalar(this._IncludeCustomWidgetMasters.ToString()));
            this.AssociatedContext.SaveEntry("masters-section-header", new Scalar(this._MastersSectionHeaderText));
            this.AssociatedContext.SaveEntry("masters-list-section-header", new Scalar(this._MasterListHeaderText));
            this.AssociatedContext.SaveEntry("generate-all-masters", new Scalar(this._GenerateAllMasters.ToString()));
            // Master IDs are written the same way as page IDs, into their own ordered list.
            OrderedList masterIdListKey = new OrderedList();
            this.AssociatedContext.SaveEntry("master-ids-to-generate", masterIdListKey);
            System.Collections.IEnumerator masterIdEnum = this._MasterIdsToGenerate.GetEnumerator();
            try {
                while (masterIdEnum.MoveNext()) {
                    Guid pageId = (Guid)(masterIdEnum.Current);
                    masterIdListKey.SaveEntry(new Scalar(pageId));
                }
            } finally {
                IDisposable disposable = masterIdEnum as System.IDisposable;
                if (disposable != null) {
                    disposable.Dispose();
                }
            }
            this.AssociatedContext.SaveEntry("show-notes", new Scalar(this._ShowNotes.ToString()));
            this.AssociatedContext.SaveEntry("show-notes-names", new Scalar(this._ShowNotesNames.ToString()));
            this.AssociatedContext.SaveEntry("show-screenshot", new Scalar(this._ShowScreenshot.ToString()));
            // LoadObjectData reads this exact key spelling; renaming it on one side makes loading
            // fail on that entry.
            this.AssociatedContext.SaveEntry("show-footnoes-on-screenshot", new Scalar(this._ShowFootnotesOnScreenshot.ToString()));
            this.AssociatedContext.SaveEntry("optimize-screenshot", new Scalar(this._OptimizeScreenshot.ToString()));
            this.AssociatedContext.SaveEntry("screenshot-section-header", new Scalar(this._ScreenshotHeaderText));
            this.AssociatedContext.SaveEntry("border-screenshot", new Scalar(this._BorderScreenshot.ToString()));
            this.AssociatedContext.SaveEntry("show-annotations", new Scalar(this._ShowAnnotations.ToString()));
            this.AssociatedContext.SaveEntry("annotations-section-header", new Scalar(this._AnnotationHeaderText));
            this.AssociatedContext.SaveEntry("remove-annotation-columns-with-no-data", new Scalar(this._RemoveAnnotationColumnsWithNoData.ToString()));
            this.AssociatedContext.SaveEntry("remove-rows-with-no-annotation-data", new Scalar(this._RemoveRowsWithNoAnnotationData.ToString()));
            // Receives the raw fields, so the Initialize helpers do not run before saving; each
            // list is saved as it currently stands.
            this.CommitAnnotationAndNotesPropertyNames(this._AnnotationPropertyNameSelectObjects, this._NotesPropertyNameSelectObjects);
            this.AssociatedContext.SaveEntry("show-interactions", new Scalar(this._ShowInteractions.ToString()));
            this.AssociatedContext.SaveEntry("interactions-section-header", new Scalar(this._InteractionHeaderText));
            this.AssociatedContext.SaveEntry("include-label-column-for-interactions", new Scalar(this._IncludeLabelColumnForInteractions.ToString()));
            // These page-level keys are distinct from "masters-list-section-header", which stores
            // MasterListHeaderText.
            this.AssociatedContext.SaveEntry("show-masters-on-page", new Scalar(this._ShowMastersOnPageList.ToString()));
            this.AssociatedContext.SaveEntry("master-list-header", new Scalar(this._MastersOnPageListHeaderText));
            this.AssociatedContext.SaveEntry("show-rollovers-on-page", new Scalar(this._ShowImagesWithRolloverOnPage.ToString()));
            this.AssociatedContext.SaveEntry("rollover-images-header", new Scalar(this._RolloverImagesHeaderText));
            this.AssociatedContext.SaveEntry("displayed-image-text", new Scalar(this._DisplayedImageText));
            this.AssociatedContext.SaveEntry("rollover-image-text", new Scalar(this._RolloverImageText));
            this.AssociatedContext.SaveEntry("show-combobox-items-on-page", new Scalar(this._ShowListItemsInComboBoxesOnPage.ToString()));
            this.AssociatedContext.SaveEntry("comboboxes-header", new Scalar(this._ComboBoxesHeaderText));
            this.AssociatedContext.SaveEntry("show-listbox-items-on-page", new Scalar(this._ShowListItemsInListBoxesOnPage.ToString()));
            this.AssociatedContext.SaveEntry("listboxes-header", new Scalar(this._ListBoxesHeaderText));
            this.AssociatedContext.SaveEntry("show-dynamic-panels-on-page", new Scalar(this._ShowDynamicPanelsOnPage.ToString()));
            this.AssociatedContext.SaveEntry("dynamic-panels-header", new Scalar(this._DynamicPanelsHeaderText));
            this.AssociatedContext.SaveEntry("show-submenus-on-page", new Scalar(this._ShowSubmenusOnPage.ToString()));
        }
        
        /// <summary>
        /// Completes the property-name lists through the inherited helper before base handlers run.
        /// </summary>
        protected override void OnLoadComplete(EventArgs e) {
            this.CompleteLoadAnnotationAndNotesPropertyNames(this._AnnotationPropertyNameSelectObjects, this._NotesPropertyNameSelectObjects);
            base.OnLoadComplete(e);
        }
        
        /// <summary>
        /// Base data loads first. Each key without a null check must be present: GetEntry returning
        /// null makes the Scalar cast yield null and the .Value access throw
        /// NullReferenceException. Only four keys are optional and keep their field defaults when
        /// missing.
        /// </summary>
        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public override void LoadObjectData() {
            base.LoadObjectData();
            // Both casts must match the stored types, a string and a boxed int, or
            // InvalidCastException is thrown.
            this._ReportPath = ((string)(((Scalar)(this.AssociatedContext.GetEntry("report-path"))).Value));
            this._NumberDocs = ((int)(((Scalar)(this.AssociatedContext.GetEntry("number-docs"))).Value));
            // bool.Parse accepts "True" or "False" in any letter case with surrounding white
            // space; any other text throws FormatException.
            this._ShowPagesSection = bool.Parse(((Scalar)(this.AssociatedContext.GetEntry("show-pages-section"))).Value.ToString());
            this._ShowSitemapList = bool.Parse(((Scalar)(this.AssociatedContext.GetEntry("show-sitemap-list"))).Value.ToString());
            this._ShowSitemapImage = bool.Parse(((Scalar)(this.AssociatedContext.GetEntry("show-sitemap-image"))).Value.ToString());
            this._PagesSectionHeaderText = ((string)(((Scalar)(this.AssociatedContext.GetEntry("pages-section-header"))).Value));
            this._SitemapHeaderText = ((string)(((Scalar)(this.AssociatedContext.GetEntry("sitemap-section-header"))).Value));
            this._GenerateAllPages = bool.Parse(((Scalar)(this.AssociatedContext.GetEntry("generate-all-pages"))).Value.ToString());
            // Guids are appended to the existing list without clearing it, so loading into an
            // object that already holds IDs duplicates them.
            OrderedList pageIdListKey = ((OrderedList)(this.AssociatedContext.GetEntry("page-ids-to-generate")));
            System.Collections.Generic.IEnumerator<Saveable> pageIdEnum = pageIdListKey.GetEnumerator();
            try {
                while (pageIdEnum.MoveNext()) {
                    Scalar pageIdKey = ((Scalar)(pageIdEnum.Current));
                    this._PageIdsToGenerate.Add(((Guid)(pageIdKey.Value)));
                }
            } finally {
                // IEnumerator<T> extends IDisposable, so this direct cast cannot fail, unlike the
                // as-check used for ArrayList enumerators.
                IDisposable disposable = (System.IDisposable)pageIdEnum;
                disposable.Dispose();
            }

            // GetEntry is called twice, once to test for the entry and once to read it.
            if ((this.AssociatedContext.GetEntry("show-page-interactions") != null))
            {
                this._ShowPageInteractions = bool.Parse(((Scalar)(this.AssociatedContext.GetEntry("show-page-interactions"))).Value.ToString());
            }

            this._ShowMastersSection = bool.Parse(((Scalar)(this.AssociatedContext.GetEntry("show-masters-section"))).Value.ToString());
            this._ShowMasterList = bool.Parse(((Scalar)(this.AssociatedContext.GetEntry("show-master-list"))).Value.ToString());
            this._ListOnlyGeneratedMasters = bool.Parse(((Scalar)(this.AssociatedContext.GetEntry("list-only-generated-masters"))).Value.ToString());
            this._OnlyGenerateUsedMasters = bool.Parse(((Scalar)(this.AssociatedContext.GetEntry("only-generate-used-masters"))).Value.ToString());
            this._MastersSectionHeaderText = ((string)(((Scalar)(this.AssociatedContext.GetEntry("masters-section-header"))).Value));
            this._MasterListHeaderText = ((string)(((Scalar)(this.AssociatedContext.GetEntry("masters-list-section-header"))).Value));
            this._GenerateAllMasters = bool.Parse(((Scalar)(this.AssociatedContext.GetEntry("generate-all-masters"))).Value.ToString());
            // Read the same way as the page list and likewise appended, with every element unboxed
            // as a Guid.
            OrderedList masterIdListKey = ((OrderedList)(this.AssociatedContext.GetEntry("master-ids-to-generate")));
            System.Collections.Generic.IEnumerator<Saveable> masterIdEnum = masterIdListKey.GetEnumerator();
            try {
                while (masterIdEnum.MoveNext()) {
                    Scalar pageIdKey = ((Scalar)(masterIdEnum.Current));
                    this._MasterIdsToGenerate.Add(((Guid)(pageIdKey.Value)));
                }
            } finally {
                IDisposable disposable = (System.IDisposable)masterIdEnum;
                disposable.Dispose();
            }

            // Optional entry; when absent the field keeps its default of true.
            if ((this.AssociatedContext.GetEntry("include-custom-widget-masters") != null)) {
                this._IncludeCustomWidgetMasters = bool.Parse(((Scalar)(this.AssociatedContext.GetEntry("include-custom-widget-masters"))).Value.ToString());
            }
            this._ShowNotes = bool.Parse(((Scalar)(this.AssociatedContext.GetEntry("show-notes"))).Value.ToString());
            // Optional entry; when absent the field stays false.
            if ((this.AssociatedContext.GetEntry("show-notes-names") != null))
            {
                this._ShowNotesNames = bool.Parse(((Scalar)(this.AssociatedContext.GetEntry("show-notes-names"))).Value.ToString());
            }
            this._ShowScreenshot = bool.Parse(((Scalar)(this.AssociatedContext.GetEntry("show-screenshot"))).Value.ToString());
            // Must use the same key spelling that CommitObjectData writes.
            this._ShowFootnotesOnScreenshot = bool.Parse(((Scalar)(this.AssociatedContext.GetEntry("show-footnoes-on-screenshot"))).Value.ToString());
            this._OptimizeScreenshot = bool.Parse(((Scalar)(this.AssociatedContext.GetEntry("optimize-screenshot"))).Value.ToString());
            this._ScreenshotHeaderText = ((string)(((Scalar)(this.AssociatedContext.GetEntry("screenshot-section-header"))).Value));
            this._BorderScreenshot = bool.Parse(((Scalar)(this.AssociatedContext.GetEntry("border-screenshot"))).Value.ToString());
            this._ShowAnnotations = bool.Parse(((Scalar)(this.AssociatedContext.GetEntry("show-annotations"))).Value.ToString());
            this._AnnotationHeaderText = ((string)(((Scalar)(this.AssociatedContext.GetEntry("annotations-section-header"))).Value));
            // Runs at the same point in the sequence as the commit call in CommitObjectData;
            // OnLoadComplete finishes this work later.
            this.LoadAnnotationAndNotesPropertyNames();
            this._RemoveAnnotationColumnsWithNoData = bool.Parse(((Scalar)(this.AssociatedContext.GetEntry("remove-annotation-columns-with-no-data"))).Value.ToString());
            this._RemoveRowsWithNoAnnotationData = bool.Parse(((Scalar)(this.AssociatedContext.GetEntry("remove-rows-with-no-annotation-data"))).Value.ToString());
            
            this._ShowInteractions = bool.Parse(((Scalar)(this.AssociatedContext.GetEntry("show-interactions"))).Value.ToString());
            this._InteractionHeaderText = ((string)(((Scalar)(this.AssociatedContext.GetEntry("interactions-section-header"))).Value));
            this._IncludeLabelColumnForInteractions = bool.Parse(((Scalar)(this.AssociatedContext.GetEntry("include-label-column-for-interactions"))).Value.ToString());
            
            this._ShowMastersOnPageList = bool.Parse(((Scalar)(this.AssociatedContext.GetEntry("show-masters-on-page"))).Value.ToString());
            // This key holds the page-level masters header, not MasterListHeaderText, which was
            // read from "masters-list-section-header".
            this._MastersOnPageListHeaderText = ((string)(((Scalar)(this.AssociatedContext.GetEntry("master-list-header"))).Value));
            this._ShowImagesWithRolloverOnPage = bool.Parse(((Scalar)(this.AssociatedContext.GetEntry("show-rollovers-on-page"))).Value.ToString());
            this._RolloverImagesHeaderText = ((string)(((Scalar)(this.AssociatedContext.GetEntry("rollover-images-header"))).Value));
            this._DisplayedImageText = ((string)(((Scalar)(this.AssociatedContext.GetEntry("displayed-image-text"))).Value));
            this._RolloverImageText = ((string)(((Scalar)(this.AssociatedContext.GetEntry("rollover-image-text"))).Value));
            this._ShowListItemsInComboBoxesOnPage = bool.Parse(((Scalar)(this.AssociatedContext.GetEntry("show-combobox-items-on-page"))).Value.ToString());
            this._ComboBoxesHeaderText = ((string)(((Scalar)(this.AssociatedContext.GetEntry("comboboxes-header"))).Value));
            this._ShowListItemsInListBoxesOnPage = bool.Parse(((Scalar)(this.AssociatedContext.GetEntry("show-listbox-items-on-page"))).Value.ToString());
            this._ListBoxesHeaderText = ((string)(((Scalar)(this.AssociatedContext.GetEntry("listboxes-header"))).Value));
            this._ShowDynamicPanelsOnPage = bool.Parse(((Scalar)(this.AssociatedContext.GetEntry("show-dynamic-panels-on-page"))).Value.ToString());
            this._DynamicPanelsHeaderText = ((string)(((Scalar)(this.AssociatedContext.GetEntry("dynamic-panels-header"))).Value));
            // Optional entry; when absent the field keeps its default of true.
            if (this.AssociatedContext.GetEntry("show-submenus-on-page") != null)
            {
                this._ShowSubmenusOnPage = bool.Parse(((Scalar)(this.AssociatedContext.GetEntry("show-submenus-on-page"))).Value.ToString());
            }
        }
    }
}
