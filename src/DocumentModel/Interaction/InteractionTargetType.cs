namespace Quaratia.DocumentModel.Interaction
{
    using System.Runtime.InteropServices;

    /// <summary>
    /// Types of target for link.
    /// </summary>
    public enum InteractionTargetType
    {
        /// <summary>
        /// URL on the web.
        /// </summary>
        [ComVisible(true)]
        WebUrl = 0,

        /// <summary>
        /// Page.
        /// </summary>
        [ComVisible(true)]
        Page = 1,

        /// <summary>
        /// Reload the current page.
        /// </summary>
        [ComVisible(true)]
        ReloadPage = 2,

        /// <summary>
        /// Go back to the previous web url in history list
        /// </summary>
        [ComVisible(true)]
        BackUrl = 3
    }
}
