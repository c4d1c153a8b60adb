namespace Quaratia.DocumentModel.Saving
{
    using Quaratia.DocumentModel.Saving;
    using Quaratia.DocumentModel.Edit;
    using Quaratia.DocumentModel.Interaction;
    using Quaratia.DocumentModel.Objects;
using System.Runtime.InteropServices;

    /// <summary>
    /// Document change action enumeration.
    /// This enumeration is stable.  Do not change the indexes.
    /// </summary>
    public enum DocumentChangeAction
    {
        /// <summary>
        /// Document refresh.
        /// </summary>
        [ComVisible(true)]
        Refresh = 0,

        /// <summary>
        /// File loaded.
        /// </summary>
        [ComVisible(true)]
        FileLoad = 1
    }
}
