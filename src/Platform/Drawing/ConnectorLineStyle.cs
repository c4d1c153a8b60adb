namespace Quaratia.Platform.Drawing
{
    /// <summary>
    /// Saved as its number, so members keep their order. The dashes run from long to short.
    /// </summary>
    public enum ConnectorLineStyle
    {
        Solid,
        LongDashes,
        MediumDashes,
        ShortDashes,
        DashDot,
        DashDotDot,
        LongDashShortDash,
        Dots,
        None,
    }
}
