/*
 * Names the animation used for a set-state change: none, a fade, or a swing in one of four
 * directions. None is value 0.
 */
using System.Runtime.InteropServices;

namespace Quaratia.DocumentModel.Interaction
{
    /// <summary>
    /// Easing type for set state animation.
    /// </summary>
    internal enum SetStateEasingType
    {
        [ComVisible(true)]
        None = 0,

        [ComVisible(true)]
        Fade = 1,

        [ComVisible(true)]
        RightSwing = 2,

        [ComVisible(true)]
        LeftSwing = 3,

        [ComVisible(true)]
        UpSwing = 4,

        [ComVisible(true)]
        DownSwing = 5
    }
}
