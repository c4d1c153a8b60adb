namespace Quaratia.DocumentModel
{
    using System.Runtime.InteropServices;


    /// <summary>
    /// Kinds of link from a Quaratia object to something outside its package. Values start at 1, so
    /// 0 is no member.
    /// </summary>
    public enum ObjectDependencyType
    {
        /// <summary>
        /// Indicates that a weak link exists between a Quaratia object and an object in another package.
        /// </summary>
        [ComVisible(true)]
        WeakPackage = 1,

        /// <summary>
        /// Indicates that a strong link exists between a Quaratia object and an object in another package.
        /// </summary>
        [ComVisible(true)]
        StrongPackage = 2,

        /// <summary>
        /// Indicates that a strong link exists between a Quaratia object and an external object.
        /// </summary>
        [ComVisible(true)]
        ExternalObject = 3
    }
}
