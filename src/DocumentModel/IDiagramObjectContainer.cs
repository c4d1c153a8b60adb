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

        /// <summary>
        /// True when the container is painted over its children rather than under them.
        /// </summary>
        bool DelayRender { get; }

        void ApplyCurrentTransform(IGraphics gfx);
    }
}
