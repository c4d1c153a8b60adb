/*
 * Smoothing setting held by IGraphics.AxSmoothingMode; AntiAlias is 4, not 1.
 */
namespace Quaratia.Platform.Drawing
{
    public enum AxSmoothingMode
    {
        Default = 0,
        AntiAlias = 4,
    }
}
