namespace Quaratia.DocumentModel.Objects
{
    using System.Runtime.InteropServices;

    /// <summary>
    /// Panel arrangement within a RepeatingPanel.
    /// </summary>
    internal enum MenuObjectOrientation
    {
        /// <summary>
        /// Arrange panels horizontally.
        /// </summary>
        [ComVisible(true)]
        Horizontal = 0,

        /// <summary>
        /// Arrange panels vertically.
        /// </summary>
        [ComVisible(true)]
        Vertical = 1
    }
}
