/*
 * Gives each persistable object a Guid identity, an owning PackageObject, a loading flag and an
 * optional persistence context. Equality, hashing, ordering and the script name all derive from
 * the Guid, so two instances with the same Guid count as equal. Objects built with an explicit
 * Guid start in the loading state until FinishLoad clears it and raises LoadComplete, while
 * objects given a fresh Guid start out not loading. Copy round-trips the object through a
 * PackagePersistenceContext to produce a duplicate with new ids under another owner.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Xml.Serialization;

using Quaratia.DocumentModel.Saving;


namespace Quaratia.DocumentModel
{
	/// <summary>
	/// Root class for all objects that support persistence.
	/// </summary>
  public abstract class PersistableObject : IComparable, IDisposable
	{
		#region Private/Protected Members

    private ObjectPersistenceContext _AssociatedContext;
    private bool _Loading;
    private PackageObject _Owner;
    private Guid _UniqueIdentifier;

    [ComVisible(true)]
    public abstract string TypeName 
    {
      [ComVisible(true)]  
      get;
    }
     
    [ComVisible(true)]
    public abstract void CommitObjectData();
    [ComVisible(true)]
    public abstract void LoadObjectData();

    protected virtual void OnContextAssociated(EventArgs e)
		{
			if (ContextAssociated != null)
        ContextAssociated(this, e);
		}

    protected virtual void OnContextDissociated(EventArgs e)
    {
      if (ContextDissociated != null)
        ContextDissociated(this, e);
    }

    protected virtual void OnLoadComplete(EventArgs e)
		{
      if (LoadComplete != null)
        LoadComplete(this, e);
		}

		#endregion

		#region Events

    public event EventHandler ContextAssociated;

    public event EventHandler ContextDissociated;

    public event EventHandler LoadComplete;
		#endregion

    #region Ctors
    /// <summary>
    /// The chained constructor sets _Loading to true, so this body runs afterwards and marks
    /// freshly created objects as not loading.
    /// </summary>
    protected PersistableObject(PackageObject owner)
      : this(owner, Guid.NewGuid())
    {
      this._Loading = false;
    }

    protected PersistableObject(PackageObject owner, Guid id)
    {
      // An empty Guid is rejected here, before any field is set.
      if (id == Guid.Empty)
        throw new InvalidOperationException("Guids must not be empty");

      // A PackageObject created with a null owner becomes its own owner; any other type keeps the
      // null owner.
      this._Owner = owner == null && this is PackageObject ? (PackageObject)this : owner;
      SetUniqueId(id);
      _Loading = true;
    }
    #endregion

    #region Public Members

    [ComVisible(true)]
    public virtual Guid UniqueIdentifier
    {
      [ComVisible(true)]
      get
      {
        return _UniqueIdentifier;
      }
    }

    /// <summary>
    /// The result is "u" followed by the Guid's 32 hex digits with its four dashes removed, 33
    /// characters in all.
    /// </summary>
    [ComVisible(true)]
    public virtual string UniqueIdentifierForScript
    {
      [ComVisible(true)]
      get
      {
        // The reason that we're replacing dashes with nothing is because quaratia.refs can't handle Guids of this format,
        // though new Guid(octostring) does :)
        return "u" + _UniqueIdentifier.ToString().Replace("-", "");
      }
    }

    protected virtual void SetUniqueIdentifier(Guid id)
    {
      _UniqueIdentifier = id;
    }

    #endregion

    #region Public Overrides

    [ComVisible(true)]
    public override bool Equals(object o)
    {
      // Two objects are equal when their Guids match, whether or not they are the same instance.
      if (o == null)
        return false;

      if (!(o is PersistableObject))
        return false;

      return ((PersistableObject)o).UniqueIdentifier.Equals(this.UniqueIdentifier);
    }

    [ComVisible(true)]
    public static bool operator ==(PersistableObject d1, PersistableObject d2)
    {
      // Exactly one null operand gives false; two nulls fall through to ReferenceEquals and give
      // true, so d1.Equals is only reached with two non-null operands.
      if ((ReferenceEquals(d1, null) && (!ReferenceEquals(d2, null))) ||
          (!ReferenceEquals(d1, null) && (ReferenceEquals(d2, null))))
        return false;

      if (ReferenceEquals(d1, d2))
        return true;

      return d1.Equals(d2);
    }

    [ComVisible(true)]
    public static bool operator !=(PersistableObject d1, PersistableObject d2)
    {
      return !(d1 == d2);
    }

    [ComVisible(true)]
    public override int GetHashCode()
    {
      // Hashing on the Guid keeps the hash consistent with Equals; after ResetUniqueId an object
      // already stored in a hashed collection will no longer be found under its old hash.
      return UniqueIdentifier.GetHashCode();
    }

    [ComVisible(true)]
    public virtual PersistableDocument ParentDocument
		{
      [ComVisible(true)]
			get
			{
        return Owner.ParentDocument;
			}
		} 

		/// <summary>
		/// Returns the top-most container (object manager) of this object.
		/// </summary>
    [ComVisible(true)]
    public PackageObject Owner
		{
      [ComVisible(true)]
			get
			{
				return _Owner;
			}
		}

		/// <summary>
		/// True if the object is currently loading, false otherwise.
		/// </summary>
    protected bool Loading
		{
			get
			{
				return _Loading;
			}
		}

		/// <summary>
		/// Returns the context which will control forthcoming (or in-progress) save and load attempts on this object.
		/// </summary>
    [ComVisible(true)]
    public ObjectPersistenceContext AssociatedContext
		{
      [ComVisible(true)]
			get
			{
				return _AssociatedContext;
			}
		}

		#endregion

    #region IComparable Members

    [ComVisible(true)]
    public int CompareTo(object obj)
    {
      // The cast throws for an argument that is not a PersistableObject; a null argument returns
      // -1, placing this object first.
      PersistableObject ob = (PersistableObject)obj;

      if (ob != null)
      {
        return UniqueIdentifier.CompareTo(ob.UniqueIdentifier);
      }

      return -1;
    }

    #endregion
    
    #region Public Overrides

    /// <summary>
		/// Releases unmanaged resources.
		/// </summary>
    [ComVisible(true)]
    public virtual void Dispose()
		{
			// The finalizer also calls Dispose, and SuppressFinalize keeps an explicitly disposed
			// object from running it again.
			GC.SuppressFinalize(this);	
		}

    #endregion

    #region Destructor

    ~PersistableObject()
    {
      Dispose();
    }

    #endregion

    #region (Internal/Public) Members

    internal void SetOwner(PackageObject newOwner)
		{
			_Owner = newOwner;
		}

    #endregion

    #region Private Members
    private void SetUniqueId(Guid id)
    {
      _UniqueIdentifier = id;
    }

    #endregion
    
    #region Public Members

    /// <summary>
    /// Resets the GUID on this object to a new GUID. NOTE: PROCEED WITH CAUTION.
    /// If you do this on a live object, the document will no longer refer to this object, so
    /// be warned.
    /// </summary>
    [ComVisible(true)]
    public void ResetUniqueId()
    {
      // The new Guid also changes how this object compares, equates and hashes.
      SetUniqueId(Guid.NewGuid());      
    }

    [ComVisible(true)]
    public virtual PersistableObject Copy(PackageObject newOwner)
    {
      // We really don't care about the old <-> new guid mapping
      Dictionary<Guid, Guid> oldIdsToNewIds;
      return Copy(newOwner, out oldIdsToNewIds);
    }

    [ComVisible(true)]
    public virtual PersistableObject Copy(PackageObject newOwner, 
                                          out Dictionary<Guid, Guid> oldIdsToNewIds)
    {
      // The object is saved into a context with SaveExternally off, recreated under newOwner, then
      // given new ids with its references reloaded; oldIdsToNewIds maps each old Guid to its
      // replacement. Loading runs after the id reset, so the copy finishes with its new ids.
      PackagePersistenceContext ppc = new PackagePersistenceContext(this);

      ppc.SaveExternally = false;
      ppc.SaveObjectData();	
      ppc.CreateObjects(newOwner);

      IEnumerable<ExternalObjectHandle> extHandles;
      PackagePersistenceContext.ResetObjectIdsAndLoadReferences(ppc, out oldIdsToNewIds, out extHandles);

      ppc.BeginLoad();
      ppc.FinishLoad();	

      return ppc.RootObject;
    }

    [ComVisible(true)]
    public virtual void Associate(ObjectPersistenceContext ctx)
		{
			_AssociatedContext = ctx;
			// The field is set first so ContextAssociated handlers already see the new context
			// through AssociatedContext.
			OnContextAssociated(EventArgs.Empty);
		}

    [ComVisible(true)]
    public virtual void Dissociate()
		{
			_AssociatedContext = null;
			// The context is cleared first, so ContextDissociated handlers see AssociatedContext
			// as null.
			OnContextDissociated(EventArgs.Empty);
		}

    #endregion


    internal void FinishLoad()
    {
      // Clearing the flag before raising LoadComplete means handlers already see Loading as false.
      _Loading = false;
      OnLoadComplete(EventArgs.Empty);
    }
  }
}
