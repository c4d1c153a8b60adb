/*
 * Holds one package's metadata: identity, name, type, diagram kind, its package dependencies, and
 * a tree of dynamic panel and panel-diagram info objects. Two dictionaries index that tree by
 * object id. UpdateFromRootDynamicPanels fills them while walking live panels, and
 * UpdatePanelAndDiagramTables rebuilds them from the tree after loading. Dependency queries
 * resolve ids through ParentDocument.GetPackageInfo, and the recursive query follows them
 * transitively. CommitObjectData and LoadObjectData write and read the same named entries in
 * AssociatedContext.
 */
using System;
using Quaratia.DocumentModel.Saving;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.IO;
using Quaratia.Linq.Collections;
using Quaratia.DocumentModel.Objects;

namespace Quaratia.DocumentModel {
    [ComVisible(true)]
    public class PackageInfo : PersistableObject {
        private Guid _PackageId;
        private string _PackageName;
        private string _PackageTypeName;
        private DiagramType _DiagramType;

        /// <summary>
        /// These are the direct dependencies. Each may carry SubDependencies, but only
        /// GetDependencyById searches them.
        /// </summary>
        private List<ObjectDependency> _Dependencies = new List<ObjectDependency>();

        /// <summary>
        /// _RootDynamicPanelInfos is the top of the panel tree. The two dictionaries map an
        /// object's unique id to its info object, so repeated updates reuse the same info instances
        /// instead of replacing them.
        /// </summary>
        private List<DynamicPanelInfo> _RootDynamicPanelInfos = new List<DynamicPanelInfo>(0);
        private Dictionary<Guid, DynamicPanelInfo> _PanelIdToPanelInfo = new Dictionary<Guid, DynamicPanelInfo>();
        private Dictionary<Guid, PanelDiagramInfo> _DiagramIdToDiagramInfo = new Dictionary<Guid, PanelDiagramInfo>();

        public PackageInfo(PersistableDocument doc)
            : base((PackageObject)doc) {
        }

        public PackageInfo(PackageObject owner, Guid id)
            : base(owner, id) {

        }

        #region Notifications

        public event EventHandler PackageNameChanged;
        protected virtual void OnPackageNameChanged(EventArgs e) {
            // Both change events are raised only from the setters below, and only when the new
            // value differs from the stored one.
            if (PackageNameChanged != null) PackageNameChanged(this, e);
        }

        public event EventHandler DiagramTypeChanged;
        protected virtual void OnDiagramTypeChanged(EventArgs e) {
            if (DiagramTypeChanged != null) DiagramTypeChanged(this, e);
        }

        #endregion // Notifications

        #region Package Info

        [ComVisible(true)]
        public Guid PackageId {
            get {
                return _PackageId;
            }
            set {
                _PackageId = value;
            }
        }

        [ComVisible(true)]
        public string PackageName {
            get {
                return _PackageName;
            }
            set {
                // String inequality compares by value here, so assigning an equal string raises no
                // event.
                if(_PackageName != value) {
                    _PackageName = value;
                    OnPackageNameChanged(EventArgs.Empty);
                }
            }
        }

        [ComVisible(true)]
        public string PackageTypeName {
            get {
                return _PackageTypeName;
            }
            set {
                if(_PackageTypeName != value) {
                    _PackageTypeName = value;
                }
            }
        }

        /// <summary>
        /// Master for a master package, Page for any other.
        /// </summary>
        [ComVisible(true)]
        public PackageType PackageType {
            get {
                // An exact, case-sensitive match on the type name is required. Any other value,
                // including null, yields Page.
                return PackageTypeName == "Quaratia:Master" ? PackageType.Master : PackageType.Page;
            }
        }

        [ComVisible(true)]
        public DiagramType DiagramType {
            get {
                return _DiagramType;
            }
            set {
                if(_DiagramType != value) {
                    _DiagramType = value;
                    OnDiagramTypeChanged(EventArgs.Empty);
                }
            }
        }

        [ComVisible(true)]
        public string DiagramTypeName {
            get {
                // Any DiagramType other than Flow is reported as "Wireframe".
                if(this.DiagramType == DiagramType.Flow) return "Flow";
                return "Wireframe";
            }
        }

        // This operation is not safe to perform if the package ID is referenced in any way -- Use carefully
        [ComVisible(true)]
        public void ResetPackageId() {
            _PackageId = Guid.NewGuid();
        }

        #endregion

        #region Dependency Management

        [ComVisible(true)]
        public IEnumerable<Guid> StronglyDependentPackageIds {
            get {
                // A new list is built on each call and holds only StrongPackage dependencies.
                // Weaker dependency types are left out.
                var coll = new List<Guid>();
                foreach(var dep in _Dependencies) {
                    if(dep.DependencyType == ObjectDependencyType.StrongPackage) coll.Add(dep.DependencyId);
                }
                return coll;
            }
        }

        [ComVisible(true)]
        public IEnumerable<Guid> RecursiveDependentPackageIds {
            get {
                var depPkgIds = new AxSet<Guid>();

                GetRecursiveDependentPackages(this, depPkgIds);

                return depPkgIds;
            }
        }

        /// <summary>
        /// This walks the graph depth first. The set stops a package from being visited twice, so
        /// cycles end. Ids that ParentDocument cannot resolve are skipped, and their dependencies
        /// are never followed. Example: A strongly depends on B, and B on A and C. Starting at A, B
        /// is added, then from B, A is added, then C. The result is {B, A, C}, which can include
        /// this package's own id.
        /// </summary>
        private void GetRecursiveDependentPackages(PackageInfo info, AxSet<Guid> depIds) {
            foreach(var pkgId in info.StronglyDependentPackageIds) {
                var pkgInfo = this.ParentDocument.GetPackageInfo(pkgId);
                if(!depIds.Contains(pkgId) && pkgInfo != null) {
                    depIds.Add(pkgId);
                    GetRecursiveDependentPackages(pkgInfo, depIds);
                }
            }
        }

        [ComVisible(true)]
        public IEnumerable<ObjectDependency> Dependencies {
            get {
                return _Dependencies;
            }
            // The setter copies the given items into the existing list rather than swapping the
            // reference. Lists obtained earlier from the getter therefore show the new contents.
            set {
                _Dependencies.Clear();
                _Dependencies.AddRange(value);
            }
        }

        [ComVisible(true)]
        public ObjectDependency GetDependencyById(Guid id) {
            return GetDependencyById(_Dependencies, id);
        }

        /// <summary>
        /// Each entry is checked before its subdependencies are searched, so the first match in
        /// depth-first order wins. Null is returned when nothing matches at any depth.
        /// </summary>
        private ObjectDependency GetDependencyById(IEnumerable<ObjectDependency> deps, Guid id) {
            foreach (var dep in deps) {
                if (dep.DependencyId == id) return dep;
                var d = GetDependencyById(dep.SubDependencies, id);
                if (d != null) return d;
            }
            return null;
        }

        [ComVisible(true)]
        public bool IsPackageDependentOn(Guid pkgIdToCheck) {
            // Only top-level dependencies are checked here. SubDependencies are not searched.
            foreach(var dep in _Dependencies) if(dep.DependencyId == pkgIdToCheck) return true;
            return false;
        }

        [ComVisible(true)]
        public bool IsPackageStronglyDependentOn(Guid pkgIdToCheck) {
            // The first entry with a matching id decides the result. If the id is absent, the
            // answer is false.
            foreach (var dep in _Dependencies) if (dep.DependencyId == pkgIdToCheck) return dep.DependencyType == ObjectDependencyType.StrongPackage;
            return false;
        }

        [ComVisible(true)]
        public void SwapDependencies(Dictionary<Guid, Guid> swapOldIdToNewId) {
            // Dependency objects are changed in place. Ids missing from the dictionary keep their
            // current value.
            foreach (var dep in Dependencies) {
                if (swapOldIdToNewId.ContainsKey(dep.DependencyId)) {
                    dep.DependencyId = swapOldIdToNewId[dep.DependencyId];
                }
            }
        }

        #endregion

        #region Diagram Object Info

        [ComVisible(true)]
        public IEnumerable<DynamicPanelInfo> AllDynamicPanelInfos {
            // The result holds all root panels first. After them come the panels found inside each
            // root's diagrams, in a depth-first walk.
            get {
                var coll = new List<DynamicPanelInfo>();
                coll.AddRange(_RootDynamicPanelInfos);

                foreach (var rootPanelInfo in _RootDynamicPanelInfos) {
                    foreach (var handleInfo in rootPanelInfo.PanelDiagramInfos) {
                        GetDynamicPanelInfos(handleInfo, coll);
                    }
                }
                return coll;
            }
        }

        /// <summary>
        /// A diagram's direct contained panels are appended as a group before any of them is
        /// descended into.
        /// </summary>
        private void GetDynamicPanelInfos(PanelDiagramInfo diagramInfo, List<DynamicPanelInfo> panelInfos) {
            panelInfos.AddRange(diagramInfo.ContainedPanelInfos);
            foreach (var containedPanelInfo in diagramInfo.ContainedPanelInfos) {
                foreach (var handleInfo in containedPanelInfo.PanelDiagramInfos) {
                    GetDynamicPanelInfos(handleInfo, panelInfos);
                }
            }
        }

        [ComVisible(true)]
        public DynamicPanelInfo GetDynamicPanelInfo(Guid panelObjId) {
            DynamicPanelInfo panelInfo;
            // When the id is not indexed, TryGetValue leaves panelInfo null, so null is returned.
            _PanelIdToPanelInfo.TryGetValue(panelObjId, out panelInfo);
            return panelInfo;
        }

        [ComVisible(true)]
        public PanelDiagramInfo GetPanelDiagramInfo(Guid diagramObjId) {
            PanelDiagramInfo diagramInfo;
            _DiagramIdToDiagramInfo.TryGetValue(diagramObjId, out diagramInfo);
            return diagramInfo;
        }

        [ComVisible(true)]
        public IEnumerable<PanelDiagramInfo> GetAllPanelDiagramInfos() {
            // This returns a live view of the dictionary values, not a copy.
            return _DiagramIdToDiagramInfo.Values;
        }

        // Use carefully
        [ComVisible(true)]
        public IEnumerable<DynamicPanelInfo> RootDynamicPanelInfos {
            get {
                return _RootDynamicPanelInfos;
            }
        }

        #endregion

        #region Dynamic Panel Update Methods

        /// <summary>
        /// The root list is rebuilt from the given panels, in their order. Panel and diagram info
        /// objects are found by unique id, or created, and then updated in place. Entries already
        /// in the dictionaries are not removed here.
        /// </summary>
        [ComVisible(true)]
        public void UpdateFromRootDynamicPanels(IEnumerable<DynamicPanel> rootPanels) {
            _RootDynamicPanelInfos.Clear();
            
            foreach (var panel in rootPanels) {

                var panelInfo = UpdatePanelInfoFromPanelHelper(panel);

                _RootDynamicPanelInfos.Add(panelInfo);
            }

        }

        /// <summary>
        /// This recurses with UpdateDiagramInfoFromHandleHelper: a panel leads to its
        /// PanelDiagrams, and each diagram leads to the DynamicPanels among its objects. A new info
        /// is indexed before its children are processed, so the same id met again resolves to this
        /// instance.
        /// </summary>
        private DynamicPanelInfo UpdatePanelInfoFromPanelHelper(DynamicPanel panel) {
            DynamicPanelInfo panelInfo = null;
            if (_PanelIdToPanelInfo.ContainsKey(panel.UniqueIdentifier)) panelInfo = _PanelIdToPanelInfo[panel.UniqueIdentifier];
            if (panelInfo == null) { // If info wasn't found, create a new one
                panelInfo = new DynamicPanelInfo(this.Owner);
                _PanelIdToPanelInfo[panel.UniqueIdentifier] = panelInfo;
            }
            panelInfo.ObjectId = panel.UniqueIdentifier;
            panelInfo.Name = panel.Name;

            var handleInfos = new List<PanelDiagramInfo>();
            foreach (var handle in panel.PanelDiagrams) {
                var handleInfo = UpdateDiagramInfoFromHandleHelper(handle);
                handleInfos.Add(handleInfo);
            }

            // The child list is replaced as a whole, so diagrams that no longer belong to the
            // panel drop out of its info.
            panelInfo.PanelDiagramInfos = handleInfos;

            return panelInfo;
        }

        /// <summary>
        /// This mirrors the panel helper. It reuses or creates the diagram info, refreshes its id
        /// and name, and rebuilds its contained-panel list from the DynamicPanel objects found in
        /// the diagram.
        /// </summary>
        private PanelDiagramInfo UpdateDiagramInfoFromHandleHelper(PanelDiagram diagram) {
            PanelDiagramInfo diagramInfo = null;
            if (_DiagramIdToDiagramInfo.ContainsKey(diagram.UniqueIdentifier)) diagramInfo = _DiagramIdToDiagramInfo[diagram.UniqueIdentifier];
            if (diagramInfo == null) { // If info wasn't found, create a new one
                diagramInfo = new PanelDiagramInfo(this.Owner);
                _DiagramIdToDiagramInfo[diagram.UniqueIdentifier] = diagramInfo;
            }
            diagramInfo.ObjectId = diagram.UniqueIdentifier;
            diagramInfo.Name = diagram.Name;

            var containedInfos = new List<DynamicPanelInfo>();
            foreach (var containedPanel in diagram.DiagramObjects.GetObjectsOfType<DynamicPanel>()) {
                var containedPanelInfo = UpdatePanelInfoFromPanelHelper(containedPanel);
                containedInfos.Add(containedPanelInfo);
            }

            diagramInfo.ContainedPanelInfos = containedInfos;

            return diagramInfo;
        }

        /// <summary>
        /// Both tables are cleared and refilled only from the current root tree. OnLoadComplete
        /// calls this because loading restores the root list but not the tables.
        /// </summary>
        private void UpdatePanelAndDiagramTables() {
            _PanelIdToPanelInfo.Clear();
            _DiagramIdToDiagramInfo.Clear();

            foreach (var panelInfo in _RootDynamicPanelInfos) {
                UpdateTableFromPanelInfo(panelInfo);
            }
        }

        private void UpdateTableFromPanelInfo(DynamicPanelInfo panelInfo) {
            _PanelIdToPanelInfo[panelInfo.ObjectId] = panelInfo;

            foreach (var diagramInfo in panelInfo.PanelDiagramInfos) {
                UpdateTableFromDiagramInfo(diagramInfo);
            }
        }

        private void UpdateTableFromDiagramInfo(PanelDiagramInfo diagramInfo) {
            _DiagramIdToDiagramInfo[diagramInfo.ObjectId] = diagramInfo;

            foreach (var containedPanelInfo in diagramInfo.ContainedPanelInfos) {
                UpdateTableFromPanelInfo(containedPanelInfo);
            }
        }

        #endregion

        #region Comparison methods

        // This is used to test whether anything needs to be done. 
        // If this is true, don't bother with anything,
        // else, do some sort of update (either delta or whole overwrite)
        [ComVisible(true)]
        public virtual bool IsSameAs(PackageInfo other) {
            // The checks run from the cheapest to the most expensive. DiagramType and the legacy
            // preview stream play no part in the comparison.
            if (other == null) return false;
            if (this.PackageTypeName != other.PackageTypeName) return false;

            // if the following are not true, just immediately return false, 
            // since updates to these values are not handled with adds/deletes
            if (this.PackageId != other.PackageId) return false;
            if (this.PackageName != other.PackageName) return false;

            if (!ObjectDependency.IsSameObjectDependencies(this.Dependencies, other.Dependencies)) return false;
           
            if (!DynamicPanelInfo.IsSameDynamicPanelInfos(this.RootDynamicPanelInfos, other.RootDynamicPanelInfos)) return false;
            
            return true;
        }

        [ComVisible(true)]
        public virtual bool IsDifferentFrom(PackageInfo other) {
            return !IsSameAs(other);
        }
        #endregion


        /// <summary>
        /// This is set only from a "preview" entry during load or through LegacyPreviewStream.
        /// CommitObjectData never writes it.
        /// </summary>
        private Stream _LegacyConversionPreviewStream;

        #region Overrides specific to Persistable Objects

        [ComVisible(true)]
        public override string TypeName {
            get {
                return "Quaratia:PackageInfo";
            }
        }

        [ComVisible(true)]
        public Stream LegacyPreviewStream {
            get {
                return _LegacyConversionPreviewStream;
            }
            set {
                _LegacyConversionPreviewStream = value;
            }
        }

        /// <summary>
        /// The lookup tables are rebuilt before the base load-complete processing runs.
        /// </summary>
        protected override void OnLoadComplete(EventArgs e) {
            UpdatePanelAndDiagramTables();
            base.OnLoadComplete(e);
        }

        [ComVisible(true)]
        public override void CommitObjectData() {
            // The entry names used here must match the ones LoadObjectData reads.
            AssociatedContext.SaveEntry("package-id", new PackageId(_PackageId, _PackageTypeName));
            AssociatedContext.SaveEntry("package-name", new Scalar(_PackageName));

            // Each dependency is saved as a two-element sublist: a PackageId first, then a Scalar
            // holding the dependency type as an int. Dependencies whose package ParentDocument
            // cannot resolve are left out of the saved list.
            var deps = new OrderedList();
            AssociatedContext.SaveEntry("dependencies", deps);
            foreach (var dep in _Dependencies) {
                var depPkgInfo = this.ParentDocument.GetPackageInfo(dep.DependencyId);
                if (depPkgInfo != null) {
                    var subDeps = new OrderedList();
                    deps.SaveEntry(subDeps);
                    subDeps.SaveEntry(new PackageId(dep.DependencyId, depPkgInfo.TypeName));
                    subDeps.SaveEntry(new Scalar((int) dep.DependencyType));
                }
            }

            // Root panel infos are saved as references to their own persisted objects, not inline.
            // Nested infos are reached through those objects.
            var panelInfos = new OrderedList();
            AssociatedContext.SaveEntry("root-panel-infos", panelInfos);
            foreach (var rootPanelInfo in _RootDynamicPanelInfos) {
                panelInfos.SaveEntry(new InternalObjectReference(rootPanelInfo));
            }

            AssociatedContext.SaveEntry("diagram-type", new Scalar((int)_DiagramType));
        }

        [ComVisible(true)]
        public override void LoadObjectData() {
            // The "package-id" entry carries both the package id and the package type name.
            var id = (Quaratia.DocumentModel.Saving.PackageId)
                AssociatedContext.GetEntry("package-id").ConvertTo(typeof(Quaratia.DocumentModel.Saving.PackageId));
            _PackageId = id.Value;
            _PackageTypeName = id.PackageTypeName;

            _PackageName = (string)((Scalar)AssociatedContext.GetEntry("package-name")).Value;
            
            // The "preview" entry is optional. When it is absent, the stream field keeps its
            // current value.
            var preview = (BinaryData)AssociatedContext.GetEntry("preview");
            if (preview != null) _LegacyConversionPreviewStream = preview.Data;


            // When no "dependencies" entry exists, the current dependency list is kept. Otherwise
            // the list is replaced.
            var deps = (OrderedList)AssociatedContext.GetEntry("dependencies");
            if (deps != null) {
                _Dependencies.Clear();
                foreach (var dep in deps) {
                    // Positions 0 and 1 must match the order in which CommitObjectData writes each
                    // sublist.
                    var subDeps = (OrderedList)dep;
                    var depId = (Quaratia.DocumentModel.Saving.PackageId)subDeps[0];
                    var depType = (Scalar)subDeps[1];
                    var depTypeValue = (ObjectDependencyType)((int)depType.Value);
                    var dependency = new ObjectDependency(depId.Value, depTypeValue);
                    _Dependencies.Add(dependency);
                }
            }

            // When the diagram type was not saved, it defaults to Wireframe.
            if (AssociatedContext.GetEntry("diagram-type") != null) {
                _DiagramType = (DiagramType)((int)((Scalar)AssociatedContext.GetEntry("diagram-type")).Value);
            } else {
                _DiagramType = DiagramType.Wireframe;
            }

            // Root panel references are read only when the package's saved version is at or above
            // this threshold. Otherwise the root list is left as it was, and OnLoadComplete
            // indexes whatever it holds.
            if (AssociatedContext.PackageContext.SavedVersion >= new Version("4.4.0.706")) {
                var panelInfos = (OrderedList)AssociatedContext.GetEntry("root-panel-infos");
                foreach (var panelInfo in panelInfos) {
                    var info = (ObjectReference)panelInfo;
                    _RootDynamicPanelInfos.Add((DynamicPanelInfo) info.ReferredObject);
                }
            }

        }

        #endregion
    }

}
