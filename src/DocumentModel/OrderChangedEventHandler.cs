namespace Quaratia.DocumentModel
{
    /// <summary>
    /// Event handler for when order changes.
    /// </summary>
    /// <param name="sender">Event sender.</param>
    /// <param name="e">Event arguments.</param>
    public delegate void OrderChangedEventHandler(object sender, OrderChangedEventArgs e);
}
