/*
 * Image scaling quality choices, used by a graphics' InterpolationMode property.
 */
namespace Quaratia.Platform.Drawing
{
    public enum InterpolationMode
    {
        Default = 0,
        NearestNeighbor = 5,
        HighQualityBicubic = 7,
    }
}
