namespace Quaratia.DocumentModel.Objects
{
    using System.Runtime.InteropServices;

    /// <summary>
    /// Enumes arrow direction: up, down, left, right.
    /// </summary>
    internal enum ArrowDirection
    {
        /// <summary>
        /// Up arrow.
        /// </summary>
        [ComVisible(true)]
        Up = 1,

        /// <summary>
        /// Down arrow.
        /// </summary>
        [ComVisible(true)]
        Down = 2,

        /// <summary>
        /// Left arrow.
        /// </summary>
        [ComVisible(true)]
        Left = 3,

        /// <summary>
        /// Right arrow.
        /// </summary>
        [ComVisible(true)]
        Right = 4,

        /// <summary>
        /// No arrow.
        /// </summary>
        [ComVisible(true)]
        None = 5
    }
}
