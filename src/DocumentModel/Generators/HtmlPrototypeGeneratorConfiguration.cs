/*
 * Holds the settings for generating an HTML prototype from a design document and saves them with
 * the document. Plain fields sit behind COM-visible properties. Derived getters such as
 * GenerateDestinationFolder, EffectivePageIdsToGenerate and GenerateCHM combine stored fields with
 * override flags, the document's page list or a platform feature. CommitObjectData writes the
 * fields as named entries into AssociatedContext, and LoadObjectData reads them back. Loading
 * skips absent optional entries and reads newer groups only when the saved package version is high
 * enough; OnLoadComplete then finishes the annotation and notes field lists. Several members cast
 * ParentDocument to DesignDocument, so they need a design document as the parent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Web;
using System.Runtime.InteropServices;
using Quaratia.DocumentModel.Saving;
using Quaratia.Collections;
using mshtml;
using Quaratia.DocumentModel.SpecGen;
using Quaratia.Platform;

namespace Quaratia.DocumentModel.Generators {
    /// <summary>
    /// Both CommitObjectData and LoadObjectData call the GeneratorConfiguration base first and then
    /// handle this class's own entries.
    /// </summary>
    internal class HtmlPrototypeGeneratorConfiguration : GeneratorConfiguration {
        /// <summary>
        /// Attaches the configuration to a parent document and sets the Axshare-related options to
        /// an empty id and false flags, the same values the field initializers give.
        /// </summary>
        public HtmlPrototypeGeneratorConfiguration(PersistableDocument parentDocument)
            : base(parentDocument) {
            PrototypeId = "";
            IsAxshare = false;
            LoadFeedbackPlugin = false;
            AllowBasicLinksInHtml = false;
        }

        /// <summary>
        /// Builds the configuration from an object id and a package id instead of a parent
        /// document, setting the same four defaults as the other constructor.
        /// </summary>
        public HtmlPrototypeGeneratorConfiguration(Guid id, Guid packageId)
            : base(id, packageId) {
            PrototypeId = "";
            IsAxshare = false;
            LoadFeedbackPlugin = false;
            AllowBasicLinksInHtml = false;
        }

        [ComVisible(true)]
        public string PrototypeTemplatePath { [ComVisible(true)] get { return _PrototypeTemplatePath; } }

        [ComVisible(true)]
        public string ResourcesFolder { [ComVisible(true)] get { return _ResourcesFolder; } }

        [ComVisible(true)]
        public string FrameTemplatePath { [ComVisible(true)] get { return _FrameTemplatePath; } }

        /// <summary>
        /// These three paths are built once per instance from the platform settings path plus a
        /// fixed suffix and exposed read-only, so they can't be changed per configuration.
        /// </summary>
        private string _FrameTemplatePath = Platform.AxPlatform.PlatformServices.ApplicationFiles.SettingsPath + "/Prototype_Files/FrameTemplate.html";
        private string _PrototypeTemplatePath = Platform.AxPlatform.PlatformServices.ApplicationFiles.SettingsPath + "/Prototype_Files/PrototypeTemplate.xml";
        private string _ResourcesFolder = Platform.AxPlatform.PlatformServices.ApplicationFiles.SettingsPath + "/Prototype_Files";
        /// <summary>
        /// Saved as "destination-folder"; LoadObjectData reads that entry without a null check, so
        /// it must be present in every saved configuration.
        /// </summary>
        private string _DestinationFolder = "";

        [ComVisible(true)]
        public string DestinationFolder {
            [ComVisible(true)]
            get { return _DestinationFolder; }
            [ComVisible(true)]
            set { _DestinationFolder = value; }
        }

        /// <summary>
        /// The three Temp* values aren't written by this class's CommitObjectData, so they exist
        /// only on the object in memory.
        /// </summary>
        private bool _tempOverrideDestination;

        [ComVisible(true)]
        public bool TempOverrideDestination {
            [ComVisible(true)]
            get { return _tempOverrideDestination; }
            [ComVisible(true)]
            set { _tempOverrideDestination = value; }
        }

        private string _TempOverrideDestinationFolder = "";

        [ComVisible(true)]
        public string TempOverrideDestinationFolder {
            [ComVisible(true)]
            get { return _TempOverrideDestinationFolder; }
            [ComVisible(true)]
            set { _TempOverrideDestinationFolder = value; }
        }

        private bool _tempGenerateUsingOverrideDestination;

        [ComVisible(true)]
        public bool TempGenerateUsingOverrideDestination {
            [ComVisible(true)]
            get { return _tempGenerateUsingOverrideDestination; }
            [ComVisible(true)]
            set { _tempGenerateUsingOverrideDestination = value; }
        }

        [ComVisible(true)]
        public string GenerateDestinationFolder { [ComVisible(true)] 
            get {
                // With TempGenerateUsingOverrideDestination true, DestinationFolder "C:/out" and
                // TempOverrideDestinationFolder "C:/tmp", this returns "C:/tmp"; with the flag
                // false it returns "C:/out".
                if (TempGenerateUsingOverrideDestination) {
                    return TempOverrideDestinationFolder;
                } else {
                    return DestinationFolder;
                }
            } 
        }

        /// <summary>
        /// Defaults to true, and stays true when loading a package saved before version 6.0.0.0.
        /// </summary>
        private bool _GenerateAllPages = true;

        [ComVisible(true)]
        public bool GenerateAllPages {
            [ComVisible(true)]
            get { return _GenerateAllPages; }
            [ComVisible(true)]
            set { _GenerateAllPages = value; }
        }

        [ComVisible(true)]
        public System.Collections.Generic.IEnumerable<Guid> EffectivePageIdsToGenerate {
            [ComVisible(true)]
            get {
                // When all pages are wanted, the document's depth-first page list is returned; the
                // stored selection is ignored but kept, so switching the flag back restores it.
                // The cast throws if the parent isn't a DesignDocument.
                if (_GenerateAllPages) {
                    return ((DesignDocument)ParentDocument).DepthFirstPagePackageIdList;
                } else {
                    return PageIdsToGenerate;
                }
            }
        }

        private List<Guid> _PageIdsToGenerate = new List<Guid>(0);

        [ComVisible(true)]
        public System.Collections.Generic.IEnumerable<Guid> PageIdsToGenerate {
            [ComVisible(true)]
            get { return _PageIdsToGenerate; }
            // Copies the given sequence into a new list, so later changes to the caller's
            // collection don't reach this configuration; a null value makes the List constructor
            // throw. The getter, in contrast, hands out the live list.
            [ComVisible(true)]
            set { _PageIdsToGenerate = new List<Guid>(value); }
        }

        [ComVisible(true)]
        public bool PageIdsToGenerateContains(Guid id) {
            // Linear search over the stored selection; it checks the explicit list only and
            // ignores GenerateAllPages.
            return _PageIdsToGenerate.Contains(id);
        }

        private bool _ShowNotes = true;

        [ComVisible(true)]
        public bool ShowNotes {
            [ComVisible(true)]
            get { return _ShowNotes; }
            [ComVisible(true)]
            set { _ShowNotes = value; }
        }

        private List<SelectObject> _NotesPropertyNameSelectObjects = new List<SelectObject>();

        [ComVisible(true)]
        public List<SelectObject> NotesPropertyNameSelectObjects {
            [ComVisible(true)]
            get {
                // Every read runs the initialization against the document's page-fragment
                // annotation field set before returning the list, so callers see the list after
                // InitializeFields has processed it.
                InitializeNotesPropertyNames();
                return _NotesPropertyNameSelectObjects;
            }
            // Replaces the list object itself; the next get runs the initialization on the new
            // list.
            [ComVisible(true)]
            set { _NotesPropertyNameSelectObjects = value; }
        }

        private bool _ShowNotesNames = false;

        [ComVisible(true)]
        public bool ShowNotesNames {
            [ComVisible(true)]
            get { return _ShowNotesNames; }
            [ComVisible(true)]
            set { _ShowNotesNames = value; }
        }

        private List<SelectObject> _AnnotationPropertyNameSelectObjects = new List<SelectObject>();

        /// <summary>
        /// Read-only view of the annotation field list, which is initialized from the
        /// diagram-object annotation field set on every read.
        /// </summary>
        [ComVisible(true)]
        public List<SelectObject> ElementFields {
            [ComVisible(true)]
            get {
                InitializeElementFields();
                return _AnnotationPropertyNameSelectObjects;
            }
        }

        private bool _ShowAnnotations = true;

        [ComVisible(true)]
        public bool ShowAnnotations {
            [ComVisible(true)]
            get { return _ShowAnnotations; }
            [ComVisible(true)]
            set { _ShowAnnotations = value; }
        }

        private bool _UseLabels = false;

        [ComVisible(true)]
        public bool UseLabels {
            [ComVisible(true)]
            get { return _UseLabels; }
            [ComVisible(true)]
            set { _UseLabels = value; }
        }

        /// <summary>
        /// Persisted as text through PrototypeLinkStyleFunctions.GetString and turned back into the
        /// enum with GetPrototypeLinkStyle on load.
        /// </summary>
        private PrototypeLinkStyle _LinkStyle = PrototypeLinkStyle.DisplayMultipleTargetsOnly;

        [ComVisible(true)]
        public PrototypeLinkStyle LinkStyle {
            [ComVisible(true)]
            get { return _LinkStyle; }
            [ComVisible(true)]
            set { _LinkStyle = value; }
        }

        private bool _LinkPageWidgets = true;

        [ComVisible(true)]
        public bool LinkPageWidgets {
            [ComVisible(true)]
            get { return _LinkPageWidgets; }
            [ComVisible(true)]
            set { _LinkPageWidgets = value; }
        }

        private bool _LinkNewWindowPageWidgets = true;

        [ComVisible(true)]
        public bool LinkNewWindowPageWidgets {
            [ComVisible(true)]
            get { return _LinkNewWindowPageWidgets; }
            [ComVisible(true)]
            set { _LinkNewWindowPageWidgets = value; }
        }


        private bool _GenerateCHM = false;

        /// <summary>
        /// The stored choice is ANDed with the platform's CHM support, so on a platform without it
        /// this reads false even when the user chose true. CommitObjectData saves the raw field, so
        /// the choice survives a round trip through such a platform.
        /// </summary>
        [ComVisible(true)]
        public bool GenerateCHM {
            [ComVisible(true)]
            get { return _GenerateCHM && Platform.AxPlatform.Features.SupportsChm; }
            [ComVisible(true)]
            set { _GenerateCHM = value; }
        }

        private bool _RichTextAsImage = false;

        [ComVisible(true)]
        public bool RichTextAsImage {
            [ComVisible(true)]
            get { return _RichTextAsImage; }
            [ComVisible(true)]
            set { _RichTextAsImage = value; }
        }

        private bool _UsePointFontUnit = false;

        [ComVisible(true)]
        public bool UsePointFontUnit {
            [ComVisible(true)]
            get { return _UsePointFontUnit; }
            [ComVisible(true)]
            set { _UsePointFontUnit = value; }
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

        private string _PrototypeId = "";

        [ComVisible(true)]
        public string PrototypeId {
            [ComVisible(true)]
            get { return _PrototypeId; }
            [ComVisible(true)]
            set { _PrototypeId = value; }
        }


        /// <summary>
        /// IsAxshare and AllowBasicLinksInHtml are not among the entries this class's
        /// CommitObjectData writes.
        /// </summary>
        private bool _IsAxshare = false;

        [ComVisible(true)]
        public bool IsAxshare
        {
            [ComVisible(true)]
            get { return _IsAxshare; }
            [ComVisible(true)]
            set { _IsAxshare = value; }
        }


        private bool _LoadFeedbackPlugin = false;

        [ComVisible(true)]
        public bool LoadFeedbackPlugin {
            [ComVisible(true)]
            get { return _LoadFeedbackPlugin; }
            [ComVisible(true)]
            set { _LoadFeedbackPlugin = value; }
        }

        private bool _AllowBasicLinksInHtml = false;

        [ComVisible(true)]
        public bool AllowBasicLinksInHtml {
            [ComVisible(true)]
            get { return _AllowBasicLinksInHtml; }
            [ComVisible(true)]
            set { _AllowBasicLinksInHtml = value; }
        }

        private bool _ShowLogo = true;

        [ComVisible(true)]
        public bool ShowLogo {
            [ComVisible(true)]
            get { return _ShowLogo; }
            [ComVisible(true)]
            set { _ShowLogo = value; }
        }

        /// <summary>
        /// Starts as HashedImageRef.EmptyImage; it is saved as a keyed dictionary and rebuilt from
        /// one on load.
        /// </summary>
        private HashedImageRef _LogoImageRef = HashedImageRef.EmptyImage;

        [ComVisible(true)]
        public HashedImageRef LogoImageRef {
            [ComVisible(true)]
            get { return _LogoImageRef; }
            [ComVisible(true)]
            set { _LogoImageRef = value; }
        }

        private bool _ShowLogoCaption = true;

        [ComVisible(true)]
        public bool ShowLogoCaption {
            [ComVisible(true)]
            get { return _ShowLogoCaption; }
            [ComVisible(true)]
            set { _ShowLogoCaption = value; }
        }

        private string _LogoCaption = "";

        [ComVisible(true)]
        public string LogoCaption {
            [ComVisible(true)]
            get { return _LogoCaption; }
            [ComVisible(true)]
            set { _LogoCaption = value; }
        }

        private bool _IncludeViewport = false;

        [ComVisible(true)]
        public bool IncludeViewport {
            [ComVisible(true)]
            get { return _IncludeViewport; }
            [ComVisible(true)]
            set { _IncludeViewport = value; }
        }

        /// <summary>
        /// The viewport settings are stored as plain strings with no validation, and their defaults
        /// are "device-width", "1.0", "1.0" and "no", with height and minimum scale empty.
        /// </summary>
        private string _ViewportWidth = "device-width";

        [ComVisible(true)]
        public string ViewportWidth {
            [ComVisible(true)]
            get { return _ViewportWidth; }
            [ComVisible(true)]
            set { _ViewportWidth = value; }
        }

        private string _ViewportHeight = "";

        [ComVisible(true)]
        public string ViewportHeight {
            [ComVisible(true)]
            get { return _ViewportHeight; }
            [ComVisible(true)]
            set { _ViewportHeight = value; }
        }

        private string _ViewportInitialScale = "1.0";

        [ComVisible(true)]
        public string ViewportInitialScale {
            [ComVisible(true)]
            get { return _ViewportInitialScale; }
            [ComVisible(true)]
            set { _ViewportInitialScale = value; }
        }

        private string _ViewportMinScale = "";

        [ComVisible(true)]
        public string ViewportMinScale {
            [ComVisible(true)]
            get { return _ViewportMinScale; }
            [ComVisible(true)]
            set { _ViewportMinScale = value; }
        }

        private string _ViewportMaxScale = "1.0";

        [ComVisible(true)]
        public string ViewportMaxScale {
            [ComVisible(true)]
            get { return _ViewportMaxScale; }
            [ComVisible(true)]
            set { _ViewportMaxScale = value; }
        }

        private string _ViewportUserScalable = "no";

        [ComVisible(true)]
        public string ViewportUserScalable {
            [ComVisible(true)]
            get { return _ViewportUserScalable; }
            [ComVisible(true)]
            set { _ViewportUserScalable = value; }
        }

        /// <summary>
        /// Direct cast of ParentDocument; it throws InvalidCastException when the parent is another
        /// kind of PersistableDocument.
        /// </summary>
        [ComVisible(true)]
        public DesignDocument CurrentDocument { [ComVisible(true)] get { return (DesignDocument)ParentDocument; } }

        void InitializeElementFields() {
            // Uses the diagram-object annotation field set of ParentDocument, which needs no cast.
            var fieldSetPropertyKey = ParentDocument.DiagramObjectAnnotationFieldSet.PropertyKey;
            InitializeFields(_AnnotationPropertyNameSelectObjects, fieldSetPropertyKey, new AnnotationTableSpecialField[] { });
        }

        void InitializeNotesPropertyNames() {
            // Goes through CurrentDocument because the page-fragment field set is read from
            // DesignDocument, so this path needs a design document as parent.
            var fieldSetPropertyKey = CurrentDocument.PageFragmentAnnotationFieldSet.PropertyKey;
            InitializeFields(_NotesPropertyNameSelectObjects, fieldSetPropertyKey, new AnnotationTableSpecialField[] { });
        }

        [ComVisible(true)]
        public override string TypeName { [ComVisible(true)] get { return "Quaratia:HtmlPrototypeGeneratorConfiguration"; } }

        /// <summary>
        /// Writes each option as an entry of AssociatedContext; the key names must match the ones
        /// LoadObjectData reads, or the saved value is lost.
        /// </summary>
        [ComVisible(true)]
        public override void CommitObjectData() {
            base.CommitObjectData();
            AssociatedContext.SaveEntry("destination-folder", new Scalar(_DestinationFolder));
            // Saves the raw field rather than the GenerateCHM getter, so the platform check
            // doesn't overwrite the user's choice.
            AssociatedContext.SaveEntry("generate-chm", new Scalar(_GenerateCHM.ToString()));
            // bool.ToString yields "True" or "False", which LoadObjectData parses back with
            // Boolean.Parse or compares against "False".
            AssociatedContext.SaveEntry("show-notes", new Scalar(_ShowNotes.ToString()));
            AssociatedContext.SaveEntry("show-notes-names", new Scalar(_ShowNotesNames.ToString()));
            AssociatedContext.SaveEntry("show-annotations", new Scalar(_ShowAnnotations.ToString()));
            AssociatedContext.SaveEntry("use-labels", new Scalar(_UseLabels.ToString()));
            // Saves both field lists through the base's helper; loading restores them with
            // LoadAnnotationAndNotesPropertyNames and finishes them in OnLoadComplete.
            CommitAnnotationAndNotesPropertyNames(_AnnotationPropertyNameSelectObjects, _NotesPropertyNameSelectObjects);
            AssociatedContext.SaveEntry("link-style", new Scalar(PrototypeLinkStyleFunctions.GetString(_LinkStyle)));
            AssociatedContext.SaveEntry("link-page-widgets", new Scalar(_LinkPageWidgets.ToString()));
            AssociatedContext.SaveEntry("link-new-window-page-widgets", new Scalar(_LinkNewWindowPageWidgets.ToString()));
            AssociatedContext.SaveEntry("text-as-image", new Scalar(_RichTextAsImage.ToString()));
            // Unlike the Scalar entries above, this and the later indexer-style entries store the
            // value directly and are unboxed on load.
            AssociatedContext["use-point-font"] = UsePointFontUnit;
            AssociatedContext.SaveEntry("generate-all-pages", new Scalar(_GenerateAllPages.ToString()));

            // Page ids are added in list order, so the selection order is kept in the saved
            // ordered list.
            var pageIdList = new OrderedList();
            AssociatedContext.SaveEntry("page-ids-to-generate", pageIdList);
            foreach (var pageId in _PageIdsToGenerate) {
                pageIdList.SaveEntry(new Scalar(pageId));
            }

            AssociatedContext.SaveEntry("disable-sketch-options", new Scalar(DisableSketchOptions.ToString()));

            // Save logo options
            AssociatedContext["_ShowLogo"] = _ShowLogo;
            // The image reference is turned into a keyed dictionary before saving;
            // LoadImageFromKeyedDictionary does the reverse.
            AssociatedContext["_LogoImageRef"] = SavingFunctions.GetKeyedDictionaryFromImage(_LogoImageRef);
            AssociatedContext["_ShowLogoCaption"] = _ShowLogoCaption;
            AssociatedContext["_LogoCaption"] = _LogoCaption;
            AssociatedContext["_IncludeViewport"] = _IncludeViewport;
            AssociatedContext["_ViewportWidth"] = _ViewportWidth;
            AssociatedContext["_ViewportHeight"] = _ViewportHeight;
            AssociatedContext["_ViewportInitialScale"] = _ViewportInitialScale;
            AssociatedContext["_ViewportMinScale"] = _ViewportMinScale;
            AssociatedContext["_ViewportMaxScale"] = _ViewportMaxScale;
            AssociatedContext["_ViewportUserScalable"] = _ViewportUserScalable;

            // Save axshare options
            AssociatedContext["PrototypeId"] = PrototypeId;
            // Only the prototype id and the feedback-plugin flag are saved as Axshare options.
            AssociatedContext["LoadFeedbackPlugin"] = LoadFeedbackPlugin;
        }

        protected override void OnLoadComplete(EventArgs e) {
            // The annotation and notes lists are finished before the base load-complete handling
            // runs, so anything it triggers sees the completed lists.
            CompleteLoadAnnotationAndNotesPropertyNames(_AnnotationPropertyNameSelectObjects, _NotesPropertyNameSelectObjects);
            base.OnLoadComplete(e);
        }

        [ComVisible(true)]
        public override void LoadObjectData() {
            // The base reads its own entries first; everything below reads this class's keys from
            // the same AssociatedContext.
            base.LoadObjectData();

            // Required entry: a missing "destination-folder" makes the Scalar cast yield null and
            // the member access throw.
            _DestinationFolder = (string)((Scalar)AssociatedContext.GetEntry("destination-folder")).Value;
            // "generate-chm" is optional; when it is absent the field keeps its default of false.
            if (AssociatedContext.GetEntry("generate-chm") != null) {
                _GenerateCHM = Boolean.Parse(((Scalar)AssociatedContext.GetEntry("generate-chm")).Value.ToString());
            }
            // Boolean.Parse accepts "True" or "False" in any letter case and throws
            // FormatException on any other text.
            _ShowNotes = Boolean.Parse(((Scalar)AssociatedContext.GetEntry("show-notes")).Value.ToString());
            if (AssociatedContext.GetEntry("show-notes-names") != null) {
                _ShowNotesNames = Boolean.Parse(((Scalar)AssociatedContext.GetEntry("show-notes-names")).Value.ToString());
            }
            // Only a value equal to the exact string "False" turns this off; "True", "false" or
            // any non-string value all give true.
            _ShowAnnotations = !((Scalar)AssociatedContext.GetEntry("show-annotations")).Value.Equals("False");
            _UseLabels = !((Scalar)AssociatedContext.GetEntry("use-labels")).Value.Equals("False");
            LoadAnnotationAndNotesPropertyNames();
            _LinkStyle = PrototypeLinkStyleFunctions.GetPrototypeLinkStyle((string)((Scalar)AssociatedContext.GetEntry("link-style")).Value);
            // The presence of "link-page-widgets" decides whether both link flags are read, so
            // "link-new-window-page-widgets" is expected whenever the first entry exists.
            if (AssociatedContext.GetEntry("link-page-widgets") != null) {
                _LinkPageWidgets = !((Scalar)AssociatedContext.GetEntry("link-page-widgets")).Value.Equals("False");
                _LinkNewWindowPageWidgets = !((Scalar)AssociatedContext.GetEntry("link-new-window-page-widgets")).Value.Equals("False");
            }
            _RichTextAsImage = !((Scalar)AssociatedContext.GetEntry("text-as-image")).Value.Equals("False");
            // A missing "use-point-font" entry gives false.
            UsePointFontUnit = AssociatedContext["use-point-font"] != null ? (bool)AssociatedContext["use-point-font"] : false;
            if (AssociatedContext.PackageContext.SavedVersion >= new Version(6, 0, 0, 0)) {
                _GenerateAllPages = Boolean.Parse(((Scalar)AssociatedContext.GetEntry("generate-all-pages")).Value.ToString());
                var pageIdList = (OrderedList)AssociatedContext.GetEntry("page-ids-to-generate");
                // Saved page ids whose package info the document no longer has are dropped; for
                // example, a saved list A, B, C where B has no package info loads as A, C.
                _PageIdsToGenerate = (from pageIdSaveable in pageIdList
                                      let pageId = (Guid)pageIdSaveable
                                      let info = ParentDocument.GetPackageInfo(pageId)
                                      where info != null
                                      select pageId
                                     ).ToList();
                // Required in packages of this version; Boolean.Parse throws if the text isn't a
                // boolean.
                DisableSketchOptions = Boolean.Parse(((Scalar)AssociatedContext.GetEntry("disable-sketch-options")).Value.ToString());
            }
            if (AssociatedContext.PackageContext.SavedVersion >= new Version(6, 0, 1, 0)) {
                // Load logo options
                _ShowLogo = AssociatedContext["_ShowLogo"] != null ? (bool)AssociatedContext["_ShowLogo"] : false;
                _LogoImageRef = SavingFunctions.LoadImageFromKeyedDictionary((KeyedDictionary)AssociatedContext["_LogoImageRef"]);
                _ShowLogoCaption = AssociatedContext["_ShowLogoCaption"] != null ? (bool)AssociatedContext["_ShowLogoCaption"] : false;
                // The string entries are cast without a default, so a missing entry leaves null in
                // the field, not the initializer's value.
                _LogoCaption = (string)AssociatedContext["_LogoCaption"];
                _IncludeViewport = AssociatedContext["_IncludeViewport"] != null ? (bool)AssociatedContext["_IncludeViewport"] : false;
                _ViewportWidth = (string)AssociatedContext["_ViewportWidth"];
                _ViewportHeight = (string)AssociatedContext["_ViewportHeight"];
                _ViewportInitialScale = (string)AssociatedContext["_ViewportInitialScale"];
                _ViewportMinScale = (string)AssociatedContext["_ViewportMinScale"];
                _ViewportMaxScale = (string)AssociatedContext["_ViewportMaxScale"];
                _ViewportUserScalable = (string)AssociatedContext["_ViewportUserScalable"];
            }
            if (AssociatedContext.PackageContext.SavedVersion >= new Version(6, 0, 3, 0)) {
                // Load axshare options
                PrototypeId = (string)AssociatedContext["PrototypeId"];
                // Unlike the logo flags, this is unboxed without a null check, so the entry must
                // exist in packages of that version or the unboxing throws.
                LoadFeedbackPlugin = (bool)AssociatedContext["LoadFeedbackPlugin"];
            }
        }
    }
}
