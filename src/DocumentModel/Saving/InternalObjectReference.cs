/*
 * Both constructors pass the target, as a persistable object or its Guid, to the base with the
 * Internal reference type.
 */
using System;
using System.Runtime.InteropServices;

namespace Quaratia.DocumentModel.Saving
{
    internal class InternalObjectReference : ObjectReference
    {
        public InternalObjectReference(PersistableObject obj)
            : base(obj, ObjectReferenceType.Internal)
        {
        }

        public InternalObjectReference(Guid id)
            : base(id, ObjectReferenceType.Internal)
        {
        }
    }
}
