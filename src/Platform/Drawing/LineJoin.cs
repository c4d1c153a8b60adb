/*
 * How corners are drawn where the segments of an outline meet.
 */
namespace Quaratia.Platform.Drawing
{
    public enum LineJoin
    {
        Miter = 0,
        Bevel = 1,
        Round = 2,
        MiterClipped = 3,
    }
}
