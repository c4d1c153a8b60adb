namespace Quaratia.DocumentModel
{
    /// <summary>
    /// Event handler for changes to ruler guides.
    /// </summary>
    /// <param name="sender">Event sender.</param>
    /// <param name="e">Event arguments.</param>
    public delegate void RulerGuidesEventHandler(object sender, RulerGuidesEventArgs e);
}
