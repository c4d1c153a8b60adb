/*
 * Sort kinds: plain text, or dates held as strings.
 */
using Quaratia.Platform.Drawing;
using Quaratia.Platform.Controls;

namespace Quaratia.Platform.WindowlessControls
{
    internal enum SortTypes
    {
        Text,
        DateAsString
    }
}
