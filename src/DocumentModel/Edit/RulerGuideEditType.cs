namespace Quaratia.DocumentModel.Edit
{
    using System.Runtime.InteropServices;

    /// <summary>
    /// Types of edits to guides.
    /// </summary>
    internal enum RulerGuideEditType
    {
        /// <summary>
        /// Adds a new guide.
        /// </summary>
        [ComVisible(true)]
        Add,

        /// <summary>
        /// Removes a guide.
        /// </summary>
        [ComVisible(true)]
        Remove,

        /// <summary>
        /// Moves a guide.
        /// </summary>
        [ComVisible(true)]
        Move,

        /// <summary>
        /// Locks a guide in place.
        /// </summary>
        [ComVisible(true)]
        Lock,

        /// <summary>
        /// Unlocks a guide.
        /// </summary>
        [ComVisible(true)]
        UnLock
    }
}
