namespace Quaratia.DocumentModel
{
    /// <summary>
    /// Event handler for a change of a diagram's object list.
    /// </summary>
    /// <param name="sender">Event sender, type <c>Diagram</c>.</param>
    /// <param name="e">Event arguments.</param>
    public delegate void DiagramObjectListChangedEventHandler(object sender, DiagramObjectListChangedEventArgs e);
}
