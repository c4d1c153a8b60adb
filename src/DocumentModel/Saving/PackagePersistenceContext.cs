/*
 * Collects the persisted form of one package for saving, and rebuilds the package's objects when
 * loading. On save, GetContexts captures the root object into a context. It then walks the
 * captured data and adds a context for each same-owner object reached by an internal reference,
 * and also by an external reference when SaveExternally is false, while recording package and
 * external-object dependencies. On load, AddObject supplies the contexts, and CreateObjects,
 * BeginLoad and FinishLoad build and fill their objects; static methods rebind ids and references
 * across contexts. The recursive walkers share one shape over scalars, ids, references,
 * OrderedList and KeyedDictionary, and all but the flattening helper throw on any other Saveable
 * kind.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using Quaratia.DocumentModel.Saving.Packaging;
using Quaratia.Linq.Collections;
using System.Diagnostics;

namespace Quaratia.DocumentModel.Saving {
    /// <summary>
    /// Owns the sorted set of object contexts for one package, plus the root's ids, the saved
    /// version and the external handles gathered while saving.
    /// </summary>
    [DebuggerDisplay("{RootObjectTypeName} - {RootObjectPackageId}")]
    public class PackagePersistenceContext {

        /// <summary>
        /// Seven package type names; each also appears in ALL_PACKAGE_TYPENAMES.
        /// </summary>
        [ComVisible(true)]
        public static readonly string[] PRE47_MEMORY_RETAINED_TYPENAMES = new string[] {
            "Quaratia:AnnotationFieldSet",
            "Quaratia:CsvAnnotationReportGeneratorConfiguration",
            "Quaratia:DesignDocument",
            "Quaratia:GlobalVariableSet",
            "Quaratia:HtmlPrototypeGeneratorConfiguration",
            "Quaratia:StyleSheet",
            "Quaratia:Word2000SpecificationGeneratorConfiguration"
        };

        /// <summary>
        /// Eleven package type names: the seven of PRE47_MEMORY_RETAINED_TYPENAMES plus Master,
        /// Page, PageStyleSheet and Word2007SpecificationGeneratorConfiguration.
        /// </summary>
        [ComVisible(true)]
        public static readonly string[] ALL_PACKAGE_TYPENAMES = new string[] {
            "Quaratia:AnnotationFieldSet",
            "Quaratia:CsvAnnotationReportGeneratorConfiguration",
            "Quaratia:DesignDocument",
            "Quaratia:GlobalVariableSet",
            "Quaratia:HtmlPrototypeGeneratorConfiguration",
            "Quaratia:Master",
            "Quaratia:Page",
            "Quaratia:PageStyleSheet",
            "Quaratia:StyleSheet",
            "Quaratia:Word2000SpecificationGeneratorConfiguration",
            "Quaratia:Word2007SpecificationGeneratorConfiguration"
        };

        /// <summary>
        /// Set either by GetContexts when saving or by the first AddObject call with isRoot when
        /// loading; null until then.
        /// </summary>
        private ObjectPersistenceContext _RootObjectContext;
        private PersistableObject _RootObject;
        /// <summary>
        /// Keys are ObjectPersistenceContext instances, kept in key order (their own CompareTo
        /// until SortObjectContexts installs a ContextComparer); values are the persisted objects,
        /// or null for contexts made by AddObject.
        /// </summary>
        private SortedList _ObjectContexts = new SortedList();
        /// <summary>
        /// Reverse map from object to context, used while saving to visit each object only once, so
        /// reference cycles don't recurse forever.
        /// </summary>
        private Hashtable _ObjectsToContexts = new Hashtable();

        /// <summary>
        /// Stay Guid.Empty until SetRootObject sees a root (and, for the package id, a
        /// PackageObject root), or until a setter assigns them.
        /// </summary>
        private Guid _RootObjectPackageId = Guid.Empty;
        private Guid _RootObjectUniqueIdentifier = Guid.Empty;
        private MultiStore _PackageStore;

        private Version _SavedVersion;
        /// <summary>
        /// True by default, so external objects are only recorded as dependencies unless a caller
        /// turns this off.
        /// </summary>
        private bool _SaveExternally = true;
        /// <summary>
        /// Filled by LoadContextsFromReferences with one entry per external reference met, and read
        /// back by GetContexts to resolve ExternalObject dependencies.
        /// </summary>
        private List<ExternalObjectHandle> _ExternalObjectHandles = new List<ExternalObjectHandle>(0);

        public PackagePersistenceContext(PersistableObject root) {
            Version ver = Assembly.GetExecutingAssembly().GetName().Version;
            if (ver.Major == 6 && ver.Minor == 0) {
                _SavedVersion = new Version(6, 0, 3, 0);
            } else {
                _SavedVersion = new Version(ver.Major, ver.Minor, 0, 0);
            }
            // Null is allowed here, as in a context built for loading; CreateObjects later sets
            // the loaded root.
            SetRootObject(root);
        }
        [ComVisible(true)] public MultiStore PackageStore { [ComVisible(true)] get { return _PackageStore; } [ComVisible(true)] set { _PackageStore = value; } }

        /// <summary>
        /// Copies the root's unique identifier, and its package id only when it is a PackageObject;
        /// with a null root, or a root that isn't a PackageObject, the earlier id values stay as
        /// they were.
        /// </summary>
        [ComVisible(true)]
        public void SetRootObject(PersistableObject root) {
            _RootObject = root;
            if (root != null) {
                _RootObjectUniqueIdentifier = root.UniqueIdentifier;
                PackageObject pkgRoot = root as PackageObject;
                if (pkgRoot != null) {
                    _RootObjectPackageId = pkgRoot.PackageId;
                }
            }
            
        }

        /// <summary>
        /// When false, external objects that belong to the root object's owner are saved as part of this package.
        /// </summary>
        [ComVisible(true)]
        public bool SaveExternally { [ComVisible(true)] get { return _SaveExternally; } [ComVisible(true)] set { _SaveExternally = value; } }
        /// <summary>
        /// Reads the root context, so it only works after GetContexts or an isRoot AddObject call;
        /// before that _RootObjectContext is null and the getter throws NullReferenceException.
        /// </summary>
        [ComVisible(true)] public string RootObjectTypeName { [ComVisible(true)] get { return _RootObjectContext.TypeName; } }
        [ComVisible(true)] public Version SavedVersion { [ComVisible(true)] get { return _SavedVersion; } [ComVisible(true)] set { _SavedVersion = value; } }
        [ComVisible(true)] public Guid RootObjectPackageId { [ComVisible(true)] get { return _RootObjectPackageId; } [ComVisible(true)] set { _RootObjectPackageId = value; }}
        [ComVisible(true)] public Guid RootObjectUniqueIdentifier { [ComVisible(true)] get { return _RootObjectUniqueIdentifier; } [ComVisible(true)] set { _RootObjectUniqueIdentifier = value; }}
        /// <summary>
        /// Builds a fresh array of the keys in sorted order on every call, so callers can change
        /// contexts (as with SetNewId) while iterating without touching the SortedList's
        /// enumerator.
        /// </summary>
        [ComVisible(true)] public ObjectPersistenceContext[] ObjectContexts { [ComVisible(true)] get { ObjectPersistenceContext[] contexts = new ObjectPersistenceContext[_ObjectContexts.Count]; for(int i = 0; i < contexts.Length; i++){ contexts[i] = (ObjectPersistenceContext) _ObjectContexts.GetKey(i); } return contexts; }}
        [ComVisible(true)] public PersistableObject RootObject { [ComVisible(true)] get { return _RootObject; } }
        /// <summary>
        /// The setter copies the given sequence into a new list, so later changes to the caller's
        /// collection don't reach this context.
        /// </summary>
        [ComVisible(true)] public IEnumerable<ExternalObjectHandle> ExternalObjectHandles { [ComVisible(true)] get { return _ExternalObjectHandles; } [ComVisible(true)] set { _ExternalObjectHandles = new List<ExternalObjectHandle> (value); } }
        /// <summary>
        /// Recomputed on every get: a new ArrayList of the distinct non-null PackageReferences
        /// found in all contexts.
        /// </summary>
        [ComVisible(true)] public ArrayList StronglyDependentPackageRefs { [ComVisible(true)] get { ArrayList pkgRefs = new ArrayList(); foreach(ObjectPersistenceContext ctx in _ObjectContexts.Keys) { GetStronglyDependentPackageRefs(ctx, pkgRefs); } return pkgRefs; } }

        /// <summary>
        /// Returns every PackageReference in every context, keeping duplicates; a reference stored
        /// under a string key of a KeyedDictionary is paired with that key, and all others get a
        /// null key.
        /// </summary>
        [ComVisible(true)]
        public IEnumerable<Quaratia.Linq.Collections.AxPair<string, PackageReference>> GetAllStrongPackageRefs() {
            List<AxPair<string, PackageReference>> pkgRefs = new List<AxPair<string, PackageReference>>();
            foreach (ObjectPersistenceContext ctx in _ObjectContexts.Keys) {
                GetAllStrongPackageRefsHelper(ctx, pkgRefs);
            }
            return pkgRefs;
        }

        /// <summary>
        /// Walks one Saveable depth-first, appending to pkgRefs; OrderedList and KeyedDictionary
        /// are recursed into, and leaf kinds are skipped.
        /// </summary>
        private void GetAllStrongPackageRefsHelper(Saveable s, List<AxPair<string, PackageReference>> pkgRefs) {
            // Ids, scalars, binary data, weak and external references can't hold a strong package
            // reference, so they end the branch.
            if (s is Scalar || s is BinaryData || s is PackageId || s is WeakObjectReference || s is ExternalObjectReference || s is ObjectId) { 
                // DO NOTHING 
            } else if (s is InternalObjectReference) {
                // DO NOTHING
                // these are internal references and therefore not needed and possibly could cause issues
            } else if (s is PackageReference) {
                PackageReference pkgRef = s as PackageReference;
                // These are the strong package references we are looking for. Do nothing else with them
                pkgRefs.Add(new AxPair<string, PackageReference>(null, pkgRef));
            } else if (s is OrderedList) {
                foreach (Saveable val in (OrderedList)s) {
                    GetAllStrongPackageRefsHelper(val, pkgRefs: pkgRefs);
                }
            } else if (s is KeyedDictionary) {
                var dict = s as KeyedDictionary;
                foreach (Keyable key in dict.Keys) {
                    // The key is walked first, so a PackageReference used as a key is itself
                    // collected with a null name.
                    GetAllStrongPackageRefsHelper(key, pkgRefs: pkgRefs);
                    Scalar cur = key as Scalar;
                    Saveable val = dict.GetEntry(key);
                    // Example: an entry "Style" → PackageReference P yields the pair ("Style", P);
                    // an entry 3 → P has a non-string key, so P is reached through the else branch
                    // and gets a null name.
                    if (cur != null && cur.Type == ScalarType.String && val is PackageReference) { 
                        // if it has a string key and the value is a PackageReference, we want to add the pair.
                        pkgRefs.Add(new AxPair<string, PackageReference>((string)cur, (PackageReference)val));
                    } else {
                        GetAllStrongPackageRefsHelper(dict.GetEntry(key), pkgRefs);
                    }
                }
            } else { throw new Exception("Unrecognized Saveable Type."); }
        }

        /// <summary>
        /// All three overloads run GetContexts; this one and the parameterless one pass no parent
        /// dependency, and the parameterless one discards the resolved map.
        /// </summary>
        [ComVisible(true)]
        public void SaveObjectData(out Dictionary<ObjectDependency, object> dependenciesToPkgOrHandle) {
            SaveObjectData(null, out dependenciesToPkgOrHandle);
        }
        [ComVisible(true)]
        public void SaveObjectData(ObjectDependency parentDep, out Dictionary<ObjectDependency, object> dependenciesToPkgOrHandle) {
            GetContexts(parentDep, out dependenciesToPkgOrHandle);
        }
        [ComVisible(true)]
        public void SaveObjectData() {
            Dictionary<ObjectDependency, object> dependenciesToPkgOrHandle;
            SaveObjectData(out dependenciesToPkgOrHandle);
        }
        /// <summary>
        /// Save pass: captures the root, walks everything reachable from it, then maps each
        /// recorded dependency to what it stands for. It adds the root to both maps with Add, so a
        /// second call on the same instance throws ArgumentException from the Hashtable.
        /// </summary>
        private void GetContexts(ObjectDependency parentDep, out Dictionary<ObjectDependency, object> dependenciesToPkgOrHandle)
        {
            _RootObjectContext = new ObjectPersistenceContext(this);
            _RootObjectContext.SetPersistableObject(_RootObject);
            // Associate, CommitObjectData and Dissociate must run as a group: the object writes
            // its data into the associated context and is then detached from it.
            _RootObject.Associate(_RootObjectContext);
            _RootObject.CommitObjectData();
            _RootObject.Dissociate();
            // The root is registered in _ObjectsToContexts before the walk, so a reference back to
            // the root doesn't create a second context for it.
            _ObjectContexts.Add(_RootObjectContext, _RootObject);
            _ObjectsToContexts.Add(_RootObject, _RootObjectContext);

            Dictionary<Guid, PackageObject> pkgIdToPkg = new Dictionary<Guid, PackageObject>();
            Dictionary<Guid, ObjectDependency> idToDependency = new Dictionary<Guid, ObjectDependency>();
            
            // The walk starts at the root context itself, read as a Saveable, with the caller's
            // parent dependency as the first parent.
            LoadContextsFromReferences(_RootObjectContext, parentDep, pkgIdToPkg, idToDependency);

            Dictionary<Guid, ExternalObjectHandle> objIdToHandles = new Dictionary<Guid, ExternalObjectHandle>();
            // Indexer assignment, so if two handles share an object id the later one in the list
            // wins.
            foreach (ExternalObjectHandle handle in _ExternalObjectHandles) {
                objIdToHandles[handle.ObjectId] = handle;
            }

            // Resolve all dependencies
            dependenciesToPkgOrHandle = new Dictionary<ObjectDependency, object>();
            // Each id has at most one dependency, because the walk stores dependencies in a
            // dictionary keyed by id.
            foreach (KeyValuePair<Guid, ObjectDependency> idWDependency in idToDependency) {
                ObjectDependency dependency = idWDependency.Value;
                ObjectDependencyType depType = dependency.DependencyType;
                switch (depType) {
                    // Weak package dependencies have no loaded package to point to, so a new plain
                    // object stands in as the value.
                    case ObjectDependencyType.WeakPackage: dependenciesToPkgOrHandle[dependency] = new object(); break;
                    // The walk stores the referred package under the same id whenever it records a
                    // StrongPackage dependency, so this lookup finds it.
                    case ObjectDependencyType.StrongPackage: dependenciesToPkgOrHandle[dependency] = pkgIdToPkg[dependency.DependencyId]; break;
                    case ObjectDependencyType.ExternalObject: dependenciesToPkgOrHandle[dependency] = objIdToHandles[dependency.DependencyId]; break;
                    default: throw new Exception("Unrecognized Dependency type");
                }
            }
        }

        /// <summary>
        /// Load path: registers an empty context for a persisted object. Only one context may be
        /// marked as root; a second isRoot call throws.
        /// </summary>
        [ComVisible(true)]
        public ObjectPersistenceContext AddObject(Guid uniqueIdentifier, string typeName, bool isRoot)
        {
            ObjectPersistenceContext ctx = new ObjectPersistenceContext(this, uniqueIdentifier, typeName);
            // No object exists yet; CreateObjects later fills the context's PersistedObject
            // through LoadObject.
            _ObjectContexts.Add(ctx, null);
            if (isRoot && _RootObjectContext == null) {
                _RootObjectContext = ctx;
            } else if (isRoot && _RootObjectContext != null) {
                throw new Exception("You cannot set the Root Object twice.");
            }
            return ctx;
        }

        /// <summary>
        /// Recursive save walk over one Saveable. It records package and external-object
        /// dependencies under currentParentDep, and creates contexts for same-owner objects not yet
        /// seen. idToPkg and idToDependency are shared across the whole walk and keyed by referred
        /// id.
        /// </summary>
        private void LoadContextsFromReferences(Saveable s, ObjectDependency currentParentDep,
            Dictionary<Guid, PackageObject> idToPkg, Dictionary<Guid, ObjectDependency> idToDependency)
        {
            // Reaching any node under a parent dependency marks that parent as no longer partial.
            if (currentParentDep != null) { currentParentDep.IsPartial = false; }
            if (s is Scalar || s is BinaryData || s is WeakObjectReference || s is ObjectId) {
                // DO NOTHING WITH THESE TYPES
            } else if (s is ExternalObjectReference) {
                ExternalObjectReference xRef = s as ExternalObjectReference;
                // Every external reference adds its handle, even when the same object was met
                // before, so the list can hold repeats.
                _ExternalObjectHandles.Add(xRef.Handle);
                ObjectDependency dep = new ObjectDependency(xRef.ObjectId, ObjectDependencyType.ExternalObject);
                // Partial until the object's own data is captured below; when it is saved
                // elsewhere the flag stays true.
                dep.IsPartial = true;
                idToDependency[xRef.ObjectId] = dep;
                if (currentParentDep != null) { currentParentDep.AddDependency(dep); }
                // Inline capture happens only when external saving is off, the object has the
                // root's owner, and it hasn't been captured yet; its data then goes into this
                // package and is walked in turn.
                if (!_SaveExternally &&
                    xRef.Handle.ExternalObject.Owner == _RootObject.Owner &&
                    !_ObjectsToContexts.Contains(xRef.Handle.ExternalObject)) {
                    ObjectPersistenceContext ctx = new ObjectPersistenceContext(this);
                    ctx.SetPersistableObject(xRef.Handle.ExternalObject);
                    xRef.Handle.ExternalObject.Associate(ctx);
                    xRef.Handle.ExternalObject.CommitObjectData();
                    xRef.Handle.ExternalObject.Dissociate();
                    _ObjectContexts.Add(ctx, xRef.Handle.ExternalObject);
                    _ObjectsToContexts.Add(xRef.Handle.ExternalObject, ctx);
                    dep.IsPartial = false;
                    // The external dependency becomes the parent, so dependencies found inside the
                    // external object attach under it rather than under the current parent.
                    LoadContextsFromReferences(ctx, dep, idToPkg, idToDependency);
                }
            } else if (s is PackageId) {
                PackageId pkgIdRef = (PackageId)s;
                // A weak dependency is recorded only for a non-empty id that has no entry yet, so
                // it never replaces a strong or external entry for the same id.
                if (pkgIdRef.Value != Guid.Empty && !idToDependency.ContainsKey(pkgIdRef.Value)) {
                    ObjectDependency dep = new ObjectDependency(pkgIdRef.Value, ObjectDependencyType.WeakPackage);
                    idToDependency.Add(pkgIdRef.Value, dep);
                    if (currentParentDep != null) { currentParentDep.AddDependency(dep); }
                }
            } else if (s is InternalObjectReference) {
                ObjectReference objRef = s as ObjectReference;
                if (!objRef.IsNull) {
                    // Only objects with the root's owner are captured; references into other
                    // owners are left as they are.
                    if (objRef.ReferredObject.Owner == _RootObject.Owner && !_ObjectsToContexts.Contains(objRef.ReferredObject)) {
                        ObjectPersistenceContext ctx = new ObjectPersistenceContext(this);
                        ctx.SetPersistableObject(objRef.ReferredObject);
                        objRef.ReferredObject.Associate(ctx);
                        objRef.ReferredObject.CommitObjectData();
                        objRef.ReferredObject.Dissociate();
                        _ObjectContexts.Add(ctx, objRef.ReferredObject);
                        _ObjectsToContexts.Add(objRef.ReferredObject, ctx);
                        // Objects reached through internal references belong to the same
                        // dependency as the referrer, so the current parent is passed on
                        // unchanged.
                        LoadContextsFromReferences(ctx, currentParentDep, idToPkg, idToDependency);
                    }
                }
            } else if (s is PackageReference) {
                PackageReference pkgRef = s as PackageReference;
                if (!pkgRef.IsNull) {
                    // A strong reference replaces a weak entry for the same id. Example: PackageId
                    // X followed by PackageReference X leaves X as StrongPackage with its package
                    // in idToPkg; in the reverse order the later PackageId is skipped at the weak
                    // branch above.
                    ObjectDependency dep = idToDependency.ContainsKey(pkgRef.ReferredPackageId) ? idToDependency[pkgRef.ReferredPackageId] : null;
                    if (dep == null || dep.DependencyType != ObjectDependencyType.StrongPackage) {
                        ObjectDependency newDep = new ObjectDependency(pkgRef.ReferredPackageId, ObjectDependencyType.StrongPackage);
                        idToDependency[pkgRef.ReferredPackageId] = newDep;
                        idToPkg[pkgRef.ReferredPackageId] = pkgRef.ReferredPackage;
                        if (currentParentDep != null) { currentParentDep.AddDependency(newDep); }
                    }
                }
            } else if (s is OrderedList) {
                foreach (Saveable val in (OrderedList)s) {
                    LoadContextsFromReferences(val, currentParentDep, idToPkg, idToDependency);
                }
            } else if (s is KeyedDictionary) {
                // Keys are walked as well as values, since a key may itself be an id or a
                // reference.
                KeyedDictionary dict = s as KeyedDictionary;
                foreach (Keyable key in dict.Keys) {
                    LoadContextsFromReferences(key, currentParentDep, idToPkg, idToDependency);
                    LoadContextsFromReferences(dict.GetEntry(key), currentParentDep, idToPkg, idToDependency);
                }
            } else { throw new Exception("Unrecognized Saveable Type."); }
        }

        /// <summary>
        /// Appends each non-null PackageReference under s to depPkgRefs, skipping ones already
        /// present.
        /// </summary>
        private void GetStronglyDependentPackageRefs(Saveable s, ArrayList depPkgRefs) {
            if (s is Scalar || s is BinaryData || s is PackageId || s is WeakObjectReference || s is ExternalObjectReference || s is ObjectId) { 
                // DO NOTHING 
            } else if (s is InternalObjectReference) {
                // DO NOTHING
                // these are internal references and therefore not needed and possibly could cause issues
            } else if (s is PackageReference) {
                PackageReference pkgRef = s as PackageReference;
                // ArrayList.Contains compares with Equals, so the same reference met twice is
                // added once.
                if (!pkgRef.IsNull && !depPkgRefs.Contains(pkgRef)) {
                    depPkgRefs.Add(pkgRef);
                }
            } else if (s is OrderedList) {
                foreach (Saveable val in (OrderedList)s) {
                    GetStronglyDependentPackageRefs(val, depPkgRefs);
                }
            } else if (s is KeyedDictionary) {
                KeyedDictionary dict = s as KeyedDictionary;
                foreach (Keyable key in dict.Keys) {
                    GetStronglyDependentPackageRefs(key, depPkgRefs);
                    GetStronglyDependentPackageRefs(dict.GetEntry(key), depPkgRefs);
                }
            } else { throw new Exception("Unrecognized Saveable Type."); }
        }
        
        /// <summary>
        /// Uses the current root as the owner. For a load context whose root is still null, the
        /// cast yields null and the root context's own object becomes the owner.
        /// </summary>
        [ComVisible(true)]
        public void CreateObjects() {
            CreateObjects((PackageObject)_RootObject);
        }
        
        /// <summary>
        /// Returns the persisted objects that are PackageObjects, in current context order.
        /// </summary>
        [ComVisible(true)]
        public PackageObject[] GetPackageObjects() {
            ArrayList objects = new ArrayList();
            foreach (ObjectPersistenceContext ctx in _ObjectContexts.Keys) {
                if (ctx.PersistedObject is PackageObject) {
                    objects.Add(ctx.PersistedObject);
                }
            }
            return (PackageObject[])objects.ToArray(typeof(PackageObject));
        }

        /// <summary>
        /// Re-sorts the object contexts: memory-retained packages first, then the objects of memory-retained packages,
        /// then the other packages, then their objects; contexts of equal rank keep their own order.
        /// </summary>
        /// <param name="reverse">Reverses the order.</param>
        [ComVisible(true)]
        public void SortObjectContexts(bool reverse = false) {
            // A new SortedList is filled from the old one, since a SortedList's comparer can't be
            // changed after it is created.
            var tempList = new SortedList(new ContextComparer(reverse));
            foreach (var key in _ObjectContexts.Keys) {
                tempList.Add(key, _ObjectContexts[key]);
            }
            // The new comparer stays in place, so later AddObject calls also insert in ranked
            // order.
            _ObjectContexts = tempList;
        }

        /// <summary>
        /// Orders contexts by a rank taken from their persisted objects, and breaks ties with the
        /// contexts' own CompareTo. Every context must already have its persisted object, because a
        /// null object fails when its Owner is read.
        /// </summary>
        class ContextComparer: IComparer {
            bool Reverse;
            public ContextComparer(bool reverse = false) { Reverse = reverse;}
            [ComVisible(true)]
            public int Compare(Object obj1, Object obj2) {  // IComparer Member
                ObjectPersistenceContext ppC = (ObjectPersistenceContext)obj1;
                ObjectPersistenceContext pC2 = (ObjectPersistenceContext)obj2;
                PersistableObject p1 = ppC.PersistedObject;
                PersistableObject p2 = pC2.PersistedObject;
                // Ranks: 10 for a memory-retained package, 15 for an object owned by one, 20 for
                // any other package, 25 for an object owned by any other package.
                int p1N = 0, p2N = 0;

                if (p1 is PackageObject) {
                    p1N = DocumentFile._MEMORY_RETAINED_TYPENAMES.Contains(p1.TypeName) ? 10 : 20;
                } else {
                    // An object that isn't a package is ranked by its owner's type name, so the
                    // owner must not be null.
                    PackageObject pck = p1.Owner;
                    p1N = DocumentFile._MEMORY_RETAINED_TYPENAMES.Contains(pck.TypeName) ? 15 : 25; // page or master
                }

                if (p2 is PackageObject) {
                    p2N = DocumentFile._MEMORY_RETAINED_TYPENAMES.Contains(p2.TypeName) ? 10 : 20;
                } else {
                    PackageObject pck = p2.Owner;
                    p2N = DocumentFile._MEMORY_RETAINED_TYPENAMES.Contains(pck.TypeName) ? 15 : 25; // page or master
                }

                // Equal ranks fall back to the contexts' own order, negated when reversed.
                if (p1N == p2N) {
                    return Reverse ? -ppC.CompareTo(pC2) : ppC.CompareTo(pC2);
                } else {
                    // Example: ranks 10 and 25 give 10 − 25 = −15, so the retained package sorts
                    // first; with Reverse the result is 15 and it sorts after.
                    return Reverse ? p2N - p1N : p1N - p2N;
                }
            }
        }

        /// <summary>
        /// Builds the objects for every context; requires a root context, which is set by
        /// GetContexts or an isRoot AddObject.
        /// </summary>
        [ComVisible(true)]
        public void CreateObjects(PackageObject newOwner){
            if (_RootObjectContext == null) {
                throw new Exception("There must be a root object in a package file");
            }
            // The root is loaded first, because when newOwner is null its object becomes the owner
            // passed to every other context.
            _RootObjectContext.LoadObject(newOwner);
            PersistableObject rootObj = _RootObjectContext.PersistedObject;
            if (newOwner == null) { newOwner = rootObj as PackageObject; } // found in self load
            // Refreshes the stored root object and its ids from the object just loaded.
            SetRootObject(rootObj);
            foreach (ObjectPersistenceContext ctx in _ObjectContexts.Keys) { 
                if (!ctx.Equals(_RootObjectContext)) { ctx.LoadObject(newOwner); }
            }
        }
        /// <summary>
        /// Associates each object with its context and has it read its data, root first; FinishLoad
        /// must follow to dissociate them.
        /// </summary>
        [ComVisible(true)]
        public void BeginLoad(){
            _RootObjectContext.PersistedObject.Associate(_RootObjectContext);
            _RootObjectContext.PersistedObject.LoadObjectData();
            foreach (ObjectPersistenceContext ctx in _ObjectContexts.Keys) {
                if (!ctx.Equals(_RootObjectContext)) {
                    ctx.PersistedObject.Associate(ctx);
                    ctx.PersistedObject.LoadObjectData();
                }
            }
        }
        /// <summary>
        /// Finishes and dissociates the other objects first and the root last, the reverse of
        /// BeginLoad's order.
        /// </summary>
        [ComVisible(true)]
        public void FinishLoad(){
            foreach (ObjectPersistenceContext ctx in _ObjectContexts.Keys) {
                if (!ctx.Equals(_RootObjectContext)) {
                    ctx.PersistedObject.FinishLoad();
                    ctx.PersistedObject.Dissociate();
                }
            }
            _RootObjectContext.PersistedObject.FinishLoad();
            _RootObjectContext.PersistedObject.Dissociate();
        }
        /// <summary>
        /// Overload that discards the external handles and the old-to-new id map.
        /// </summary>
        [ComVisible(true)]
        public static void LoadAndProcessObjectReferences(PackagePersistenceContext pkgCtx, bool resetIds) {
            IEnumerable<ExternalObjectHandle> ignore;
            LoadAndProcessObjectReferences(pkgCtx, resetIds, out ignore);
        }
        [ComVisible(true)]
        public static void LoadAndProcessObjectReferences(PackagePersistenceContext pkgCtx, bool resetIds, out IEnumerable<ExternalObjectHandle> externalObjHandles) {
            Dictionary<Guid, Guid> oldToNew;
            LoadAndProcessObjectReferences(pkgCtx, resetIds, out oldToNew, out externalObjHandles);
        }
        /// <summary>
        /// Assigns a fresh Guid to every context through SetNewId and rewrites references to match;
        /// it reads context ids only, so it can run before objects are created. The root's id must
        /// be among the contexts, or the last lookup throws KeyNotFoundException.
        /// </summary>
        [ComVisible(true)]
        public static void ResetObjectIdsPreLoad(PackagePersistenceContext pkgCtx, out Dictionary<Guid, Guid> oldToNew) {
            oldToNew = new Dictionary<Guid,Guid>();

            // reset id to all ctx; keep track of new id and save a mapping of old id/newid
            foreach (ObjectPersistenceContext ctx in pkgCtx.ObjectContexts) {
                Guid oldId = ctx.UniqueIdentifier;
                Guid newId = Guid.NewGuid();
                oldToNew[oldId] = newId;
                ctx.SetNewId(newId);
            }
            
            foreach (ObjectPersistenceContext ctx in pkgCtx.ObjectContexts) {
                ResetObjectReferences(ctx, oldToNew);
            }
            pkgCtx.RootObjectUniqueIdentifier = oldToNew[pkgCtx.RootObjectUniqueIdentifier];
        }

        /// <summary>
        /// Optionally renews each object's id, then binds internal, weak and external references to
        /// the objects of this package. Each context needs its persisted object, so this runs after
        /// CreateObjects.
        /// </summary>
        [ComVisible(true)]
        public static void LoadAndProcessObjectReferences(PackagePersistenceContext pkgCtx, bool resetIds, out Dictionary<Guid, Guid> oldToNew,
            out IEnumerable<ExternalObjectHandle> externalObjHandles) {
            oldToNew = new Dictionary<Guid, Guid>();

            // load all objects in the context; build reference table
            ObjectTable objectRefTable = new ObjectTable();
            foreach(ObjectPersistenceContext ctx in pkgCtx.ObjectContexts){
                // Renewal goes through the object's ResetUniqueId, and the context is then given
                // the same new id so both stay in step.
                if (resetIds) {
                    Guid oldId = ctx.PersistedObject.UniqueIdentifier;
                    ctx.PersistedObject.ResetUniqueId();
                    Guid newId = ctx.PersistedObject.UniqueIdentifier;
                    oldToNew[oldId] = newId;
                    ctx.SetNewId(newId);
                }
                objectRefTable.Add(ctx.PersistedObject); 
            }
            // Rewriting starts only after every id is renewed, for the same reason as in
            // ResetObjectIdsPreLoad.
            if (resetIds) {
                foreach (ObjectPersistenceContext ctx in pkgCtx.ObjectContexts) {
                    ResetObjectReferences(ctx, oldToNew);
                }
            }
            // resolve all references
            Dictionary<Guid, ExternalObjectHandle> objectIdsToHandles = new Dictionary<Guid, ExternalObjectHandle>();
            // Binding runs after any id rewrite, so ReferredId values already hold the new ids
            // that the table is keyed by.
            foreach (ObjectPersistenceContext ctx in pkgCtx.ObjectContexts) {
                LoadObjectReferences(ctx, objectRefTable, objectIdsToHandles);
            }
            // One handle per external object id, shared by every reference to that id.
            externalObjHandles = objectIdsToHandles.Values;
        }

        /// <summary>
        /// Binds package references across several package contexts. The table of packages is built
        /// in full first, so a reference resolves whatever order the contexts come in.
        /// </summary>
        internal static void LoadAndProcessPackageReferences(ICollection packageContexts) {
            // load table of id/package
            Hashtable packageIdToPkg = new Hashtable();
            foreach(PackagePersistenceContext pkgCtx in packageContexts) {
                PackageObject pkg = pkgCtx.RootObject as PackageObject;
                // Contexts whose root isn't a PackageObject add nothing, and a later context with
                // the same package id replaces an earlier one.
                if (pkg != null) { packageIdToPkg[pkgCtx.RootObjectPackageId] = pkg;  }
            }
            foreach (PackagePersistenceContext pkgCtx in packageContexts) {
                foreach (ObjectPersistenceContext ctx in pkgCtx.ObjectContexts) {
                    LoadPackageReferences(ctx, packageIdToPkg);
                }
            }
        }

        /// <summary>
        /// Same as LoadAndProcessObjectReferences with resetIds set to true.
        /// </summary>
        [ComVisible(true)]
        public static void ResetObjectIdsAndLoadReferences(PackagePersistenceContext packageContext,
            out Dictionary<Guid, Guid> oldToNew, out IEnumerable<ExternalObjectHandle> externalObjHandles) {
                LoadAndProcessObjectReferences(packageContext, true, out oldToNew, out externalObjHandles);
        }

        // reset package reference to loaded object (in package table)
        private static void LoadPackageReferences(Saveable s, Hashtable packageIdToPkg) {
            // Recursive part of LoadAndProcessPackageReferences; only PackageReference nodes
            // change.
            if (s is Scalar || s is BinaryData || s is InternalObjectReference || s is PackageId || s is WeakObjectReference  || s is ExternalObjectReference || s is ObjectId) {
                // DO NOTHING FOR THESE
            } else if (s is PackageReference) {
                PackageReference pkgRef = s as PackageReference;
                // Hashtable's indexer returns null for a missing key, so a reference to a package
                // outside the collection is reset with null.
                PackageObject pkg = (PackageObject)packageIdToPkg[pkgRef.ReferredPackageId];
                pkgRef.ResetPackageReference(pkg);
            } else if (s is KeyedDictionary) {
                KeyedDictionary dict = s as KeyedDictionary;
                foreach (Keyable key in dict.Keys) {
                    LoadPackageReferences(key, packageIdToPkg);
                    LoadPackageReferences(dict.GetEntry(key), packageIdToPkg);
                }
            } else if (s is OrderedList) {
                foreach (Saveable val in (OrderedList)s) {
                    LoadPackageReferences(val, packageIdToPkg);
                }
            } else { throw new Exception("Unrecognized Saveable Type."); }
        }

        // reset suspected object reference to loaded existing object (in object table); 
        // Load External Objects; all other objects are included in same context
        private static void LoadObjectReferences(Saveable s, ObjectTable objectRefTable, Dictionary<Guid, ExternalObjectHandle> objectIdsToHandles) {
            // Recursive part of LoadAndProcessObjectReferences; package ids and references are
            // left for the package-level pass.
            if (s is Scalar || s is BinaryData || s is PackageReference || s is PackageId || s is ObjectId) {
                // DO NOTHING FOR THESE
            } else if (s is InternalObjectReference || s is WeakObjectReference) {
                // Internal and weak references are both bound to whatever object the table holds
                // for their id.
                ObjectReference objRef = s as ObjectReference;
                PersistableObject obj = objectRefTable[objRef.ReferredId];
                objRef.ResetObjectReference(obj);
            } else if (s is ExternalObjectReference) { 
                ExternalObjectReference externalObjRef = s as ExternalObjectReference;
                // The first reference to an object id creates its handle; later references to that
                // id reuse it.
                if (!objectIdsToHandles.ContainsKey(externalObjRef.ObjectId)) {
                    ExternalObjectHandle handle;
                    // A null lookup result means the object isn't in this package, so the handle
                    // holds only the id; otherwise it wraps the loaded object.
                    if (objectRefTable[externalObjRef.ObjectId] == null) {
                        handle = new ExternalObjectHandle(externalObjRef.ObjectId);
                    } else {
                        handle = new ExternalObjectHandle(objectRefTable[externalObjRef.ObjectId]);
                    }
                    
                    objectIdsToHandles[externalObjRef.ObjectId] = handle;
                }
                ExternalObjectHandle h = objectIdsToHandles[externalObjRef.ObjectId];
                externalObjRef.SetHandle(h);
            } else if (s is KeyedDictionary) {
                KeyedDictionary dict = s as KeyedDictionary;
                foreach (Keyable key in dict.Keys) {
                    LoadObjectReferences(key, objectRefTable,objectIdsToHandles);
                    LoadObjectReferences(dict.GetEntry(key), objectRefTable,objectIdsToHandles);
                }
            } else if (s is OrderedList) {
                foreach (Saveable val in (OrderedList)s) {
                    LoadObjectReferences(val, objectRefTable,objectIdsToHandles);
                }
            } else { throw new Exception("Unrecognized Saveable Type."); }
        }

        /// <summary>
        /// Rewrites object ids throughout one Saveable using the old-to-new map. Package references
        /// and package ids are left alone; SwapPackageIds handles those.
        /// </summary>
        private static void ResetObjectReferences(Saveable s, Dictionary<Guid, Guid> newIdTable)
        {
            if (s is Scalar || s is BinaryData || s is PackageReference || s is PackageId) {
                // DO NOTHING FOR THESE
            } else if (s is InternalObjectReference || s is WeakObjectReference) {
                ObjectReference objRef = s as ObjectReference;
                if (!objRef.IsNull) {
                    // Example: with map {A → A'}, an internal or weak reference to A becomes A',
                    // and one to B is set to null.
                    if (!newIdTable.ContainsKey(objRef.ReferredId)) {
                        objRef.ResetObjectReference(null); // if not in the new table then set reference to null
                        // Important: we need to set this because we are in a new context so the object referred to cannot be in this context: Which should be the case and/or need to be an Invariant.
                    } else {
                        objRef.ResetObjectReference(newIdTable[objRef.ReferredId]);
                    }
                }
            } else if (s is ExternalObjectReference) { 
                ExternalObjectReference externalObjRef = s as ExternalObjectReference;
                // An external reference to an id outside the map keeps its old id, since that
                // object lives in another package.
                if (!newIdTable.ContainsKey(externalObjRef.ObjectId)) {
                    // if not in the new table then do nothing and leave the old id; 
                    // Important: because this is the only condition, then no reset is going to be done
                    return;
                }
                externalObjRef.ResetObjectId(newIdTable[externalObjRef.ObjectId]);
            } else if (s is ObjectId) {
                ObjectId objId = s as ObjectId;
                // ObjectId values are only rewritten when present in the map; others keep their
                // old value.
                if (newIdTable.ContainsKey(objId.Value)) {
                    objId.ResetObjectId(newIdTable[objId.Value]);
                    // anything that has this ObjectId, such as the Page, has to be rebuilt;
                    // if it isn't found in the new IdTable, then we assume its the Master or that the object is rebuilt properly.
                }
            } else if (s is OrderedList) {
                foreach (Saveable val in (OrderedList)s) {ResetObjectReferences(val, newIdTable);}
            } else if (s is KeyedDictionary) {
                KeyedDictionary dict = s as KeyedDictionary;
                foreach (Keyable key in dict.Keys) {
                    ResetObjectReferences(key, newIdTable);
                    ResetObjectReferences(dict.GetEntry(key), newIdTable);
                }
            } else { throw new System.InvalidOperationException("Unrecognized Saveable Type."); }
        }

        /// <summary>
        /// Rewrites package ids and package references in every context from an old-to-new package
        /// id map; ids not in the map stay unchanged.
        /// </summary>
        [ComVisible(true)]
        public static void SwapPackageIds(PackagePersistenceContext pkgCtx, Dictionary<Guid, Guid> mapping) {
            foreach (ObjectPersistenceContext ctx in pkgCtx._ObjectContexts.Keys) {
                SwapPackageIds(ctx, mapping);
            }
        }

        /// <summary>
        /// Recursive part of SwapPackageIds; object references and object ids are untouched.
        /// </summary>
        private static void SwapPackageIds(Saveable s, Dictionary<Guid, Guid> mapping) {
            if (s is Scalar || s is BinaryData || s is InternalObjectReference || s is WeakObjectReference || s is ExternalObjectReference || s is ObjectId) {
                // DO NOTHING FOR THESE
            } else if (s is PackageReference) {
                PackageReference pkgRef = (PackageReference)s;
                // The reference is reset by id alone, so which package it points to is left to
                // later binding.
                if (mapping.ContainsKey(pkgRef.ReferredPackageId)) {
                    pkgRef.ResetPackageReference(mapping[pkgRef.ReferredPackageId]);
                }
            } else if (s is PackageId) {
                PackageId pkgId = (PackageId)s;
                if (mapping.ContainsKey(pkgId.Value)) {
                    pkgId.ResetPackageId(mapping[pkgId.Value]);
                }
            } else if (s is OrderedList) {
                foreach (Saveable val in (OrderedList)s) { SwapPackageIds(val, mapping); }
            } else if (s is KeyedDictionary) {
                KeyedDictionary dict = s as KeyedDictionary;
                foreach (Keyable key in dict.Keys) {
                    SwapPackageIds(key, mapping);
                    SwapPackageIds(dict.GetEntry(key), mapping);
                }
            } else { throw new System.InvalidOperationException("Unrecognized Saveable Type."); }
        }

        /// <summary>
        /// True for the two container kinds that FlattenHelper descends into.
        /// </summary>
        private static bool NeedsFlattening(Saveable s) {
            return s is OrderedList || s is KeyedDictionary;
        }

        /// <summary>
        /// Lazy pre-order walk: yields the node itself, then its contents, with each dictionary key
        /// before its value. Example: list [a, [b, c]] yields the outer list, a, the inner list, b,
        /// c.
        /// </summary>
        private static IEnumerable<Saveable> FlattenHelper(Saveable current) {
            // The container is yielded before its contents, so callers also see every list and
            // dictionary node.
            yield return current;
            // Flattening an OrderedList
            if (current is OrderedList) {
                OrderedList curOList = (OrderedList)current;
                foreach (Saveable element in curOList) {
                    if (NeedsFlattening(element)) {
                        foreach (Saveable subElement in FlattenHelper(element)) { 
                            yield return subElement;
                        }
                    } else {
                        yield return element;
                    }
                }
            // Flattening a KeyedDictionary
            } else if (current is KeyedDictionary) {
                KeyedDictionary curDict = (KeyedDictionary)current;
                // Keys are expanded as well, since a key may itself be a container.
                foreach (Keyable element in curDict.Keys) {
                        if (NeedsFlattening(element)) {
                            foreach (Saveable subElement in FlattenHelper(element)) {
                                yield return subElement;
                            }
                        } else {
                            yield return element;
                        }
                        // Reads the entry with the dictionary indexer, where the other walkers use
                        // GetEntry.
                        Saveable ss = curDict[element];
                        if (NeedsFlattening(ss)) {
                            foreach (Saveable subElement in FlattenHelper(ss)) { 
                                yield return subElement;
                            }
                        } else {
                            yield return ss;
                        }
                }
            }
        }

        /// <summary>
        /// Lazily yields every node of every context in current sort order; nothing is walked until
        /// the sequence is enumerated.
        /// </summary>
        [ComVisible(true)]
        public static IEnumerable<Saveable> Flatten(PackagePersistenceContext pkgCtx) {
            foreach (ObjectPersistenceContext ctx in pkgCtx._ObjectContexts.Keys) {
                // Each context is yielded first, followed by its contents when it is a list or
                // dictionary.
                foreach(Saveable s in FlattenHelper(ctx)){
                    yield return s;
                }
            }
        }
    }
}
