namespace Quaratia.DocumentModel.Objects
{
    using System.Runtime.InteropServices;

    /// <summary>
    /// Panel scrollbar options enumeration.
    /// </summary>
    public enum PanelScrollbars
    {
        /// <summary>
        /// no scroll enabled.
        /// </summary>
        [ComVisible(true)]
        None= 0,

        /// <summary>
        /// Enable both horizontal and vertical scrollbars.
        /// </summary>
        [ComVisible(true)]
        BothAsNeeded = 1,

        /// <summary>
        /// Enable vertical scrollbars only.
        /// </summary>
        [ComVisible(true)]
        VerticalAsNeeded = 2,

        /// <summary>
        /// Enable horizontal scrollbar only.
        /// </summary>
        [ComVisible(true)]
        HorizontalAsNeeded = 3
    }
}
