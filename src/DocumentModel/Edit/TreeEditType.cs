namespace Quaratia.DocumentModel.Edit
{
    using System.Runtime.InteropServices;

    /// <summary>
    /// OutdentMoveNode is the value used with undo for a move that outdents, and MoveNode covers
    /// the ordinary move. Values 0 to 4 are explicit.
    /// </summary>
    internal enum TreeEditType
    {
        /// <summary>
        /// Add node.
        /// </summary>
        [ComVisible(true)]
        AddNode = 0,

        /// <summary>
        /// Delete node.
        /// </summary>
        [ComVisible(true)]
        DeleteNode = 1,

        /// <summary>
        /// Move (and outdent) node.
        /// </summary>
        [ComVisible(true)]
        MoveNode = 2,

        /// <summary>
        /// Move and outdent a node.  Used with undo.
        /// </summary>
        [ComVisible(true)]
        OutdentMoveNode = 3,

        /// <summary>
        /// Rename node.
        /// </summary>
        [ComVisible(true)]
        RenameNode = 4
    }
}
