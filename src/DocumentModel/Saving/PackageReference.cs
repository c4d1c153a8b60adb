/*
 * Reference to a package that keeps its own package object, id and type name alongside the fields
 * of the ObjectReference base. It is built either from a live package or from an id and a type
 * name alone. In the id-only case, ReferredObject and ReferredPackage stay null until
 * ResetPackageReference supplies a package. ReferredObject, KeyValue and IsNull are overridden to
 * read this class's fields rather than the base ones.
 */
using System;
using Quaratia.Platform.Drawing;

namespace Quaratia.DocumentModel.Saving
{
    /// <summary>
    /// Reference to a package, held by the package itself or by its id and type name.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(true)]
    [Serializable]
    public class PackageReference : ObjectReference
    {
        private PackageObject _ReferredPackage;
        private Guid _ReferredPackageId;
        private string _ReferredPackageTypeName;
        /// <summary>
        /// Holds the same value as the base key and is set only by the constructors. Neither Reset
        /// method changes it.
        /// </summary>
        private Guid _KeyValue;

        public PackageReference(PackageObject pkg)
            : base(pkg, ObjectReferenceType.Package)
        {
            if (pkg == null)
            {
                _ReferredPackage = null;
                _ReferredPackageId = Guid.Empty;
                _KeyValue = Guid.Empty;
                _ReferredPackageTypeName = null;
            }
            else
            {
                _ReferredPackage = pkg;
                _ReferredPackageId = pkg.PackageId;
                _ReferredPackageTypeName = pkg.TypeName;
                _KeyValue = _ReferredPackageId;
            }
        }

        public PackageReference(Guid packageId, string pkgTypeName)
            : base(packageId, ObjectReferenceType.Package)
        {
            _ReferredPackageId = packageId;
            // The type name is kept even without a package, so the explicit PackageId conversion
            // can still report it.
            _ReferredPackageTypeName = pkgTypeName;
            _KeyValue = packageId;
        }

        [System.Runtime.InteropServices.ComVisible(true)]
        public void ResetPackageReference(Guid newId)
        {
            // Only this class's id changes here. The base ReferredId and the key keep their
            // earlier values.
            _ReferredPackageId = newId;
        }

        [System.Runtime.InteropServices.ComVisible(true)]
        public void ResetPackageReference(PackageObject pkg)
        {
            _ReferredPackage = pkg;
            // A null package clears the held object but keeps the previous id, so IsNull does not
            // change.
            if (pkg != null)
            {
                _ReferredPackageId = pkg.PackageId;
            }
        }

        [System.Runtime.InteropServices.ComVisible(true)]
        public override IComparable KeyValue
        {
            [System.Runtime.InteropServices.ComVisible(true)]
            get { return _KeyValue; }
        }

        [System.Runtime.InteropServices.ComVisible(true)]
        public PackageObject ReferredPackage
        {
            [System.Runtime.InteropServices.ComVisible(true)]
            get { return _ReferredPackage; }
        }

        [System.Runtime.InteropServices.ComVisible(true)]
        public override PersistableObject ReferredObject
        {
            [System.Runtime.InteropServices.ComVisible(true)]
            get { return _ReferredPackage; }
        }

        [System.Runtime.InteropServices.ComVisible(true)]
        public Guid ReferredPackageId
        {
            [System.Runtime.InteropServices.ComVisible(true)]
            get { return _ReferredPackageId; }
        }

        [System.Runtime.InteropServices.ComVisible(true)]
        public string ReferredPackageTypeName
        {
            [System.Runtime.InteropServices.ComVisible(true)]
            get { return _ReferredPackageTypeName; }
        }

        [System.Runtime.InteropServices.ComVisible(true)]
        public override bool IsNull
        {
            // Reads this class's id, which ResetPackageReference updates, rather than the base
            // ReferredId.
            [System.Runtime.InteropServices.ComVisible(true)]
            get { return _ReferredPackageId == Guid.Empty; }
        }
    }
}
