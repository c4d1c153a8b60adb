/*
 * Wraps a Guid so handles compare by value: Equals, GetHashCode and == all defer to it. Two
 * handles built from the same Guid are equal and hash alike.
 */
using System;

using Quaratia.DocumentModel;
using Quaratia.Document.Widgets;
using Quaratia.Platform;

namespace Quaratia.Document
{
    public class RPObjectHandle
    {
        private Guid _Value;

        internal RPObjectHandle(Guid val)
        {
            _Value = val;
        }

        internal Guid Value
        {
            get
            {
                return _Value;
            }
        }

        public override bool Equals(object obj)
        {
            // The is check also accepts subclasses of RPObjectHandle, and it is false for null.
            if (obj is RPObjectHandle)
            {
                return ((RPObjectHandle)obj).Value == Value;
            }
            else
            {
                return false;
            }
        }

        public override int GetHashCode()
        {
            return Value.GetHashCode();
        }

        public static bool operator ==(RPObjectHandle rph1, RPObjectHandle rph2)
        {
            // Two nulls are equal. A null on the left is unequal to any handle, and a null on the
            // right fails Equals.
            return ReferenceEquals(rph1, null) ? ReferenceEquals(rph2, null) : rph1.Equals(rph2);
        }

        public static bool operator !=(RPObjectHandle rph1, RPObjectHandle rph2)
        {
            return !(rph1 == rph2);
        }
    }
}
