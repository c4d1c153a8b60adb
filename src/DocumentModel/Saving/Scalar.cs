/*
 * Wraps one value of one of seven kinds (string, int, long, float, double, Guid, bool) with a
 * ScalarType tag, so it can act as a Keyable key. Values come in through the typed constructors,
 * the object constructor that tests the runtime type, or the implicit conversions. They leave
 * through explicit casts that unbox Value directly. CanBeScalar lets callers check a type or
 * object first, because the object constructor throws for anything outside the seven kinds.
 */
namespace Quaratia.DocumentModel.Saving
{
    using System;
    using System.Runtime.InteropServices;

    internal class Scalar : Keyable
    {
        private ScalarType type;

        private object val;

        /// <summary>
        /// Shared by the typed constructors: it stores the tag and value as given, without checking
        /// that they agree.
        /// </summary>
        private Scalar(ScalarType type, object value)
        {
            this.Type = type;
            this.Value = value;
        }

        public Scalar(int val)
            : this(ScalarType.Integer, val)
        {
        }

        public Scalar(long val)
            : this(ScalarType.Long, val)
        {
        }

        public Scalar(float val)
            : this(ScalarType.Single, val)
        {
        }

        public Scalar(double val)
            : this(ScalarType.Double, val)
        {
        }

        public Scalar(Guid val)
            : this(ScalarType.Guid, val)
        {
        }

        public Scalar(bool val)
            : this(ScalarType.Boolean, val)
        {
        }

        /// <summary>
        /// Picks the tag from the runtime type of the boxed value. Types must match exactly, so a
        /// boxed short or decimal reaches the final else and throws. A null value fails every test
        /// and throws too.
        /// </summary>
        public Scalar(object val)
        {
            if (val is string)
            {
                this.Type = ScalarType.String;
            }
            else if (val is int)
            {
                this.Type = ScalarType.Integer;
            }
            else if (val is long)
            {
                this.Type = ScalarType.Long;
            }
            else if (val is float)
            {
                this.Type = ScalarType.Single;
            }
            else if (val is double)
            {
                this.Type = ScalarType.Double;
            }
            else if (val is Guid)
            {
                this.Type = ScalarType.Guid;
            }
            else
            {
                if (!(val is bool))
                {
                    throw new Exception("Unrecognized scalar type");
                }

                this.Type = ScalarType.Boolean;
            }

            this.Value = val;
        }

        /// <summary>
        /// String has no typed constructor, so this goes through the object constructor. A null
        /// string therefore throws "Unrecognized scalar type".
        /// </summary>
        [ComVisible(true)]
        public static implicit operator Scalar(string val)
        {
            return new Scalar(val);
        }

        [ComVisible(true)]
        public static implicit operator Scalar(int val)
        {
            return new Scalar(val);
        }

        [ComVisible(true)]
        public static implicit operator Scalar(long val)
        {
            return new Scalar(val);
        }

        [ComVisible(true)]
        public static implicit operator Scalar(float val)
        {
            return new Scalar(val);
        }

        [ComVisible(true)]
        public static implicit operator Scalar(double val)
        {
            return new Scalar(val);
        }

        [ComVisible(true)]
        public static implicit operator Scalar(Guid val)
        {
            return new Scalar(val);
        }

        [ComVisible(true)]
        public static implicit operator Scalar(bool val)
        {
            return new Scalar(val);
        }

        /// <summary>
        /// Each explicit cast unboxes or casts Value to exactly the requested type. For example,
        /// asking for long from a Scalar built from int 5 throws InvalidCastException rather than
        /// widening.
        /// </summary>
        [ComVisible(true)]
        public static explicit operator string(Scalar val)
        {
            return (string)val.Value;
        }

        [ComVisible(true)]
        public static explicit operator int(Scalar val)
        {
            return (int)val.Value;
        }

        [ComVisible(true)]
        public static explicit operator long(Scalar val)
        {
            return (long)val.Value;
        }

        [ComVisible(true)]
        public static explicit operator float(Scalar val)
        {
            return (float)val.Value;
        }

        [ComVisible(true)]
        public static explicit operator double(Scalar val)
        {
            return (double)val.Value;
        }

        [ComVisible(true)]
        public static explicit operator Guid(Scalar val)
        {
            return (Guid)val.Value;
        }

        [ComVisible(true)]
        public static explicit operator bool(Scalar val)
        {
            return (bool)val.Value;
        }

        [ComVisible(true)]
        public override IComparable KeyValue
        {
            [ComVisible(true)]
            get
            {
                // All seven accepted kinds implement IComparable, so this cast succeeds for any
                // constructed Scalar. Comparing keys of different kinds, such as int 1 against
                // long 1, is rejected by those types' CompareTo.
                return (IComparable)this.Value;
            }
        }

        [ComVisible(true)]
        public object Value
        {
            [ComVisible(true)]
            get
            {
                return this.val;
            }

            // Private setters keep the value and its tag fixed after construction, so Type keeps
            // describing Value.
            private set
            {
                this.val = value;
            }
        }

        [ComVisible(true)]
        public ScalarType Type
        {
            [ComVisible(true)]
            get
            {
                return this.type;
            }

            private set
            {
                this.type = value;
            }
        }

        [ComVisible(true)]
        public override string ToString()
        {
            // Uses the value's own formatting, so float and double text follows the current
            // culture.
            return this.Value.ToString();
        }

        [ComVisible(true)]
        public static bool CanBeScalar(Type type)
        {
            // Must list the same seven types that the object constructor accepts; a type accepted
            // here but not there would pass this check and still throw.
            return type == typeof(bool) ||
                type == typeof(string) ||
                type == typeof(float) ||
                type == typeof(long) ||
                type == typeof(int) ||
                type == typeof(double) ||
                type == typeof(Guid);
        }

        [ComVisible(true)]
        public static bool CanBeScalar(object obj)
        {
            // Uses the exact runtime type, so a null obj throws from GetType instead of returning
            // false.
            return Scalar.CanBeScalar(obj.GetType());
        }
    }
}
