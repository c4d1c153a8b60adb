/*
 * Names nine anchor positions in a three-by-three grid; each value is a distinct power of two.
 */
namespace Quaratia.Platform.Drawing
{
    public enum AxContentAlignment
    {
        TopLeft = 1,
        TopCenter = 2,
        TopRight = 4,
        MiddleLeft = 16,
        MiddleCenter = 32,
        MiddleRight = 64,
        BottomLeft = 256,
        BottomCenter = 512,
        BottomRight = 1024,
    }
}
