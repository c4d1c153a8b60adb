using System.Collections.Generic;
using System.Windows.Media;
using Quaratia.Platform.Drawing;

namespace Quaratia.Platform.Win32.WPF.Drawing
{
    /// <summary>
    /// One level of WPFGraphics' Save stack: the summed transform and clip, the transforms and
    /// clips queued for the drawing context, and how many pushes the context got from this level.
    /// </summary>
    class WPFGraphicsState : IGraphicsState
    {
        Transform _Transform = Transform.Identity;

        public Transform Transform
        {
            get { return _Transform; }
            set { _Transform = value; }
        }

        public Geometry Clip { get; set; }

        /// <summary>
        /// Transforms and clip geometries not yet pushed onto the drawing context.
        /// </summary>
        public readonly Stack<object> ContextActions = new Stack<object>();

        public bool DirtyContext { get; set; }

        public int ContextPushes { get; set; }

        public AxRectangleF AxClip
        {
            get { return Clip == null ? WPFGraphics.LargeClipBound : Clip.Bounds.ToAxRectangleF(); }
        }

        public AxMatrix AxTransform
        {
            get { return Transform.Value.ToAxMatrix(); }
        }

        /// <summary>
        /// The graphics whose Save stack holds this state.
        /// </summary>
        public WPFGraphics Graphics { get; set; }

        /// <summary>
        /// Restores the graphics, so that a using block around Save scopes what it changes.
        /// </summary>
        public void Dispose()
        {
            Graphics.Restore(this);
        }
    }
}
