namespace Quaratia.DocumentModel.Saving.Packaging
{
    using System.Runtime.InteropServices;

    /// <summary>
    /// Indicates the manner in which a file is to be accessed.
    /// </summary>
    public enum PackageStoreAccessMode
    {
        /// <summary>
        /// Indicates that the file should be opened in read-only mode.
        /// </summary>
        [ComVisible(true)]
        Read = 0,

        /// <summary>
        /// Indicates that the file should be opened in write-only mode.
        /// </summary>
        [ComVisible(true)]
        Write = 1,

        /// <summary>
        /// Indicates that the file should be opened in read-write mode.
        /// </summary>
        [ComVisible(true)]
        ReadWrite = 2
    }
}
