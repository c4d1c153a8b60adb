/*
 * Persistable note type that stores no data of its own. Only its type identifier and its object
 * identity, taken from the constructors, take part in saving and loading, and both data hooks are
 * left empty.
 */
using System;
using Quaratia.DocumentModel.Saving;

namespace Quaratia.DocumentModel
{
    [System.Runtime.InteropServices.ComVisibleAttribute(true)]
    internal class PageFragmentNote : PersistableObject
    {
        public PageFragmentNote(PackageObject owner)
            : base(owner)
        {
        }

        public PageFragmentNote(PackageObject owner, Guid id)
            : base(owner, id)
        {
        }

        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public override string TypeName
        {
            [System.Runtime.InteropServices.ComVisibleAttribute(true)]
            get { return "Quaratia:PageFragmentNote"; }
        }

        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public override void CommitObjectData()
        {
        }

        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public override void LoadObjectData()
        {
        }
    }
}
