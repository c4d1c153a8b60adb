/*
 * Maps object ids to persistable objects with a Hashtable. Add replaces any earlier object that
 * has the same UniqueIdentifier, and the indexer returns null for an unknown id.
 */
using System;
using System.Collections;
using System.Runtime.InteropServices;

namespace Quaratia.DocumentModel.Saving
{
  internal class ObjectTable
  {
    public ObjectTable()
    {
    }

    [ComVisible(true)]
    public void Add(PersistableObject obj)
    {
      _InnerTable[obj.UniqueIdentifier] = obj;
    }

    [ComVisible(true)]
    public PersistableObject this[Guid objectId]
    {
      [ComVisible(true)]
      get
      {
        return (PersistableObject)_InnerTable[objectId];
      }
    }

    private Hashtable _InnerTable = new Hashtable();
  }
}
