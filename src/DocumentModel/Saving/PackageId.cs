/*
 * Identifies a package by a Guid and a type name, and acts as a Keyable whose key is the Guid
 * given at construction. ResetPackageId can later change Value, but KeyValue keeps returning the
 * original Guid, so the key stays stable while the visible id changes.
 */
namespace Quaratia.DocumentModel.Saving
{
    using Quaratia;
    using Microsoft.FSharp.Core;
    using Microsoft.FSharp.Core.CompilerServices;
    using System;
    using System.Runtime.InteropServices;
    using System.Runtime.CompilerServices;

    public class PackageId : Keyable
    {
        private readonly System.Guid _KeyValue;
        private System.Guid _Value;
        private string _PackageTypeName;

        public PackageId(System.Guid id, string typeName)
        {
            this.Value = id;
            this._KeyValue = id;
            this.PackageTypeName = typeName;
        }

        [ComVisible(true)]
        public Guid Value
        {
            [ComVisible(true)]
            get
            {
                return this._Value;
            }
            private set
            {
                this._Value = value;
            }
        }

        [ComVisible(true)]
        public string PackageTypeName
        {
            [ComVisible(true)]
            get
            {
                return this._PackageTypeName;
            }
            private set
            {
                this._PackageTypeName = value;
            }
        }

        [ComVisible(true)]
        public override IComparable KeyValue
        {
            [ComVisible(true)]
            get
            {
                // Boxes the readonly Guid captured in the constructor, not _Value, so
                // ResetPackageId never alters the key.
                return (IComparable) this._KeyValue;
            }
        }

        [ComVisible(true)]
        public void ResetPackageId(Guid newId)
        {
            // Only Value changes; PackageTypeName and the key stay as constructed.
            this.Value = newId;
        }
    }
}
