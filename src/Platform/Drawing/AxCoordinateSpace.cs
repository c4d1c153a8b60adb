/*
 * Names a coordinate space; IGraphics.TransformPoints takes one as source and one as destination.
 */
namespace Quaratia.Platform.Drawing
{
    public enum AxCoordinateSpace
    {
        World = 0,
        Page = 1,
        Device = 2,
    }
}
