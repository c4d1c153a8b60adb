/*
 * Text layout flags, combined bitwise; NoWrap alone is named, at bit 12.
 */
namespace Quaratia.Platform.Drawing
{
    [System.Flags]
    public enum AxStringFormatFlags
    {
        NoWrap = 0x1000,
    }
}
