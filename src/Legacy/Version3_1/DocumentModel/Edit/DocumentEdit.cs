/*
 * Base type for document edits that can be committed, rolled back or expired. Each of the three
 * virtual methods only raises its matching event. Subclasses override them to do the actual work
 * and then call the base method, so that listeners are notified after the change has been made.
 */
using System;
using Quaratia.Legacy.Version3_1.DocumentModel.Saving;
using Quaratia.Legacy.Version3_1.Drawing;
using System.Runtime.InteropServices;

namespace Quaratia.Legacy.Version3_1.DocumentModel.Edit
{
    [Serializable]
    internal abstract class DocumentEdit
    {
        public event EventHandler Committed;
        protected virtual void OnCommitted(EventArgs e)
        {
            // With no subscribers the event field is null, so the null check prevents a
            // NullReferenceException.
            if (Committed != null)
            {
                Committed(this, e);
            }
        }
        public event EventHandler RolledBack;
        protected virtual void OnRolledBack(EventArgs e)
        {
            if (RolledBack != null)
            {
                RolledBack(this, e);
            }
        }
        public event EventHandler Expired;
        protected virtual void OnExpired(EventArgs e)
        {
            if (Expired != null)
            {
                Expired(this, e);
            }
        }

        /// <summary>
        /// Overrides should apply their change first and call this last, so Committed fires after
        /// the document has changed.
        /// </summary>
        [ComVisibleAttribute(true)]
        public virtual void Commit()
        {
            OnCommitted(EventArgs.Empty);
        }
        [ComVisibleAttribute(true)]
        public virtual void RollBack()
        {
            OnRolledBack(EventArgs.Empty);
        }
        [ComVisibleAttribute(true)]
        public virtual void Expire()
        {
            OnExpired(EventArgs.Empty);
        }

    }
}
