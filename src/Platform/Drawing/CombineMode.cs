/*
 * How IGraphics.SetClip merges its rectangle with the current clip: Replace, Intersect or Union.
 */
namespace Quaratia.Platform.Drawing
{
    public enum CombineMode
    {
        Replace = 0,
        Intersect = 1,
        Union = 2,
    }
}
