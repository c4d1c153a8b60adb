/*
 * Defines an exception that carries a message and a settable integer ErrorCode, assigned after
 * construction.
 */
using System;


namespace Quaratia.Platform.Storage.RevisionTracking
{
    internal class RevisionTrackingException : Exception
    {
        public int ErrorCode { get; set; }

        public RevisionTrackingException(string message) : base(message)
        {
        }
    }
}
