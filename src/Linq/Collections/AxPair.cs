using System.Collections.Generic;

namespace Quaratia.Linq.Collections
{
    /// <summary>
    /// Two values held together. Pairs are equal when both their values are equal, so a new pair
    /// finds an equal one in a list.
    /// </summary>
    public class AxPair<TFirst, TSecond>
    {
        public AxPair()
        {
        }

        public AxPair(TFirst first, TSecond second)
        {
            First = first;
            Second = second;
        }

        public TFirst First { get; set; }

        public TSecond Second { get; set; }

        public override bool Equals(object obj)
        {
            AxPair<TFirst, TSecond> other = obj as AxPair<TFirst, TSecond>;
            return other != null
                && EqualityComparer<TFirst>.Default.Equals(First, other.First)
                && EqualityComparer<TSecond>.Default.Equals(Second, other.Second);
        }

        public override int GetHashCode()
        {
            return EqualityComparer<TFirst>.Default.GetHashCode(First) * 31
                + EqualityComparer<TSecond>.Default.GetHashCode(Second);
        }
    }
}
