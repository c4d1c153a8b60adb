/*
 * Loads document packages from stored package streams and holds team-project state for a
 * DocumentFile. Load reads the retained root packages back from temporary storage, creates their
 * objects, attaches every non-document package to the design document and passes everything to
 * FinishLoad. LoadDependentPackages follows strong package references depth-first. It either
 * shares one context per referred package id or deserializes a new context for each reference, and
 * it records every reference-to-context pairing and every loaded context. The nested
 * TeamController subscribes to the file's BeforeDocumentChanged event when constructed and creates
 * its revision tracking provider lazily. It builds paths to the design document's zip under
 * several roots and raises events for messages, package actions and team-project changes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

using Wintellect.PowerCollections;

using Quaratia.Platform;
using Quaratia.Platform.Storage;
using Quaratia.Platform.Storage.RevisionTracking;

using Quaratia.DocumentModel.Saving.Packaging;
using Quaratia.DocumentModel.Saving.Team;

using Quaratia.Linq;
using Enumerable = System.Linq.Enumerable;
using Quaratia.Linq.Collections;

namespace Quaratia.DocumentModel.Saving
{
    public partial class DocumentFile
    {
        /// <summary>
        /// Fills both static type-name lists once, before any DocumentFile is used.
        /// </summary>
        static DocumentFile()
        {
            // Six root type names, one more than the retained list below.
            _NO_CLEANUP_TYPENAMES  = new[]
            {
                "Quaratia:DesignDocument",
                "Quaratia:AnnotationFieldSet",
                "Quaratia:StyleSheet",
                "Quaratia:PageStyleSheet",
                "Quaratia:GlobalVariableSet",
                "Quaratia:DocumentSettings",
            };
            _MEMORY_RETAINED_TYPENAMES = new List<string>();
            _MEMORY_RETAINED_TYPENAMES.Add("Quaratia:DesignDocument");
            _MEMORY_RETAINED_TYPENAMES.Add("Quaratia:AnnotationFieldSet");
            _MEMORY_RETAINED_TYPENAMES.Add("Quaratia:StyleSheet");
            _MEMORY_RETAINED_TYPENAMES.Add("Quaratia:PageStyleSheet");
            _MEMORY_RETAINED_TYPENAMES.Add("Quaratia:GlobalVariableSet");
        }

        /// <summary>
        /// Walks the dependency graph of pkgCtx. alreadyLoaded maps a package id to its context,
        /// storeTable caches one store per package id, pkgRefsToCtx receives every reference paired
        /// with its context, and allPkgCtx receives each loaded context. A context is added to
        /// allPkgCtx only after its own dependents, so dependencies come earlier in the list than
        /// the packages that refer to them.
        /// </summary>
        private void LoadDependentPackages(PackagePersistenceContext pkgCtx, bool reuseDepPackages, Dictionary<Guid, PackagePersistenceContext> alreadyLoaded, List<Pair<PackageReference, PackagePersistenceContext>> pkgRefsToCtx, List<PackagePersistenceContext> allPkgCtx, TypedHashtable<Guid, MultiStore> storeTable)
        {
            // Each entry pairs a string key with a PackageReference; null references are dropped
            // before either path runs.
            var allPkgRefs = Enumerable.ToList(Enumerable.Where(pkgCtx.GetAllStrongPackageRefs(), keyToPkgRef => !keyToPkgRef.Second.IsNull));
            if (reuseDepPackages)
            { 
                var pairedPkgRefs = Enumerable.Select(allPkgRefs, keyPkgRefPair => new { keyPkgRefPair, pkgRef = keyPkgRefPair.Second });
                // Groups references by referred package id so each id is opened at most once. For
                // example, three references to package A and one to B make two groups: A is loaded
                // once, and all three of its references are paired with that same context.
                var groupedPkgRefs = Enumerable.GroupBy(pairedPkgRefs, a2 => a2.pkgRef.ReferredPackageId, a2 => a2.pkgRef);
                foreach (var grp in Enumerable.Select(groupedPkgRefs, groupedVals => groupedVals))
                { 
                    PackagePersistenceContext depCtx;
                    // An id already in alreadyLoaded, whether from the caller or an earlier
                    // branch, is reused without loading.
                    if (!alreadyLoaded.TryGetValue(grp.Key, out depCtx))
                    { 
                        var pkgRef = Enumerable.First(grp);
                        // A null result means no input stream was found. The group's references
                        // are still recorded below, paired with null.
                        depCtx = LoadSinglePackageContext(pkgRef.ReferredPackageId, pkgRef.ReferredPackageTypeName);
                        if (depCtx != null)
                        { 
                            storeTable[pkgRef.ReferredPackageId] = depCtx.PackageStore;
                            // The id is registered before recursing, so a package that refers back
                            // to one already being loaded finds it here and does not load it
                            // again.
                            alreadyLoaded.Add(pkgRef.ReferredPackageId, depCtx);
                            LoadDependentPackages(depCtx, reuseDepPackages, alreadyLoaded, pkgRefsToCtx, allPkgCtx, storeTable);
                            allPkgCtx.Add(depCtx);
                        }
                    }
                    foreach (var pkgRef in grp)
                    {
                        pkgRefsToCtx.Add(new Pair<PackageReference, PackagePersistenceContext>(pkgRef, depCtx));
                    }
                }
                // The per-reference path below applies only when reuse is off.
                return;
            }

            var keyedPkgRefs = Enumerable.Select(allPkgRefs, keyPkgRefPair => new { keyPkgRefPair, key = keyPkgRefPair.First });
            var keyedWithRefs = Enumerable.Select(keyedPkgRefs, a2 => new { keyed = a2, pkgRef = a2.keyPkgRefPair.Second });
            // Only this path skips references keyed "master-containing-raised-event"; the reuse
            // path keeps them.
            var notRaisedEventRefs = Enumerable.Where(keyedWithRefs, a3 => a3.keyed.key != "master-containing-raised-event");
            foreach (var pkgRef in Enumerable.ToList(Enumerable.Select(notRaisedEventRefs, a3 => a3.pkgRef)))
            { 
                // A null store means none is cached for this id yet. One is opened from the
                // package input stream and cached, so later references to the same id read from
                // that store.
                var depStore = storeTable[pkgRef.ReferredPackageId];
                if (depStore == null)
                {
                    var s = GetPackageInputStream(pkgRef.ReferredPackageId, pkgRef.ReferredPackageTypeName);
                    if (s != null)
                    {
                        depStore = new MultiStore(s, PackageStoreAccessMode.Read);
                        storeTable[pkgRef.ReferredPackageId] = depStore;
                    }
                }
                // Every reference gets its own freshly deserialized context, even when the store
                // is shared. The entry in alreadyLoaded is overwritten by the latest one.
                var depCtx = depStore == null ? null : LoadSinglePackage(depStore);
    
                if (depCtx != null)
                { 
                    alreadyLoaded[pkgRef.ReferredPackageId] = depCtx;
                    // Recursion runs before the pair is added, so the pairs for deeper
                    // dependencies come before this reference's pair.
                    LoadDependentPackages(depCtx, reuseDepPackages, alreadyLoaded, pkgRefsToCtx, allPkgCtx, storeTable);
                    pkgRefsToCtx.Add(new Pair<PackageReference, PackagePersistenceContext>(pkgRef, depCtx));
                    allPkgCtx.Add(depCtx);
                }
            }
        }

        /// <summary>
        /// Synchronized locks on this instance, so both overloads serialize against each other.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        [ComVisible(true)]
        public PackagePersistenceContext LoadSinglePackageContext(Guid pkgId)
        {
            // Looks up the type name from the document's package info and delegates to the
            // two-argument overload.
            var pkgInfo = Document.GetPackageInfo(pkgId);
            return LoadSinglePackageContext(pkgId, pkgInfo.PackageTypeName);
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        [ComVisible(true)]
        public PackagePersistenceContext LoadSinglePackageContext(Guid pkgId, string typeName)
        {
            // With no stream, no store is created and null is returned.
            var s = GetPackageInputStream(pkgId, typeName);
            if (s != null)
            {
                var store = new MultiStore(s, PackageStoreAccessMode.Read);
                return LoadSinglePackage(store);
            }
            return null;
        }

        /// <summary>
        /// Deserializes the "package" part using the document's legacy base DPI.
        /// </summary>
        private PackagePersistenceContext LoadSinglePackage(MultiStore store)
        {
            var pkgStrm = store.GetPart("package");
            var pkgCtx = (PackagePersistenceContext)BinaryPersistenceIO.Load(pkgStrm, Document.LegacyDocumentBaseDPI);
            // Only the part stream is closed. The store stays open and is kept on the context so
            // its other parts can be read later.
            pkgStrm.Close();
            pkgCtx.PackageStore = store;
            return pkgCtx;
        }

        /// <summary>
        /// Rebuilds the design document from the packages kept in temporary storage.
        /// </summary>
        private DesignDocument Load(bool resetIds, bool resetPackageIds)
        {
            var doc = new ArrayList();
            PackagePersistenceContext docCtx = null;
            var packages = new List<PersistableObject>();

            // Only the types in _MEMORY_RETAINED_TYPENAMES are read back from temporary storage.
            // This list leaves out "Quaratia:DocumentSettings", which the no-cleanup list
            // includes.
            var rootPkgStreams = Enumerable.Select(_TempStorage.Get((IEnumerable<string>)_MEMORY_RETAINED_TYPENAMES), s => s.Value);
            foreach (var rootPkgStrm in rootPkgStreams)
            { 
                var rootPkgStore = new MultiStore(rootPkgStrm, PackageStoreAccessMode.Read);
                var rootPkgStream = rootPkgStore.GetPart("package");
                // Uses a fixed DPI of 96 here, whereas LoadSinglePackage passes the document's
                // legacy base DPI.
                var rootPkg = (PackagePersistenceContext)BinaryPersistenceIO.Load(rootPkgStream, 96f);
                // The stream and its store are closed right after deserialization, so these
                // contexts keep no PackageStore, unlike those from LoadSinglePackage.
                rootPkgStrm.Close();
                rootPkgStore.Close();
                // Objects must be created before RootObject is read below.
                rootPkg.CreateObjects();
                doc.Add(rootPkg);
                // The design document's context is picked out by its root type name; every other
                // root object is collected as a package.
                if (rootPkg.RootObjectTypeName.Equals("Quaratia:DesignDocument"))
                {
                    docCtx = rootPkg;
                }
                else
                {
                    packages.Add(rootPkg.RootObject);
                }
            }

            // Parents are set after the loop because the design document may be read after the
            // other packages. A DesignDocument stream must be among those read, or docCtx is still
            // null here.
            foreach (PackageObject pkg in packages)
            {
                pkg.SetParentDocument((PersistableDocument)docCtx.RootObject);
            }

            // FinishLoad receives every root context, including the document's own.
            return FinishLoad(doc, docCtx, resetIds);
        }

        private void DebugCheckPackage(PackagePersistenceContext pkgCtx, PackageObject pkg)
        {
        }

        private void DebugCheckSaveable(Saveable s, PackageObject owner)
        {
        }
    
        [ComVisible(true)]
        public partial class TeamController
        {
            /// <summary>
            /// Static, so the value is shared by every controller. The _IsTeamProject setter keeps
            /// it in step with the instance flag.
            /// </summary>
            [ComVisible(true)]
            public static bool TeamProjectLoaded { [ComVisible(true)] get; [ComVisible(true)] set; }

            /// <summary>
            /// Releases the DO_NOT_EDIT folder lock first, then locks it again. The path is the
            /// team root, SEP, "DO_NOT_EDIT", SEP.
            /// </summary>
            void LockDntFolder()
            {
                ReleaseDntLock();
                var fileRootDntPath = _TeamFileRoot + SEP + "DO_NOT_EDIT" + SEP;
                AxPlatform.PlatformServices.LockTeamFolder(fileRootDntPath);
            }

            void ReleaseDntLock()
            {
                var fileRootDntPath = _TeamFileRoot + SEP + "DO_NOT_EDIT" + SEP;
                AxPlatform.PlatformServices.ReleaseDocument(fileRootDntPath);
            }


            private bool __IsTeamProject;
            private DocumentFile _DocumentFile;
            private IAsyncRevisionTrackingProvider _Repository;

            private TeamData _TeamFile;
            private string _TeamFileRoot;
            private bool _OperationsInProgress;
            /// <summary>
            /// Non-null only while HasUncommitedChanges runs UpdateTeamPackageInfos.
            /// </summary>
            private Dictionary<Guid, TeamPackageInfo> _TeamPackageInfosFromLastUpdate;
            private Dictionary<Guid, TeamPackageInfo> _CurrentTeamPackageInfos = new Dictionary<Guid, TeamPackageInfo>();
            private List<AxPair<Guid, TeamPackageAction>> _TeamPackageActions = new List<AxPair<Guid, TeamPackageAction>>();

            private AxUri _ProviderUri;
            private AxUri _WorkingDirUri;
            private AxUri _LocalStoreUri;

            /// <summary>
            /// This path and the three below share the design document's relative zip path and
            /// differ only in their root. _RefDDocFileName also appends ".ref".
            /// </summary>
            private string _CurrentDDocFileName
            {
                get
                {
                    var pathToTempDDoc = SEP + GetPackageZipPath(_DocumentFile.Document.PackageId, _DocumentFile.Document.TypeName);
                    return _DocumentFile._TempDirectory + pathToTempDDoc;
                }
            }
            
            private string _LocalStoreCurDDocFileName
            {
                get
                {
                    var pathToLocalDDoc = SEP + GetPackageZipPath(_DocumentFile.Document.PackageId, _DocumentFile.Document.TypeName);                    
                    return _LocalStoreUri.LocalPath + pathToLocalDDoc;
                }
            }

            private string _RefDDocFileName
            {
                get
                {
                    var pathToRefDDoc = SEP + GetPackageZipPath(_DocumentFile.Document.PackageId, _DocumentFile.Document.TypeName);                    
                    return _LocalStoreUri.LocalPath + pathToRefDDoc + ".ref";
                }
            }

            private string _WorkingCopyDDocFileName
            {
                get
                {
                    var pathToWorkingDDoc = SEP + GetPackageZipPath(_DocumentFile.Document.PackageId, _DocumentFile.Document.TypeName);
                    return _WorkingDirUri.LocalPath + pathToWorkingDDoc;
                }
            }

            public TeamController(DocumentFile docfile)
            {
                _DocumentFile = docfile;
                // Connects the controller to document changes as soon as it is created.
                _DocumentFile.BeforeDocumentChanged += DocumentFile_BeforeDocumentChanged;
            }

            [ComVisible(true)]
            public TeamData TeamFile
            {
                [ComVisible(true)]
                get { return _TeamFile; }
            }

            [ComVisible(true)]
            public bool OperationsInProgress
            {
                [ComVisible(true)]
                get { return _OperationsInProgress; }
            }

            [ComVisible(true)]
            public AxUri ProviderUri
            {
                [ComVisible(true)]
                get { return _ProviderUri; }
            }

            [ComVisible(true)]
            public AxUri WorkingCopyUri
            {
                [ComVisible(true)]
                get { return _WorkingDirUri; }
            }

            [ComVisible(true)]
            public IRevisionTrackingProvider Repository
            {
                [ComVisible(true)]
                get
                {
                    // Created on first access and subscribed to Message once, so provider messages
                    // are forwarded through OnMessage as their friendly text.
                    if (_Repository == null)
                    {
                        _Repository = AxPlatform.PlatformServices.GetRevisionTrackingProvider();
                        _Repository.Message += Repository_Message;
                    }
                    return _Repository;
                }
            }

            [ComVisible(true)]
            public bool HasUncommitedChanges
            {
                [ComVisible(true)]
                get
                {
                    // Unsaved changes answer true at once, without scanning packages.
                    if (_DocumentFile.HasUnsavedChanges)
                    {
                        return true;
                    }

                    // Reading this property refreshes the team package infos as a side effect. The
                    // dictionary exists only for the duration of that update.
                    _TeamPackageInfosFromLastUpdate = new Dictionary<Guid, TeamPackageInfo>();
                    UpdateTeamPackageInfos(false);
                    _TeamPackageInfosFromLastUpdate = null;
                    // True as soon as any package can be checked in.
                    foreach (var tInfo in GetAllTeamPackageInfos())
                    {
                        if (tInfo.CanCheckIn)
                            return true;
                    }
                    return false;
                }
            }

            private bool _IsTeamProject
            {
                get { return __IsTeamProject; }
                set
                {
                    // Acts only on a real change, so each transition raises IsTeamProjectChanged
                    // once. Turning the flag off releases the DO_NOT_EDIT lock; turning it on
                    // takes no lock here.
                    if (__IsTeamProject != value)
                    {
                        __IsTeamProject = value;
                        if (!IsTeamProject)
                        {
                            ReleaseDntLock();                   
                        }
                        // The event fires before TeamProjectLoaded is updated, so handlers still
                        // see the old static value.
                        OnIsTeamProjectChange();    
                        TeamProjectLoaded = __IsTeamProject;               
                    }
                }
            }

            [ComVisible(true)]
            public bool IsTeamProject
            {
                [ComVisible(true)]
                get { return _IsTeamProject; }
            }

            [ComVisible(true)]
            public void SetIsTeamProject(bool value)
            {
                // Public route to the private setter and its side effects.
                _IsTeamProject = value;
            }

            public event TeamControllerMessageEventHandler Message;

            public event TeamPackageInfoActionEventHandler PackageAction;

            public event EventHandler IsTeamProjectChanged;

            protected void OnMessage(TeamControllerMessageEventArgs e)
            {
                // The null check skips raising when no handler is attached.
                if (Message != null)
                {
                    Message(this, e);
                }
            }

            protected void OnDebugMessage(string str)
            {
            }

            private void Repository_Message(object sender, ProviderMessageEventArgs e)
            {
                OnMessage(new TeamControllerMessageEventArgs(e.Message.FriendlyText));
            }

            protected void OnPackageAction(TeamPackageActionEventArgs e)
            {
                // Package actions are not raised while operations are in progress; such
                // notifications are dropped, not queued.
                if (!OperationsInProgress)
                {
                    if (PackageAction != null)
                    {
                        PackageAction(this, e);
                    }
                }
            }

            [ComVisible(true)]
            public void OnIsTeamProjectChange()
            {
                if (IsTeamProjectChanged != null)
                    IsTeamProjectChanged(this, EventArgs.Empty);
            }
        }
    }
}
