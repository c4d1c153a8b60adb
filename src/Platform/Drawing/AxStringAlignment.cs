namespace Quaratia.Platform.Drawing
{
    /// <summary>
    /// RPStringAlignment is cast to and from this enum, so the two keep the same numbers.
    /// </summary>
    public enum AxStringAlignment
    {
        Near = 0,
        Center = 1,
        Far = 2,
        None = 3,
    }
}
