namespace Quaratia.DocumentModel.Objects
{
    using System.Runtime.InteropServices;

    /// <summary>
    /// Flow chart layout type.
    /// </summary>
    internal enum FlowStyle
    {
        /// <summary>
        /// Layout as tree.
        /// </summary>
        [ComVisible(true)]
        Tree = 0,

        /// <summary>
        /// Layout as centered grid.
        /// </summary>
        [ComVisible(true)]
        CenterOfChildren = 1
    }
}
