namespace Quaratia.Platform.Drawing
{
    /// <summary>
    /// Saved as its number, so members keep their order. StickArrow is an open arrow head, which
    /// the RP export calls a reverse crow.
    /// </summary>
    public enum ConnectorArrowStyle
    {
        None,
        StickArrow,
        FilledTriangle,
        SkinnyTriangle,
        Diamond,
    }
}
