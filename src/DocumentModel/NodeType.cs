using System;
using System.Runtime.InteropServices;

namespace Quaratia.DocumentModel
{
    /// <summary>
    /// Node Type Enumeration
    /// </summary>
    internal enum NodeType
    {
        /// <summary>
        /// Page
        /// </summary>
        [ComVisible(true)]
        Page = 0,

        /// <summary>
        /// Master
        /// </summary>
        [ComVisible(true)]
        Master = 1,

        /// <summary>
        /// Folder
        /// </summary>
        [ComVisible(true)]
        Folder = 2
    }
}
