namespace Quaratia.DocumentModel.Objects
{
    using System.Runtime.InteropServices;

    /// <summary>
    /// Orientaion of flow chart tree.
    /// </summary>
    internal enum FlowTreeOrientation
    {
        /// <summary>
        /// Horizontal tree orientation.
        /// </summary>
        [ComVisible(true)]
        Horizontal = 0,

        /// <summary>
        /// Vertical tree orientation.
        /// </summary>
        [ComVisible(true)]
        Vertical = 1
    }
}
