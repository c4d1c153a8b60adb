/*
 * Wraps CollectionBase so that each clear, insert and remove raises one event before the change
 * and one after it, through the protected hooks that CollectionBase calls around changes to its
 * inner list. The six handler fields are filled only by the custom event accessors and read by the
 * hooks, which skip any field that is still null. Dispose drops all subscribers, then disposes
 * each item that implements IDisposable and leaves the items in the collection.
 */
using System;
using System.Collections.Generic;
using System.Collections;

namespace Quaratia.Collections
{
    public class CollectionWithEvents : CollectionBase, IDisposable
    {
        #region Event Fields
        /// <summary>
        /// Each field stays null until a handler subscribes, and it turns null again when
        /// Delegate.Remove takes out the last handler, so every hook checks it first.
        /// </summary>
        private EventHandler _clearing;
        private EventHandler _cleared;
        private CollectionChangedEventHandler _inserting;
        private CollectionChangedEventHandler _inserted;
        private CollectionChangedEventHandler _removing;
        private CollectionChangedEventHandler _removed;
        #endregion


        #region IDisposable Members

        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public virtual void Dispose()
        {
            // Subscribers are dropped first; the items stay in the list, so a later Clear still
            // empties it but raises no events.
            _clearing = null;
            _cleared = null;
            _inserting = null;
            _inserted = null;
            _removing = null;
            _removed = null;
            // The as cast skips items that are not IDisposable; calling Dispose twice disposes the
            // same items again, because nothing is removed.
            foreach (Object obj in this)
            {
                IDisposable disposeMe = obj as IDisposable;
                if (disposeMe != null)
                    disposeMe.Dispose();
            }

            GC.SuppressFinalize(this);

        }

        #endregion

        /// <summary>
        /// CollectionBase calls this before it empties its list, and a handler that throws stops
        /// the clear; no Removing or Removed events are raised for the individual items.
        /// </summary>
        protected override void OnClear()
        {
            if (_clearing != null)
                _clearing(this, new EventArgs());
        }
        protected override void OnClearComplete()
        {
            if (_cleared != null)
                _cleared(this, new EventArgs());
        }
        /// <summary>
        /// Runs before the item goes in (for Add the index equals the current Count), so a handler
        /// that throws cancels the insert.
        /// </summary>
        protected override void OnInsert(int index, object val)
        {
            if (_inserting != null)
                _inserting(this, new CollectionChangedEventArgs(index, val));
        }
        protected override void OnInsertComplete(int index, object val)
        {
            if (_inserted != null)
                _inserted(this, new CollectionChangedEventArgs(index, val));
        }
        /// <summary>
        /// Gets the item's current position, e.g. removing the third item passes index 2.
        /// </summary>
        protected override void OnRemove(int index, object val)
        {
            if (_removing != null)
                _removing(this, new CollectionChangedEventArgs(index, val));
        }
        protected override void OnRemoveComplete(int index, object val)
        {
            if (_removed != null)
                _removed(this, new CollectionChangedEventArgs(index, val));
        }


        #region Custom Events

        /// <summary>
        /// The accessors keep handlers in the private fields; Combine appends, so a handler added
        /// twice runs twice, and Remove drops only its last occurrence. The other five events work
        /// the same way.
        /// </summary>
        public event EventHandler Clearing
        {
            [System.Runtime.InteropServices.ComVisibleAttribute(true)]
            add { _clearing = (EventHandler)System.Delegate.Combine(_clearing, value); }
            [System.Runtime.InteropServices.ComVisibleAttribute(true)]
            remove { _clearing = (EventHandler)System.Delegate.Remove(_clearing, value); }
        }

        public event EventHandler Cleared
        {
            [System.Runtime.InteropServices.ComVisibleAttribute(true)]
            add { _cleared = (EventHandler)System.Delegate.Combine(_cleared, value); }
            [System.Runtime.InteropServices.ComVisibleAttribute(true)]
            remove { _cleared = (EventHandler)System.Delegate.Remove(_cleared, value); }
        }

        public event CollectionChangedEventHandler Inserting
        {
            [System.Runtime.InteropServices.ComVisibleAttribute(true)]
            add { _inserting = (CollectionChangedEventHandler)System.Delegate.Combine(_inserting, value); }
            [System.Runtime.InteropServices.ComVisibleAttribute(true)]
            remove { _inserting = (CollectionChangedEventHandler)System.Delegate.Remove(_inserting, value); }
        }

        public event CollectionChangedEventHandler Inserted
        {
            [System.Runtime.InteropServices.ComVisibleAttribute(true)]
            add { _inserted = (CollectionChangedEventHandler)System.Delegate.Combine(_inserted, value); }
            [System.Runtime.InteropServices.ComVisibleAttribute(true)]
            remove { _inserted = (CollectionChangedEventHandler)System.Delegate.Remove(_inserted, value); }
        }

        public event CollectionChangedEventHandler Removing
        {
            [System.Runtime.InteropServices.ComVisibleAttribute(true)]
            add { _removing = (CollectionChangedEventHandler)System.Delegate.Combine(_removing, value); }
            [System.Runtime.InteropServices.ComVisibleAttribute(true)]
            remove { _removing = (CollectionChangedEventHandler)System.Delegate.Remove(_removing, value); }
        }

        public event CollectionChangedEventHandler Removed
        {
            [System.Runtime.InteropServices.ComVisibleAttribute(true)]
            add { _removed = (CollectionChangedEventHandler)System.Delegate.Combine(_removed, value); }
            [System.Runtime.InteropServices.ComVisibleAttribute(true)]
            remove { _removed = (CollectionChangedEventHandler)System.Delegate.Remove(_removed, value); }
        }
        #endregion
    }
}
