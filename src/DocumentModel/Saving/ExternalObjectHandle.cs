/*
 * Refers to a persistable object by Guid, optionally holding the object along with its owning
 * package and file. The object-based constructor takes the owner and id from the object. The
 * Guid-only constructor records just the id and leaves the owner, file and object null until they
 * are set.
 */
using System;

#nullable disable
namespace Quaratia.DocumentModel.Saving;

public class ExternalObjectHandle : IDisposable
{
  private DocumentFile _File;
  private PackageObject _ObjectOwner;
  private PersistableObject _ExternalObject;
  private Guid _ObjectId = Guid.Empty;
  private bool _MarkedReadOnly;

  public ExternalObjectHandle(PersistableObject externalObj)
  {
    this._File = null;
    this._ObjectOwner = externalObj.Owner;
    this._ObjectId = externalObj.UniqueIdentifier;
    this._ExternalObject = externalObj;
  }

  public ExternalObjectHandle(Guid objId) => this._ObjectId = objId;

  /// <summary>
  /// Clears the file and owner and disposes any held object, but keeps ObjectId and the read-only
  /// mark, so the handle still identifies the object afterwards.
  /// </summary>
  public void Dispose()
  {
    this._File = null;
    this._ObjectOwner = null;
    if (this._ExternalObject == null)
      return;
    this._ExternalObject.Dispose();
    this._ExternalObject = null;
  }

  public void SetFileAndOwner(DocumentFile file, PackageObject owner)
  {
    this._ObjectOwner = owner;
    this._File = file;
  }

  public PackageObject ObjectOwner => this._ObjectOwner;

  public Guid ObjectId => this._ObjectId;

  public bool IsExternalObjectLoaded => this._ExternalObject != null;

  public bool IsMarkedReadOnly => this._MarkedReadOnly;

  /// <summary>
  /// The mark is one-way: nothing in this class clears it.
  /// </summary>
  public void MarkReadOnly() => this._MarkedReadOnly = true;

  public PersistableObject ExternalObject
  {
    get
    {
      if (this._ExternalObject == null)
        this.LoadExternalObject();
      return this._ExternalObject;
    }
  }

  private void LoadExternalObject()
  {
  }
}
