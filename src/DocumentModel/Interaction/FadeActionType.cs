namespace Quaratia.DocumentModel.Interaction
{
    using System.Runtime.InteropServices;

    /// <summary>
    /// Actions we can take on a widget: Hide, Show, or Toggle.
    /// </summary>
    internal enum FadeActionType
    {
        /// <summary>
        /// Hide widget.
        /// </summary>
        [ComVisible(true)]
        Hide = 0,

        /// <summary>
        /// Show widget.
        /// </summary>
        [ComVisible(true)]
        Show = 1,

        /// <summary>
        /// Toggle widget's visibility.
        /// </summary>
        [ComVisible(true)]
        Toggle = 2
    }
}
