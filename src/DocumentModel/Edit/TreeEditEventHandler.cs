namespace Quaratia.DocumentModel.Edit
{
    /// <summary>
    /// Event handler for TreeMapEdit events.  For consistency these will nearly always be fired as result of
    /// a DocumentEditEvent.
    /// </summary>
    /// <param name="sender">Event sender, type <c>TreeMapEdit</c>.</param>
    /// <param name="e">Event arguments.</param>
    internal delegate void TreeEditEventHandler(object sender, TreeEditEventArgs e);
}
