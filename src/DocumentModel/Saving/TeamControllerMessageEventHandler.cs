namespace Quaratia.DocumentModel.Saving
{
    /// <summary>
    /// Event handler for a team package controller's text messages.
    /// </summary>
    /// <param name="sender">Event sender, type <c>TeamPackageController</c>.</param>
    /// <param name="e">Event arguments.</param>
    public delegate void TeamControllerMessageEventHandler(object sender, TeamControllerMessageEventArgs e);
}
