namespace Quaratia.DocumentModel.Objects
{
    using System.Runtime.InteropServices;

    /// <summary>
    /// Enumes connector point direction: up, down, left, right.
    /// </summary>
    public enum ConnectorPointDirection
    {
        /// <summary>
        /// Up direction.
        /// </summary>
        [ComVisible(true)]
        Up = 1,

        /// <summary>
        /// Down direction.
        /// </summary>
        [ComVisible(true)]
        Down = 2,

        /// <summary>
        /// Right direction.
        /// </summary>
        [ComVisible(true)]
        Right = 3,

        /// <summary>
        /// Left direction.
        /// </summary>
        [ComVisible(true)]
        Left = 4,

        /// <summary>
        /// No direction.
        /// </summary>
        [ComVisible(true)]
        None = 5
    }
}
