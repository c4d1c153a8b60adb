/*
 * Base for saving containers, supplying conversions between Scalar and primitive values. Each
 * implicit operator wraps a double, float, string, int, long, Guid or bool in a new Scalar, so
 * such values can be passed wherever a Saveable is expected. Each explicit operator casts its
 * argument to Scalar and converts the Scalar's Value to the requested type. ConvertTo is the
 * virtual hook for converting between container types, and subclasses override it to add their own
 * targets.
 */
using System;

using Quaratia.Platform.Drawing;

namespace Quaratia.DocumentModel.Saving
{
    /// <summary>
    /// Base class from which all saving container objects are derived. Defines the
    /// implicit and explicit cast operators between saving container types.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(true)]
    [Serializable]
    public abstract class Saveable
    {
        [System.Runtime.InteropServices.ComVisible(true)]
        public static implicit operator Saveable(double val)
        {
            return new Scalar(val);
        }

        [System.Runtime.InteropServices.ComVisible(true)]
        public static implicit operator Saveable(float val)
        {
            return new Scalar(val);
        }

        [System.Runtime.InteropServices.ComVisible(true)]
        public static implicit operator Saveable(string val)
        {
            return new Scalar(val);
        }

        [System.Runtime.InteropServices.ComVisible(true)]
        public static implicit operator Saveable(int val)
        {
            return new Scalar(val);
        }

        [System.Runtime.InteropServices.ComVisible(true)]
        public static implicit operator Saveable(long val)
        {
            return new Scalar(val);
        }

        [System.Runtime.InteropServices.ComVisible(true)]
        public static implicit operator Saveable(Guid val)
        {
            return new Scalar(val);
        }

        [System.Runtime.InteropServices.ComVisible(true)]
        public static implicit operator Saveable(bool val)
        {
            return new Scalar(val);
        }

        [System.Runtime.InteropServices.ComVisible(true)]
        public static explicit operator double(Saveable s)
        {
            // This throws InvalidCastException when the argument is not a Scalar and
            // NullReferenceException when it is null. The same holds for each explicit operator
            // except the string one.
            return (double) ((Scalar) s).Value;
        }

        [System.Runtime.InteropServices.ComVisible(true)]
        public static explicit operator float(Saveable s)
        {
            return (float) ((Scalar) s).Value;
        }

        [System.Runtime.InteropServices.ComVisible(true)]
        public static explicit operator string(Saveable s)
        {
            // A null Saveable becomes a null string rather than throwing.
            return (s != null ? (string) ((Scalar) s).Value : null);
        }

        [System.Runtime.InteropServices.ComVisible(true)]
        public static explicit operator int(Saveable s)
        {
            return (int) ((Scalar) s).Value;
        }

        [System.Runtime.InteropServices.ComVisible(true)]
        public static explicit operator long(Saveable s)
        {
            return (long) ((Scalar) s).Value;
        }

        [System.Runtime.InteropServices.ComVisible(true)]
        public static explicit operator Guid(Saveable s)
        {
            return (Guid) ((Scalar) s).Value;
        }

        [System.Runtime.InteropServices.ComVisible(true)]
        public static explicit operator bool(Saveable s)
        {
            return (bool) ((Scalar) s).Value;
        }

        [System.Runtime.InteropServices.ComVisible(true)]
        public virtual Saveable ConvertTo(Type type)
        {
            // Only the object's exact runtime type returns it unchanged. Any other type throws,
            // including a base type such as Saveable itself.
            if (type == GetType())
                return this;
            throw new InvalidCastException("Cannot convert saveable");
        }
    }
}
