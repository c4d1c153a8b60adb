/*
 * Kinds of entry a path's data can hold, from arcs to curves.
 */
namespace Quaratia.Platform.Drawing
{
    public enum PathDataType
    {
        Arc,
        Close,
        Ellipse,
        Line,
        Transform,
        Curve,
        Bezier,
    }
}
