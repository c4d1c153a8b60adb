/*
 * Base wrapper for a package in the public document API. It exposes the package id and name from
 * the wrapped PackageObject and releases that object when disposed. Subclasses use
 * ShouldCleanupWrappedObject to decide whether disposal reaches the wrapped object.
 */
using System;
using Quaratia.Platform.Drawing;
using Quaratia.DocumentModel;
using Quaratia.Document.Utils;
using Quaratia.Document.Widgets;

namespace Quaratia.Document
{
    public abstract class RPPackage : RPObject, IDisposable
    {
        private RPDocument _Document;
        internal RPPackage(PackageObject pkg, RPDocument doc)
            : base(pkg)
        { _Document = doc; }

        internal RPDocument Document
        {
            get {return _Document; }
        }

        public RPPackageHandle PackageHandle
        {get {
                PackageObject obj = this.GetObjectTypedAs<PackageObject>();
                return new RPPackageHandle(obj.PackageId);
        }}

        public string PackageName
        {get {
            PackageObject obj = this.GetObjectTypedAs<PackageObject>();
            return obj.Name;
        }}

        virtual protected bool ShouldCleanupWrappedObject
        {get {return true; }}

        /// <summary>
        /// Finalization is suppressed first so the finalizer does not repeat this work. The null
        /// check covers a wrapped object that is not a PackageObject, because GetObjectTypedAs
        /// returns null in that case.
        /// </summary>
        public virtual void Dispose()
        {
            GC.SuppressFinalize(this);
            PackageObject obj = this.GetObjectTypedAs<PackageObject>();
            if (obj != null && ShouldCleanupWrappedObject)
                obj.Dispose();
        }

        ~RPPackage()
        {
            Dispose();
        }
    }
}
