namespace Quaratia.DocumentModel.Saving
{
    using System.Runtime.InteropServices;

    /// <summary>
    /// Internal is 0, so an unset reference type reads as Internal; Weak and Package point outside.
    /// </summary>
    public enum ObjectReferenceType
    {
        /// <summary>
        /// Internal reference.
        /// </summary>
        [ComVisible(true)]
        Internal = 0,

        /// <summary>
        /// Weak reference to an external project node.
        /// </summary>
        [ComVisible(true)]
        Weak = 1,

        /// <summary>
        /// External reference managed by the package system.
        /// </summary>
        [ComVisible(true)]
        Package = 2
    }
}
