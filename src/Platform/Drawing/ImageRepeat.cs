namespace Quaratia.Platform.Drawing
{
    /// <summary>
    /// Saved as its number, so members keep their order.
    /// </summary>
    public enum ImageRepeat
    {
        RepeatNone,
        RepeatBoth,
        RepeatHorizontally,
        RepeatVertically,
    }
}
