/*
 * Serializable values that sort and compare by the key exposed through KeyValue. Strings, numbers,
 * Guids and bools convert implicitly into a new Scalar. Keys of the same runtime type compare
 * directly, keys of different types compare by their type's position in a fixed list, and equality
 * and hashing go by the key alone.
 */
using System;

namespace Quaratia.DocumentModel.Saving
{
    /// <summary>
    /// Represents serializable values that can be ordered.
    /// </summary>
    public abstract class Keyable : Saveable, IComparable
    {
        #region Constructors

        protected Keyable()
        {
        }

        #endregion

        #region Conversion
        public abstract IComparable KeyValue
        {
            get;
        }

        public static implicit operator Keyable(double val)
        {
            return new Scalar(val);
        }

        public static implicit operator Keyable(float val)
        {
            return new Scalar(val);
        }

        public static implicit operator Keyable(string val)
        {
            return new Scalar(val);
        }

        public static implicit operator Keyable(int val)
        {
            return new Scalar(val);
        }

        public static implicit operator Keyable(long val)
        {
            return new Scalar(val);
        }

        public static implicit operator Keyable(Guid val)
        {
            return new Scalar(val);
        }

        public static implicit operator Keyable(bool val)
        {
            return new Scalar(val);
        }

        #endregion

        #region IComparable Members

        public int CompareTo(object obj)
        {
            // Anything that is not a Keyable, null included, makes this instance sort first.
            if (!(obj is Keyable))
                return -1;

            IComparable val1 = KeyValue;
            IComparable val2 = ((Keyable)obj).KeyValue;
            Type type1 = val1.GetType();
            Type type2 = val2.GetType();
            if (type1 == type2)
                return val1.CompareTo(val2);
            // A type missing from TYPE_ORDERING gets index -1 and sorts before every listed type.
            // Example: a string key (index 0) against an int key (index 3) gives 0.CompareTo(3) =
            // -1.
            var index1 = Array.IndexOf(TYPE_ORDERING, type1);
            var index2 = Array.IndexOf(TYPE_ORDERING, type2);
            return index1.CompareTo(index2);
        }

        public override bool Equals(object obj)
        {
            Keyable val = obj as Keyable;
            if (val != null)
                return val.KeyValue.Equals(this.KeyValue);
            else
                return false;
        }

        public override int GetHashCode()
        {
            return KeyValue.GetHashCode();
        }

        /// <summary>
        /// For keys of different types, the position in this array is their rank.
        /// </summary>
        private static readonly Type[] TYPE_ORDERING = { typeof(string), typeof(double), typeof(float), typeof(int), typeof(long), typeof(Guid), typeof(bool), 
            typeof(ObjectReference), typeof(InternalObjectReference), typeof(PackageReference) };

        #endregion
    }
}
