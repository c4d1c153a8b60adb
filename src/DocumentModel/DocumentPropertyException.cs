/*
 * A serializable subclass of Exception that adds nothing of its own; its three constructors pass
 * an optional message and inner exception straight to the base.
 */
using System;

namespace Quaratia.DocumentModel
{
    [System.Runtime.InteropServices.ComVisible(true)]
    [Serializable]
    internal class DocumentPropertyException : Exception
    {
        public DocumentPropertyException()
        {
        }

        public DocumentPropertyException(string message)
            : base(message)
        {
        }

        public DocumentPropertyException(string message, Exception inner)
            : base(message, inner)
        {
        }
    }
}
