/*
 * Two ways to render a diagram object: Normal (0) or Sketchy (1).
 */
using System.Runtime.InteropServices;

namespace Quaratia.DocumentModel.DiagramEditor
{
    internal enum DiagramObjectRenderMode
    {
        [ComVisible(true)]
        Normal = 0,

        [ComVisible(true)]
        Sketchy = 1
    }
}
