using Quaratia.Platform.Drawing;

namespace Quaratia.DocumentModel
{
    /// <summary>
    /// Holds diagram objects (a diagram or a container widget); children are drawn in its
    /// transform.
    /// </summary>
    public interface IDiagramObjectContainer
    {
        DiagramObjectCollection DiagramObjects { get; }

        void ApplyCurrentTransform(IGraphics gfx);
    }
}
