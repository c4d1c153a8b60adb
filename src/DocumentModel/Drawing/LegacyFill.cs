/*
 * Abstract base for the older fill kinds: subclasses supply IsSameAs and IsTransparent, and
 * IsDifferentFrom is the negation of IsSameAs, so the two always agree.
 */
using System;
using Quaratia.DocumentModel.Saving;

namespace Quaratia.DocumentModel.Drawing
{
    abstract class LegacyFill : PersistableObject
    {
        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public bool IsDifferentFrom(LegacyFill otherFill)
        {
            return !IsSameAs(otherFill);
        }

        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public abstract bool IsSameAs(LegacyFill otherFill);

        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public abstract bool IsTransparent
        {
            [System.Runtime.InteropServices.ComVisibleAttribute(true)]
            get;
        }

        /// <summary>
        /// The owner, and the id when one is given, go straight to the PersistableObject base.
        /// </summary>
        protected LegacyFill(PackageObject owner) : base(owner) { }
        protected LegacyFill(PackageObject owner, Guid id) : base(owner, id) { }
    }

}
