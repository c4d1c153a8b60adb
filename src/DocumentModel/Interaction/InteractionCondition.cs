/*
 * Persistable interaction condition that holds no data of its own. Both text properties yield an
 * empty string, CommitObjectData and LoadObjectData write and read nothing, and TypeName gives the
 * fixed type key "Quaratia:InteractionCondition".
 */
using System;
using Quaratia.International;

namespace Quaratia.DocumentModel.Interaction
{
    internal class InteractionCondition : PersistableObject
    {
        /// <summary>
        /// Creates a new condition under the owning package object; the second constructor takes an
        /// existing id instead.
        /// </summary>
        public InteractionCondition(PackageObject owner) : base(owner)
        {
        }

        public InteractionCondition(PackageObject owner, System.Guid id) : base(owner, id)
        {
        }

        /// <summary>
        /// Virtual and empty here, so only an overriding type shows any text.
        /// </summary>
        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public virtual string Description
        {
            [System.Runtime.InteropServices.ComVisibleAttribute(true)]
            get
            {
                return "";
            }
        }
        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public virtual string EditorText
        {
            [System.Runtime.InteropServices.ComVisibleAttribute(true)]
            get
            {
                return "";
            }
        }

        /// <summary>
        /// There is no state to save, so nothing is written; LoadObjectData likewise reads nothing.
        /// </summary>
        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public override void CommitObjectData()
        {
            
        }

        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public override void LoadObjectData()
        {
            
        }

        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public override string TypeName
        {
            [System.Runtime.InteropServices.ComVisibleAttribute(true)]
            get { return "Quaratia:InteractionCondition"; }
        }
    }
}
