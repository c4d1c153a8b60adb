using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Quaratia.DocumentModel.Saving;


using Wintellect.PowerCollections;

namespace Quaratia.DocumentModel
{
	/// <summary>
	/// Contains all information pertaining to a document. 
	/// </summary>
	public abstract class PersistableDocument : PackageObject
	{
        /// <summary>
        /// Used when a document is missing the base DPI setting.
        /// </summary>
        [ComVisibleAttribute(true)]
        public const float DEFAULT_LEGACY_DPI = 96f;

        /// <summary>
        /// Used for new documents.
        /// </summary>
        [ComVisibleAttribute(true)]
        public const float DEFAULT_DPI = 72f;

        private readonly Hashtable _PkgIdToPkgInfo = new Hashtable();
        
        /// <summary>
        /// Raised when a package is deleted by any party.
        /// </summary>
        [method: ComVisibleAttribute(true)]
        public event EventHandler<PackageInfoEventArgs> PackageDeleted;

        /// <summary>
        /// Called by subclasses to raise the PackageDeleted event.
        /// </summary>
        /// <param name="e"></param>
        protected virtual void OnPackageDeleted(PackageInfoEventArgs e)
        {
            if (PackageDeleted != null)
                PackageDeleted(this, e);
        }

        /// <summary>
        /// Raised when DocumentBaseDPI has changed.  This event is not raised when the document
        /// is loaded, so handlers for this event need not consider that case.
        /// </summary>
        [method: ComVisibleAttribute(true)]
        public event EventHandler DocumentBaseDPIChanged;

        /// <summary>
        /// New documents use 72 DPI. The legacy value defaults to 96 until a load sets it.
        /// </summary>
        private float _DocumentBaseDPI = DEFAULT_DPI;
        private float _LegecyDocumentBaseDPI = DEFAULT_LEGACY_DPI;

        /// <summary>
        /// Called when the DocumentBaseDPI is changed by any party.  Subclasses should call this method to raise the
        /// DocumentBaseDPIChanged event.
        /// </summary>
        private void OnDocumentBaseDPIChanged()
        {
            if (DocumentBaseDPIChanged != null)
                DocumentBaseDPIChanged(this, EventArgs.Empty);
        }

		/// <summary>
		/// Initializes an instance with the specified ID. This Id is the documents
		/// package id.
		/// </summary>
		/// <param name="id"></param>
        /// <param name="packageId"></param>
		protected PersistableDocument(Guid id, Guid packageId)
			: base(id,packageId)
		{
            // A text scale of 1 leaves text unscaled.
            TextScale = 1;
            MeasurementUnits = DiagramUnits.Pixels;
		}

        protected PersistableDocument()
            : this(true)
        { }

        /// <summary>
        /// Initializes an instance with a new ID.
        /// </summary>
        /// <param name="init">If true the document's fields are initialzed. If you're calling this you're probably
        /// a subclass.  If so, then you want to call CreateDefaultPackageInfos on your own whenever you feel like when this 
        /// parameter is false, as it is initialized to false you're call.</param>
        protected PersistableDocument(bool init)
            : base(null)
        {
            TextScale = 1;
            MeasurementUnits = DiagramUnits.Pixels;
            // When init is false, the annotation sets, style sheets and variable set stay null and
            // no package infos exist.
            if (init)
            {
                this._DiagramObjectAnnotationFieldSet = new AnnotationFieldSet(this);
                this._PageFragmentAnnotationFieldSet = new AnnotationFieldSet(this);
                this.StyleSheet = new StyleSheet(this);
                this.PageStyleSheet = new PageStyleSheet(this);
                this.GlobalVariableSet = new GlobalVariableSet(this);
                CreateDefaultPackageInfos();
            }
        }

        /// <summary>
        /// Creates the default package infos for the package objects within this document.
        /// </summary>
        private void CreateDefaultPackageInfos()
        {
            // This dereferences all five sets, so they must be assigned before it is called. Each
            // info is keyed by the owning set's PackageId.
            PackageInfo info = CreatePackageInfo(DiagramObjectAnnotationFieldSet.PackageId, DiagramObjectAnnotationFieldSet.TypeName);
            info.PackageName = Quaratia.International.Local.GetString("Annotation Fields and Views");
            
            info = CreatePackageInfo(PageFragmentAnnotationFieldSet.PackageId, PageFragmentAnnotationFieldSet.TypeName);
            info.PackageName = Quaratia.International.Local.GetString("Page Notes");
            
            info = CreatePackageInfo(StyleSheet.PackageId, StyleSheet.TypeName);
            info.PackageName = Quaratia.International.Local.GetString("Widgets Style Sheet");

            info = CreatePackageInfo(PageStyleSheet.PackageId, PageStyleSheet.TypeName);
            info.PackageName = Quaratia.International.Local.GetString("Pages Style Sheet");

            info = CreatePackageInfo(GlobalVariableSet.PackageId, GlobalVariableSet.TypeName);
            info.PackageName = Quaratia.International.Local.GetString("Variables Set");
        }
 
        /// <summary>
        /// Gets the document of the object. If the object is the document, <c>this</c> is returned.
        /// </summary>
        [ComVisibleAttribute(true)]
        public override PersistableDocument ParentDocument
        {
            get
            {
                return this;
            }
        }

        /// <summary>
        /// Represents the base dpi of this document.  From this base dpi all other scales are calculated.
        /// </summary>
        [ComVisibleAttribute(true)]
        public float DocumentBaseDPI
        {
            get
            {
                return _DocumentBaseDPI;
            }
            set
            {
                // The event is raised only when the value actually changes. Setting the same DPI
                // again is silent.
                if (_DocumentBaseDPI != value)
                {
                    _DocumentBaseDPI = value;
                    OnDocumentBaseDPIChanged();
                }
            }
        }

        /// <summary>
        /// The DPI used for old Quaratia 5 documents, or new Quaratia 6 documents without document_dpi tag.
        /// Using this to accommodate existing documents and their existing slider behavior after migreting from 96dpi (Quaratia 5) to 72dpi (Quaratia 6).
        /// </summary>
        [ComVisibleAttribute(true)]
        public float LegacyDocumentBaseDPI
        {
            // Unlike DocumentBaseDPI, changing this value raises no event.
            get { return _LegecyDocumentBaseDPI; }
            set { _LegecyDocumentBaseDPI = value; }
        }

        /// <summary>
        /// Gets or sets the multiplier applied to most text.
        /// </summary>
        [ComVisibleAttribute(true)]
        public float TextScale { get; set; }

    	/// <summary>
		/// Gets the measurement units used with this document.
		/// </summary>
        [ComVisibleAttribute(true)]
        public DiagramUnits MeasurementUnits { get; private set; }

		/// <summary>
		/// Gets the styles available for this document.
		/// </summary>
        [ComVisibleAttribute(true)]
        public StyleSheet StyleSheet { get; private set; }

        /// <summary>
		/// Gets the styles available for this document.
		/// </summary>
        [ComVisibleAttribute(true)]
        public PageStyleSheet PageStyleSheet { get; private set; }

        /// <summary>
        /// Gets the globalvariables available for this document.
        /// </summary>
        [ComVisibleAttribute(true)]
        public GlobalVariableSet GlobalVariableSet { get; private set; }

		/// <summary>
		/// Gets the annotations fields sets available for diagram objects
		/// </summary>
		private AnnotationFieldSet _DiagramObjectAnnotationFieldSet;
        [ComVisibleAttribute(true)]
		public AnnotationFieldSet DiagramObjectAnnotationFieldSet 
		{
			get
			{
				return _DiagramObjectAnnotationFieldSet;
			}
            set
            {
                this._DiagramObjectAnnotationFieldSet = value;
            }
		}

		/// <summary>
		/// Gets the annotations fields sets available for page fragments
		/// </summary>
		private AnnotationFieldSet _PageFragmentAnnotationFieldSet;
        [ComVisibleAttribute(true)]
		public AnnotationFieldSet PageFragmentAnnotationFieldSet 
		{
			get
			{
				return _PageFragmentAnnotationFieldSet;
			}
            private set
            {
                this._PageFragmentAnnotationFieldSet = value;
            }
		}

        /// <summary>
        /// Creates a package info for the specified package id.
        /// </summary>
        /// <param name="pkgId"></param>
        /// <returns></returns>
        [ComVisibleAttribute(true)]
        public PackageInfo CreatePackageInfo(Guid pkgId, string typeName)
        {
            // Only the type name "Quaratia:Master" produces the MasterPackageInfo subtype. The
            // comparison is ordinal and case-sensitive.
            PackageInfo result =
                typeName.Equals("Quaratia:Master") ?
                new MasterPackageInfo(this) :
                new PackageInfo(this);
            
            result.PackageId = pkgId;
            result.PackageTypeName = typeName;
            
            // Any existing info for the same id is replaced without notice.
            _PkgIdToPkgInfo[pkgId] = result;
            return result;
        }

        /// <summary>
        /// Gets package info provided package id.
        /// </summary>
        /// <param name="pkgId"></param>
        /// <returns></returns>
        [ComVisibleAttribute(true)]
        public PackageInfo GetPackageInfo(Guid pkgId)
        {
            // The Hashtable indexer returns null for an unknown id, so callers must handle null.
            return (PackageInfo)_PkgIdToPkgInfo[pkgId];
        }

        [ComVisibleAttribute(true)]
        public bool IsPackageExists(Guid pkgId)
        {
            return GetPackageInfo(pkgId) != null;
        }

        [ComVisibleAttribute(true)]
        public IEnumerable<PackageInfo> GetAllPackageInfos()
        {
            // Enumeration order is unspecified.
            return Algorithms.TypedAs<PackageInfo>(_PkgIdToPkgInfo.Values);
        }

        /// <summary>
        /// Removes the package info for the provided package id.
        /// </summary>
        /// <param name="packageId"></param>
        [ComVisibleAttribute(true)]
        public void RemovePackage(Guid packageId)
        {
            // info is null if the id was never registered. Hashtable.Remove ignores a missing key,
            // and the event is still raised.
            PackageInfo info = (PackageInfo)_PkgIdToPkgInfo[packageId];
            _PkgIdToPkgInfo.Remove(packageId);

            // The entry is already gone from the map when handlers run.
            OnPackageDeleted(new PackageInfoEventArgs(info));
        }

        /// <summary>
        /// Sets the package info. If the package info already exists, it is overridden
        /// </summary>
        /// <param name="info"></param>
        [ComVisibleAttribute(true)]
        public void SetPackageInfo(PackageInfo info)
        {
            // Keyed by info.PackageId. Any existing entry for that id is replaced.
            _PkgIdToPkgInfo[info.PackageId] = info;
        }

        /// <summary>
        /// Removes the package info for the provided package.  <c>package.PackageId</c> is compared against the PackageInfo's
        /// internal id.
        /// </summary>
        /// <param name="pkg"></param>
        [ComVisibleAttribute(true)]
        public void RemovePackage(PackageObject pkg)
        {
            RemovePackage(pkg.PackageId);
        }

        /// <summary>
        /// Returns true if resolving this relationship will cause a circular
        /// dependency chain.  
        /// </summary>
        /// <param name="containerPkg"></param>
        /// <param name="referredPkg"></param>
        /// <param name="chain">If not null, will be assigned with a chain of package ids
        /// representing the circularity detection chain. The list will be null if return is false.</param>
        /// <returns></returns>
        [ComVisibleAttribute(true)]
        public bool IsCircularRelationship(Guid containerPkgId, Guid referredPkgId, bool deepCheckReferences, out ArrayList circularIdChain)
        {
            ArrayList list = new ArrayList();
            // The chain always starts with the container id, and the helper appends to this same
            // list.
            list.Add(containerPkgId);
            circularIdChain = list;
            
            // Resolve reference.

            ArrayList circularDependencyChainBuilder = new ArrayList();
            bool result = IsCircularRelationshipHelper(containerPkgId, referredPkgId, 
                circularDependencyChainBuilder, circularIdChain);

            // Only the container is tested for cycles in the first pass. The deep check repeats
            // the test with each strong dependency of referredPkgId as the new container, so a
            // cycle further down that never returns to containerPkgId is still reported.
            if (deepCheckReferences && !result)
            {
                // With the deep check, the chain is null whenever no cycle is found. Without it, a
                // false result leaves the chain holding only containerPkgId.
                circularIdChain = null;

                PackageInfo info = GetPackageInfo(referredPkgId);
                if (info != null)
                {
                    foreach (Guid depPkg in info.StronglyDependentPackageIds)
                    {
                        result = IsCircularRelationship(referredPkgId, depPkg, true, out circularIdChain);
                        if (result)
                            break;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Recursive helper method.  Don't use this, use IsCircularRelationship instead.
        /// </summary>
        /// <param name="containerPkgId"></param>
        /// <param name="referredPkgId"></param>
        /// <param name="alreadyChecked"></param>
        /// <param name="currentChain">Important:  This parameter can be changed on the fly.  Make sure you expect this
        /// to be changed.</param>
        /// <returns></returns>
        private bool IsCircularRelationshipHelper(Guid containerPkgId, Guid referredPkgId, 
            ArrayList alreadyChecked, ArrayList currentChain)
        {
            // Reaching the container again closes a cycle. The id is appended so the chain ends
            // where it started, for example container, B, container.
            if (referredPkgId == containerPkgId)
            {
                currentChain.Add(referredPkgId);
                return true;
            }

            currentChain.Add(referredPkgId);
            // alreadyChecked is shared across all branches of one top-level call, so each package
            // is expanded at most once even if several packages depend on it.
            alreadyChecked.Add(referredPkgId);
            
            PackageInfo info = GetPackageInfo(referredPkgId);
            if (info != null)
            {
                foreach (Guid pkgId in info.StronglyDependentPackageIds)
                {
                    // Don't recheck the same package info.
                    if (alreadyChecked.Contains(pkgId) == false)
                    {
                        bool result = IsCircularRelationshipHelper(containerPkgId, pkgId, alreadyChecked, currentChain);
                        if (result)
                            return true;
                    }
                }
            }

            // When backtracking, this id is removed so the chain only ever holds the current path
            // from the container. On failure the chain is back to what the caller passed in.
            currentChain.RemoveAt(currentChain.Count - 1);
            return false;
        }

        [ComVisibleAttribute(true)]
		public override void CommitObjectData()
		{
			base.CommitObjectData ();

            // These floats are stored unboxed into the context and cast back with (float) in
            // LoadObjectData.
            AssociatedContext["document-dpi"] = DocumentBaseDPI;
            AssociatedContext["legacy-document-dpi"] = LegacyDocumentBaseDPI;
            AssociatedContext["text-scale"] = TextScale;

            AssociatedContext.SaveEntry("diagram-object-annotation-field-set",
                new PackageReference(DiagramObjectAnnotationFieldSet));
            AssociatedContext.SaveEntry("page-fragment-annotation-field-set",
                new PackageReference(PageFragmentAnnotationFieldSet));
            AssociatedContext.SaveEntry("style-sheet", 
                new PackageReference(StyleSheet));
            AssociatedContext["page-style-sheet"] =
                new Quaratia.DocumentModel.Saving.PackageReference(PageStyleSheet);
            AssociatedContext.SaveEntry("measurement-units", DiagramUnitsFunctions.GetString(MeasurementUnits));

            // Hashtable enumeration order is unspecified, so the infos are sorted to give a stable
            // order in the saved file. ArrayList.Sort needs PackageInfo to be comparable.
            ArrayList sortedPkgInfos = new ArrayList(_PkgIdToPkgInfo.Values);
            sortedPkgInfos.Sort();

            OrderedList packageInfos = new OrderedList();
            AssociatedContext.SaveEntry("package-infos", packageInfos);
            foreach (PackageInfo info in sortedPkgInfos)
            {
                packageInfos.SaveEntry(new InternalObjectReference(info));
            }

            AssociatedContext.SaveEntry("global-variables-set", new PackageReference(GlobalVariableSet));
		}

        [ComVisibleAttribute(true)]
		public override void LoadObjectData()
		{
			base.LoadObjectData ();

            // If DPI is known, use it.  Otherwise, load the legacy 96 dpi.
            DocumentBaseDPI = this.AssociatedContext["document-dpi"] != null ? (float) this.AssociatedContext["document-dpi"] : DEFAULT_LEGACY_DPI;

            // Before HDPI, don't take the DPI_zoom into account
            // After HDPI, the zoom slider should use "Pixels in document" / (DPI * DPI_zoom)
            if (AssociatedContext["legacy-document-dpi"] != null)
                LegacyDocumentBaseDPI = (float)this.AssociatedContext["legacy-document-dpi"];
            else
                LegacyDocumentBaseDPI = DocumentBaseDPI;

            // A missing "text-scale" keeps the constructor value of 1.
            if (AssociatedContext.ContainsKey("text-scale"))
                TextScale = (float)AssociatedContext["text-scale"];

            DiagramObjectAnnotationFieldSet = (AnnotationFieldSet)((ObjectReference)AssociatedContext.GetEntry("diagram-object-annotation-field-set")).ReferredObject;
            PageFragmentAnnotationFieldSet = (AnnotationFieldSet)((ObjectReference)AssociatedContext.GetEntry("page-fragment-annotation-field-set")).ReferredObject;
            Version savedVersion = AssociatedContext.PackageContext.SavedVersion;
            // Before 4.2 the style sheet was saved under the key "stylesheet".
            if (savedVersion < new Version(4, 2))
                this.StyleSheet = (StyleSheet)((ObjectReference)AssociatedContext.GetEntry("stylesheet")).ReferredObject;
            else                 
                this.StyleSheet = (StyleSheet)((ObjectReference)AssociatedContext.GetEntry("style-sheet")).ReferredObject;

            // Before 6.0 no page style sheet was saved. It is read back through the indexer,
            // matching how CommitObjectData stores it.
            if (savedVersion >= new Version(6, 0))
                this.PageStyleSheet = (PageStyleSheet)((ObjectReference)AssociatedContext["page-style-sheet"]).ReferredObject;
            else // Need a page stylesheet
                this.PageStyleSheet = new PageStyleSheet(this);

            Quaratia.DocumentModel.Saving.Scalar measurementUnits = (Scalar)this.AssociatedContext.GetEntry("measurement-units");
            // A file without "measurement-units" loads as Inches, while new documents default to
            // Pixels.
            MeasurementUnits = (measurementUnits != null) ? DiagramUnitsFunctions.GetDiagramUnits((string)measurementUnits.Value) : DiagramUnits.Inches;

            OrderedList orderedPkgInfos = (OrderedList)AssociatedContext.GetEntry("package-infos");
			// Loaded infos are held here and copied into the id map only in OnLoadComplete.
			_TempPkgInfos = new ArrayList();            
            foreach (ObjectReference objRef in orderedPkgInfos)
            {
                _TempPkgInfos.Add(
                    objRef.ReferredObject);
            }

            // A missing variable set is replaced by a new set holding one localized
            // "OnLoadVariable" variable.
            if (AssociatedContext.GetEntry("global-variables-set") != null)
            {
                GlobalVariableSet = (GlobalVariableSet)((ObjectReference)AssociatedContext.GetEntry("global-variables-set")).ReferredObject;
            }
            else //if the package which is going to be imported does not have gloabal variable set then create one saying OnLoadVariable
            {
                this.GlobalVariableSet = new GlobalVariableSet(this);
                this.GlobalVariableSet.AddGlobalVariable(Quaratia.International.Local.GetString("OnLoadVariable"));
            }

            // Files older than 4.7 carry no infos for the built-in sets, so the defaults are
            // created here. Saved infos with the same ids replace them in OnLoadComplete.
            if (savedVersion < new Version(4, 7))
            {
                CreateDefaultPackageInfos();
            }
		}

        private ArrayList _TempPkgInfos;

        protected override void OnLoadComplete(EventArgs e)
        {
            // This runs after LoadObjectData. Loaded infos overwrite any info with the same id
            // that was created during loading, such as the defaults created for files older than
            // 4.7.
            foreach (PackageInfo info in _TempPkgInfos)
                _PkgIdToPkgInfo[info.PackageId] = info;
            // _TempPkgInfos is set only by LoadObjectData, so this override assumes that method
            // ran first.
            _TempPkgInfos = null;

            // Files older than 6.0 get a newly created page style sheet that has no saved package
            // info, so one is added here.
            if (GetPackageInfo(PageStyleSheet.PackageId) == null)
            {
                PackageInfo info = this.CreatePackageInfo(PageStyleSheet.PackageId, PageStyleSheet.TypeName);
                info.PackageName = Quaratia.International.Local.GetString("Pages Style Sheet");
            }

 			base.OnLoadComplete (e);
        }
	}
}
