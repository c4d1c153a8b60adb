namespace Quaratia.DocumentModel.Objects
{
    /// <summary>
    /// Event handler for a change to a repeating panel's current item.
    /// </summary>
    /// <param name="sender">Event sender, type <c>RepeatingPanel</c>.</param>
    /// <param name="e">Event arguments</param>
    public delegate void PanelDiagramEventHandler(object sender, PanelDiagramEventArgs e);
}
