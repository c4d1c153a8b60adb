/*
 * A package object with the type name "Quaratia:ClipboardData". The parameterless constructor
 * passes a null document to the base class, and commit and load do nothing beyond the base
 * behaviour.
 */
using System;
using System.Runtime.InteropServices;
using Quaratia.Linq;

namespace Quaratia.DocumentModel.Saving
{
    class ClipboardData : PackageObject
    {
        public ClipboardData() : base((PersistableDocument)null) { }
        public ClipboardData(Guid id, Guid packageId) : base(id, packageId) { }

        [ComVisible(true)]
        public override string TypeName
        {
            [ComVisible(true)]
            get { return "Quaratia:ClipboardData"; }
        }

        [ComVisible(true)]
        public override void CommitObjectData()
        {
            base.CommitObjectData();
        }

        [ComVisible(true)]
        public override void LoadObjectData()
        {
            base.LoadObjectData();
        }
    }
}
