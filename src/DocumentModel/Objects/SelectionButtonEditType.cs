namespace Quaratia.DocumentModel.Objects
{
    using System.Runtime.InteropServices;

    /// <summary>
    /// Types of edits to selection buttons.
    /// </summary>
    internal enum SelectionButtonEditType
    {
        /// <summary>
        /// Selection mode edit.
        /// </summary>
        [ComVisible(true)]
        Selection = 0,

        /// <summary>
        /// Alignment edit.
        /// </summary>
        [ComVisible(true)]
        Alignment = 1
    }
}
