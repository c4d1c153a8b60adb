// Stand-in for the PowerCollections library (Wintellect.PowerCollections), with only the members the project calls.
using System.Collections.Generic;

namespace Wintellect.PowerCollections
{
    /// <summary>
    /// Two values held together. Equality and hash code cover both, so a Pair can key a dictionary.
    /// </summary>
    public struct Pair<TFirst, TSecond>
    {
        public TFirst First;
        public TSecond Second;

        public Pair(TFirst first, TSecond second)
        {
            First = first;
            Second = second;
        }

        public override bool Equals(object obj)
        {
            if (!(obj is Pair<TFirst, TSecond>))
            {
                return false;
            }
            Pair<TFirst, TSecond> other = (Pair<TFirst, TSecond>)obj;
            return EqualityComparer<TFirst>.Default.Equals(First, other.First)
                && EqualityComparer<TSecond>.Default.Equals(Second, other.Second);
        }

        public override int GetHashCode()
        {
            return EqualityComparer<TFirst>.Default.GetHashCode(First) * 31
                + EqualityComparer<TSecond>.Default.GetHashCode(Second);
        }
    }
}
