using System.Runtime.InteropServices;

namespace Quaratia.DocumentModel.Objects
{
    /// <summary>
    /// Edit types for a submenu.
    /// </summary>
    internal enum SubmenuEditType
    {
        /// <summary>
        /// Add submenu.
        /// </summary>
        [ComVisible(true)]
        AddSubmenu = 0,

        /// <summary>
        /// Delete submenu.
        /// </summary>
        [ComVisible(true)]
        DeleteSubmenu = 1
    }
}
