/*
 * Identifies what a dynamic-panel edit changes: visibility, an added panel diagram, or the
 * scrollbars.
 */
namespace Quaratia.DocumentModel.Objects
{
    using System.Runtime.InteropServices;

    internal enum DynamicPanelEditType
    {
        [ComVisible(true)]
        EditVisible = 0,

        [ComVisible(true)]
        AddPanelDiagram = 1,

        [ComVisible(true)]
        SetScrollbars = 2
    }
}
