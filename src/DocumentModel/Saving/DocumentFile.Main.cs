using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;

using Wintellect.PowerCollections;

using Quaratia.Platform;
using Quaratia.Platform.Storage;

using Quaratia.DocumentModel.Saving.Packaging;
using Quaratia.DocumentModel.Settings;

using Quaratia.Linq.Collections;
using Enumerable = System.Linq.Enumerable;

namespace Quaratia.DocumentModel.Saving
{
    /// <summary>
    /// The open document and the store it is kept in. Every package is written to the temporary
    /// storage as a multi-part store holding a "package" part; Save writes the storage to the file.
    /// The design document and the packages in _MEMORY_RETAINED_TYPENAMES stay in memory, the
    /// others are loaded on demand.
    /// </summary>
    public partial class DocumentFile
    {
        private static readonly string[] _NO_CLEANUP_TYPENAMES;
        internal static readonly List<string> _MEMORY_RETAINED_TYPENAMES;

        private static readonly char SEP = Path.DirectorySeparatorChar;

        private DesignDocument _Document;
        private string _FileName;
        private IStorageProvider _TempStorage;
        private Version _SavedVersion;
        private DocumentSettings _DocumentSettings;
        private bool _HasUnsavedChanges;
        private bool _FileLockingEnabled = true;
        private bool _FileLocked;

        public DocumentFile()
        {
            _TempStorage = AxPlatform.PlatformServices.CreateStorageProvider(_FileLockingEnabled);
        }

        public event DocumentChangeEventHandler BeforeDocumentChanged;

        public event FileLoadCancelEventHandler BeforeFileLoaded;

        public event EventHandler BeforeDocumentSave;

        [ComVisible(true)]
        public DesignDocument Document
        {
            [ComVisible(true)]
            get { return _Document; }
        }

        [ComVisible(true)]
        public string FileName
        {
            [ComVisible(true)]
            get { return _FileName; }
            [ComVisible(true)]
            set { _FileName = value; }
        }

        [ComVisible(true)]
        public bool HasUnsavedChanges
        {
            [ComVisible(true)]
            get { return _HasUnsavedChanges; }
        }

        /// <summary>
        /// Made on first use when the storage held none.
        /// </summary>
        [ComVisible(true)]
        public DocumentSettings DocumentSettings
        {
            [ComVisible(true)]
            get
            {
                if (_DocumentSettings == null)
                    _DocumentSettings = new DocumentSettings(_Document);
                return _DocumentSettings;
            }
        }

        [ComVisible(true)]
        public bool FileLockingEnabled
        {
            [ComVisible(true)]
            get { return _FileLockingEnabled; }
            [ComVisible(true)]
            set { _FileLockingEnabled = value; }
        }

        private string _TempDirectory
        {
            get { return _TempStorage.TempDirectory; }
        }

        protected void OnBeforeDocumentChanged(DocumentChangeEventArgs e)
        {
            if (BeforeDocumentChanged != null)
                BeforeDocumentChanged(this, e);
        }

        protected void OnBeforeFileLoaded(FileLoadCancelEventArgs e)
        {
            if (BeforeFileLoaded != null)
                BeforeFileLoaded(this, e);
        }

        protected void OnBeforeDocumentSave(EventArgs e)
        {
            if (BeforeDocumentSave != null)
                BeforeDocumentSave(this, e);
        }

        /// <summary>
        /// Opens the file into a new temporary storage, which replaces the one in use, and loads the
        /// document from it. On failure the open document and its storage are kept.
        /// </summary>
        [ComVisible(true)]
        public bool Load(string fileName, out string errorMessage)
        {
            FileLoadCancelEventArgs loadArgs = new FileLoadCancelEventArgs(fileName);
            OnBeforeFileLoaded(loadArgs);
            if (loadArgs.Cancel)
            {
                errorMessage = loadArgs.CancelMessage;
                return false;
            }

            IStorageProvider storage = AxPlatform.PlatformServices.CreateStorageProvider(FileLockingEnabled);
            Version savedVersion = storage.LoadStorage(new AxUri(fileName), out errorMessage);
            if (savedVersion == null)
                return false;

            ReleaseFileLock();
            _TempStorage.CleanUp();
            _TempStorage = storage;
            _FileName = fileName;
            _SavedVersion = savedVersion;
            LoadFromTempStorage(DocumentChangeAction.FileLoad, false, false);
            LockFile();
            return true;
        }

        /// <summary>
        /// Makes doc the open document. The one it replaces is disposed.
        /// </summary>
        [ComVisible(true)]
        public void SetDocument(DesignDocument doc, DocumentChangeAction action, bool markAsDirty, bool isBusy)
        {
            OnBeforeDocumentChanged(new DocumentChangeEventArgs(action));
            DesignDocument oldDoc = _Document;
            _Document = doc;
            _HasUnsavedChanges = markAsDirty;
            if (oldDoc != null && oldDoc != doc)
                oldDoc.Dispose();
        }

        /// <summary>
        /// Tells the listeners that the open document is to be shown again.
        /// </summary>
        [ComVisible(true)]
        public void Refresh()
        {
            SetDocument(_Document, DocumentChangeAction.Refresh, _HasUnsavedChanges, false);
        }

        /// <summary>
        /// Writes the open document to the temporary storage, then the storage to the file.
        /// </summary>
        [ComVisible(true)]
        public void Save()
        {
            OnBeforeDocumentSave(EventArgs.Empty);
            SaveToTempStorage();
            ReleaseFileLock();
            if (_TempStorage.Location == null)
            {
                string errorMessage;
                _TempStorage.ChangeStorageLocation(new AxUri(_FileName), out errorMessage);
            }
            else
            {
                _TempStorage.Save();
            }
            LockFile();
            _HasUnsavedChanges = false;
        }

        /// <summary>
        /// Writes one package to the temporary storage and records what it depends on in its
        /// package info.
        /// </summary>
        [ComVisible(true)]
        public void SavePackage(PackageObject pkg)
        {
            PackagePersistenceContext context = new PackagePersistenceContext(pkg);
            Stream pkgStrm = OpenStore(context, pkg.PackageId, pkg.TypeName);
            Dictionary<ObjectDependency, object> dependentCache;
            context.SaveObjectData(out dependentCache);
            DebugCheckPackage(context, pkg);
            PackageInfo info = _Document.GetPackageInfo(pkg.PackageId);
            if (info != null)
                info.Dependencies = dependentCache.Keys;
            SaveContext(context, pkgStrm);
        }

        /// <summary>
        /// The store is the context's before its objects are saved, as a page writes its
        /// "thumbnail" part into it while it saves.
        /// </summary>
        private Stream OpenStore(PackagePersistenceContext context, Guid id, string typeName)
        {
            context.PackageStore = new MultiStore(_TempStorage.Create(id, typeName), PackageStoreAccessMode.Write);
            return context.PackageStore.CreatePart("package");
        }

        private void SaveContext(PackagePersistenceContext context, Stream pkgStrm)
        {
            BinaryPersistenceIO.Save(context, pkgStrm);
            pkgStrm.Close();
            context.PackageStore.Close();
        }

        /// <summary>
        /// The design document, the packages kept in memory with it, and the document settings.
        /// </summary>
        internal void SaveToTempStorage()
        {
            foreach (PackageObject pkg in GetMemoryRetainedPackages())
                SavePackage(pkg);
            PackagePersistenceContext context = new PackagePersistenceContext(DocumentSettings);
            Stream pkgStrm = OpenStore(context, DocumentSettings.DOCUMENT_SETTINGS_GUID, DocumentSettings.TypeName);
            context.SaveObjectData();
            SaveContext(context, pkgStrm);
        }

        internal void LoadFromTempStorage(DocumentChangeAction action, bool markAsDirty, bool isBusy)
        {
            DesignDocument doc = Load(false, false);
            SetDocument(doc, action, markAsDirty, isBusy);
            _DocumentSettings = null;
            Stream s = _TempStorage.Get(DocumentSettings.DOCUMENT_SETTINGS_GUID);
            if (s != null)
            {
                PackagePersistenceContext context = LoadSinglePackage(new MultiStore(s, PackageStoreAccessMode.Read));
                context.CreateObjects(doc);
                PackagePersistenceContext.LoadAndProcessObjectReferences(context, false);
                context.BeginLoad();
                context.FinishLoad();
                context.PackageStore.Close();
                _DocumentSettings = (DocumentSettings)context.RootObject;
            }
        }

        /// <summary>
        /// Drops the package infos of pages and masters that are no longer in the page or master
        /// tree.
        /// </summary>
        internal void CleanUpDocument()
        {
            foreach (PackageInfo info in Enumerable.ToList(_Document.GetAllPackageInfos()))
            {
                if ((info.PackageTypeName == "Quaratia:Page" && !_Document.ContainsPagePackageId(info.PackageId))
                    || (info.PackageTypeName == "Quaratia:Master" && !_Document.ContainsMasterPackageId(info.PackageId)))
                {
                    _Document.RemovePackage(info.PackageId);
                }
            }
        }

        /// <summary>
        /// Deletes the stored packages that the document has no package info for, except the
        /// types in _NO_CLEANUP_TYPENAMES.
        /// </summary>
        internal void CleanUpStorage()
        {
            foreach (KeyValuePair<Guid, string> idToType in Enumerable.ToList(_TempStorage.GetStorageInfo()))
            {
                if (Array.IndexOf(_NO_CLEANUP_TYPENAMES, idToType.Value) >= 0)
                    continue;
                if (_Document.GetPackageInfo(idToType.Key) == null)
                    _TempStorage.Delete(idToType.Key);
            }
        }

        internal void LockFile()
        {
            if (FileLockingEnabled && !_FileLocked && _FileName != null)
                _FileLocked = AxPlatform.PlatformServices.LockDocument(_FileName);
        }

        internal void ReleaseFileLock()
        {
            if (_FileLocked)
            {
                AxPlatform.PlatformServices.ReleaseDocument(_FileName);
                _FileLocked = false;
            }
        }

        /// <returns>the path of the package's file in the temporary directory</returns>
        [ComVisible(true)]
        public string GetPackageFileName(Guid packageId, string typeName)
        {
            return _TempDirectory + SEP + GetPackageZipPath(packageId, typeName);
        }

        /// <summary>
        /// The package's file relative to the storage folder: a folder named by the type without
        /// its "Quaratia:" prefix, in it a folder per package, in that the package's
        /// "&lt;id&gt;.rppkg", the id as 32 hex digits.
        /// </summary>
        [ComVisible(true)]
        public static string GetPackageZipPath(Guid packageId, string typeName)
        {
            string id = packageId.ToString("N");
            return typeName.Substring(typeName.IndexOf(':') + 1) + SEP + id + SEP + id + ".rppkg";
        }

        /// <returns>a stream on the stored package, or null when the storage does not hold it</returns>
        internal Stream GetPackageInputStream(Guid packageId, string typeName)
        {
            return _TempStorage.Get(packageId);
        }

        /// <summary>
        /// The ids of the packages kept in memory with the design document.
        /// </summary>
        internal IEnumerable<Guid> GetMemoryRetainedPackageIds()
        {
            return Enumerable.Select(Enumerable.Where(_Document.GetAllPackageInfos(), info => _MEMORY_RETAINED_TYPENAMES.Contains(info.PackageTypeName)), info => info.PackageId);
        }

        private PackageObject[] GetMemoryRetainedPackages()
        {
            return new PackageObject[]
            {
                _Document,
                _Document.DiagramObjectAnnotationFieldSet,
                _Document.PageFragmentAnnotationFieldSet,
                _Document.StyleSheet,
                _Document.PageStyleSheet,
                _Document.GlobalVariableSet
            };
        }

        /// <returns>the package loaded from the temporary storage with the packages it refers to, or
        /// null when the storage does not hold it</returns>
        [ComVisible(true)]
        public PackageObject LoadPackage(Guid packageId, string typeName, bool resetIds = false)
        {
            Stream s = GetPackageInputStream(packageId, typeName);
            if (s == null)
                return null;
            MultiStore store = new MultiStore(s, PackageStoreAccessMode.Read);
            PackageObject pkg = LoadPackage(store, resetIds);
            store.Close();
            return pkg;
        }

        internal PackageObject LoadPackageFromStore(MultiStore store)
        {
            return LoadPackage(store, false);
        }

        /// <summary>
        /// The packages the loaded one refers to are loaded with it, except the ones kept in
        /// memory, whose references go to the open document's objects.
        /// </summary>
        private PackageObject LoadPackage(MultiStore store, bool resetIds)
        {
            PackagePersistenceContext pkgCtx = LoadSinglePackage(store);
            var alreadyLoaded = new Dictionary<Guid, PackagePersistenceContext>();
            var retainedCtx = new List<PackagePersistenceContext>();
            foreach (PackageObject retained in GetMemoryRetainedPackages())
            {
                PackagePersistenceContext ctx = new PackagePersistenceContext(retained);
                alreadyLoaded[retained.PackageId] = ctx;
                retainedCtx.Add(ctx);
            }
            var pkgRefsToCtx = new List<Pair<PackageReference, PackagePersistenceContext>>();
            var allPkgCtx = new List<PackagePersistenceContext>();
            var storeTable = new TypedHashtable<Guid, MultiStore>();
            LoadDependentPackages(pkgCtx, true, alreadyLoaded, pkgRefsToCtx, allPkgCtx, storeTable);
            allPkgCtx.Add(pkgCtx);

            foreach (PackagePersistenceContext ctx in allPkgCtx)
            {
                ctx.CreateObjects();
                PackageObject pkg = (PackageObject)ctx.RootObject;
                if (!(pkg is PersistableDocument))
                    pkg.SetParentDocument(_Document);
                PackagePersistenceContext.LoadAndProcessObjectReferences(ctx, resetIds);
            }
            retainedCtx.AddRange(allPkgCtx);
            PackagePersistenceContext.LoadAndProcessPackageReferences(retainedCtx);
            foreach (PackagePersistenceContext ctx in allPkgCtx)
                ctx.BeginLoad();
            foreach (PackagePersistenceContext ctx in allPkgCtx)
                ctx.FinishLoad();
            foreach (MultiStore depStore in storeTable.Values)
                depStore.Close();
            return (PackageObject)pkgCtx.RootObject;
        }

        /// <summary>
        /// Resolves the references within and between the root packages read from the temporary
        /// storage and loads their data.
        /// </summary>
        private DesignDocument FinishLoad(ArrayList pkgCtxs, PackagePersistenceContext docCtx, bool resetIds)
        {
            foreach (PackagePersistenceContext ctx in pkgCtxs)
                PackagePersistenceContext.LoadAndProcessObjectReferences(ctx, resetIds);
            PackagePersistenceContext.LoadAndProcessPackageReferences(pkgCtxs);
            foreach (PackagePersistenceContext ctx in pkgCtxs)
                ctx.BeginLoad();
            foreach (PackagePersistenceContext ctx in pkgCtxs)
                ctx.FinishLoad();
            return (DesignDocument)docCtx.RootObject;
        }
    }
}
