namespace Quaratia.DocumentModel
{
    using System.Runtime.InteropServices;

    /// <summary>
    /// Kind of diagram a page holds. Saved as an int under "diagram-type"; files without the entry load as Wireframe.
    /// </summary>
    public enum DiagramType
    {
        [ComVisible(true)]
        Wireframe = 0,

        [ComVisible(true)]
        Flow = 1
    }
}
