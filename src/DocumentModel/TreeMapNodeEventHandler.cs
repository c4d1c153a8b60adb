namespace Quaratia.DocumentModel
{
    /// <summary>
    /// Event handler for events concerning a tree map node.
    /// </summary>
    /// <param name="sender">Event sender.</param>
    /// <param name="e">Event arguments.</param>
    public delegate void TreeMapNodeEventHandler(object sender, TreeMapNodeEventArgs e);
}
