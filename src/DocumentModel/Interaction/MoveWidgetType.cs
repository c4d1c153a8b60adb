using System;
using System.Linq;
using System.Runtime.InteropServices;

namespace Quaratia.DocumentModel.Interaction
{
    /// <summary>
    /// Type of move for move widget interaction action.
    /// </summary>
    internal enum MoveWidgetType
    {
        /// <summary>
        /// Move to specified location.
        /// </summary>
        [ComVisible(true)]
        location = 0,

        /// <summary>
        /// Move to specified offset from source, expressions specify offset.
        /// </summary>
        [ComVisible(true)]
        delta = 1,

        /// <summary>
        /// Drag and drop onto target.
        /// </summary>
        [ComVisible(true)]
        drag = 2,

        /// <summary>
        /// Drag in horizontal, keep vertical constant.
        /// </summary>
        [ComVisible(true)]
        dragX = 3,

        /// <summary>
        /// Dragin vertical, keep horizontal constant.
        /// </summary>
        [ComVisible(true)]
        dragY = 4,

        /// <summary>
        /// Keep position when drag started.
        /// </summary>
        [ComVisible(true)]
        locationBeforeDrag = 5,

        /// <summary>
        /// keeps the position of target with the object
        /// </summary>
        [ComVisible(true)]
        withThis = 6
    }

}
