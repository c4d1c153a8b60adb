/*
 * Persistable container that saves a set of other persistable objects as references, under the
 * "saved" ordered list. SaveObjects must be assigned before CommitObjectData, which enumerates it.
 * LoadObjectData replaces it with a new list of the referred objects, in the order they were
 * stored.
 */
using System.Collections.Generic;
using Quaratia.DocumentModel.Saving;

namespace Quaratia.DocumentModel
{
    [System.Runtime.InteropServices.ComVisibleAttribute(true)]
    internal class ObjectSavingBag : PersistableObject
    {
        /// <summary>
        /// Holds whatever sequence the caller assigns. A lazy sequence is enumerated again on each
        /// save.
        /// </summary>
        private IEnumerable<PersistableObject> _SaveObjects;

        public ObjectSavingBag(PackageObject owner)
            : base(owner)
        {
        }

        public ObjectSavingBag(PackageObject owner, System.Guid id)
            : base(owner, id)
        {
        }

        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public override string TypeName
        {
            [System.Runtime.InteropServices.ComVisibleAttribute(true)]
            get { return "Quaratia:ObjectSavingBag"; }
        }

        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public IEnumerable<PersistableObject> SaveObjects
        {
            [System.Runtime.InteropServices.ComVisibleAttribute(true)]
            get { return _SaveObjects; }
            [System.Runtime.InteropServices.ComVisibleAttribute(true)]
            set { _SaveObjects = value; }
        }
        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public override void CommitObjectData()
        {
            // The list is attached to the context first and then filled, one internal reference
            // for each object.
            OrderedList savedList = new OrderedList();
            AssociatedContext.SaveEntry("saved", savedList);

            // A null SaveObjects makes this foreach throw NullReferenceException.
            foreach (PersistableObject persistableObject in _SaveObjects)
                savedList.SaveEntry(new InternalObjectReference(persistableObject));
        }

        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public override void LoadObjectData()
        {
            List<PersistableObject> saveObjects = new List<PersistableObject>();

            OrderedList savedList = (OrderedList)AssociatedContext.GetEntry("saved");
            // Each stored entry is cast to InternalObjectReference by the foreach, so an entry of
            // any other type throws InvalidCastException.
            foreach (InternalObjectReference objectReference in savedList)
                saveObjects.Add(objectReference.ReferredObject);

            _SaveObjects = saveObjects;
        }
    }
}
