/*
 * Interpolation choice for images; only Default is named, and its value is 0.
 */
namespace Quaratia.Platform.Drawing
{
    public enum AxInterpolationMode
    {
        Default,
    }
}
