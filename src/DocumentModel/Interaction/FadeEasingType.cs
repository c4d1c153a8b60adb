namespace Quaratia.DocumentModel.Interaction
{
    using System.Runtime.InteropServices;

    /// <summary>
    /// Easing type for fade animations.
    /// </summary>
    internal enum FadeEasingType
    {
        /// <summary>
        /// None is 0, so an unset easing is None.
        /// </summary>
        [ComVisible(true)]
        None = 0,

        [ComVisible(true)]
        Fade =1 
    }
}
