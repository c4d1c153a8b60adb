namespace Quaratia.Platform.Drawing
{
    /// <summary>
    /// The arrow styles at the two ends of a line: First at its start, Second at its end.
    /// </summary>
    public struct ArrowPair
    {
        public ArrowPair(ConnectorArrowStyle first, ConnectorArrowStyle second)
            : this()
        {
            First = first;
            Second = second;
        }

        public ConnectorArrowStyle First { get; set; }
        public ConnectorArrowStyle Second { get; set; }
    }
}
