namespace Quaratia.DocumentModel.Interaction
{
    using System.Runtime.InteropServices;

    /// <summary>
    /// Scroll direction, used for scroll to widget interaction action.
    /// </summary>
    internal enum ScrollToWidgetDirection
    {
        /// <summary>
        /// Scroll in horizontal direction: scroll horizontally to target, keep vertical location constant.
        /// </summary>
        [ComVisible(true)]
        x = 0,

        /// <summary>
        /// Scroll in vertical direction: scroll vertatically to target, keep locgation constant.
        /// </summary>
        [ComVisible(true)]
        y = 1,

        /// <summary>
        /// Scroll in both vertical and horizontal directions.
        /// </summary>
        [ComVisible(true)]
        xy = 2
    }
}
