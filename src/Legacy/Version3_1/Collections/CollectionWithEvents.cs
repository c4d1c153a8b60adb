/*
 * Raises an event before and after each clear, insert and remove by overriding the hooks that
 * CollectionBase calls around those operations. The -ing events fire before the list changes and
 * the -ed events fire after it. Insert and remove events carry the item's index and value in a new
 * CollectionChangedEventArgs. Each hook raises its event only when a handler is attached, since an
 * event with no handlers is null.
 */
namespace Quaratia.Legacy.Version3_1.Collections
{
    using System;
    using System.Collections;
    using Quaratia.Collections;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    internal class CollectionWithEvents : CollectionBase
    {
        public event EventHandler Clearing;
        public event EventHandler Cleared;
        public event CollectionChangedEventHandler Inserting;
        public event CollectionChangedEventHandler Inserted;
        public event CollectionChangedEventHandler Removing;
        public event CollectionChangedEventHandler Removed;

        public CollectionWithEvents()
        {
        }

        protected override void OnClear()
        {
            // Clearing handlers still see the items, while Cleared handlers see an empty list.
            if (this.Clearing != null)
            {
                this.Clearing(this, new EventArgs());
            }
        }

        protected override void OnClearComplete()
        {
            if (this.Cleared != null)
            {
                this.Cleared(this, new EventArgs());
            }
        }

        protected override void OnInsert(int index, object val)
        {
            // Runs before the item is stored, so an exception thrown by a handler stops the
            // insert.
            if (this.Inserting != null)
            {
                this.Inserting(this, new CollectionChangedEventArgs(index, val));
            }
        }

        protected override void OnInsertComplete(int index, object val)
        {
            if (this.Inserted != null)
            {
                this.Inserted(this, new CollectionChangedEventArgs(index, val));
            }
        }

        protected override void OnRemove(int index, object val)
        {
            // The item is still at index here, and an exception from a handler stops the removal.
            if (this.Removing != null)
            {
                this.Removing(this, new CollectionChangedEventArgs(index, val));
            }
        }

        protected override void OnRemoveComplete(int index, object val)
        {
            if (this.Removed != null)
            {
                this.Removed(this, new CollectionChangedEventArgs(index, val));
            }
        }
    }
}
