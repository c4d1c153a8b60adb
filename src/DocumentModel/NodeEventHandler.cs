namespace Quaratia.DocumentModel
{
    /// <summary>
    /// Event handler for when a node's tree affinity changes.
    /// </summary>
    /// <param name="sender">Event sender.</param>
    /// <param name="e">Event arguments.</param>
    public delegate void NodeEventHandler(object sender, NodeEventArgs e);
}
