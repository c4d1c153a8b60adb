namespace Quaratia.DocumentModel
{
    using System.Runtime.InteropServices;

    /// <summary>
    /// Kind of content package: a page or a master.
    /// </summary>
    public enum PackageType
    {
        [ComVisible(true)]
        Page = 0,

        [ComVisible(true)]
        Master = 1
    }
}
