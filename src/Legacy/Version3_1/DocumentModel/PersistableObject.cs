/*
 * Base for document objects that each carry a Guid and their containing document. Each one
 * registers itself in a process-wide table that maps a document id to a Hashtable of object id to
 * WeakReference, so objects can be found by id without being kept alive. Construction registers
 * the object; ResetUniqueId and CopyToDocument register it again under a fresh id. Equality and
 * hashing depend only on the Guid. Association with a persistence context is tracked and announced
 * through events, while subclasses supply load, commit and TypeName.
 */
namespace Quaratia.Legacy.Version3_1.DocumentModel
{
    using System;
    using System.Linq;
    using System.Xml.Linq;
    using System.Collections.Generic;
    using System.Runtime.InteropServices;
    using System.Runtime.CompilerServices;
    using Quaratia.Legacy.Version3_1.DocumentModel;
    using Quaratia.Legacy.Version3_1.DocumentModel.Saving;
    
    
    internal abstract class PersistableObject
    {
        
        // Note: Making this static for simplicity - it allows us to get an object by ID.
        private static System.Collections.Hashtable _DocumentTable = new System.Collections.Hashtable();
        
        [ComVisibleAttribute(true)]
        public abstract void CommitObjectData();
        
        [ComVisibleAttribute(true)]
        public abstract void LoadObjectData();
        
        /// <summary>
        /// Set by Associate and cleared by Dissociate.
        /// </summary>
        private Quaratia.Legacy.Version3_1.DocumentModel.Saving.DocumentPersistenceContext.ObjectPersistenceContext _AssociatedContext;
        
        public event EventHandler ContextAssociated;
        
        public event EventHandler ContextDissociated;
        
        protected virtual void OnContextAssociated(EventArgs e)
        {
            if ((ContextAssociated != null))
            {
                this.ContextAssociated(this, e);
            }
        }
        
        protected virtual void OnContextDissociated(EventArgs e)
        {
            if ((ContextDissociated != null))
            {
                this.ContextDissociated(this, e);
            }
        }

        /// <summary>
        /// Creates a document's table the first time it is asked for. After ClearObjects stores
        /// null for a document, the next call starts a fresh empty table.
        /// </summary>
        private static System.Collections.Hashtable GetObjectTable(PersistableDocument doc)
        {
            System.Collections.Hashtable table = ((System.Collections.Hashtable)(PersistableObject._DocumentTable[doc.UniqueIdentifier]));
            if ((table == null))
            {
                table = new System.Collections.Hashtable();
                PersistableObject._DocumentTable[doc.UniqueIdentifier] = table;
            }
            return table;
        }
        
        [ComVisibleAttribute(true)]
        public static void ClearObjects(PersistableDocument doc)
        {
            // Stores null instead of removing the entry. Every earlier registration for the
            // document is dropped, so GetObject returns null for those objects until they register
            // again.
            PersistableObject._DocumentTable[doc.UniqueIdentifier] = null;
        }
        
        [ComVisibleAttribute(true)]
        public static void ClearAllObjects()
        {
            PersistableObject._DocumentTable.Clear();
        }
        
        /// <summary>
        /// Returns null for an unknown id or for an object that has been collected. Collected
        /// entries are removed from the table as they are found.
        /// </summary>
        [ComVisibleAttribute(true)]
        public static PersistableObject GetObject(PersistableDocument doc, System.Guid id)
        {
            System.Collections.Hashtable table = PersistableObject.GetObjectTable(doc);
            WeakReference reference = ((WeakReference)(table[id]));
            if ((reference == null))
            {
                return null;
            }
            if (reference.IsAlive)
            {
                return ((PersistableObject)(reference.Target));
            }
            else
            {
                table.Remove(id);
                return null;
            }
        }
        
        /// <summary>
        /// Returns only live objects, in no defined order. Dead entries are skipped but not removed
        /// here.
        /// </summary>
        [ComVisibleAttribute(true)]
        public static PersistableObject[] GetObjects(PersistableDocument doc)
        {
            System.Collections.Hashtable table = PersistableObject.GetObjectTable(doc);
            System.Collections.ArrayList results = new System.Collections.ArrayList();
            System.Collections.IEnumerator enumerator = ((System.Collections.IEnumerable)(table.Values)).GetEnumerator();
            try
            {
                while (enumerator.MoveNext())
                {
                    object value = enumerator.Current;
                    WeakReference reference = ((WeakReference)(value));
                    if (reference.IsAlive)
                    {
                        results.Add(reference.Target);
                    }
                }
            }
            finally
            {
                IDisposable disposable = enumerator as System.IDisposable;
                if (disposable != null) disposable.Dispose();
            }
            return ((PersistableObject[])(results.ToArray(typeof(PersistableObject))));
        }
        
        /// <summary>
        /// Each new object gets a fresh random Guid.
        /// </summary>
        protected PersistableObject(PersistableDocument doc) : 
                this(doc, System.Guid.NewGuid())
        {
        }
        
        private PersistableDocument _ContainingDocument;
        
        private System.Guid _UniqueIdentifier;
        
        /// <summary>
        /// An empty Guid is always rejected. A null document is allowed only when the object is
        /// itself a document, which then contains itself, so its table is keyed by its own id.
        /// </summary>
        protected PersistableObject(PersistableDocument doc, System.Guid id)
        {
            if ((id == System.Guid.Empty))
            {
                throw new System.InvalidOperationException("Guids must not be empty");
            }
            if ((doc == null))
            {
                if (this is PersistableDocument)
                {
                    doc = ((PersistableDocument)(this));
                }
                else
                {
                    throw new System.InvalidOperationException("The containing document can only be null if the object is a document.");
                }
            }
            _ContainingDocument = doc;
            this.SetUniqueId(id);
        }
        
        /// <summary>
        /// Changes only the field. Unlike SetUniqueId, it does not update the lookup table.
        /// </summary>
        protected virtual void SetUniqueIdentifier(System.Guid id)
        {
            _UniqueIdentifier = id;
        }
        
        [ComVisibleAttribute(true)]
        public virtual System.Guid UniqueIdentifier
        {
            get
            {
                return _UniqueIdentifier;
            }
        }
        
        [ComVisibleAttribute(true)]
        public virtual string UniqueIdentifierForScript
        {
            get
            {
                // Produces "u" followed by the 32 hex digits of the Guid, with the dashes removed.
                // Starting with a letter makes it usable as a script identifier.
                return "u" + _UniqueIdentifier.ToString().Replace("-", "");
            }
        }
        
        /// <summary>
        /// Compares only Guids, so distinct instances carrying the same id, such as shallow copies
        /// before re-registration, are equal.
        /// </summary>
        [ComVisibleAttribute(true)]
        public override bool Equals(object o)
        {
            if ((o == null))
            {
                return false;
            }
            if ((o is PersistableObject) == false)
            {
                return false;
            }
            System.Guid id = ((PersistableObject)(o)).UniqueIdentifier;
            return id.Equals(this.UniqueIdentifier);
        }
        
        [ComVisibleAttribute(true)]
        public static bool operator ==(PersistableObject d1, PersistableObject d2)
        {
            // Exactly one null operand gives false. Two nulls are caught by the ReferenceEquals
            // check below, so Equals is never called on null.
            if (((object.ReferenceEquals(d1, null) 
                        && (object.ReferenceEquals(d2, null) == false)) 
                        || ((object.ReferenceEquals(d1, null) == false) 
                        && object.ReferenceEquals(d2, null))))
            {
                return false;
            }
            if (object.ReferenceEquals(d1, d2))
            {
                return true;
            }
            return d1.Equals(d2);
        }
        
        [ComVisibleAttribute(true)]
        public static bool operator !=(PersistableObject d1, PersistableObject d2)
        {
            return (d1 == d2) == false;
        }
        
        [ComVisibleAttribute(true)]
        public override int GetHashCode()
        {
            // Hashes the Guid so that it agrees with Equals.
            System.Guid id = this.UniqueIdentifier;
            return id.GetHashCode();
        }
        
        private System.Collections.Hashtable GetObjectTable()
        {
            return PersistableObject.GetObjectTable(this.ContainingDocument);
        }
        
        /// <summary>
        /// The id is assigned before the table lookup. For a document, the table is keyed by its
        /// own id, so this order matters. Any existing entry under the same id is overwritten.
        /// </summary>
        private void SetUniqueId(System.Guid id)
        {
            _UniqueIdentifier = id;
            System.Collections.Hashtable table = this.GetObjectTable();
            WeakReference r = new WeakReference(this);
            table[id] = r;
        }
        
        protected void ResetUniqueId()
        {
            System.Collections.Hashtable table = this.GetObjectTable();
            WeakReference current = table[_UniqueIdentifier] as WeakReference;
            // The old entry is removed only if it still points to this instance, so another object
            // registered under the same id keeps its entry.
            if ((current != null) && object.ReferenceEquals(current.Target, this))
            {
                table.Remove(_UniqueIdentifier);
            }
            this.SetUniqueId(System.Guid.NewGuid());
        }
        
        protected PersistableObject CopyToDocument(PersistableDocument newDoc)
        {
            // MemberwiseClone makes a shallow copy, so the context, event subscribers and fields
            // that hold references are shared with the original. The copy gets a new document and
            // id, while the original's registration is left untouched.
            PersistableObject result = ((PersistableObject)(this.MemberwiseClone()));
            result._ContainingDocument = newDoc;
            result.SetUniqueId(System.Guid.NewGuid());
            return result;
        }
        
        [ComVisibleAttribute(true)]
        public PersistableDocument ContainingDocument
        {
            get
            {
                return _ContainingDocument;
            }
        }
        
        [ComVisibleAttribute(true)]
        public virtual void Associate(Quaratia.Legacy.Version3_1.DocumentModel.Saving.DocumentPersistenceContext.ObjectPersistenceContext ctx)
        {
            _AssociatedContext = ctx;
            OnContextAssociated(EventArgs.Empty);
        }
        
        [ComVisibleAttribute(true)]
        public virtual void Dissociate()
        {
            _AssociatedContext = null;
            OnContextDissociated(EventArgs.Empty);
        }
        
        [ComVisibleAttribute(true)]
        public Quaratia.Legacy.Version3_1.DocumentModel.Saving.DocumentPersistenceContext.ObjectPersistenceContext AssociatedContext
        {
            get
            {
                return _AssociatedContext;
            }
        }
        
        /// <summary>
        /// By default this is TypeName. Page script generation uses it to look up the property key
        /// names.
        /// </summary>
        [ComVisibleAttribute(true)]
        public virtual string PropertyIdentifier
        {
            get
            {
                return this.TypeName;
            }
        }
        
        [ComVisibleAttribute(true)]
        public abstract string TypeName
        {
            get;
        }
    }
}
