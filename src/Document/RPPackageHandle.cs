/*
 * Value-type handle for a package Guid that compares and hashes by that Guid, so two handles made
 * from the same Guid are equal. Value is internal, so outside callers can create handles but
 * cannot read the id back.
 */
using System;
using System.Runtime.InteropServices;
using Quaratia.DocumentModel;

namespace Quaratia.Document
{
    public struct RPPackageHandle
    {
        public RPPackageHandle(Guid val)
        {
            _Value = val;
        }

        Guid _Value;
        internal Guid Value { get { return _Value; } }

        public override bool Equals(object obj)
        {
            // Any object that is not a handle, null included, compares unequal.
            if (obj is RPPackageHandle)
            {
                var h = (RPPackageHandle) obj;
                return h.Value == Value;
            }
            return false;
        }

        public override int GetHashCode()
        {
            return Value.GetHashCode();
        }

        /// <summary>
        /// Both operators go through Equals, so they agree with it in every case.
        /// </summary>
        public static bool operator ==(RPPackageHandle rph1, RPPackageHandle rph2)
        {
            return rph1.Equals(rph2);
        }
        public static bool operator !=(RPPackageHandle rph1, RPPackageHandle rph2)
        {
            return !rph1.Equals(rph2);
        }

    }
}
