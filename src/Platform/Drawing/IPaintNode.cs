using System;
using System.Collections.Generic;

namespace Quaratia.Platform.Drawing
{
    /// <summary>
    /// Something a host paints in its own layer: it has a place and size within its parent, a
    /// scale, and paints itself.
    /// </summary>
    public interface IPaintNode
    {
        IPaintNode ParentNode { get; }
        IEnumerable<IPaintNode> Children { get; }
        float OffsetX { get; }
        float OffsetY { get; }
        float Width { get; }
        float Height { get; }
        float ScaleX { get; }
        float ScaleY { get; }
        AxRectangleF BoundingRectangle { get; }
        bool Visible { get; }
        bool ClipContents { get; }
        /// <summary>
        /// Place among its siblings: the higher, the nearer the front.
        /// </summary>
        int OrderInParent { get; }
        /// <summary>
        /// Shown or hidden together with its parent, whatever its own bounds.
        /// </summary>
        bool RenderWithParent { get; }
        event EventHandler OrderInParentChanged;
        event EventHandler VisibleChanged;
        event EventHandler ScaleChanged;
        event EventHandler SizeChanged;
        void Paint(IGraphics graphics);
    }
}
