/*
 * Unit for page measures and source rectangles, read by IGraphics.PageUnit and one DrawImage
 * overload.
 */
namespace Quaratia.Platform.Drawing
{
    public enum AxGraphicsUnit
    {
        Display = 1,
        Pixel = 2,
    }
}
