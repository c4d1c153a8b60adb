using System.Runtime.InteropServices;

namespace Quaratia.DocumentModel
{
    /// <summary>
    /// Edit kinds for the master tree map; SetMode is the only one.
    /// </summary>
    internal enum MasterTreeMapEditType
    {
        /// <summary>
        /// New master mode.
        /// </summary>
        [ComVisible(true)]
        SetMode = 0

    }
}
