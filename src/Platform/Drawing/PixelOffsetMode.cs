/*
 * Pixel offset choices, set through a graphics' PixelOffsetMode property.
 */
namespace Quaratia.Platform.Drawing
{
    public enum PixelOffsetMode
    {
        Default = 0,
        Half = 4,
    }
}
