namespace Quaratia.DocumentModel.Objects
{
    using System.Runtime.InteropServices;

    /// <summary>
    /// Horizontal is 0, so an unset orientation reads as Horizontal.
    /// </summary>
    internal enum ConnectorSegmentOrientation
    {
        [ComVisible(true)]
        Horizontal = 0,

        [ComVisible(true)]
        Vertical = 1,

        /// <summary>
        /// Neither axis-aligned: the endpoints differ in both X and Y.
        /// </summary>
        [ComVisible(true)]
        Degenerate = 2
    }
}
