/*
 * Base for references to a persistable object, keyed by a Guid that is fixed at construction. A
 * reference is built either from a live object or from a bare id with no object. For a live object
 * it takes the package id if the object is a package and its unique identifier otherwise. The
 * Reset methods later point the reference at a new id or object without touching the key. The
 * explicit PackageId conversion, which ConvertTo also uses, turns any reference into a package id
 * and type name.
 */
using System;
using Quaratia.Platform.Drawing;

namespace Quaratia.DocumentModel.Saving
{
    /// <summary>
    /// Abstract base class for package and persistable object references. Not all object
    /// references can be saved, because the other object may not be saved when this
    /// object is being saved. The references can be re-connected later using
    /// PackageObject.ResolveReferences()
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(true)]
    [Serializable]
    public abstract class ObjectReference : Keyable
    {
        /// <summary>
        /// Readonly, so it is set only by a constructor, and ResetObjectReference leaves it alone.
        /// As a result KeyValue can differ from ReferredId after a reset.
        /// </summary>
        private readonly Guid _KeyValue;

        private ObjectReferenceType _Type;
        private PersistableObject _ReferredObject;
        private Guid _ReferredId;

        protected ObjectReference(PersistableObject obj, ObjectReferenceType type)
        {
            if (obj != null)
            {
                ReferredObject = obj;
                var pkg = obj as PackageObject;
                ReferredId = (pkg != null ? pkg.PackageId : obj.UniqueIdentifier);
                Type = type;
                _KeyValue = ReferredId;
            }
            else
            {
                // With a null object, Type keeps its default value and ReferredObject stays null,
                // so IsNull is true.
                ReferredId = Guid.Empty;
                _KeyValue = Guid.Empty;
            }
        }

        protected ObjectReference(Guid id, ObjectReferenceType type)
        {
            ReferredId = id;
            _KeyValue = id;
            Type = type;
        }

        // public properties
        [System.Runtime.InteropServices.ComVisible(true)]
        public override IComparable KeyValue
        {
            [System.Runtime.InteropServices.ComVisible(true)]
            get { return _KeyValue; }
        }

        [System.Runtime.InteropServices.ComVisible(true)]
        public ObjectReferenceType Type
        {
            [System.Runtime.InteropServices.ComVisible(true)]
            get { return _Type; }
            private set { _Type = value; }
        }

        [System.Runtime.InteropServices.ComVisible(true)]
        public virtual PersistableObject ReferredObject
        {
            [System.Runtime.InteropServices.ComVisible(true)]
            get { return _ReferredObject; }
            private set { _ReferredObject = value; }
        }

        [System.Runtime.InteropServices.ComVisible(true)]
        public Guid ReferredId
        {
            [System.Runtime.InteropServices.ComVisible(true)]
            get { return _ReferredId; }
            private set { _ReferredId = value; }
        }

        [System.Runtime.InteropServices.ComVisible(true)]
        public virtual bool IsNull
        {
            [System.Runtime.InteropServices.ComVisible(true)]
            get { return ReferredId == Guid.Empty; }
        }

        internal void ResetObjectReference(Guid newId)
        {
            ReferredId = newId;
        }

        internal void ResetObjectReference(PersistableObject obj)
        {
            ReferredObject = obj;
            // Passing null clears the id, so IsNull becomes true.
            ReferredId = obj == null ? Guid.Empty : obj.UniqueIdentifier;
        }

        [System.Runtime.InteropServices.ComVisible(true)]
        public override Saveable ConvertTo(Type type)
        {
            if (type == typeof (PackageId))
            {
                return (PackageId) this;
            }

            return base.ConvertTo(type);
        }

        [System.Runtime.InteropServices.ComVisible(true)]
        public static explicit operator PackageId(ObjectReference reference)
        {
            // A PackageReference supplies its own stored id and type name, which exist even when
            // no package is loaded. Any other reference needs a PackageObject, or the result is
            // Guid.Empty with an empty type name. A null reference throws at the ReferredObject
            // access.
            var packRef = reference as PackageReference;
            if (packRef != null)
            {
                return new PackageId(packRef.ReferredPackageId, packRef.ReferredPackageTypeName);
            }

            var pkg = reference.ReferredObject as PackageObject;
            return (pkg != null ? new PackageId(pkg.PackageId, pkg.TypeName) : new PackageId(Guid.Empty, ""));
        }
    }
}
