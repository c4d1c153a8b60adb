/*
 * Immutable event data that pairs an integer index with an object value, both fixed at
 * construction and exposed read-only.
 */
using System;

namespace Quaratia.Collections
{
    public class CollectionChangedEventArgs
    {
        public CollectionChangedEventArgs(int index, object val)
        {
            m_Index = index; m_Value = val;
        }

        public int Index
        {
            get { return m_Index; }
        }
        public object Value
        {
            get { return m_Value; }
        }

        private int m_Index;
        private object m_Value;
    }
}
