namespace Quaratia.DocumentModel.Interaction
{
    using System.Runtime.InteropServices;

    /// <summary>
    /// Easing function for interaction animations.
    /// </summary>
    public enum InteractionMoveWidgetEasing
    {
        /// <summary>
        /// No easing function, linear animation.
        /// </summary>
        [ComVisible(true)]
        None = 0,

        /// <summary>
        /// Swing easing.
        /// </summary>
        [ComVisible(true)]
        Swing = 1,

        /// <summary>
        /// Linear easing.
        /// </summary>
        [ComVisible(true)]
        Linear = 2,

        /// <summary>
        /// Ease-in cubic.
        /// </summary>
        [ComVisible(true)]
        EaseInCubic = 3,

        /// <summary>
        /// Ease-out cubic.
        /// </summary>
        [ComVisible(true)]
        EaseOutCubic = 4,

        /// <summary>
        /// Ease-in-out cubic.
        /// </summary>
        [ComVisible(true)]
        EaseInOutCubic = 5,

        /// <summary>
        /// Ease-out bounce.
        /// </summary>
        [ComVisible(true)]
        EaseOutBounce = 6,

        /// <summary>
        /// Ease-out elastic.
        /// </summary>
        [ComVisible(true)]
        EaseOutElastic = 7
    }
}
