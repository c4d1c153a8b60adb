/*
 * A scope frame linked to an enclosing frame and to an OpenTag, with two separate Hashtables.
 * Private entries are reached only through this frame's own accessors, while local variables can
 * also be read from inner frames through GetValue. GetValue either jumps a fixed number of frames
 * outward or searches outward until some frame holds the key.
 */
using System.Collections;

namespace Quaratia.DocumentModel.StencilProcessor
{
    class Frame
    {
        readonly OpenTag _AssociatedTag;
        readonly Frame _Outer;
        /// <summary>
        /// GetValue never consults these entries.
        /// </summary>
        readonly Hashtable _Private = new Hashtable();
        readonly Hashtable _Variables = new Hashtable();

        public Frame(Frame outer, OpenTag tagRoot)
        {
            _Outer = outer;
            _AssociatedTag = tagRoot;
        }

        [System.Runtime.InteropServices.ComVisible(true)]
        public OpenTag AssociatedTag
        {
            get { return _AssociatedTag; }
        }

        [System.Runtime.InteropServices.ComVisible(true)]
        public void SetPrivate(string key, object value)
        {
            _Private[key] = value;
        }

        [System.Runtime.InteropServices.ComVisible(true)]
        public object GetPrivate(string key)
        {
            // The Hashtable indexer returns null for a missing key, so a missing key and a stored
            // null look the same.
            return _Private[key];
        }

        [System.Runtime.InteropServices.ComVisible(true)]
        public void SetLocal(string key, object value)
        {
            _Variables[key] = value;
        }

        [System.Runtime.InteropServices.ComVisible(true)]
        public object GetLocal(string key)
        {
            return _Variables[key];
        }

        [System.Runtime.InteropServices.ComVisible(true)]
        public object GetValue(string key, int walkBack)
        {            
            // walkBack counts frames outward: 0 reads this frame and 2 reads the outer frame's
            // outer frame. Going past the outermost frame returns null.
            if (walkBack == 0)
            {
                return GetLocal(key);
            }

            if(_Outer == null)
                return null;

            return _Outer.GetValue(key, walkBack - 1);
        }

        [System.Runtime.InteropServices.ComVisible(true)]
        public object GetValue(string key)
        {
            
            // ContainsKey is used so that a key stored with a null value stops the search here and
            // returns null, instead of reaching outer frames.
            if (_Variables.ContainsKey(key))
            {
                return GetLocal(key);
            }

            if(_Outer == null)
                return null;
            
            return _Outer.GetValue(key);
        }
    }
}
