/*
 * Trimming choice for text; None is zero, the value an unset field holds.
 */
namespace Quaratia.Platform.Drawing
{
    public enum AxStringTrimming
    {
        None = 0,
        Character = 1,
        Word = 2,
    }
}
