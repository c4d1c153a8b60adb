namespace Quaratia.DocumentModel
{
    /// <summary>
    /// Event handler for events concerning a persisted document object.
    /// </summary>
    /// <param name="sender">Event sender.</param>
    /// <param name="e">Event arguments.</param>
    public delegate void PersistableObjectEventHandler(object sender, PersistableObjectEventArgs e);
}
