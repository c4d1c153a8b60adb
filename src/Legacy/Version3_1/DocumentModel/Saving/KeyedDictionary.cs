/*
 * Maps keys to saved values in a Hashtable and exposes the operations to COM. Each string overload
 * wraps the string in a new Scalar built with the inherited DocumentContext, then hands off to the
 * Keyable or Scalar overload, so all paths reach one table.
 */
using System.Runtime.InteropServices;
using System.Collections;

namespace Quaratia.Legacy.Version3_1.DocumentModel.Saving
{
    class KeyedDictionary
        : Saveable
    {
        private System.Collections.Hashtable _publicDictionary = new Hashtable();

        public KeyedDictionary(DocumentPersistenceContext ctx)
            : base(ctx)
        {
        }

        [ComVisible(true)]
        public virtual void SaveEntry(Keyable key, Saveable val)
        {
            // The indexer replaces any value already stored under an equal key instead of throwing
            // as Hashtable.Add would.
            _publicDictionary[key] = val;
        }

        [ComVisible(true)]
        public virtual void SaveEntry(string key, Saveable val)
        {
            SaveEntry(new Scalar(key, DocumentContext), val);
        }

        [ComVisible(true)]
        public virtual void SaveEntry(string key, string val)
        {
            SaveEntry(new Scalar(key, DocumentContext), new Scalar(val, DocumentContext));
        }

        [ComVisible(true)]
        public void WriteTable()
        {
            foreach (Scalar key in this._publicDictionary.Keys)
            {
            }
        }

        [ComVisible(true)]
        public virtual Saveable GetEntry(Keyable key)
        {
            // A missing key yields null, which the cast passes through, so callers get null rather
            // than an exception.
            return (Saveable) _publicDictionary[key];
        }

        [ComVisible(true)]
        public virtual Saveable GetEntry(string key)
        {
            // The fresh Scalar matches a stored entry only as far as Scalar's equality and hashing
            // allow.
            return GetEntry(new Scalar(key, DocumentContext));
        }

        [ComVisible(true)]
        public virtual bool ContainsKey(string key)
        {
            return ContainsKey(new Scalar(key, DocumentContext));
        }

        [ComVisible(true)]
        public virtual bool ContainsKey(Scalar key)
        {
            return _publicDictionary.ContainsKey(key);
        }


        [ComVisible(true)]
        public virtual void RemoveEntry(Saveable key)
        {
            _publicDictionary.Remove(key);
        }

        [ComVisible(true)]
        public virtual Keyable[] Keys
        {
            get
            {
                var ret = new Keyable[_publicDictionary.Count];
                int index = 0;

                // Keys come in Hashtable enumeration order, not insertion order.
                foreach (Keyable key in _publicDictionary.Keys)
                {
                    ret[index++] = key;
                }

                return ret;
            }
        }

        [ComVisible(true)]
        public virtual int Count
        {
            get
            {
                return _publicDictionary.Count;
            }
        }
    }
}
