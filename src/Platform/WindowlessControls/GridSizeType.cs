/*
 * Sizing modes for grid elements: fit, fixed or proportional.
 */
namespace Quaratia.Platform.WindowlessControls
{
    internal enum GridSizeType
    {
        Fit,
        Fixed,
        Proportional
    }
}
