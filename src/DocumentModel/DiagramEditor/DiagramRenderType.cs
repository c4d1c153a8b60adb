using System.Runtime.InteropServices;

namespace Quaratia.DocumentModel.DiagramEditor
{
    /// <summary>
    /// Machines for rendering diagrams.
    /// </summary>
    public enum DiagramRenderType
    {
        /// <summary>
        /// Let GDI+ draw each diagram object.
        /// </summary>
        [ComVisible(true)]
        Graphics = 0,

        /// <summary>
        /// Use HTML to render objects.
        /// </summary>
        [ComVisible(true)]
        Html = 1
    }
}
