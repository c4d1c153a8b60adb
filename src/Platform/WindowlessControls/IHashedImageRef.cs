/*
 * Read-only access to an IImage that is used for display.
 */
using Quaratia.Platform.Drawing;

namespace Quaratia.Platform.WindowlessControls
{
    internal interface IHashedImageRef
    {
        IImage DisplayImage { get; }
    }
}
