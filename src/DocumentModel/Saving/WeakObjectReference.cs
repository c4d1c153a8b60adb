using System;

namespace Quaratia.DocumentModel.Saving
{
    /// <summary>
    /// A reference that does not make the referred object part of what is saved with the referrer.
    /// </summary>
    internal class WeakObjectReference : ObjectReference
    {
        public WeakObjectReference(PersistableObject obj)
            : base(obj, ObjectReferenceType.Weak)
        {
        }

        public WeakObjectReference(Guid id)
            : base(id, ObjectReferenceType.Weak)
        {
        }
    }
}
