/*
 * Root object of a package. It holds its parent document, a package id and a registry of contained
 * objects keyed by UniqueIdentifier, and it reads and writes its name through the document's
 * PackageInfo for that id. Objects register through internal calls, and unregistering a present
 * object raises ObjectUnregistered. Copy and Clone both run a round trip through a
 * PackagePersistenceContext: save the data, recreate the objects, resolve references with either
 * new or kept ids, then load. The result is attached to the target document and given a fresh
 * package id.
 */
using System;
using System.Collections.Generic;
using Quaratia.DocumentModel.Saving;
using System.Runtime.InteropServices;

namespace Quaratia.DocumentModel
{    
    /// <summary>
    /// Base class for any PersistableObject that has a parent document.
    /// </summary>
    [System.Diagnostics.DebuggerDisplayAttribute("{TypeName} - {PackageId}")]
    public abstract class PackageObject : PersistableObject
    {
        private PersistableDocument _ParentDocument;

        public event EventHandler NameChanged;
        protected virtual void OnNameChanged(EventArgs e)
        {
            if (NameChanged != null)
                NameChanged(this, e);
        }

        private Quaratia.Linq.Collections.TypedHashtable<Guid, PersistableObject> _RegisteredObjects = new Quaratia.Linq.Collections.TypedHashtable<Guid, PersistableObject>();

        public event PersistableObjectEventHandler ObjectUnregistered;
        protected virtual void OnObjectUnregistered(PersistableObjectEventArgs e)
        {
            if (ObjectUnregistered != null)
                ObjectUnregistered(this, e);
        }

        private Guid _PackageId;
        private bool _Disposed;

        protected PackageObject(PersistableDocument parentDoc)
            : base(null)
        {
            _PackageId = Guid.NewGuid();
            SetParentDocument(parentDoc);
        }

        /// <summary>
        /// The loading constructor keeps the given ids and leaves the parent document unset until
        /// SetParentDocument is called.
        /// </summary>
        protected PackageObject(Guid id, Guid packageId) : base(null, id)
        {
            _PackageId = packageId;
        }

        [ComVisible(true)]
        public override void Dispose()
        {
            base.Dispose();
            _Disposed = true;
        }

        [ComVisible(true)]
        public bool Disposed
        {
            [ComVisible(true)]
            get { return _Disposed; }
        }

        [ComVisible(true)]
        public override PersistableDocument ParentDocument
        {
            [ComVisible(true)]
            get { return _ParentDocument; }
        }

        [ComVisible(true)]
        public void SetParentDocument(PersistableDocument doc)
        {
            _ParentDocument = doc;
        }

        private SortedList<Guid, ExternalObjectHandle> _ExternalObjectHandles = new SortedList<Guid, ExternalObjectHandle>();

        /// <summary>
        /// The id that uniquely identifies this package, if it is part of a library.
        /// </summary>
        [ComVisible(true)]
        public Guid PackageId
        {
            [ComVisible(true)]
            get { return _PackageId; }
        }

        /// <summary>
        /// Generates a new package Id.
        /// </summary>  
        [ComVisible(true)]
        public void ResetPackageId()
        {
            _PackageId = Guid.NewGuid();
        }

        [ComVisible(true)]
        public void SetPackageId(Guid newId)
        {
            _PackageId = newId;
        }

        [ComVisible(true)]
        public virtual string Name
        {
            [ComVisible(true)]
            get
            {
                // Looked up on every access, so this needs a parent document with PackageInfo
                // registered under the current PackageId; changing PackageId changes which entry
                // is read.
                return ParentDocument.GetPackageInfo(PackageId).PackageName;
            }
            [ComVisible(true)]
            set
            {
                // Writes into the document's PackageInfo and raises no NameChanged.
                PackageInfo pkg = ParentDocument.GetPackageInfo(PackageId);
                pkg.PackageName = value;
            }
        }

        internal void RegisterObject(PersistableObject obj) 
        {
            // Keyed by the object's UniqueIdentifier, the same key used by GetRegisteredObject and
            // IsObjectRegistered.
            _RegisteredObjects.Add(obj.UniqueIdentifier, obj);
        }

        [ComVisible(true)]
        public PersistableObject GetRegisteredObject(Guid id)
        {
            // Returns null for ids that are not registered.
            if (_RegisteredObjects.ContainsKey(id))
                return _RegisteredObjects[id];
            else
                return null;
        }

        internal void RemoveRegisteredObject(PersistableObject obj) 
        {
            RemoveRegisteredObject(obj.UniqueIdentifier);
        }

        internal void RemoveRegisteredObject(Guid objId)
        {
            // The event fires only when the id was present, after removal, and carries the removed
            // object.
            if (_RegisteredObjects.ContainsKey(objId))
            {
                PersistableObject obj = _RegisteredObjects[objId];
                _RegisteredObjects.Remove(objId);

                OnObjectUnregistered(new PersistableObjectEventArgs(obj));
            }
        }

        internal bool IsObjectRegistered(Guid id) 
        {
            return _RegisteredObjects.ContainsKey(id);
        }

        internal bool IsObjectRegistered(PersistableObject obj) 
        {
            return IsObjectRegistered(obj.UniqueIdentifier);
        }
        
        [ComVisible(true)]
        public override void CommitObjectData()
        {
            
        }

        [ComVisible(true)]
        public override void LoadObjectData()
        {
        }

        [ComVisible(true)]
        public override PersistableObject Copy(PackageObject newOwner, out System.Collections.Generic.Dictionary<Guid, Guid> oldIdsToNewIds)
        {
            // Packages cannot be copied per object; use Copy(PersistableDocument) or Clone()
            // instead.
            throw new Exception("Copy method should not be called for Package Objects");
        }

        [ComVisible(true)]
        public PackageObject Copy(PersistableDocument newParent)
        {
            // Copy gives every contained object a new id, while Clone keeps the ids and stays in
            // the same document; both end with a new package id.
            return Clone(newParent, true);
        }

        [ComVisible(true)]
        public PackageObject Clone()
        {
            return Clone(ParentDocument, false);
        }

        private PackageObject Clone(PersistableDocument newParent, bool resetIds)
        {
            PackagePersistenceContext ctx = new PackagePersistenceContext(this);
            //Don't create external files/directories when cloning a package (would cause the directories to not be copied when cloning an archive)
            ctx.SaveExternally = false;

            // The package's current data is captured before the objects are recreated from it.
            ctx.SaveObjectData();
            ctx.CreateObjects();

            Dictionary<Guid, Guid> oldIdsToNewIds;
            IEnumerable<ExternalObjectHandle> handles;
            
            // With resetIds, objects get new ids and references are remapped; otherwise references
            // resolve against the saved ids.
            if(resetIds)
                PackagePersistenceContext.ResetObjectIdsAndLoadReferences(ctx, out oldIdsToNewIds, out handles);
            else
                PackagePersistenceContext.LoadAndProcessObjectReferences(ctx, false, out oldIdsToNewIds, out handles);

            ctx.BeginLoad();

            PackageObject pkg = (PackageObject)ctx.RootObject;
            // The parent document is set between BeginLoad and FinishLoad, so the clone is
            // attached to newParent before loading completes.
            pkg.SetParentDocument(newParent);

            ctx.FinishLoad();

            // Gives the clone its own package id; after this, Name reads the PackageInfo stored
            // under the new id.
            pkg.ResetPackageId();
            return pkg;
        }
    }
}
