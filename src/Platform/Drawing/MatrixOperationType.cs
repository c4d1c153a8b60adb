/*
 * Kinds of transform step: a rotation, a translation or a scaling.
 */
namespace Quaratia.Platform.Drawing
{
    public enum MatrixOperationType
    {
        Rotate,
        Translate,
        Scale,
    }
}
