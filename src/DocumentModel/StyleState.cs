/*
 * Style states numbered implicitly from 0 (Normal) to 4 (Disabled), so reordering the members
 * changes their values.
 */
namespace Quaratia.DocumentModel
{
    using System.Runtime.InteropServices;

    public enum StyleState
    {
        [ComVisible(true)]
        Normal,

        [ComVisible(true)]
        MouseOver,

        [ComVisible(true)]
        MouseDown,

        [ComVisible(true)]
        Selected,

        [ComVisible(true)]
        Disabled
    }
}
