/*
 * Holds a reference to another object by its Guid, optionally together with an
 * ExternalObjectHandle and an associated DocumentFile. Each constructor fills the id from a
 * different source: given directly, from the object's UniqueIdentifier, or from the handle's
 * ObjectId.
 */
using System;
using System.Runtime.InteropServices;

namespace Quaratia.DocumentModel.Saving
{
    internal class ExternalObjectReference : Saveable
    {
        private DocumentFile _AssociatedFile = null;
        private Guid _ObjectId;
        private ExternalObjectHandle _Handle;

        /// <summary>
        /// Only the id is set here, so Handle stays null until SetHandle is called.
        /// </summary>
        public ExternalObjectReference(Guid objId)
        {
            _ObjectId = objId;
        }

        public ExternalObjectReference(PersistableObject obj)
        {
            _Handle = new ExternalObjectHandle(obj);
            _ObjectId = obj.UniqueIdentifier;
        }

        public ExternalObjectReference(ExternalObjectHandle handle)
        {
            _Handle = handle;
            _ObjectId = handle.ObjectId;
        }

        [ComVisibleAttribute(true)]
        public Guid ObjectId
        {
            [ComVisibleAttribute(true)]
            get
            {
                return _ObjectId;
            }
        }

        /// <summary>
        /// Only the stored id changes; any handle already held is left untouched and is not updated
        /// to the new id.
        /// </summary>
        internal void ResetObjectId(Guid newId)
        {
            _ObjectId = newId;
        }

        [ComVisibleAttribute(true)]
        public void SetAssociatedFile(DocumentFile file)
        {
            _AssociatedFile = file;
        }

        [ComVisibleAttribute(true)]
        public ExternalObjectHandle Handle { [ComVisibleAttribute(true)] get { return _Handle; } }

        internal void SetHandle(ExternalObjectHandle handle)
        {
            _Handle = handle;
        }
    }
}
